/*
 * A contract for supplying an ad game ID, allowing ads, and handling results.
 */
using UnityEngine.Advertisements;

public interface IVideoManagerCompatible
{
    string ReturnUnityAdGameID();
    bool CanWePlayAnAdNow();
    void OnAdSuccessfullyFinished(ShowResult result);
}
