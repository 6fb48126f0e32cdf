/*
 * Sets the animator's Press trigger on request; the Animator is fetched once in Start.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class BoostButtonAnimationEvents : MonoBehaviour
{
    private Animator thisAnimator;

    void Start()
    {
        thisAnimator = gameObject.GetComponent<Animator>();
    }

    public void PlayAnimation()
    {
        thisAnimator.SetTrigger("Press");
    }
}
