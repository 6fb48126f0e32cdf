/*
 * Exit-game button. After the press animation, EndOfAnimation logs the level end to FlurryManager
 * as Cancelled with a value of 0. It then has the settings panel's SettingsPanelAnimationEvents
 * component despawn its active objects.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class ExitGameBtnAnimationEvents : MonoBehaviour
{
    public GameObject settingsPanel;
    private Animator thisAnimator;

    void Start()
    {
        thisAnimator = gameObject.GetComponent<Animator>();
    }
    
    public void PlayAnimation()
    {
        thisAnimator.SetTrigger("Press");
    }

    public void EndOfAnimation()
    {
        thisAnimator.SetTrigger("End");
        FlurryManager.Instance.LogLevelEnd(FlurryManager.FlurryFirstTimeCheckPoints.Cancelled, 0);
        settingsPanel.GetComponent<SettingsPanelAnimationEvents>().DespawnAllActiveGameObjects();
    }
}
