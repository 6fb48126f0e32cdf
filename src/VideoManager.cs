using UnityEngine;
using UnityEngine.Advertisements;

public class VideoManager
{
    // our private controller, which later can be the example controller.
    // we need to use the interface as the gateway to our GameController.
    // this way, we can use this videomanager code for all games, and share it online.
    private readonly IVideoManagerCompatible compatibleController;

    public VideoManager(IVideoManagerCompatible controller)
    {
        compatibleController = controller;
        // Check if we are running on a platform with Advertisement support
        if (Advertisement.isSupported)
        {
            Advertisement.allowPrecache = true;
            Advertisement.Initialize(compatibleController.ReturnUnityAdGameID(), false);
        }
        else
        {
            Debug.Log("Platform not supported");
        }

    }

    public void PlayVideo()
    {
        // Check if UnityAds ready before calling Show method:
        if (Advertisement.isReady(null) && compatibleController.CanWePlayAnAdNow())
        {
            ShowOptions showOptions = new ShowOptions();
            showOptions.pause = true;
            showOptions.resultCallback = result =>
            {
                compatibleController.OnAdSuccessfullyFinished(result);
            };

            Advertisement.Show(null, showOptions);
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        Debug.Log("watched unity video: " + result);
        compatibleController.OnAdSuccessfullyFinished(result);
    }
}
