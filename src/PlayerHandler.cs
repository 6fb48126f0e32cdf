/*
 * Tracks a player's lives (hearts), candy, per-level star ratings, in-level points, tutorial
 * switches and star-gate unlocks, keeping each in PlayerPrefs and mirroring it to the UI.
 * InitAfterDataLoad must run first: it loads the saved values, credits hearts earned while the app
 * was closed from a stored UTC timestamp, and redraws the map. Update then counts timeHolder down,
 * and RegenerateHeart adds hearts and re-stamps that time. In a level, SetSliderMaxValue puts the
 * star thresholds into slider values. AddGamePoints and MultiplyCurrentGamePoints rate the total
 * against them through GetCurrentScore and fire each star or candy effect once, until
 * ResetGamePoints clears the flags.
 */
using System.Collections.Generic;
using GoogleAnalytics;
using UnityEngine;
using UnityEngine.UI;
using System;

public class PlayerHandler : MonoBehaviour {
        
        #region HeartsCandyScoreData
        /// <summary>
        /// [NonSerialized] keeps these runtime values out of the Inspector and out of scene data,
        /// so each session they start from their defaults and InitAfterDataLoad fills them.
        /// playerPopCount is set back to 1 there and in ResetPopCounts.
        /// </summary>
        [NonSerialized]
        public int playerPopCount;

        /// <summary>
        /// Current lives. GetPlayerHeartScore replaces this initializer during InitAfterDataLoad
        /// and falls back to startHeartTotal when no HeartScore key is saved. SubtractHeart never
        /// takes it below 0, and AddHeart stops at startHeartTotal, but AddHeartSpecific can push
        /// it higher.
        /// </summary>
        [NonSerialized]
       	public int playerHeartTotal = 10;
        /// <summary>
        /// The heart cap, read from the StartHeartTotal key, or 3 when that key is absent.
        /// Regeneration in Update and the offline catch-up in InitAfterDataLoad both run only while
        /// playerHeartTotal is below it.
        /// </summary>
        [NonSerialized]
       	public int startHeartTotal;

        [NonSerialized]
        public  bool isPopping;
        public bool isCharged;
        public bool isBurning;

        //This determines the number of game pops
        [NonSerialized]
        public  int numPopTotal;
        [NonSerialized]
        public  int numPopLeft;
        [NonSerialized]
        public int numPops;
        /// <summary>
        /// GetCurrentScore compares numIcePops with the level's numIceForScore. ResetPopCounts
        /// zeroes it along with numPops.
        /// </summary>
        [NonSerialized]
        public int numIcePops;

        public Text uiMapHeartTotal;
        public Text uiGameHeartTotal;
        public Text heartStoreTimer;
        public Text gameHeartStoreTimer;
        public GameObject heartTimer;
        public GameObject gameHeartTimer;
        public GameObject heartFull;
        public GameObject gameHeartFull;
        public GameObject storeHeartCount;
        public GameObject gameStoreHeartCount;
        /// <summary>
        /// Hearts granted by each RegenerateHeart call through AddHeartSpecific, with no cap
        /// applied to the sum.
        /// </summary>
        public int heartRechargeAmount = 1;
        /// <summary>
        /// Seconds per regenerated heart. InitAfterDataLoad overwrites this default with the
        /// HeartRechargeRate key, or with the level manager's heartRechargeRate when that key is
        /// missing. It must be at least 1, because its integer cast is the divisor for the offline
        /// time there.
        /// </summary>
        public float addHeartTime = 30;
        /// <summary>
        /// Seconds left until the next heart. Update lowers it by frame time and InitAfterDataLoad
        /// lowers it by leftover offline time. Every path that regenerates or refills hearts sets
        /// it back to addHeartTime, and SetHeartTimerToUI formats it.
        /// </summary>
        private float timeHolder;
        /// <summary>
        /// Scratch values written by SetHeartTimerToUI when it splits timeHolder into minutes and
        /// seconds.
        /// </summary>
        private int minutes;
        private int seconds;

        //map star score and game scores
        [NonSerialized]
        public int playerStarScoreTotal;

        /// <summary>
        /// Display-only copy of the star total. SetFakeStarScoreTotal seeds it and
        /// AddFakeStarScoreToTotalUI counts it up on screen one star at a time, without touching
        /// the saved playerStarScoreTotal.
        /// </summary>
        [NonSerialized]
        public int fakeStarScoreTotal;

        /// <summary>
        /// Star rating of the current run, from 0 to 3. GetCurrentScore sets it from the point
        /// total, and AddGamePoints and MultiplyCurrentGamePoints put it back to 0 at their end.
        /// Anything reading it must therefore refresh it with GetCurrentScore first.
        /// </summary>
        [NonSerialized]
        public int playerStarScore;

        public Text uiMapStarScoreTotal;
        public Text uiGameStarScoreTotal;

        //candy for upgrades
        [NonSerialized]
        public int playerCandyTotal;
        [NonSerialized]
        public int playerPossibleCandyTotal;
        public Text uiMapCandyTotal;
        public Text uiGameCandyTotal;
        public Slider candySlider;

        /// <summary>
        /// Candy a new player starts with. GetPlayerCandyScore uses it when no CandyScore key is
        /// saved, and ResetPlayerCandyScore restores it.
        /// </summary>
        public int startCandyAmount;

        private int candyPointTotal;

        //game scores and multis      
        public Slider gamePointsSlider;
        /// <summary>
        /// Each star slider's value, not just its fill, is the point threshold for that star:
        /// SetSliderMaxValue writes the thresholds and GetCurrentScore reads them back. In the same
        /// way, candySlider's value is the total at which AddGamePoints drops the level's candy.
        /// </summary>
        public Slider sliderStar01;
        public Slider sliderStar02;
        public Slider sliderStar03;

        /// <summary>
        /// Points earned in the current level. InitAfterDataLoad and ResetGamePoints zero it.
        /// </summary>
        [NonSerialized]
        public int playerGamePointTotal;
        /// <summary>
        /// IncrementPlayerMultiplyer raises this by 2 per call, and InitAfterDataLoad and
        /// ResetGamePoints zero it.
        /// </summary>
        public int playerGamePointsMultiplier;

        /// <summary>
        /// Once-per-run guards, so each star's effect spawns only one time however many point
        /// additions follow. ResetGamePoints clears them.
        /// </summary>
        private bool hasShownPfxForScore01;
        private bool hasShownPfxForScore02;
        private bool hasShownPfxForScore03;
        /// <summary>
        /// The same guard for the candy drop. It works alongside the saved CandyCollected key,
        /// which stops the drop on later runs.
        /// </summary>
        public bool hasShownPfxForCandy;
        public Text gamePointsText;
        [NonSerialized]
        private int numPopMulti;

        /// <summary>
        /// AddGamePoints advances this sprite through the one-, two- and three-star bottles, and
        /// ResetBottleImage sets it back to emptyBottle.
        /// </summary>
        public Image bottleImg;
        public Sprite emptyBottle;
        public Sprite oneStarBottle;
        public Sprite twoStarBottle;
        public Sprite threeStarBottle;

        //FTUE
        public GameObject FTUEMap;
        /// <summary>
        /// Shared overlay that each SetTutorialData method switches together with its own
        /// first-pop, boost or minis overlay. Hiding any one of those therefore also hides this
        /// one.
        /// </summary>
        public GameObject FTUEGame;
        public GameObject FTUEFirstPop;
        public GameObject FTUEBoost;
        public GameObject FTUESelectBoost;
        public GameObject FTUEMinis;
        public GameObject FTUECsv;

        [NonSerialized]
        public int FTUECandyCount;

        [NonSerialized]
        public bool isLevelRepeat;

        [NonSerialized]
        public bool isFirstLevel;

        public int previousLevel;

        public int levelsPlayed;

        public bool isFirstLevelPlayedFBLogin;

        /// <summary>
        /// SetMapStarLevel sets this pair only when the next level's imgs[9] is still showing, so a
        /// replay that clears an already opened level leaves the flag false.
        /// </summary>
        public bool userUnlockedANewLevel;

        public int userUnlockedWhichLevel;

        public bool userClickedNextLevel;

        /// <summary>
        /// InitAfterDataLoad sets this true only when the FirstTimeInApp key is missing, then
        /// writes that key so later launches set it false.
        /// </summary>
        public bool firstTimeInApp;
        #endregion


        /////
        /////
        #region MapStars

        public Animator levelGroup;
        #endregion

        #region Hearts

        /// <summary>
        /// Runs every frame but acts only below the cap. timeHolder falls by Time.deltaTime, which
        /// is scaled time and so stops while Time.timeScale is 0, and the label is redrawn. At
        /// zero, RegenerateHeart adds hearts and restarts the countdown. Example: with addHeartTime
        /// 30 at 60 fps, one heart takes about 1800 frames.
        /// </summary>
        void Update(){
                //update loop to regen hearts
           		if (playerHeartTotal < startHeartTotal){
                         timeHolder -= Time.deltaTime;
                         SetHeartTimerToUI();
                 
                         // The test uses <= because a frame rarely ends exactly on zero. Any
                         // overshoot below zero is dropped, because RegenerateHeart resets the
                         // timer to a full addHeartTime.
                         if (timeHolder <= 0)
                                {
                                         RegenerateHeart();
                                }
                 }
        }

        void OnDestroy(){
                 // Flushes to disk every PlayerPrefs value staged during the session. The setters
                 // in this class only stage values and never call Save themselves.
                 PlayerPrefs.Save();
         }

        /// <summary>
        /// Single start-up entry point, run once saved data is available. The order matters. The
        /// recharge rate and the cap are read before GetPlayerHeartScore, which defaults to the
        /// cap, and the offline catch-up needs all three. The map and the star total load before
        /// their UI is drawn. The first-run check comes last, so its firstTimeInApp value overrides
        /// the one the catch-up set.
        /// </summary>
        public void InitAfterDataLoad(){ 
                // populate pool, etc
                PoolMaster.PreloadAll();
                //set pop count to 1
                playerPopCount = 1;
                isPopping = false;

                //init timeKeeper for hearts
                addHeartTime = PlayerPrefs.GetFloat("HeartRechargeRate",Management.instance.GetLevelManager().heartRechargeRate);
                // Starts a fresh, full countdown, which the offline catch-up below may shorten.
                timeHolder = addHeartTime;

                //get and set the players heart total when app launched
                startHeartTotal = PlayerPrefs.GetInt("StartHeartTotal", 3);
                // Must follow the StartHeartTotal read: a missing HeartScore key falls back to
                // startHeartTotal, so a new player starts with a full stock.
                GetPlayerHeartScore();
                // Starts the time manager's count. SubtractHeart reports it and restarts it when
                // hearts reach zero.
                Management.instance.GetTimeManager().StartGAHeartCountTimer();

                // The time of the last regeneration, or of a heart lost from a full stock, is kept
                // in UTC as six separate integer keys. The Day key is missing until the first
                // heart is lost or regenerated, or after ResetAllScores deletes it.
                if (PlayerPrefs.HasKey("DayOfLastHeartRegeneration")){
                        int day = PlayerPrefs.GetInt("DayOfLastHeartRegeneration");
                        int month = PlayerPrefs.GetInt("MonthOfLastHeartRegeneration");
                        int year = PlayerPrefs.GetInt("YearOfLastHeartRegeneration");
                        int hour = PlayerPrefs.GetInt("HourOfLastHeartRegeneration");
                        int minute = PlayerPrefs.GetInt("MinuteOfLastHeartRegeneration");
                        int second = PlayerPrefs.GetInt("SecondOfLastHeartRegeneration");

                        // Rebuilds the stamp as UTC, so subtracting UtcNow is not shifted by the
                        // device's time zone. Out-of-range stored parts would make this
                        // constructor throw ArgumentOutOfRangeException.
                        System.DateTime previousDT = new System.DateTime(year, month, day, hour, minute, second, System.DateTimeKind.Utc);

                        System.DateTime currentUTC;

                               currentUTC = System.DateTime.UtcNow;

                        Debug.Log("found this UTC datetime as time of last heart recharge: " + previousDT.ToString());

                        System.TimeSpan secondsPassed = currentUTC - previousDT;

                        float totaltime = (float)secondsPassed.TotalSeconds;

                        // The casts bind before the division, so this divides whole seconds by
                        // whole seconds per heart, as integers. Example: 95 s offline at 30 s per
                        // heart gives 3.
                        int heartsRegenerated = (int)totaltime / (int)addHeartTime;
                        // Caps the credit so a long absence earns at most one full refill. A
                        // negative span, as when the clock was set back, clamps to 0.
                        heartsRegenerated = Mathf.Clamp(heartsRegenerated,0,startHeartTotal);

                        // Offline seconds not spent on whole hearts, computed from the clamped
                        // count. Example: 95 s at 30 s per heart with 3 hearts credited leaves 95
                        // - 90 = 5 s.
                        float remainingTime = totaltime - heartsRegenerated * addHeartTime;

                        Debug.Log("this many seconds passed while the game was off: " + totaltime + ", earning this many hearts: " + heartsRegenerated + ", this much remaining time contributes to the heart timer: " + remainingTime);

                        // Catch-up happens only when time moved forward. If the clock was set
                        // back, totaltime is negative and the saved hearts and the timer stay as
                        // they were.
                        if (totaltime > 0){
                                //adds hearts for time elapsed
                                for (int i = 0; i < heartsRegenerated; i++)
                                {
                                 //refills hearts
                                        if (playerHeartTotal < startHeartTotal){
                                                // Each call adds heartRechargeAmount, resets
                                                // timeHolder and stamps the current time as the last
                                                // regeneration, so after the loop the saved stamp is
                                                // the launch time. The check inside the loop stops
                                                // further calls once the cap is reached.
                                                RegenerateHeart();
                                        }
                                }

                                //adjusts the timeholder if the player hasnt reached max heart total, and the timeholder is now in charge of keeping track of the heart regen timer for the remaining time
                                if (playerHeartTotal < startHeartTotal){
                                        // Carries the leftover offline seconds into the running
                                        // countdown. Example: 1 of 3 hearts, 40 s offline, 30 s
                                        // per heart. One heart is added and the timer reset to 30;
                                        // 10 s remain, so the next heart comes in 20 s.
                                        timeHolder -= remainingTime;
                                // if the player has reached the max heart total, we reset the timeholder
                                    }else
                                        {
                                                // With a full stock no countdown is needed, so a
                                                // whole interval is kept ready for the next loss.
                                                timeHolder = addHeartTime;
                                        }

                                //after regenerating hearts we wont need this, so we set to false
                                firstTimeInApp = false;
                        }

                }else{
                        //set player heart to total for first game
                        startHeartTotal = PlayerPrefs.GetInt("StartHeartTotal", 3);
                        // First-run branch: no stamp exists yet, and SubtractHeart writes one the
                        // first time a heart is lost.
                        Debug.Log("This is the first time the game is playing. Setting the hearts to: " + startHeartTotal);

                        //GA first time player
                         System.DateTime currentUTC;
                         currentUTC = System.DateTime.UtcNow;
                         // Reports a first launch to Google Analytics, with the current UTC time
                         // as text.
                         Client.SendEventHit("AppStartedFirstTime", "StartApp", currentUTC.ToString(), -1);
                }

                //set the text for hearts to screen
                SetPlayerHeartTotalToUI();

                //if hearts = max then set the timer off and show the full heart
                 if (playerHeartTotal == startHeartTotal)
                 {
                          // A full stock shows the full-heart badge on the map and in game and
                          // hides both countdowns; any other total does the reverse.
                          heartFull.SetActive(true);                          
                          gameHeartFull.SetActive(true);
                          heartTimer.SetActive(false);
                          gameHeartTimer.SetActive(false);
                 }
                 else
                 {
                          heartFull.SetActive(false);
                          gameHeartFull.SetActive(false);
                          heartTimer.SetActive(true);
                          gameHeartTimer.SetActive(true);
                 }

                // Cleared so that no stale rating is read before a level has been played.
                playerStarScore = 0;

                // Restores each level's star icons, and which level buttons can be pressed, from
                // the LevelScore keys.
                LoadMapStarLevelFromPlayerPrefs();
                
                // Loads the total before the next call draws it and refreshes each gate's cost.
                GetPlayerStarScoreTotal();
                SetPlayerStarScoreTotalToUI();				


                // Candy follows the same pattern: load from CandyScore, defaulting to
                // startCandyAmount, then draw.
                GetPlayerCandyScore();
                SetPlayerCandyTotalToUI();

                //game points
                playerGamePointTotal = 0;
        		// Per-level scoring state starts empty. Drawing it also sets the points slider to
        		// 0.
        		playerGamePointsMultiplier = 0;
                numPopMulti = 0;
        		SetPlayerGamePointsTotalToUI();

                //set levels played
                levelsPlayed = 0;
                
                //set level played flag for fb first login in
                isFirstLevelPlayedFBLogin = false;

                Management.instance.GetStoreManager().LoadStoreAmounts();

                // The FirstTimeInApp key is written only in the else branch below and is deleted
                // by ResetAllScores. This check therefore tells a first launch, or the first
                // launch after a reset, apart from a returning one.
                if (PlayerPrefs.HasKey("FirstTimeInApp")){
                	Debug.Log("Welcome back to game!");
                        firstTimeInApp = false;
                }else{
                	Debug.Log("Thanks for playing for the first time!");
                        firstTimeInApp = true;
                        isFirstLevel = true;
                        //tutorial firsto out of hearts flag
                        SavePlayerFirstOutOfHearts(false);
                        Management.instance.GetTimeManager().StartRecordTimeForRateMe();
                        PlayerPrefs.SetInt("FirstTimeInApp", 1);
                }

                // The minis tutorial key is written as off on every launch, whatever it held
                // before. TurnOnMinisFTUE reads this key.
                SaveTutorialMinisIsEnabled(false);

                //set map to last played level
                Management.instance.GetMapManager().StartSetLevelGroupToLastPlayed();
        }

        //deletes player props on scene load
        void DeleteEngineProps(){
                // For each level index, destroys every child under the matching child of the level
                // manager's propsHolder and spawnHolder. Both holders need at least GetLevelCount
                // children, or GetChild throws. Children are gathered into a list first, then
                // destroyed, and the list is cleared for the next level. Destroy takes effect at
                // the end of the frame, so the objects stay in the hierarchy until then.
                List<Transform> propList = new List<Transform>();
                List<Transform> spawnList = new List<Transform>();
                int levelnum = Management.instance.GetLevelManager().GetLevelCount();
                
                for (int i = 0; i < levelnum; i++) {
                        if (Management.instance.GetLevelManager().propsHolder.transform.GetChild(i).childCount > 0) {
                                foreach (Transform child in Management.instance.GetLevelManager().propsHolder.transform.GetChild(i))
                                {
                                        propList.Add(child.transform);
                                }
                                for (int jay = 0; jay < propList.Count; jay++)
                                {
                                        Destroy(propList[jay].gameObject);
                                }
                                propList.Clear();
                        }

                        if (Management.instance.GetLevelManager().spawnHolder.transform.GetChild(i).childCount > 0) {
                                foreach (Transform child in Management.instance.GetLevelManager().spawnHolder.transform.GetChild(i))
                                {
                                        spawnList.Add(child.transform);
                                }
                                for (int jay = 0; jay < spawnList.Count; jay++)
                                {
                                        Destroy(spawnList[jay].gameObject);
                                }
                                spawnList.Clear();
                        }
                }
        }

        /// <summary>
        /// Shows or hides the shared FTUEGame overlay together with the first-pop overlay. The
        /// Boost and Minis variants below do the same with their own overlay.
        /// </summary>
        public void SetTutorialData(bool isTutorialEnabled){

                if (isTutorialEnabled){
                        FTUEGame.SetActive(true);
                        FTUEFirstPop.SetActive(true);
                }else{
                        FTUEGame.SetActive(false);
                        FTUEFirstPop.SetActive(false);
                }
        }

         public void SetTutorialDataBoost(bool isTutorialEnabled){

                if (isTutorialEnabled){
                        FTUEGame.SetActive(true);
                        FTUEBoost.SetActive(true);
                }else{
                        FTUEGame.SetActive(false);
                        FTUEBoost.SetActive(false);
                }
        }

        public void SetTutorialDataMinis(bool isTutorialEnabled){
                
                if (isTutorialEnabled){
                        FTUEGame.SetActive(true);
                        FTUEMinis.SetActive(true);
                } else {
                        FTUEGame.SetActive(false);
                        FTUEMinis.SetActive(false);
                }
        }

        /// <summary>
        /// Tutorial keys store 1 for on and 0 for off and default to 1, so a player with no saved
        /// key sees every tutorial.
        /// </summary>
        public int GetTutorialData(){
                return PlayerPrefs.GetInt("TutorialOn",1);
        }

         public int GetTutorialDataBoost(){
                 return PlayerPrefs.GetInt("TutorialBoostOn",1);
         }
        
        public int GetTutorialDataMinis(){
                return PlayerPrefs.GetInt("TutorialMinisOn",1);
        }

        /// <summary>
        /// True while either the boost or the minis tutorial is still switched on.
        /// </summary>
        public bool GetTutorialBoostOrMini(){
                if (GetTutorialDataBoost() == 1 || GetTutorialDataMinis() == 1){
                        return true;
                }else{
                        return false;
                }
        }

        /// <summary>
        /// These setters write the 1 or 0 form that the getters above read back. None of them calls
        /// PlayerPrefs.Save, so the value reaches disk through a later save such as the one in
        /// OnDestroy.
        /// </summary>
        public void SaveTutorialIsEnabled(bool isTutorialEnabled){

                if (isTutorialEnabled){
                        PlayerPrefs.SetInt("TutorialOn",1);
                }else{
                        PlayerPrefs.SetInt("TutorialOn",0);
                }
        }

        public void SaveTutorialBoostIsEnabled(bool isTutorialEnabled){

                if (isTutorialEnabled){
                        PlayerPrefs.SetInt("TutorialBoostOn",1);
                }else{
                        PlayerPrefs.SetInt("TutorialBoostOn",0);
                }
        }

        public void SaveTutorialMinisIsEnabled(bool isTutorialEnabled){

                if (isTutorialEnabled){
                        PlayerPrefs.SetInt("TutorialMinisOn",1);
                }else{
                        PlayerPrefs.SetInt("TutorialMinisOn",0);
                }
        }

        /// <summary>
        /// Shows the boost tutorial only while its key is 1; otherwise it makes sure that tutorial
        /// is hidden.
        /// </summary>
        public void TurnOnBoostFTUE(){
                if (GetTutorialDataBoost() == 1){
                        SetTutorialDataBoost(true);
                }else{
                        SetTutorialDataBoost(false);
                }
        }

         /// <summary>
         /// Shows the boost-selection overlay unconditionally; no saved key guards it.
         /// </summary>
         public void TurnOnSelectBoostFTUE(){
                        FTUESelectBoost.SetActive(true);
         }

        public void TurnOnMinisFTUE(){
                if (GetTutorialDataMinis() == 1){
                        SetTutorialDataMinis(true);
                }else{
                        SetTutorialDataMinis(false);
                }
        }

         public void TurnOnCsvFTUE(){
                // This guard keeps the log line from repeating while the overlay is already
                // showing.
                if (!FTUECsv.activeSelf){
                       FTUECsv.SetActive(true);     
                       Debug.Log("CSVFTUE");  
                }
         }

        /// <summary>
        /// Turns all three tutorials back on; ResetAllScores calls it.
        /// </summary>
        void ResetTutorialData(){
                PlayerPrefs.SetInt("TutorialOn",1);
                PlayerPrefs.SetInt("TutorialBoostOn",1);
                PlayerPrefs.SetInt("TutorialMinisOn",1);
        }

        public int GetPlayCount(){
                int count = PlayerPrefs.GetInt("PlayCount",0);
                return count;
        }

        /// <summary>
        /// The play counter cycles 0, 1, 2, 0: below 2 it goes up by one, and at 2 it wraps to 0.
        /// The current level is used only in the log line.
        /// </summary>
        public void SaveAndIncrementPlayCount(){

                int currentLevel = Management.instance.GetLevelManager().GetCurrentLevel();
                int count = GetPlayCount();
                if (count < 2) {
                        count++;
                }else{
                        count = 0;
                }

                Debug.Log("Level:" + currentLevel + " Count:" + count);

                PlayerPrefs.SetInt("PlayCount",count);
        }

        void ResetPlayCount(){
                PlayerPrefs.SetInt("PlayCount",0);
        }
        #endregion

        #region Store
        /// <summary>
        /// Deducts the cost from candy, redraws the labels and saves. No balance check is made
        /// here, so a cost above the total leaves it negative.
        /// </summary>
        public void PurchaseHearts(int cost){
                playerCandyTotal = playerCandyTotal - cost;
                SetPlayerCandyTotalToUI();
                SavePlayerCandyScore();
        }

        /// <summary>
        /// Adds purchased candy, then redraws and saves in the same order as PurchaseHearts.
        /// </summary>
        public void PurchaseCandy(int candyAmount){
                playerCandyTotal = playerCandyTotal + candyAmount;
                SetPlayerCandyTotalToUI();
                SavePlayerCandyScore();
        }

        #endregion

        #region GameScoring
        /// <summary>
        /// Unity's Slider clamps value into its min..max range, so the bar stops at maxValue while
        /// the text still shows the full total.
        /// </summary>
        public void SetPlayerGamePointsTotalToUI(){
                gamePointsSlider.value = playerGamePointTotal;
                gamePointsText.text = playerGamePointTotal.ToString();
        }

        /// <summary>
        /// The CandyCollected key for a level holds 1 once that level's candy has dropped. The
        /// getter defaults to 0, and ResetCandyCollected zeroes the keys that exist.
        /// </summary>
        public void SaveCandyCollectedOnLevel(int currentLevel){
                PlayerPrefs.SetInt("CandyCollected" + currentLevel, 1);
        }

        public int GetCandyCollectedOnLevel(int currentLevel){
                return PlayerPrefs.GetInt("CandyCollected" + currentLevel, 0);
        }

        /// <summary>
        /// Returns the level's configured one-star threshold. When that is 0, it returns half the
        /// level's maximum points, computed as in SetSliderMaxValue. Example: 10 regular units at 5
        /// points and 2 fire units at 10 points, with no multi units, give a maximum of 70 and a
        /// threshold of 35.
        /// </summary>
        public int GetStar01Points(){
                int starPointTotal = 0;

                int currentLevel = Management.instance.GetLevelManager().GetCurrentLevel();

                // The level manager's per-level arrays are indexed by the current level, so each
                // must have an entry for it.
                if (Management.instance.GetLevelManager().starScore01[currentLevel] == 0) {

                        int unitMultis = Management.instance.GetLevelManager().unitMultiCount[currentLevel];
                        int unitM = 0;
                        // When the level has multi units, every unit's points are multiplied by
                        // twice their count. One multi unit doubles the 70 above to 140, giving a
                        // 70-point threshold.
                        int unitMC = unitMultis * 2;
                         
                        int unitReg = Management.instance.GetLevelManager().unitCount[currentLevel];
                        int unitF = Management.instance.GetLevelManager().unitFireCount[currentLevel];
                        int unitZ = Management.instance.GetLevelManager().unitZapCount[currentLevel];
                        int unitPsh = Management.instance.GetLevelManager().unitPushCount[currentLevel];
                        int unitPll = Management.instance.GetLevelManager().unitPullCount[currentLevel];
                        int unitMini = Management.instance.GetLevelManager().unitMiniCount[currentLevel];


                        int regPopPoint = Management.instance.GetLevelManager().regPopPoint;
                        int firePopPoint = Management.instance.GetLevelManager().firePopPoint;
                        int zapPopPoint = Management.instance.GetLevelManager().zapPopPoint;
                        int pushPopPoint = Management.instance.GetLevelManager().pushPopPoint;
                        int pullPopPoint = Management.instance.GetLevelManager().pullPopPoint;
                        int miniPopPoint = Management.instance.GetLevelManager().miniPopPoint;



                        // Without multi units the factor is left out, rather than applied as 0,
                        // which would zero the total.
                        if (unitMultis != 0){
                                unitM = unitM + (regPopPoint * unitMC * unitReg) + (firePopPoint * unitMC * unitF) + (zapPopPoint * unitMC * unitZ) + (pushPopPoint * unitMC * unitPsh) + (pullPopPoint * unitMC * unitPll) + (miniPopPoint * unitMC * unitMini);
                        }else{
                                unitM = unitM + regPopPoint * unitReg + firePopPoint * unitF + zapPopPoint * unitZ + pushPopPoint * unitPsh + pullPopPoint * unitPll + miniPopPoint * unitMini;
                        }

                        // Half the maximum, rounded by Mathf.RoundToInt, which sends an exact .5
                        // to the even neighbour. A maximum of 71 gives 35.5, which rounds to 36;
                        // 69 gives 34.5, which rounds to 34.
                        starPointTotal = Mathf.RoundToInt(unitM * 0.50f * 1.0f);                                         
                 }else{
                        //gets the pt score total star one
                        starPointTotal = Management.instance.GetLevelManager().starScore01[currentLevel];
                 }
                return starPointTotal;	
        }

        /// <summary>
        /// Must run before a level is scored. It sets every slider's range and the star and candy
        /// thresholds that GetCurrentScore and AddGamePoints read. The maximum is the level's total
        /// unit points, computed as in GetStar01Points. Which thresholds come from level data
        /// depends on which of starScore01..03 and candyScore the level sets to nonzero.
        /// </summary>
        public void SetSliderMaxValue(){

                int currentLevel = Management.instance.GetLevelManager().GetCurrentLevel();

        		int tempMaxPointTotal = 0;

                int unitMultis = Management.instance.GetLevelManager().unitMultiCount[currentLevel];
                int unitM = 0;
                int unitMC = unitMultis * 2;

                int unitReg = Management.instance.GetLevelManager().unitCount[currentLevel];
                int unitF = Management.instance.GetLevelManager().unitFireCount[currentLevel];
                int unitZ = Management.instance.GetLevelManager().unitZapCount[currentLevel];
                int unitPsh = Management.instance.GetLevelManager().unitPushCount[currentLevel];
                int unitPll = Management.instance.GetLevelManager().unitPullCount[currentLevel];
                int unitMini = Management.instance.GetLevelManager().unitMiniCount[currentLevel];


                int regPopPoint = Management.instance.GetLevelManager().regPopPoint;
                int firePopPoint = Management.instance.GetLevelManager().firePopPoint;
                int zapPopPoint = Management.instance.GetLevelManager().zapPopPoint;
                int pushPopPoint = Management.instance.GetLevelManager().pushPopPoint;
                int pullPopPoint = Management.instance.GetLevelManager().pullPopPoint;
                int miniPopPoint = Management.instance.GetLevelManager().miniPopPoint;



                if (unitMultis != 0){
                        unitM = unitM + (regPopPoint * unitMC * unitReg) + (firePopPoint * unitMC * unitF) + (zapPopPoint * unitMC * unitZ) + (pushPopPoint * unitMC * unitPsh) + (pullPopPoint * unitMC * unitPll) + (miniPopPoint * unitMC * unitMini);
                }else{
                        unitM = unitM + regPopPoint * unitReg + firePopPoint * unitF + zapPopPoint * unitZ + pushPopPoint * unitPsh + pullPopPoint * unitPll + miniPopPoint * unitMini;
                }

                // This maximum bounds all five sliders unless a branch below replaces it.
                tempMaxPointTotal = unitM;

                sliderStar01.maxValue = tempMaxPointTotal;
                sliderStar02.maxValue = tempMaxPointTotal;
                sliderStar03.maxValue = tempMaxPointTotal;
                candySlider.maxValue = tempMaxPointTotal;
                gamePointsSlider.maxValue = tempMaxPointTotal;

                int starScore01 = Management.instance.GetLevelManager().starScore01[currentLevel];
                int starScore02 = Management.instance.GetLevelManager().starScore02[currentLevel];
                int starScore03 = Management.instance.GetLevelManager().starScore03[currentLevel];
                int candyScore = Management.instance.GetLevelManager().candyScore[currentLevel];

                // No configured scores, so thresholds are fractions of the maximum. Example with a
                // maximum of 200: if the candy is already collected, they are 100, 150 and 200;
                // otherwise they are 100, 130 and 160, and the candy drops at 200.
                // candySlider.value is written only in the not-yet-collected case.
                if (starScore01 == 0 && starScore02 == 0 && starScore03 == 0 && candyScore == 0) {

                        if (Management.instance.GetPlayerManager().GetCandyCollectedOnLevel(currentLevel) == 1){
                                sliderStar01.value = Mathf.RoundToInt(tempMaxPointTotal * 0.50f);
                                sliderStar02.value = Mathf.RoundToInt(tempMaxPointTotal * 0.75f);
                                sliderStar03.value = tempMaxPointTotal;

                        }else{
                                sliderStar01.value = Mathf.RoundToInt(tempMaxPointTotal * 0.50f);
                                sliderStar02.value = Mathf.RoundToInt(tempMaxPointTotal * 0.65f);
                                sliderStar03.value = Mathf.RoundToInt(tempMaxPointTotal * 0.80f);
                                candySlider.value = tempMaxPointTotal;
                        }
                        
                } else if (starScore01 != 0 && starScore02 == 0 && starScore03 == 0 && candyScore == 0) {

                        // Only the one-star threshold is configured. The two- and three-star
                        // thresholds stay fractions of the maximum, as in the branch above.
                        if (Management.instance.GetPlayerManager().GetCandyCollectedOnLevel(currentLevel) == 1){
                                sliderStar01.value = Management.instance.GetLevelManager().starScore01[currentLevel];
                                sliderStar02.value = Mathf.RoundToInt(tempMaxPointTotal * 0.75f);
                                sliderStar03.value = tempMaxPointTotal;
                                
                        }else{
                                sliderStar01.value = Management.instance.GetLevelManager().starScore01[currentLevel];
                                sliderStar02.value = Mathf.RoundToInt(tempMaxPointTotal * 0.65f);
                                sliderStar03.value = Mathf.RoundToInt(tempMaxPointTotal * 0.80f);
                                candySlider.value = tempMaxPointTotal;
                        }
                } else if (starScore01 != 0 && starScore02 != 0 && starScore03 != 0 && candyScore == 0) {

                    	
                        // All three star thresholds are configured but the candy score is not.
                        // With the candy already collected, the three-star threshold becomes the
                        // maximum. Otherwise the configured values are used and the candy drops at
                        // the maximum.
                        if (Management.instance.GetPlayerManager().GetCandyCollectedOnLevel(currentLevel) == 1){
                                sliderStar01.value = Management.instance.GetLevelManager().starScore01[currentLevel];
                                sliderStar02.value = Management.instance.GetLevelManager().starScore02[currentLevel];
                                sliderStar03.value = tempMaxPointTotal;
                                
                        }else{
                                sliderStar01.value = Management.instance.GetLevelManager().starScore01[currentLevel];
                                sliderStar02.value = Management.instance.GetLevelManager().starScore02[currentLevel];
                                sliderStar03.value = Management.instance.GetLevelManager().starScore03[currentLevel];
                                candySlider.value = tempMaxPointTotal;
                        }

                         // When the level drops no candy, the three-star score becomes the top of
                         // every slider except candySlider, so a full bar means three stars. The
                         // configured thresholds are then written again under the new range.
                         if (Management.instance.GetLevelManager().candyDropAmount[currentLevel] == 0) {
                            	sliderStar01.maxValue = Management.instance.GetLevelManager().starScore03[currentLevel];
                            	sliderStar02.maxValue = Management.instance.GetLevelManager().starScore03[currentLevel];
                           	sliderStar03.maxValue = Management.instance.GetLevelManager().starScore03[currentLevel];
                            	gamePointsSlider.maxValue = Management.instance.GetLevelManager().starScore03[currentLevel];
                            	sliderStar01.value = Management.instance.GetLevelManager().starScore01[currentLevel];
                            	sliderStar02.value = Management.instance.GetLevelManager().starScore02[currentLevel];
                            	sliderStar03.value = Management.instance.GetLevelManager().starScore03[currentLevel];
                        	}
                } else if (starScore01 != 0 && starScore02 != 0 && starScore03 != 0 && candyScore != 0) {

                        // Every score is configured, so candyScore becomes the top of all sliders.
                        // With the candy collected, the thresholds move up one step, so the three
                        // markers sit at starScore02, starScore03 and candyScore. Otherwise they
                        // use starScore01..03, and the candy drops at candyScore.
                        tempMaxPointTotal = Management.instance.GetLevelManager().candyScore[currentLevel];
                        sliderStar01.maxValue = tempMaxPointTotal;
                        sliderStar02.maxValue = tempMaxPointTotal;
                        sliderStar03.maxValue = tempMaxPointTotal;
                        candySlider.maxValue = tempMaxPointTotal;
                        gamePointsSlider.maxValue = tempMaxPointTotal;


                        if (Management.instance.GetPlayerManager().GetCandyCollectedOnLevel(currentLevel) == 1){

                        	sliderStar01.value = Management.instance.GetLevelManager().starScore02[currentLevel];
                        	sliderStar02.value = Management.instance.GetLevelManager().starScore03[currentLevel];
                        	sliderStar03.value = Management.instance.GetLevelManager().candyScore[currentLevel];

                        }else{
                        	sliderStar01.value = Management.instance.GetLevelManager().starScore01[currentLevel];
                        	sliderStar02.value = Management.instance.GetLevelManager().starScore02[currentLevel];
                        	sliderStar03.value = Management.instance.GetLevelManager().starScore03[currentLevel];
                        	candySlider.value = Management.instance.GetLevelManager().candyScore[currentLevel];
                        }
                }
        }

        /// <summary>
        /// Adds points, redraws them and rates the new total with GetCurrentScore. It then fires
        /// each star effect, and sets the bottle sprite, for every threshold just reached, once per
        /// run. If several stars are crossed in one call, their effects spawn in ascending order
        /// and the highest bottle is the one left showing.
        /// </summary>
        public void AddGamePoints(int amount){
                //add to player point total
                playerGamePointTotal = playerGamePointTotal + amount;
                SetPlayerGamePointsTotalToUI();  

                GetCurrentScore();

               if (playerStarScore >= 1 && hasShownPfxForScore01 == false) {
                                hasShownPfxForScore01 = true;
                                Management.instance.GetScorePfxManager().SpawnSliderStars(1);
                                bottleImg.sprite = oneStarBottle;
                        }
                        if (playerStarScore >= 2 && hasShownPfxForScore02 == false) {
                                hasShownPfxForScore02 = true;
                                Management.instance.GetScorePfxManager().SpawnSliderStars(2);
                                if (hasShownPfxForScore01 == false) {
                                        Management.instance.GetScorePfxManager().SpawnSliderStars(1);
                                }
                                bottleImg.sprite = twoStarBottle;
                        }
                        if (playerStarScore >= 3 && hasShownPfxForScore03 == false) {
                                hasShownPfxForScore03 = true;
                                Management.instance.GetScorePfxManager().SpawnSliderStars(3);
                                if (hasShownPfxForScore01 == false) {
                                        Management.instance.GetScorePfxManager().SpawnSliderStars(1);
                                }
                                if (hasShownPfxForScore02 == false) {
                                        Management.instance.GetScorePfxManager().SpawnSliderStars(2);
                                }
                                bottleImg.sprite = threeStarBottle;
                        }

                int currentLevel = Management.instance.GetLevelManager().GetCurrentLevel();
				// The candy drops once, only when all of these hold: this level's candy is not yet
				// saved as collected, the level has a drop amount, the total has reached
				// candySlider.value, and it has not dropped this run. The collected flag is saved
				// straight away, so replays do not drop it again.
				if (GetCandyCollectedOnLevel(currentLevel) == 0 && Management.instance.GetLevelManager().candyDropAmount[currentLevel] != 0 && playerGamePointTotal >= candySlider.value && hasShownPfxForCandy == false){
                        Management.instance.GetScorePfxManager().SpawnCandy(Management.instance.GetLevelManager().candyDropAmount[currentLevel]);
                        hasShownPfxForCandy = true;
                        SaveCandyCollectedOnLevel(currentLevel);
				}
				// Clearing the rating means the next call rates from scratch. Code that reads
				// playerStarScore later must call GetCurrentScore itself.
				playerStarScore = 0;
        }

        /// <summary>
        /// Doubles the whole total, so 70 becomes 140, then runs the same once-per-run star and
        /// candy checks as AddGamePoints.
        /// </summary>
        public void MultiplyCurrentGamePoints(){
                
                playerGamePointTotal = playerGamePointTotal*2;
                SetPlayerGamePointsTotalToUI();  

                GetCurrentScore();

                if (playerStarScore >= 1 && hasShownPfxForScore01 == false) {
                        hasShownPfxForScore01 = true;
                        Management.instance.GetScorePfxManager().SpawnSliderStars(1);
                }
                if (playerStarScore >= 2 && hasShownPfxForScore02 == false) {
                        hasShownPfxForScore02 = true;
                        Management.instance.GetScorePfxManager().SpawnSliderStars(2);
                }
                if (playerStarScore >= 3 && hasShownPfxForScore03 == false) {
                        hasShownPfxForScore03 = true;
                        Management.instance.GetScorePfxManager().SpawnSliderStars(3);
                }

                int currentLevel = Management.instance.GetLevelManager().GetCurrentLevel();
                if (GetCandyCollectedOnLevel(currentLevel) == 0 && Management.instance.GetLevelManager().candyDropAmount[currentLevel] != 0 && playerGamePointTotal >= candySlider.value && hasShownPfxForCandy == false){
                        Management.instance.GetScorePfxManager().SpawnCandy(Management.instance.GetLevelManager().candyDropAmount[currentLevel]);
                        hasShownPfxForCandy = true;
                        SaveCandyCollectedOnLevel(currentLevel);
                }
                playerStarScore = 0;
                //set to zero so subsequent pops dont have an earlier star pop count, which will produce and over frequency of multiple star pops
        }

        public void CalculatePopMultiNum(){
        }

        /// <summary>
        /// Each call adds 2, so three calls give 6. ResetGamePoints and InitAfterDataLoad reset it
        /// to 0.
        /// </summary>
        public void IncrementPlayerMultiplyer(){

                playerGamePointsMultiplier = playerGamePointsMultiplier + 2;

        }

        /// <summary>
        /// Prepares scoring for a new run. It zeroes the points and multiplier state and clears the
        /// once-per-run flags, so stars and candy can fire again. It also clears the score effect
        /// manager's current multiplier. Saved data such as the CandyCollected keys is left
        /// untouched.
        /// </summary>
        public void ResetGamePoints(){
                playerGamePointTotal = 0;
                SetPlayerGamePointsTotalToUI();
                playerGamePointsMultiplier = 0;
                numPopMulti = 0;
                gamePointsSlider.value = playerGamePointTotal;
                hasShownPfxForScore01 = false;
                hasShownPfxForScore02 = false;
                hasShownPfxForScore03 = false;
                hasShownPfxForCandy = false;
                Management.instance.GetScorePfxManager().currentMultiplier = null;
        }

        public void ResetBottleImage(){
                bottleImg.sprite = emptyBottle;
        }

        /// <summary>
        /// Only CandyCollected keys that already exist are zeroed. Levels with no key need none,
        /// because the getter defaults them to 0.
        /// </summary>
        public void ResetCandyCollected(){
                int levelCount = Management.instance.GetLevelManager().GetLevelCount();

                for (int i = 0; i < levelCount; i++){
                        if (PlayerPrefs.HasKey("CandyCollected" + i)){
                                PlayerPrefs.SetInt("CandyCollected" + i, 0);
                        }
                }	
        }
        #endregion
        #region Star Gates
		/// <summary>
		/// The StarGateUnlocked key for a level group holds 1 once its gate is open. The getter
		/// defaults to 0, and ResetStarGates writes 0 for each gate's levelGroupLocked.
		/// </summary>
		public void SaveStarGateData(int levelLocked){
			PlayerPrefs.SetInt("StarGateUnlocked" + levelLocked, 1);
		}

		public int GetStarGateData(int levelLocked){
			return PlayerPrefs.GetInt("StarGateUnlocked" + levelLocked, 0);
		}	

		public void LoadStarGateDataFromPlayerPrefs(){
			Management.instance.GetMapManager().ActivateStarGatesOpened();
		}

		#region Star Score Adding
		//testing
		public void AddStarForTesting(){
			// Adds one star, redraws the totals and gate costs, then saves.
			playerStarScoreTotal++;
			SetPlayerStarScoreTotalToUI();
			SavePlayerStarScoreTotal();
		}

        public void ResetStarGates(){
                int currentGateNum = Management.instance.GetLevelStarGOManager().gates.Count;

                for (int i = 0; i < currentGateNum; i++){
                        PlayerPrefs.SetInt("StarGateUnlocked" + Management.instance.GetLevelStarGOManager().gates[i].levelGroupLocked , 0);
                }
        }
		#endregion

		#endregion
        #region Hearts
       	public void SavePlayerHeartScore(){
                PlayerPrefs.SetInt("HeartScore", playerHeartTotal);
        }

        public void SetPlayerHeartTotalToUI(){
                //render player hearts left
                uiMapHeartTotal.text = playerHeartTotal.ToString();
                uiGameHeartTotal.text = playerHeartTotal.ToString();
        }

        //logic for heart recharge text
        public void SetHeartTimerToUI(){
                //show the timer for heart regenerate
                minutes = Mathf.FloorToInt(timeHolder / 60);
                // Splits timeHolder into minutes and seconds and shows them as mm:ss on both the
                // store timer and the in-game timer. Example: 95.7 gives 1 minute and floor(35.7)
                // = 35 seconds, shown as 01:35.
                seconds = Mathf.FloorToInt(timeHolder - minutes * 60);
                string heartTimerText = string.Format("{0:00}:{1:00}", minutes, seconds );
                // display score to UI
                heartStoreTimer.text = heartTimerText;
                gameHeartStoreTimer.text = heartTimerText;
        }

        //this previously ran on awake, but since we are loading only playerprefs for user data, moved to declaritive init that is called after PlayerPrefsDataLoad() method is called in load manager
        public void GetPlayerHeartScore(){
                // Must run after startHeartTotal is read, since that cap is the default when no
                // HeartScore key exists.
                playerHeartTotal = PlayerPrefs.GetInt("HeartScore",startHeartTotal);
        }

        /// <summary>
        /// PlayerFirstOutOfHearts holds 1 once the player has reached zero hearts. SubtractHeart
        /// sets it and reports whether this was the first time, and ResetPlayerHeartScore clears
        /// it.
        /// </summary>
        public void SavePlayerFirstOutOfHearts(bool condition){
                if (condition){
                        PlayerPrefs.SetInt("PlayerFirstOutOfHearts",1);
                }else{
                        PlayerPrefs.SetInt("PlayerFirstOutOfHearts",0);
                }
        }

        public int GetPlayerFirstOutOfHearts(){
                return PlayerPrefs.GetInt("PlayerFirstOutOfHearts",0);
        }

        /// <summary>
        /// Called by Update when the countdown ends, and by the offline catch-up in
        /// InitAfterDataLoad. It adds heartRechargeAmount, plays a heart effect and restarts the
        /// countdown. It then stamps the current UTC time in the six keys that InitAfterDataLoad
        /// reads to credit offline time.
        /// </summary>
        void RegenerateHeart()
         {
                 //adds hearts
                 AddHeartSpecific(heartRechargeAmount);
                 //visual feedback
                 Management.instance.GetScorePfxManager().SpawnHeart();
                 //reset the timer
                 timeHolder = addHeartTime;
                 //we just updated the regeneration datetime, so we need to update our UTC datetime reference in playerprefs for the user
                 System.DateTime currentUTC;
                 //each scene must call on system date/time to get accurate real world time
                 currentUTC = System.DateTime.UtcNow;

                 // Each part of the time gets its own integer key. The reader rebuilds a DateTime
                 // with DateTimeKind.Utc, so these must stay UtcNow values.
                 PlayerPrefs.SetInt("DayOfLastHeartRegeneration", currentUTC.Day);
                 PlayerPrefs.SetInt("MonthOfLastHeartRegeneration", currentUTC.Month);
                 PlayerPrefs.SetInt("YearOfLastHeartRegeneration", currentUTC.Year);
                 PlayerPrefs.SetInt("HourOfLastHeartRegeneration", currentUTC.Hour);
                 PlayerPrefs.SetInt("MinuteOfLastHeartRegeneration", currentUTC.Minute);
                 PlayerPrefs.SetInt("SecondOfLastHeartRegeneration", currentUTC.Second);
                 Debug.Log("Writing this UTC datetime to playerprefs as the time of last heart recharge: " + currentUTC.ToString());
         }

        /// <summary>
        /// Adds one heart only below the cap; at the cap the call just redraws and saves. Reaching
        /// the cap shows the full badges, resets and redraws the countdown, and hides the timers
        /// and the store counters.
        /// </summary>
        public void AddHeart()
        {
                if (playerHeartTotal < startHeartTotal){
                        playerHeartTotal++;
                        storeHeartCount.GetComponent<Text>().text = "x " + playerHeartTotal.ToString();
                        gameStoreHeartCount.GetComponent<Text>().text = "x " + playerHeartTotal.ToString();
                }

                if (playerHeartTotal == startHeartTotal)
                {
                        heartFull.SetActive(true);                          
                        gameHeartFull.SetActive(true);
                        timeHolder = addHeartTime;
                        SetHeartTimerToUI();
                        heartTimer.SetActive(false);
                        gameHeartTimer.SetActive(false);
                        storeHeartCount.SetActive(false);
                        gameStoreHeartCount.SetActive(false);
                }
                SetPlayerHeartTotalToUI();
                SavePlayerHeartScore();
        }

        /// <summary>
        /// Adds any number of hearts with no cap, so 2 plus 3 gives 5 even with a cap of 3.
        /// Reaching or passing the cap shows the full state. Update then stops counting, because
        /// the total is no longer below the cap.
        /// </summary>
        public void AddHeartSpecific(int numberHearts)
        {
                playerHeartTotal = playerHeartTotal + numberHearts;
                storeHeartCount.GetComponent<Text>().text = "x " + playerHeartTotal.ToString();
                gameStoreHeartCount.GetComponent<Text>().text = "x " + playerHeartTotal.ToString();

                if (playerHeartTotal >= startHeartTotal)
                {
                        heartFull.SetActive(true);                          
                        gameHeartFull.SetActive(true);
                        timeHolder = addHeartTime;
                        SetHeartTimerToUI();
                        heartTimer.SetActive(false);
                        gameHeartTimer.SetActive(false);
                        storeHeartCount.SetActive(false);
                        gameStoreHeartCount.SetActive(false);
                }
                SetPlayerHeartTotalToUI();
                SavePlayerHeartScore();
        }

        /// <summary>
        /// Sets hearts to exactly the cap and shows the full state, whatever the previous total
        /// was.
        /// </summary>
        public void MaxHearts(){
                playerHeartTotal = startHeartTotal;
                heartFull.SetActive(true);                          
                gameHeartFull.SetActive(true);
                timeHolder = addHeartTime;
                SetHeartTimerToUI();
                heartTimer.SetActive(false);
                gameHeartTimer.SetActive(false);
                storeHeartCount.SetActive(false);
                gameStoreHeartCount.SetActive(false);
                SetPlayerHeartTotalToUI();
                SavePlayerHeartScore();
        }

        /// <summary>
        /// Takes one heart when any remain and switches the UI to the counting state. At zero it
        /// only keeps the total at 0.
        /// </summary>
        public void SubtractHeart()
        {
                if (playerHeartTotal > 0){
                        playerHeartTotal--;
                        heartFull.SetActive(false);
                        gameHeartFull.SetActive(false);
                        heartTimer.SetActive(true);
                        gameHeartTimer.SetActive(true);
                        storeHeartCount.SetActive(true);
                        gameStoreHeartCount.SetActive(true);
                }
                else
                {
                        playerHeartTotal = 0;
                }

                // The stamp is written when none exists, or when this loss has just broken a full
                // stock (the cap minus one), so regeneration is measured from that loss. Later
                // losses keep the earlier stamp, which still marks when the running countdown
                // began. Example with a cap of 3: losing from 3 to 2 stamps the time; losing from
                // 2 to 1 does not.
                if (!PlayerPrefs.HasKey("DayOfLastHeartRegeneration") || playerHeartTotal == startHeartTotal - 1) {
                        System.DateTime currentUTC;
                        //each scene must call on system date/time to get accurate real world time
                         currentUTC = System.DateTime.UtcNow;
                         PlayerPrefs.SetInt("DayOfLastHeartRegeneration", currentUTC.Day);
                         PlayerPrefs.SetInt("MonthOfLastHeartRegeneration", currentUTC.Month);
                         PlayerPrefs.SetInt("YearOfLastHeartRegeneration", currentUTC.Year);
                         PlayerPrefs.SetInt("HourOfLastHeartRegeneration", currentUTC.Hour);
                         PlayerPrefs.SetInt("MinuteOfLastHeartRegeneration", currentUTC.Minute);
                         PlayerPrefs.SetInt("SecondOfLastHeartRegeneration", currentUTC.Second);
                         Debug.Log("Writing this UTC datetime to playerprefs as the time when a heart was lost: " + currentUTC.ToString());
                }
                 
                SetPlayerHeartTotalToUI();
                SavePlayerHeartScore();

                // On reaching zero, reports to Google Analytics the level, the time manager's
                // counted time and whether this is the first time out of hearts, recording that it
                // now has happened. It then restarts that count.
                if (playerHeartTotal == 0){
                        string userOutOfHearts = string.Empty;
                        if (GetPlayerFirstOutOfHearts() == 0){
                                userOutOfHearts = "IsFirstTimeOutOfHearts:TRUE";
                                SavePlayerFirstOutOfHearts(true);
                        }else{
                                userOutOfHearts = "IsFirstTimeOutOfHearts:FALSE";
                        }
                        string startHeartTime = Management.instance.GetTimeManager().ReturnStartGAHeartCountTime();
                        string level = Management.instance.GetLevelManager().GetCurrentLevel().ToString();
                        Client.SendEventHit("TimeHeartsAtZero", level, startHeartTime + " seconds/" + userOutOfHearts, -1);
                        Management.instance.GetTimeManager().StartGAHeartCountTimer();
                 }
        }

        /// <summary>
        /// Refills to the cap, restarts the countdown, saves and redraws, and marks the player as
        /// never having run out of hearts. The badge and timer objects are left as they are.
        /// </summary>
        public void ResetPlayerHeartScore(){
                playerHeartTotal = startHeartTotal;
                timeHolder = addHeartTime;
                SavePlayerHeartScore();
                SetPlayerHeartTotalToUI();
                SavePlayerFirstOutOfHearts(false);
        }
        #endregion
        #region PopCountingAndMapStars

        /// <summary>
        /// Clears the counters for a new attempt; playerPopCount goes back to 1, as in
        /// InitAfterDataLoad.
        /// </summary>
        public void ResetPopCounts(){
                 playerPopCount = 1;
                		playerStarScore = 0;
                		playerPossibleCandyTotal = 0;
                        numPops = 0;
                        numIcePops = 0;
        }

        /// <summary>
        /// Rates playerGamePointTotal against the star thresholds held in the three slider values,
        /// so SetSliderMaxValue must already have run for this level. Example with thresholds 100,
        /// 130 and 160: 99 points give 0 stars, 140 give 2, and 160 give 3.
        /// </summary>
        public void GetCurrentScore(){
                int currentLevel = Management.instance.GetLevelManager().GetCurrentLevel();

                int numIce = Management.instance.GetLevelManager().numIceForScore[currentLevel];

                int star3pt = 0; 
                int star2pt = 0; 
                int star1pt = 0;

                // Thresholds are read back from the slider values and rounded to whole points.
                star1pt = Mathf.RoundToInt(sliderStar01.value);
                star2pt = Mathf.RoundToInt(sliderStar02.value);
                star3pt = Mathf.RoundToInt(sliderStar03.value);

                if (numIce == 0){
                               if (playerGamePointTotal < star1pt) {   
                                         playerStarScore = 0;
                                     } else if (playerGamePointTotal >= star1pt && playerGamePointTotal < star2pt) {
                                         playerStarScore = 1;
                                     } else if (playerGamePointTotal >= star2pt && playerGamePointTotal < star3pt) {
                                         playerStarScore = 2;
                                     } 
                               if (playerGamePointTotal >= star3pt) {
                                         playerStarScore = 3;
                                     }
                     }else{   
                                 // For levels that count ice (numIceForScore above 0), ratings
                                 // also depend on numIcePops. One star needs exactly numIce ice
                                 // pops; two or three need at least numIce. Example with numIce 3,
                                 // thresholds 100, 130 and 160, and 3 ice pops: 140 points give 2
                                 // stars.
                                 if (playerGamePointTotal < star1pt && numIcePops < numIce) {
                                         playerStarScore = 0;
                                 } else if (playerGamePointTotal >= star1pt && playerGamePointTotal < star2pt && numIcePops == numIce) {
                                         playerStarScore = 1;
                                 } else if (playerGamePointTotal >= star2pt && playerGamePointTotal < star3pt && numIcePops >= numIce) {
                                         playerStarScore = 2;
                                 } 
                               if (playerGamePointTotal >= star3pt && numIcePops >= numIce) {
                                         playerStarScore = 3;
                                 }
             }
        }

        /// <summary>
        /// MenuStarImgsList holds one object per rating from 0 to 3. The entry at index
        /// playerStarScore is shown and the other three are hidden; values outside 0..3 change
        /// nothing.
        /// </summary>
        public void SetImgsForScore() {
                switch (playerStarScore) {
                    case 0:
                        Management.instance.GetLevelStarGOManager().MenuStarImgsList[0].SetActive(true);
                        Management.instance.GetLevelStarGOManager().MenuStarImgsList[1].SetActive(false);
                        Management.instance.GetLevelStarGOManager().MenuStarImgsList[2].SetActive(false);
                        Management.instance.GetLevelStarGOManager().MenuStarImgsList[3].SetActive(false);
                        break;
                    case 1:
                        Management.instance.GetLevelStarGOManager().MenuStarImgsList[0].SetActive(false);
                        Management.instance.GetLevelStarGOManager().MenuStarImgsList[1].SetActive(true);
                        Management.instance.GetLevelStarGOManager().MenuStarImgsList[2].SetActive(false);
                        Management.instance.GetLevelStarGOManager().MenuStarImgsList[3].SetActive(false);
                        break;
                    case 2:
                        Management.instance.GetLevelStarGOManager().MenuStarImgsList[0].SetActive(false);
                        Management.instance.GetLevelStarGOManager().MenuStarImgsList[1].SetActive(false);
                        Management.instance.GetLevelStarGOManager().MenuStarImgsList[2].SetActive(true);
                        Management.instance.GetLevelStarGOManager().MenuStarImgsList[3].SetActive(false);
                        break;
                    case 3:
                        Management.instance.GetLevelStarGOManager().MenuStarImgsList[0].SetActive(false);
                        Management.instance.GetLevelStarGOManager().MenuStarImgsList[1].SetActive(false);
                        Management.instance.GetLevelStarGOManager().MenuStarImgsList[2].SetActive(false);
                        Management.instance.GetLevelStarGOManager().MenuStarImgsList[3].SetActive(true);
                        break;
                    default:
                        break;
                }
            }

        /// <summary>
        /// Updates the current level's map icon only when this run's rating beats the saved
        /// LevelScore, then opens the next level. It reads playerStarScore, so GetCurrentScore must
        /// have refreshed it, and the saved score must not yet have been overwritten.
        /// </summary>
        public void SetMapStarLevel(){
                int currentLevel = Management.instance.GetLevelManager().GetCurrentLevel();

                 if (playerStarScore > GetPlayerScore(currentLevel)){
                         if (playerStarScore == 0) {

                                 // imgs[1] to imgs[4] follow the rating from 0 to 3, and imgs[5]
                                 // to imgs[8] are a second set in the same order. Exactly one
                                 // object in each set is shown.
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[1].SetActive(true);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[2].SetActive(false);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[3].SetActive(false);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[4].SetActive(false);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[5].SetActive(true);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[6].SetActive(false);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[7].SetActive(false);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[8].SetActive(false);
                             }
                             else if (playerStarScore == 1) {
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[1].SetActive(false);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[2].SetActive(true);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[3].SetActive(false);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[4].SetActive(false);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[5].SetActive(false);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[6].SetActive(true);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[7].SetActive(false);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[8].SetActive(false);

                                 // Child 5 of the level button imgs[0] holds the level-number
                                 // Text. levelNumColor[2] is the colour
                                 // LoadMapStarLevelFromPlayerPrefs also gives to levels with
                                 // stars.
                                 Text levelNum = Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[0].gameObject.transform.GetChild(5).GetComponent<Text>();
                                 levelNum.color = Management.instance.GetLevelStarGOManager().levelNumColor[2];
                             }
                             else if (playerStarScore == 2) {
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[1].SetActive(false);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[2].SetActive(false);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[3].SetActive(true);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[4].SetActive(false);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[5].SetActive(false);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[6].SetActive(false);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[7].SetActive(true);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[8].SetActive(false);

                                 Text levelNum = Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[0].gameObject.transform.GetChild(5).GetComponent<Text>();
                                 levelNum.color = Management.instance.GetLevelStarGOManager().levelNumColor[2];
                             }
                             else if (playerStarScore == 3) {
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[1].SetActive(false);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[2].SetActive(false);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[3].SetActive(false);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[4].SetActive(true);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[5].SetActive(false);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[6].SetActive(false);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[7].SetActive(false);
                                 Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[8].SetActive(true);

                                 Text levelNum = Management.instance.GetLevelStarGOManager().levels[currentLevel].imgs[0].gameObject.transform.GetChild(5).GetComponent<Text>();
                                 levelNum.color = Management.instance.GetLevelStarGOManager().levelNumColor[2];
                             }
                 }

                // Any rating above 0 opens the next level, if it exists and has no saved stars.
                // imgs[9] is the object LoadMapStarLevelFromPlayerPrefs shows only on levels whose
                // button it disables, so finding it active marks a first unlock rather than a
                // replay. Example: 2 stars on level 4, with level 5 unscored and its imgs[9]
                // showing, sets userUnlockedWhichLevel to 5.
                if (playerStarScore > 0 && currentLevel != Management.instance.GetLevelManager().GetLevelCount()){
                	int nextLevel = currentLevel + 1;
                 	if (nextLevel < Management.instance.GetLevelManager().GetLevelCount() && GetPlayerScore(nextLevel) == 0){
                                        if (Management.instance.GetLevelStarGOManager().levels[nextLevel].imgs[9].activeSelf == false){
                                                Debug.Log("a new level has score 0 but has been already unlocked.");
                                                userUnlockedANewLevel = false;
                                        }else{
                                                Debug.Log("a new level is being unlocked.");
                                                userUnlockedANewLevel = true;
                                                userUnlockedWhichLevel = nextLevel;
                                        }

                		Management.instance.GetLevelStarGOManager().levels[nextLevel].imgs[0].GetComponent<Button>().interactable = true;
                	}
                }
        }

        /// <summary>
        /// Writes a rating for any given level under the same LevelScore key that GetPlayerScore
        /// reads.
        /// </summary>
        void SavePlayerScore(int currentLevel, int score){
                 PlayerPrefs.SetInt("LevelScore" + currentLevel , score);

         }

        /// <summary>
        /// Writes playerStarScore as it stands for the current level.
        /// CheckStarScoreAgainstSavedScore and SetMapStarLevel compare against this key, so they
        /// must run before it.
        /// </summary>
        public void SavePlayerScoreInScoreHandler(){
                int currentLevel = Management.instance.GetLevelManager().GetCurrentLevel();
                 PlayerPrefs.SetInt("LevelScore" + currentLevel , playerStarScore);
         }

        /// <summary>
        /// The saved rating, from 0 to 3, with 0 for a level never scored. The map logic treats 0
        /// as not yet cleared.
        /// </summary>
        public int GetPlayerScore(int currentLevel){
                 return PlayerPrefs.GetInt("LevelScore" + currentLevel, 0);
        }

         /// <summary>
         /// Returns the index just before the first level with no saved stars. Example: scores 2,
         /// 1, 0 give 1. If the first level is unscored, Mathf.Max makes the result 0; if every
         /// level is scored, the last index is returned.
         /// </summary>
         public int GetPlayerHighestLevelReached(){
                 int currentScore;
                 int currentLevelHold = Management.instance.GetLevelManager().GetLevelCount() - 1;
                 for (int i = 0; i < Management.instance.GetLevelManager().GetLevelCount(); i++){
                         currentScore = PlayerPrefs.GetInt("LevelScore" + i, 0);
                         if (currentScore == 0){
                                 currentLevelHold = Mathf.Max(i - 1, 0);
                                 break;
                         }
                 }
                 return currentLevelHold;
         }

         /// <summary>
         /// Reads the same LevelScore key as GetPlayerScore, for the current level.
         /// </summary>
         public int GetSavedScore(){
                 int currentLevel = Management.instance.GetLevelManager().GetCurrentLevel();

                 return PlayerPrefs.GetInt("LevelScore" + currentLevel, 0);
         }

         /// <summary>
         /// Rebuilds every map node from its LevelScore key. Level 0 can always be played. An
         /// unscored level right after a scored one is the next to play: it shows the 0-star icons
         /// and its parent's Animator is stored in levelGroup. Other unscored levels get a disabled
         /// button and imgs[9]. Scored levels show their 1- to 3-star icons.
         /// </summary>
         void LoadMapStarLevelFromPlayerPrefs() {

                int levelCount = Management.instance.GetLevelManager().GetLevelCount();

                Text levelNum = null;
                for (int i = 0; i < levelCount; i++){
                        if (GetPlayerScore(i) == 0) {
                                if (i == 0) {
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[0].GetComponent<Button>().interactable = true;
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[1].SetActive(true);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[2].SetActive(false);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[3].SetActive(false);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[4].SetActive(false);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[5].SetActive(true);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[6].SetActive(false);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[7].SetActive(false);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[8].SetActive(false);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[9].SetActive(false);


                                        levelNum = Management.instance.GetLevelStarGOManager().levels[i].imgs[0].gameObject.transform.GetChild(5).GetComponent<Text>();
                                        levelNum.color = Management.instance.GetLevelStarGOManager().levelNumColor[1];
                                }
                                else if (GetPlayerScore(i) == 0 && GetPlayerScore(i - 1) > 0) {
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[0].GetComponent<Button>().interactable = true;
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[1].SetActive(true);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[2].SetActive(false);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[3].SetActive(false);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[4].SetActive(false);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[5].SetActive(true);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[6].SetActive(false);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[7].SetActive(false);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[8].SetActive(false);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[9].SetActive(false);

                                        levelNum = Management.instance.GetLevelStarGOManager().levels[i].imgs[0].gameObject.transform.GetChild(5).GetComponent<Text>();
                                        levelNum.color = Management.instance.GetLevelStarGOManager().levelNumColor[1];

                                        // If more than one level qualifies, levelGroup ends as the
                                        // Animator of the last one in index order.
                                        levelGroup = Management.instance.GetLevelStarGOManager().levels[i].imgs[0].transform.parent.gameObject.GetComponent<Animator>();
                                }
                                else {
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[0].GetComponent<Button>().interactable = false;
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[1].SetActive(false);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[2].SetActive(false);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[3].SetActive(false);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[4].SetActive(false);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[5].SetActive(false);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[6].SetActive(false);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[7].SetActive(false);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[8].SetActive(false);
                                        Management.instance.GetLevelStarGOManager().levels[i].imgs[9].SetActive(true);

                                        levelNum = Management.instance.GetLevelStarGOManager().levels[i].imgs[0].gameObject.transform.GetChild(5).GetComponent<Text>();
                                        // levelNumColor index 0 is used for disabled levels, 1 for
                                        // open unscored ones and 2 for scored ones.
                                        levelNum.color = Management.instance.GetLevelStarGOManager().levelNumColor[0];

                                }
                        }
                        else if (GetPlayerScore(i) == 1) {
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[0].GetComponent<Button>().interactable = true;
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[1].SetActive(false);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[2].SetActive(true);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[3].SetActive(false);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[4].SetActive(false);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[5].SetActive(false);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[6].SetActive(true);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[7].SetActive(false);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[8].SetActive(false);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[9].SetActive(false);

                                levelNum = Management.instance.GetLevelStarGOManager().levels[i].imgs[0].gameObject.transform.GetChild(5).GetComponent<Text>();
                                levelNum.color = Management.instance.GetLevelStarGOManager().levelNumColor[2];
                        }
                        else if (GetPlayerScore(i) == 2) {
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[0].GetComponent<Button>().interactable = true;
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[1].SetActive(false);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[2].SetActive(false);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[3].SetActive(true);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[4].SetActive(false);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[5].SetActive(false);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[6].SetActive(false);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[7].SetActive(true);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[8].SetActive(false);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[9].SetActive(false);

                                levelNum = Management.instance.GetLevelStarGOManager().levels[i].imgs[0].gameObject.transform.GetChild(5).GetComponent<Text>();
                                levelNum.color = Management.instance.GetLevelStarGOManager().levelNumColor[2];
                        }
                        else if (GetPlayerScore(i) == 3) {
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[0].GetComponent<Button>().interactable = true;
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[1].SetActive(false);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[2].SetActive(false);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[3].SetActive(false);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[4].SetActive(true);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[5].SetActive(false);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[6].SetActive(false);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[7].SetActive(false);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[8].SetActive(true);
                                Management.instance.GetLevelStarGOManager().levels[i].imgs[9].SetActive(false);

                                levelNum = Management.instance.GetLevelStarGOManager().levels[i].imgs[0].gameObject.transform.GetChild(5).GetComponent<Text>();
                                levelNum.color = Management.instance.GetLevelStarGOManager().levelNumColor[2];
                        }
                }
         }

         /// <summary>
         /// Zeroes every LevelScore key and redraws the map, leaving only level 0 open.
         /// </summary>
         void ResetAllMapScores(){

                for (int i = 0; i < Management.instance.GetLevelManager().GetLevelCount(); i++){
                        PlayerPrefs.SetInt("LevelScore" + i, 0);
                }

                 LoadMapStarLevelFromPlayerPrefs();
         }
        #endregion
        #region MapTotalStars
        public void SavePlayerStarScoreTotal(){
                 PlayerPrefs.SetInt("StarScoreTotal", playerStarScoreTotal);
         }

        /// <summary>
        /// Besides the two labels, refreshes each gate's cost display, since gate costs are shown
        /// against this total.
        /// </summary>
        public void SetPlayerStarScoreTotalToUI(){                  
                uiMapStarScoreTotal.text = playerStarScoreTotal.ToString();
                uiGameStarScoreTotal.text = playerStarScoreTotal.ToString();

                int currentGatesNum = Management.instance.GetLevelStarGOManager().gates.Count;

                for (int i = 0; i < currentGatesNum; i++){
                        Management.instance.GetLevelStarGOManager().gates[i].RefreshGateCostToUI();
                }

                
        }

        void GetPlayerStarScoreTotal() {
                 playerStarScoreTotal = PlayerPrefs.GetInt("StarScoreTotal", 0);
        }

        public void SetFakeStarScoreTotal(){
        	fakeStarScoreTotal = playerStarScoreTotal;
        }

        /// <summary>
        /// Only the two labels change. The saved total and playerStarScoreTotal are untouched, so
        /// the next SetPlayerStarScoreTotalToUI shows the real value again.
        /// </summary>
        public void AddFakeStarScoreToTotalUI(){
        	fakeStarScoreTotal = fakeStarScoreTotal + 1;
        	uiMapStarScoreTotal.text = fakeStarScoreTotal.ToString();
                uiGameStarScoreTotal.text = fakeStarScoreTotal.ToString();
        }

        /// <summary>
        /// Adds stars to the total and saves it. Only the map label is redrawn here, not the
        /// in-game label or the gate costs.
        /// </summary>
        public void AddStarScoreTotalToMapUI(int starScoreTotal){
                 playerStarScoreTotal = playerStarScoreTotal + starScoreTotal;
                 uiMapStarScoreTotal.text = playerStarScoreTotal.ToString();
                 SavePlayerStarScoreTotal();

        }

        /// <summary>
        /// Stars gained over the saved rating, never negative. Example: a saved 1 and a rating of 3
        /// give 2; a saved 3 and a rating of 2 give 0. It reads playerStarScore, which
        /// AddGamePoints clears, so GetCurrentScore must run first.
        /// </summary>
        public int CheckStarScoreAgainstSavedScore(){
                int currentLevel = Management.instance.GetLevelManager().GetCurrentLevel();
                 int prevScore = GetPlayerScore(currentLevel);
                 int starDif = playerStarScore - prevScore;
                 if (starDif > 0){
                         return starDif;
                 }else{
                         return 0;
                 }
         }

         /// <summary>
         /// Zeroes the star total, then redraws it with the gate costs and saves.
         /// </summary>
         void ResetPlayerStarTotal() {
                 playerStarScoreTotal = 0;
                 SetPlayerStarScoreTotalToUI();
                 SavePlayerStarScoreTotal();
         }
        #endregion
        #region Candy
        public void SavePlayerFirstOutOfCandy(){
                PlayerPrefs.SetInt("PlayerFirstOutOfCandy",1);
        }

        public int GetPlayerFirstOutOfCandy(){
                return PlayerPrefs.GetInt("PlayerFirstOutOfCandy",0);
        }

        public void SavePlayerCandyScore(){
                PlayerPrefs.SetInt("CandyScore", playerCandyTotal);
        }

        public void SetPlayerCandyTotalToUI(){
                //render player candy left
                uiMapCandyTotal.text = playerCandyTotal.ToString();
                uiGameCandyTotal.text = playerCandyTotal.ToString();
        }

        //this previously ran on awake, but since we are loading only playerprefs for user data, moved to declaritive init that is called after PlayerPrefsDataLoad() method is called in load manager
        void GetPlayerCandyScore(){
                // A missing CandyScore key yields startCandyAmount, so a new player starts with
                // that balance.
                playerCandyTotal = PlayerPrefs.GetInt("CandyScore",startCandyAmount);
        }

        void ResetPlayerCandyScore(){
                playerCandyTotal = startCandyAmount;
                SavePlayerCandyScore();
                SetPlayerCandyTotalToUI();
        }
        #endregion

        #region ResetAllScores

        /// <summary>
        /// Returns the game to a fresh-install state. It resets scores, the star total, hearts,
        /// gates, candy flags, tutorials, the candy balance, boost unlocks, gate locks, the rating
        /// prompt and the play count. Deleting the DayOfLastHeartRegeneration and FirstTimeInApp
        /// keys makes the next InitAfterDataLoad take both of its first-run branches.
        /// </summary>
        public void ResetAllScores() {

                // one big reset for scores, score vaiables, candy and gates.
                ResetAllMapScores();
                ResetPlayerStarTotal();
                ResetPlayerHeartScore();
                ResetStarGates();
                ResetCandyCollected();
                ResetTutorialData();
                Management.instance.GetStartLevelMenuManager().Reset();

                ResetPlayerCandyScore();
				Management.instance.GetStartLevelMenuManager().ResetBoostUnlocked();
                // Gate logic
        		int currentGateNum = Management.instance.GetLevelStarGOManager().gates.Count;

        		for (int i = 0; i < currentGateNum; i++){
                		Management.instance.GetLevelStarGOManager().gates[i].LockGate();
        		}

                Management.instance.GetRateMeHandler().allowRatingAgain();

                // Set false in memory even though the FirstTimeInApp key is deleted below; it
                // becomes true only at the next InitAfterDataLoad.
                firstTimeInApp = false;
                PlayerPrefs.DeleteKey("DayOfLastHeartRegeneration");
                ResetPlayCount();

				PlayerPrefs.DeleteKey("FirstTimeInApp");

                Management.instance.GetTimeManager().ResetDT();
        }

        /// <summary>
        /// Adds candy like PurchaseCandy, but saves before redrawing.
        /// </summary>
        public void AddCandy(int amount){
                playerCandyTotal += amount;
                SavePlayerCandyScore();
                SetPlayerCandyTotalToUI();
        }


       	/// <summary>
       	/// Gives every level a saved one-star score so the map opens all of them. It then sets the
       	/// candy and star totals to 100 and draws them; those two totals are not written to
       	/// PlayerPrefs here.
       	/// </summary>
       	public void OpenAllLevels(){
				for (int i = 0; i < Management.instance.GetLevelManager().GetLevelCount(); i++){
                        PlayerPrefs.SetInt("LevelScore" + i, 1);
                }
                LoadMapStarLevelFromPlayerPrefs();
                playerCandyTotal = 100;
                playerStarScoreTotal = 100;
                SetPlayerCandyTotalToUI();
        		SetPlayerStarScoreTotalToUI();
        }

        #endregion

        #region Notifications
        void RegisterForNotification() { 
        }

        void ClearNotification() {	
        }

        // Put next notification and save for pause
        void OnApplicationPause(bool pauseStatus) {

            // Cancell notification on open of application
                ClearNotification();

            // User left the application
                if(pauseStatus) { 
                    // Put notification in the future
                    SchedualNotificationForHearts();

                // User came back to the app
                } else { 
                    // Register for notification on resume
                    RegisterForNotification();
                }

        }

        // Schedule and add the next notification
        void SchedualNotificationForHearts() {
                // With a full stock there is nothing to refill, so no notification is scheduled.
                if (playerHeartTotal >= startHeartTotal) return;

                // Time until the stock is full: the hearts still missing after the one counting
                // down, times addHeartTime, plus timeHolder. Example: cap 3, 1 heart, 30 per heart
                // and timeHolder 12 give (3 - 2) * 30 + 12 = 42, in the same units as
                // addHeartTime. The formula counts one heart per regeneration.
                long heartMessageTime = (long)((startHeartTotal - (playerHeartTotal + 1))*addHeartTime + timeHolder);

            // Send refill notification to user
                AndroidLocalNotification.SendNotification(1, heartMessageTime, "Alert", "Your life has refill. Come Play!", new Color32(0xff, 0x44, 0x44, 255), 
                        true, true, true, string.Empty);
    }
    #endregion
}
