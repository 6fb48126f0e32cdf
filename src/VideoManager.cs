using UnityEngine;
using UnityEngine.Advertisements;

public partial class VideoManager
{

    public void PlayVideo()
    {
        Debug.Log("play unity video");
        if (Advertisement.IsReady())
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show(null, options);
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        Debug.Log("watched unity video: " + result);
        vmcDelegate.OnAdSuccessfullyFinished(result);
    }
}
