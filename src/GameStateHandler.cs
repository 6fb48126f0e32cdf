/*
 * Runs one level's lifecycle through GameState: Start sets Map, GameStateToPlay switches to Play
 * and resets the save-me bookkeeping, and EndGame moves to Finished. While in Play, Update watches
 * each frame for the player having zero pops left and nothing still animating, as decided by
 * CheckForPopping. It then starts CheckForSaveMe, which may pause and offer a paid extra pop. Once
 * isSaved is set it starts DelayResults, which shows the win or lose panel and the results menu.
 * The coroutines coordinate through shared flags (isSaved, isPaused, refusedSaveMe,
 * isCoroutineStarted, isSaveMeCoroutineStarted). Update also sends analytics events and quits on
 * Escape.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameStateHandler : MonoBehaviour
{
    private bool isStatsOpened;
    /// <summary>
    /// Set once the level's outcome is settled, meaning stars were earned, no pops remain, or the
    /// offer was declined. Update only starts DelayResults after this is true; GameStateToPlay
    /// clears it.
    /// </summary>
    private bool isSaved;
    /// <summary>
    /// Counts successful paid retries in RetryWithSaveMe and is reset to 0 by GameStateToPlay.
    /// </summary>
    public int howManyTimesUsedSaveMe = 0;
    /// <summary>
    /// Set by UnPauseGame when the offer is declined, so Update stops restarting CheckForSaveMe for
    /// the rest of the level; GameStateToPlay clears it.
    /// </summary>
    public bool refusedSaveMe;

    public GameObject resultsMenu;
    public GameObject startLevelMenu;
    public Text winText;
    public Text loseText;
    public GameObject winGameObjects;
    public GameObject loseGameObjects;
    public GameObject winLossSkipButton;
    public GameObject playerStarRatingsHolder;
    public GameObject playerScoreHolder;
    public GameObject playerCandyCollectedHolder;
    /// <summary>
    /// Whatever transforms are listed here are despawned, and the list is emptied, by
    /// ClearUnitsGameObject.
    /// </summary>
    public List<Transform> finalStarPfx = new List<Transform>();
    public GameObject propsHolder;
    public Animator buttonsGameAnimator;
    public GameObject pointsBar;

    public GameObject saveMeMenu;
    public Text saveMeCost;
    /// <summary>
    /// True while CheckForSaveMe waits on the save-me menu; RetryWithSaveMe (after paying) or
    /// UnPauseGame sets it false to release the coroutine.
    /// </summary>
    public bool isPaused;
    public bool retry;
    /// <summary>
    /// Guards DelayResults against being started again on later frames; RetryWithSaveMe and EndGame
    /// reset it.
    /// </summary>
    public bool isCoroutineStarted;
    /// <summary>
    /// Guards CheckForSaveMe so only one instance runs; the coroutine clears it itself at its end.
    /// </summary>
    public bool isSaveMeCoroutineStarted;
    public GameObject saveMeText;
    /// <summary>
    /// Starts as None and becomes Map in Start, so CheckIfInMapMode is false until Start has run.
    /// </summary>
    public GameState gameStatus = GameState.None;
    public enum GameState
    {
        None,
        Map,
        Play,
        Finished
    }

    /// <summary>
    /// Set by ResultDelaySkipped to cut the 1.5 second wait in DelayResults short; each result
    /// panel resets it to false before that wait starts.
    /// </summary>
    private bool isGoingToSkip = false;

    void Start()
    {
        gameStatus = GameState.Map;
    }

    void Update()
    {

        // The end-of-level checks only run in Play, so after EndGame sets Finished they stop
        // firing.
        if (gameStatus == GameState.Play)
        {
            // Nothing below runs while the player still has a pop to use, e.g. right after
            // RetryWithSaveMe raises playerPopCount from 0 to 1.
            if (Management.instance.GetPlayerManager().playerPopCount == 0)
            {
                // Recomputes isPopping this frame, so the results flow waits until every effect,
                // prop particle and chasing bomb has finished.
                CheckForPopping();
                if (!Management.instance.GetPlayerManager().isPopping)
                {
                    if (!isStatsOpened)
                    {

                        buttonsGameAnimator.SetBool("Open", true);
                        pointsBar.SetActive(false);
                    }

                    // save me menu
                    if (!isSaveMeCoroutineStarted && !refusedSaveMe)
                        StartCoroutine(CheckForSaveMe());


                    // This check comes before numPopLeft is tested below, so a level that runs out
                    // of pops starts DelayResults one frame after isSaved is set, not in the same
                    // frame.
                    if (isSaved && !isCoroutineStarted )
                    {
                        StartCoroutine(DelayResults());
                    }

                    // With no pops left no save-me offer is possible, so the outcome is settled
                    // even when CheckForSaveMe showed nothing.
                    if (Management.instance.GetPlayerManager().numPopLeft == 0)
                        isSaved = true;
                }
            }
        }

        // First time out of candy
        if(Management.instance.GetPlayerManager().firstTimeInApp && 
            Management.instance.GetPlayerManager().GetPlayerFirstOutOfCandy() == 0 &&
            Management.instance.GetPlayerManager().playerCandyTotal == 0)
        {
            // This runs every frame in any state, so the GetPlayerFirstOutOfCandy() == 0 check is
            // what stops the event from repeating, depending on what SavePlayerFirstOutOfCandy
            // stores.
            Management.instance.GetPlayerManager().SavePlayerFirstOutOfCandy();
            string currentLevel = Management.instance.GetLevelManager().GetCurrentLevel().ToString();
            GoogleAnalytics.Client.SendEventHit("LevelFirstOutOfCandy", currentLevel, "Level first out of candy");
        }

        // On Escape the progress events are sent before Application.Quit so they are queued while
        // the app is still running.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // Player Progress - Levels played
            string levelsPlayed = Management.instance.GetPlayerManager().levelsPlayed.ToString();
            GoogleAnalytics.Client.SendEventHit("LevelsPlayed", levelsPlayed, "Number of Levels Played");

            // Last level played
            string lastLevelPlayed = Management.instance.GetLevelManager().GetCurrentLevel().ToString();
            GoogleAnalytics.Client.SendEventHit("LastLevelPlayed", lastLevelPlayed, "Last level played before quitting");

            // The same highest-level value goes to a different event name depending on whether
            // this is the first app session.
            if (Management.instance.GetPlayerManager().firstTimeInApp)
            {
                // highest level reached - progress (solely for the first app play)
                string highestLevelReached = Management.instance.GetPlayerManager().GetPlayerHighestLevelReached().ToString();
                GoogleAnalytics.Client.SendEventHit("HighestLevelReachedFirstInApp", highestLevelReached, "Highest level reached in first play");
            }
            else
            {
                // highest level reached - progress (for all other games after first one)
                string highestLevelReached = Management.instance.GetPlayerManager().GetPlayerHighestLevelReached().ToString();
                GoogleAnalytics.Client.SendEventHit("HighestLevelReached", highestLevelReached, "Highest level reached");
            }

            Application.Quit();
        }
    }

    /// <summary>
    /// Destroys the Management component on quit; Destroy takes effect at the end of the frame.
    /// </summary>
    void OnApplicationQuit()
    {
        Destroy(Management.instance);
    }

    /// <summary>
    /// Decides whether anything from the last move is still in progress and writes the answer to
    /// isPopping, in both directions, on every call. It starts from the charged or burning flags
    /// and then scans pop effects and the current level's props.
    /// </summary>
    public void CheckForPopping()
    {
        bool isPop = Management.instance.GetPlayerManager().isCharged || Management.instance.GetPlayerManager().isBurning;

        // Check for any ongoing pfxs in popPfxHolder
        foreach (Transform child in Management.instance.GetLevelManager().popPfxHolder.transform)
        {
            // Any child tagged PopPfx, ZapPfx or PushPfx counts as ongoing. So does any child at
            // all while charged or burning is set, which isPop already reflects.
            if (child.gameObject.tag == "PopPfx" ||             // pop
                child.gameObject.tag == "ZapPfx" ||             // zap
                child.gameObject.tag == "PushPfx" ||            // push
                Management.instance.GetPlayerManager().isCharged ||                      // charge
                Management.instance.GetPlayerManager().isBurning)                          // fire
            {
                isPop = true;
            }

            // A bomb only keeps the level busy while its isChasing flag is set; one that is merely
            // present does not.
            if (child.GetComponent<PopplerBombBehavior>() != null)
            {
                if (child.GetComponent<PopplerBombBehavior>().isChasing)
                    isPop = true;
            }
        }

        // Check for any ongoing pfxs in propsHolder
        int currentLevel = Management.instance.GetLevelManager().GetCurrentLevel();
        // Props are grouped per level by child index, so level 3 reads propsHolder's child at
        // index 3; a level number past the child count makes GetChild throw.
        Transform groupedPropsHolder = propsHolder.transform.GetChild(currentLevel);

        if(propsHolder.transform.GetChild(currentLevel) != null || groupedPropsHolder.GetChild(0) != null)
        {
            foreach(Transform child in groupedPropsHolder)
            {
                // Only the first ParticleSystem found on the prop or its children is examined;
                // playing systems tagged PropAnimationPfx are ignored as ambient animation.
                if(child.GetComponentInChildren<ParticleSystem>() != null)
                {
                    if (child.GetComponentInChildren<ParticleSystem>().isPlaying && child.GetComponentInChildren<ParticleSystem>().gameObject.tag != "PropAnimationPfx")
                    {
                        isPop = true;
                    }

                    // The fence's isOnFire flag is only consulted when that prop also has a
                    // ParticleSystem somewhere in its hierarchy.
                    if(child.GetComponent<FenceBehavior>() != null)
                    {
                        if(child.GetComponent<FenceBehavior>().isOnFire)
                        {
                            isPop = true;
                        }
                    }
                }
                
            }
        }

        // The first-touch character animation also holds the level open, even when no effect is
        // running.
        bool firstTimePlaying = Management.instance.GetCharacterHandler().firstTimeTouchAnimationPlaying;

        if (isPop || firstTimePlaying)
        {
            Management.instance.GetPlayerManager().isPopping = true;
        }
        else
        {
            Management.instance.GetPlayerManager().isPopping = false;
        }
    }

    public void ShowSaveMeText()
    {
        if (!saveMeText.activeSelf)
            saveMeText.SetActive(true);
    }

    public void HideSaveMeText()
    {
        if (saveMeText.activeSelf)
            saveMeText.SetActive(false);
    }

    /// <summary>
    /// Pays for an extra pop when the player can afford saveMeCost and otherwise opens the candy
    /// store. For example, cost 10 and 25 candy leaves 15 candy, one more pop and one more recorded
    /// use; with 5 candy only the store opens, and isPaused stays true so CheckForSaveMe keeps
    /// waiting.
    /// </summary>
    public void RetryWithSaveMe()
    {
        // Cleared first so that a DelayResults started earlier does not block a later one for the
        // resumed play.
        isCoroutineStarted = false;

        // The comparison is inclusive, so exactly saveMeCost candy is enough and leaves 0.
        if (Management.instance.GetPlayerManager().playerCandyTotal >= Management.instance.GetLevelManager().saveMeCost)
        {
            Debug.Log("Substracting some candy as fee for SaveMe: " + Management.instance.GetLevelManager().saveMeCost);
            Management.instance.GetPlayerManager().playerCandyTotal = Management.instance.GetPlayerManager().playerCandyTotal - Management.instance.GetLevelManager().saveMeCost;
            Management.instance.GetPlayerManager().SavePlayerCandyScore();
            Management.instance.GetPlayerManager().SetPlayerCandyTotalToUI();
            howManyTimesUsedSaveMe++;

            // Restores the normal time scale alongside clearing isPaused, which releases the
            // waiting CheckForSaveMe loop.
            Time.timeScale = 1;
            isPaused = false;

            buttonsGameAnimator.SetBool("Open", false);
            pointsBar.SetActive(true);

            // Giving back one pop moves playerPopCount off 0, which makes Update skip its
            // end-of-level checks until that pop is used.
            Management.instance.GetPlayerManager().playerPopCount++;

            ShowSaveMeText();
        }
        else
        {
            // The store is the fallback when the player cannot pay; nothing here resumes play.
            Management.instance.GetActivationManager().Activate(Management.instance.GetStoreManager().gameCandyStore);
        }
    }

    /// <summary>
    /// Offers the save-me menu when the player has no stars yet but pops remain. A starred result
    /// marks the level as saved instead. With zero stars and zero pops it does nothing, and
    /// Update's numPopLeft check sets isSaved.
    /// </summary>
    IEnumerator CheckForSaveMe()
    {
        isSaveMeCoroutineStarted = true;

        // Check for cascades and "remaining pops" for the save me menu
        Management.instance.GetPlayerManager().GetCurrentScore();

        // GetCurrentScore is called just above so the star check reads the score after the last
        // cascade.
        if(Management.instance.GetPlayerManager().playerStarScore == 0)
        {
            if (Management.instance.GetPlayerManager().numPopLeft > 0)
            {
                string saveMeCostDisplayed = Management.instance.GetLevelManager().saveMeCost.ToString();
                saveMeCost.text = saveMeCostDisplayed;

                buttonsGameAnimator.SetBool("Open", true);
                pointsBar.SetActive(false);

                Management.instance.GetActivationManager().Activate(saveMeMenu);
                // The coroutine now waits here until RetryWithSaveMe or UnPauseGame clears
                // isPaused.
                isPaused = true;

                // Each waiting frame marks the player as popping, so the level reads as busy while
                // the menu is open.
                while (isPaused)
                {
                    Management.instance.GetPlayerManager().isPopping = true;
                    yield return null;
                }
            }
            
        }
        else
        {
            isSaved = true;
        }

        // The flag is cleared only after this extra end-of-frame wait, which keeps Update from
        // restarting the coroutine within the same frame it finishes.
        yield return new WaitForEndOfFrame();

        isSaveMeCoroutineStarted = false;

        yield break;
    }

    /// <summary>
    /// Scores the level, reports it, picks the win or lose panel, and then shows the results menu
    /// after a skippable delay.
    /// </summary>
    IEnumerator DelayResults()
    {
        isCoroutineStarted = true;

        // move the chaining over FTUE
        if (Management.instance.GetFTUEHandler().FTUEGameHolder.activeSelf)
            Management.instance.GetFTUEHandler().EnableChainOverFTUE();

        // This short wait uses scaled time and lets the last frame of effects settle before
        // scoring.
        yield return new WaitForSeconds(0.1f);

        // Forces isPopping false after the wait, regardless of what CheckForPopping last found.
        Management.instance.GetPlayerManager().isPopping = false;

        Management.instance.GetPlayerManager().GetCurrentScore();
        Management.instance.GetPlayerManager().SetImgsForScore();
        Management.instance.GetPlayerManager().SetMapStarLevel();

        // GoogleAnalytics - Event Tracker - star count of current level < separate it by level >
        string currentLevelString = Management.instance.GetLevelManager().GetCurrentLevel().ToString();
        string currentLevelStarScoreAsString = Management.instance.GetPlayerManager().playerStarScore.ToString() + " stars";
        GoogleAnalytics.Client.SendEventHit("LevelPlayerStarScore", currentLevelString, currentLevelStarScoreAsString);

        // Zero stars counts as a loss and costs a heart after the lose panel is shown; one or more
        // stars is a win.
        if (Management.instance.GetPlayerManager().playerStarScore == 0)
        {
            FlurryManager.Instance.LogLevelEnd(FlurryManager.FlurryFirstTimeCheckPoints.Failed, 0);
            ActivateLoseResultPanel();
            Management.instance.GetPlayerManager().SubtractHeart();
        }
        else
        {
            FlurryManager.Instance.LogLevelEnd(FlurryManager.FlurryFirstTimeCheckPoints.Successful, Management.instance.GetPlayerManager().playerStarScore);
            ActivateWinResultPanel();
        }

        // Real time is used so the 1.5 second delay still elapses when Time.timeScale is not 1.
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < startTime + 1.5f && !isGoingToSkip)
        {
            yield return null;
        }
   
        // The skip button is hidden whether the delay ran out or was skipped, before the results
        // menu opens.
        winLossSkipButton.SetActive(false);
        Management.instance.GetActivationManager().Activate(resultsMenu);

        // levelsPlayed is incremented once per results screen, and it feeds the LevelsPlayed event
        // sent on Escape.
        Management.instance.GetPlayerManager().levelsPlayed++;
    }

    // WINNER RESULTS
    public void EndGame(bool didPlayerClickNextLevelButton, bool isLastInGroup)
    {
        // Finishes a level that was won, whether the player continues or returns to level
        // selection. It clears spawned objects, saves play counts, sends point and completion
        // events, resets per-level UI, and then applies any newly unlocked level.
        GameStateToFinished();  // important this happens before UnlockNextLevel() and the ResetLevel call
        ClearUnitsGameObject();

        HideSaveMeText();
        Management.instance.GetPlayerManager().SaveAndIncrementPlayCount();

        // turn game screen timer off
        Management.instance.GetTimeManager().GameScreenTimerOff();

        // make us able to start the game timer again
        isCoroutineStarted = false;

        // Check if this is the 1st time app is being played, then close the FirstTimePlayingDialog
        if (Management.instance.GetPlayerManager().isFirstLevel)
        {
            Management.instance.GetPlayerManager().isFirstLevel = false;
        }

        // GoogleAnalytics - Event Tracker - total points of current level < separate it by level >
        string currentLevelString = Management.instance.GetLevelManager().GetCurrentLevel().ToString();
        string currentLevelPointsAsString = Management.instance.GetPlayerManager().playerGamePointTotal.ToString() + " points";
        GoogleAnalytics.Client.SendEventHit("LevelPlayerPoints", currentLevelString, currentLevelPointsAsString);
        // Points are reset only after the points event has read playerGamePointTotal; swapping the
        // order would report 0.
        Management.instance.GetPlayerManager().ResetGamePoints();

        // GoogleAnalytics - Event Tracker - Complete Level
        GoogleAnalytics.Client.SendEventHit("CompleteLevel", currentLevelString, "CompleteLevel");
        GoogleAnalytics.Client.SendEventHit("CompleteLevelIsRepeat", currentLevelString, Management.instance.GetPlayerManager().isLevelRepeat.ToString());

        Management.instance.GetScorePfxManager().ResetScoreBarHandles();
        // Add star total to current candy total
        Management.instance.GetPlayerManager().SavePlayerCandyScore();
        Management.instance.GetPlayerManager().SetPlayerCandyTotalToUI();
        Management.instance.GetStartLevelMenuManager().Reset();
        // Runs last, after the start-level menu reset, so the unlock images it sets are not
        // overwritten by that reset.
        UnlockNextLevelCheck(didPlayerClickNextLevelButton, isLastInGroup);
    }

    /// <summary>
    /// Records whether Next Level was clicked. If a new level was unlocked, it flips that level's
    /// selection images from locked to unlocked with one empty star, then clears the unlock flag so
    /// this runs once per unlock.
    /// </summary>
    private void UnlockNextLevelCheck(bool didPlayerClickNextLevelButton, bool isLastInGroup)
    {
        PlayerHandler playerManager = Management.instance.GetPlayerManager();
        playerManager.userClickedNextLevel = didPlayerClickNextLevelButton;

        // Check if anything was saved - i.e. if the next level was unlocked ( userUnlockedANewLevel ), then update stars
        if (Management.instance.GetPlayerManager().userUnlockedANewLevel == true)
        {
            Management.instance.GetPlayerManager().userUnlockedANewLevel = false;

            // update isLock for imgs on startLevelMenu, just for that one level
            LevelScoreImgHandler levelStarGO = Management.instance.GetLevelStarGOManager(); 
            int levelToUnlock = playerManager.userUnlockedWhichLevel;

            // Image slots are indexed per level as the inline labels show; only slot 5 (screen
            // unlocked) and slot 1 (first empty star) end up active.
            levelStarGO.levels[levelToUnlock].imgs[9].SetActive(false);      // Screen Lock
            levelStarGO.levels[levelToUnlock].imgs[5].SetActive(true);       // Screen Unlocked 
            levelStarGO.levels[levelToUnlock].imgs[6].SetActive(false);      // Star Lock01
            levelStarGO.levels[levelToUnlock].imgs[7].SetActive(false);      // Star Lock02
            levelStarGO.levels[levelToUnlock].imgs[8].SetActive(false);      // Star Lock03
            levelStarGO.levels[levelToUnlock].imgs[1].SetActive(true);       // 1st star empty
            levelStarGO.levels[levelToUnlock].imgs[2].SetActive(false);      // 2nd star empty
            levelStarGO.levels[levelToUnlock].imgs[3].SetActive(false);      // 3rd star empty
            levelStarGO.levels[levelToUnlock].imgs[4].SetActive(false);      // Star Full

            // The level number text is taken from child 5 of image slot 0 and recoloured with the
            // second entry of levelNumColor.
            Text levelNumText = levelStarGO.levels[levelToUnlock].imgs[0].gameObject.transform.GetChild(5).GetComponent<Text>();
            levelNumText.color = Management.instance.GetLevelStarGOManager().levelNumColor[1];
        }

        // Return to startLevelMenu - LevelSelection, if this is the last level in that group
        if (isLastInGroup)
            startLevelMenu.SetActive(true);
    }

    /// <summary>
    /// Called when the save-me offer is declined. It releases CheckForSaveMe, settles the outcome
    /// so Update starts DelayResults, and blocks further offers this level.
    /// </summary>
    public void UnPauseGame()
    {
        isPaused = false;
        isSaved = true;
        refusedSaveMe = true;
    }

    public void GameStateToFinished()
    {
        gameStatus = GameState.Finished;
    }

    public void GameStateToMap()
    {
        gameStatus = GameState.Map;
    }

    /// <summary>
    /// Entering Play resets every per-level save-me flag and the usage count, then starts the game
    /// screen timer that EndGame turns off.
    /// </summary>
    public void GameStateToPlay()
    {
        gameStatus = GameState.Play;
        refusedSaveMe = false;
        isSaved = false;

        howManyTimesUsedSaveMe = 0;

        Management.instance.GetTimeManager().GameScreenTimerOn();

    }

    /// <summary>
    /// True only in Play; the other two checks below work the same way for their states.
    /// </summary>
    public bool CheckIfInPlayMode()
    {
        if (gameStatus == GameState.Play)
            return true;

        return false;
    }

    public bool CheckIfInFinishedMode()
    {
        if (gameStatus == GameState.Finished)
            return true;

        return false;
    }

    public bool CheckIfInMapMode()
    {
        if (gameStatus == GameState.Map)
            return true;

        return false;
    }

    /// <summary>
    /// Chooses the win text, voice line and panel effect from the star score, then shows the win
    /// objects and hides the lose ones. A score outside 1 to 3 leaves winText unchanged and plays
    /// no sound.
    /// </summary>
    private void ActivateWinResultPanel()
    {
        if(Management.instance.GetPlayerManager().playerStarScore == 1)
        {
            winText.text = "Good!";
            Management.instance.GetSoundManager().PlayOk();
            Management.instance.GetSoundManager().PlayResultsPanelEffect(1);
        }
        else if(Management.instance.GetPlayerManager().playerStarScore == 2)
        {
            winText.text = "Awesome!";
            Management.instance.GetSoundManager().PlayGreat();
            Management.instance.GetSoundManager().PlayResultsPanelEffect(2);
        }
        else if(Management.instance.GetPlayerManager().playerStarScore == 3)
        {
            // Check if player collected the only one candy
            if (Management.instance.GetPlayerManager().GetCandyCollectedOnLevel(Management.instance.GetLevelManager().GetCurrentLevel()) == 1
                && Management.instance.GetPlayerManager().hasShownPfxForCandy) 
            {
                // With three stars, the only candy collected and its effect shown, the text is
                // Astounding when points reach the candy slider value and Fantastic otherwise; for
                // example, 900 points against a slider value of 1000 gives Fantastic.
                if (Management.instance.GetPlayerManager().playerGamePointTotal >= Management.instance.GetPlayerManager().candySlider.value)
                {
                    winText.text = "Astounding!";
                    Management.instance.GetSoundManager().PlayAstounding();
                    Management.instance.GetSoundManager().PlayResultsPanelEffect(3);
                }
                else 
                {
                    winText.text = "Fantastic!";
                    Management.instance.GetSoundManager().PlayFabulous();
                    Management.instance.GetSoundManager().PlayResultsPanelEffect(3);
                }
            }
            else
            {
                winText.text = "Fantastic!";
                Management.instance.GetSoundManager().PlayFabulous();
                Management.instance.GetSoundManager().PlayResultsPanelEffect(3);
            }
        }

        // Turn on all objects required for winning results panel
        winText.gameObject.SetActive(true);
        winGameObjects.SetActive(true);

        // Turn off all objects required for losing results panel
        loseText.gameObject.SetActive(false);
        loseGameObjects.SetActive(false);

        winLossSkipButton.SetActive(true);

        // Activate Star Score
        playerStarRatingsHolder.SetActive(true);
        playerScoreHolder.SetActive(true);
        playerCandyCollectedHolder.SetActive(true);

        // Reset here so a skip pressed before this panel appeared does not cut the next delay
        // short.
        isGoingToSkip = false;
    }

    /// <summary>
    /// Mirrors the win panel for a zero-star result and hides the star, score and candy holders.
    /// </summary>
    private void ActivateLoseResultPanel()
    {
        Management.instance.GetSoundManager().PlayResultsPanelEffect(0);

        // Turn off all objects required for winning results panel
        winText.gameObject.SetActive(false);
        winGameObjects.SetActive(false);

        // Turn on all objects required for losing results panel
        loseText.gameObject.SetActive(true);
        loseGameObjects.SetActive(true);

        winLossSkipButton.SetActive(true);

        // Deactivate Star Score
        playerStarRatingsHolder.SetActive(false);
        playerScoreHolder.SetActive(false);
        playerCandyCollectedHolder.SetActive(false);

        isGoingToSkip = false;
    }

    public void DeactivateWinLoseText()
    {
        winText.gameObject.SetActive(false);
        loseText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Despawns the per-level leftovers: final star effects, score bar handle effects, units, pop
    /// effects and candy effects.
    /// </summary>
    public void ClearUnitsGameObject()
    {
        // Each holder's children are first copied into a list and then despawned from it, so the
        // transform being iterated is not changed mid-loop.
        List<Transform> tempChildList = new List<Transform>();
        List<Transform> popPfxTempChildList = new List<Transform>();
        List<Transform> scorePfxTempChildList = new List<Transform>();
        List<Transform> scoreBarHandleTempChildList = new List<Transform>();

        // Clear empties the list after one pass, so this outer loop runs at most once.
        while (finalStarPfx.Count > 0)
        {
            foreach (Transform child in finalStarPfx)
            {
                PoolMaster.Despawn(child.gameObject);
            }

            finalStarPfx.Clear();
        }

        // Each of these outer loops repeats until its holder reports no children. The shared list
        // is cleared after every pass so no transform is despawned twice.
        while (Management.instance.GetScorePfxManager().sliderHandleReached01.transform.childCount > 0)
        {
            foreach(Transform child in Management.instance.GetScorePfxManager().sliderHandleReached01.transform)
            {
                scoreBarHandleTempChildList.Add(child.transform);
            }

            foreach(Transform child in scoreBarHandleTempChildList)
            {
                PoolMaster.Despawn(child.gameObject);
            }

            scoreBarHandleTempChildList.Clear();
        }

        while (Management.instance.GetScorePfxManager().sliderHandleReached02.transform.childCount > 0)
        {
            foreach (Transform child in Management.instance.GetScorePfxManager().sliderHandleReached02.transform)
            {
                scoreBarHandleTempChildList.Add(child.transform);
            }

            foreach (Transform child in scoreBarHandleTempChildList)
            {
                PoolMaster.Despawn(child.gameObject);
            }

            scoreBarHandleTempChildList.Clear();
        }

        while (Management.instance.GetScorePfxManager().sliderHandleReached03.transform.childCount > 0)
        {
            foreach (Transform child in Management.instance.GetScorePfxManager().sliderHandleReached03.transform)
            {
                scoreBarHandleTempChildList.Add(child.transform);
            }

            foreach (Transform child in scoreBarHandleTempChildList)
            {
                PoolMaster.Despawn(child.gameObject);
            }

            scoreBarHandleTempChildList.Clear();
        }
        
        
        while (Management.instance.GetLevelManager().unitGO.transform.childCount > 0)
        {
            foreach (Transform child in Management.instance.GetLevelManager().unitGO.transform)
            {
                tempChildList.Add(child.transform);
            }
            
            foreach (Transform child in tempChildList)
            {
                // A unit with exactly one child has that child despawned on its own before the
                // unit itself.
                if(child.childCount == 1)
                {
                    PoolMaster.Despawn(child.GetChild(0).gameObject);
                }

                PoolMaster.Despawn(child.gameObject);
            }
            
            tempChildList.Clear();
        }

        while (Management.instance.GetLevelManager().popPfxHolder.transform.childCount > 0)
        {
            foreach (Transform child in Management.instance.GetLevelManager().popPfxHolder.transform)
            {
                popPfxTempChildList.Add(child.transform);
            }

            foreach (Transform child in popPfxTempChildList)
            {
                PoolMaster.Despawn(child.gameObject);
            }

            popPfxTempChildList.Clear();
        }

        while (Management.instance.GetScorePfxManager().candyHolder.transform.childCount > 0)
        {
            foreach (Transform child in Management.instance.GetScorePfxManager().candyHolder.transform)
            {
                scorePfxTempChildList.Add(child.transform);
            }

            foreach (Transform child in scorePfxTempChildList)
            {
                PoolMaster.Despawn(child.gameObject);
            }

            scorePfxTempChildList.Clear();
        }
    }

    /// <summary>
    /// Hooked to the results skip button; DelayResults polls the flag each frame during its 1.5
    /// second wait.
    /// </summary>
    public void ResultDelaySkipped()
    {
        isGoingToSkip = true;
    }

}
