/*
 * Ends a character animation. EndOfAnimation fires End. For a save-me animation it then
 * deactivates the save-me menu and asks the game state manager to retry. For a star-score
 * animation it also fires Reset.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class CharacterAnimationEvents : MonoBehaviour
{
    public bool isSaveMeAnimation;
    public bool isGetStarScoreAnimation;
    public GameObject saveMeMenu;
    private Animator thisAnimator;

    void Start()
    {
        thisAnimator = gameObject.GetComponent<Animator>();
    }

    void OnEnable()
    {
        
    }

    public void PlayGetStarScoreAnimation()
    {
        thisAnimator.SetTrigger("Start");
    }

    public void PlayPurchasePopAnimation()
    {
        thisAnimator.SetTrigger("PurchasePop");
    }

    public void EndOfAnimation()
    {
        thisAnimator.SetTrigger("End");

        if (isSaveMeAnimation)
        {
            Management.instance.GetActivationManager().Deactivate(saveMeMenu);
            Management.instance.GetGameStateManager().RetryWithSaveMe();
        }

        // This is not an else branch, so when both flags are set both steps run.
        if (isGetStarScoreAnimation)
        {
            thisAnimator.SetTrigger("Reset");
        }
    }
}
