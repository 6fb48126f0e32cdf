/*
 * Runs the behaviour of a menu button whose Animator plays a press animation. PlayAnimation fires
 * the Press trigger, and EndOfAnimation fires End and then carries out the button's action. The
 * action is chosen by Inspector flags, tested in a fixed order so that the first true flag wins.
 * When no flag is set, a generic open-and-close path runs instead. Most actions go through
 * managers on the shared Management singleton.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class ButtonAnimationEvents : MonoBehaviour
{
    public Animator canvasToOpen;
    public GameObject menuToOpen;
    public GameObject menuToClose;
    public GameObject menuToClose02;
    public Animator settingsPanelAnimator;
    public GameObject settingsPanel;
    public GameObject touchToClose;
    public bool isSettingsButton;
    public bool isPlayButton;
    public bool isPurchaseExitButton;
    public Button settingsButton;
    public bool isResultsExitButton;
    public bool isGateMenuExitButton;
    public bool isGameGetHeartsButton;
    public ParticleSystem cryingPS;
    public GameObject touchToCloseStore;
    public bool isRateMeButton;
    /// <summary>
    /// Cached in Start. RequireComponent guarantees the Animator exists, so PlayAnimation and
    /// EndOfAnimation depend on Start having run first.
    /// </summary>
    private Animator thisAnimator;

    void Start()
    {
        thisAnimator = gameObject.GetComponent<Animator>();
    }

    void Update()
    {
        // Keeps the play button unclickable while the map manager reports movement. It is checked
        // again every frame, so the button becomes clickable as soon as movement stops.
        if (isPlayButton && gameObject.activeSelf)
        {
            if (Management.instance.GetMapManager().isMoving)
            {
                gameObject.GetComponent<Button>().interactable = false;
            }
            else
            {
                gameObject.GetComponent<Button>().interactable = true;
            }
        }
    }

    void OnEnable()
    {
    }

    public void StartofAnimation()
    {
    }

    public void PlayAnimation()
    {
        thisAnimator.SetTrigger("Press");
    }
    
    public void EndOfAnimation()
    {
        thisAnimator.SetTrigger("End");

        // Only one branch runs. A button with both isSettingsButton and isPlayButton set acts only
        // as the settings button.
        if (isSettingsButton)
        {
            if (settingsPanel.gameObject.activeSelf)
            {
                settingsPanel.gameObject.SetActive(false);
            }
            else
            {
                settingsPanel.gameObject.SetActive(true);
            }
        }

        else if (isPlayButton)
        {
            // The current level is set before the panel opens, and StartLevel is called last,
            // after the menu is closed.
            Management.instance.GetLevelManager().SetCurrentLevel();
            Management.instance.GetScreenManager().OpenPanel(canvasToOpen);
            Management.instance.GetActivationManager().Deactivate(menuToClose);
            Management.instance.GetLevelManager().StartLevel(true);
        }

        else if (isPurchaseExitButton)
        {
            Management.instance.GetActivationManager().Activate(menuToOpen);
            Management.instance.GetActivationManager().Deactivate(menuToClose);
            Management.instance.GetTimeManager().UnPauseGame();
            settingsButton.interactable = true;
        }

        else if (isResultsExitButton)
        {
            // Child effects tagged UIPfx go back to the pool before the game ends and the state
            // switches to the map. The close and open steps that follow are skipped when their
            // fields are unassigned.
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).gameObject.tag == "UIPfx")
                {
                    PoolMaster.Despawn(transform.GetChild(i).gameObject);
                }
            }

            Management.instance.GetGameStateManager().EndGame(false, false);
            Management.instance.GetGameStateManager().GameStateToMap();

            if (menuToClose != null)
            {
                Management.instance.GetActivationManager().Deactivate(menuToClose);
            }

            if (canvasToOpen != null)
            {
                Management.instance.GetScreenManager().OpenPanel(canvasToOpen);
            }
        }

        else if (isRateMeButton)
        {
            Management.instance.GetRateMeManager().Hide();
            Management.instance.GetCharacterHandler().PlayLoseTearPfx();
        }

        else if (isGateMenuExitButton)
        {
            if (Management.instance.GetGameStateManager().startLevelMenu.activeSelf)
            {
                Management.instance.GetGameStateManager().startLevelMenu.SetActive(false);
            }

            if (menuToClose != null)
            {
                Management.instance.GetActivationManager().Deactivate(menuToClose);
            }
        }

        else if (isGameGetHeartsButton)
        {
            if (menuToOpen != null)
            {
                Management.instance.GetActivationManager().Activate(menuToOpen);

                // The crying particles are stopped and cleared only when menuToOpen is assigned.
                // Clear also removes particles that were already emitted.
                if (cryingPS != null)
                {
                    cryingPS.Stop();
                    cryingPS.Clear();
                }
            }
        }

        else
        {
            // Runs when no flag is set. Each step is skipped when its reference is empty, so one
            // button can open a panel, close up to two menus, hide the store overlay, or do any
            // mix of these.
            if (canvasToOpen != null)
            {
                Management.instance.GetScreenManager().OpenPanel(canvasToOpen);
            }

            if (menuToOpen != null)
            {
                Management.instance.GetActivationManager().Activate(menuToOpen);
            }

            if (menuToClose != null)
            {
                Management.instance.GetActivationManager().Deactivate(menuToClose);
            }

            if (menuToClose02 != null)
            {
                Management.instance.GetActivationManager().Deactivate(menuToClose02);
            }

            if (touchToCloseStore != null)
            {
                touchToCloseStore.SetActive(false);
            }
        }
    }
}
