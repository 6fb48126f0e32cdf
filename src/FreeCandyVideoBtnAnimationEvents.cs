/*
 * Free-candy video button. Each time it is enabled, its label shows the candy reward for watching
 * a video, and EndOfAnimation starts the ad through the video handler.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class FreeCandyVideoBtnAnimationEvents : MonoBehaviour
{
    public Text freeCandyAmountText;
    private Animator thisAnimator;

    void Start()
    {
        thisAnimator = gameObject.GetComponent<Animator>();
    }

    void OnEnable()
    {
        // Refreshed on every enable; for example, a candyForVideo of 5 shows "+5".
        freeCandyAmountText.text = "+" + Management.instance.GetVideoHandler().candyForVideo.ToString();
    }

    public void PlayAnimation()
    {
        thisAnimator.SetTrigger("Press");
    }

    public void EndOfAnimation()
    {
        thisAnimator.SetTrigger("End");
        Management.instance.GetVideoHandler().RunAd(false);
    }
}
