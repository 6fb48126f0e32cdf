using UnityEngine;
using System.Collections.Generic;
using System;

public class ExampleCompatibleController : MonoBehaviour, IVideoManagerCompatible
{

    public double currency;
    public double currencyPerView = 10;
    public int viewingsCurrent = 0;
    public int viewingsPerDay = 3;
    public double howManyMinutesBeforeCanWatchAdAgain;
    public List<DateTime> timesWhenAdWillRefresh = new List<DateTime>();

    public string UnityAdGameID = "YOUR_UNITY_ADS_GAME_ID";

    // the reference to our video manager, makes it easier if our
    // example is big, and contains other custom scripts.
    public VideoManager vm;

    void Start()
    {
        vm = new VideoManager(this);

        if (PlayerPrefs.HasKey("VideoManagerTimesOfViews"))
        {
            string RestoreTheString = PlayerPrefs.GetString("VideoManagerTimesOfViews");
            string[] arrayOfStrings = RestoreTheString.Split(new string[] { "*" }, StringSplitOptions.RemoveEmptyEntries);
            Debug.Log("Video Manager playerprefs log: times " + arrayOfStrings.Length + ", " + RestoreTheString);
            foreach (string s in arrayOfStrings)
            {
                try
                {
                    DateTime time = DateTime.Parse(s);
                    timesWhenAdWillRefresh.Add(time);
                }
                catch
                {
                    Debug.LogError("error when reading the DateTime element from playerprefs: " + s);
                }

            }
            viewingsCurrent = timesWhenAdWillRefresh.Count;
        }

        howManyMinutesBeforeCanWatchAdAgain = 24d * 60 / viewingsPerDay;

    }

    // Update is called once per frame
    void Update()
    {
        if (timesWhenAdWillRefresh.Count > 0)
        {

            // if there is at least one entry, and the first entry (which is the one that is the soonest to expire) is less than the current date and time, it means that it has passed.
            if (timesWhenAdWillRefresh[0].CompareTo(DateTime.Now) == -1)
            {
                Debug.Log("refreshing...");
                // so remove the entry.
                timesWhenAdWillRefresh.RemoveAt(0);
                viewingsCurrent--;
            }
        }
    }

    void OnDestroy()
    {
        if (timesWhenAdWillRefresh.Count > 0)
        {
            string SaveMyString = string.Empty;
            Debug.Log("writing ad refresh times: "+timesWhenAdWillRefresh.Count);
            foreach(DateTime time in timesWhenAdWillRefresh)
            {
                SaveMyString += time.ToString();
                
                if(timesWhenAdWillRefresh.IndexOf(time) < timesWhenAdWillRefresh.Count -1 )
                {
                    // seperate the times with a token so we can distinguish them.
                    SaveMyString += '*';
                }
            }
            PlayerPrefs.SetString("VideoManagerTimesOfViews", SaveMyString);
        }
    }

    // required by IVideoManagerCompatible:
    //-------------------------------------

    public bool CanWePlayAnAdNow() // this function checks if you tried to play more ads than you wanted.
    {
        bool returnResult = true;

        if (viewingsCurrent >= viewingsPerDay) // if the number of "watched ads pending for refresh" is equal or greater than the number of ads for day, we dont want to play the video and reward the user.
        {
            returnResult = false;
        }

        return returnResult;

    }

    public void OnAdSuccessfullyFinished(UnityEngine.Advertisements.ShowResult result) //if add was successfully finished we reward the player with currency.
    {
        // if the video finished, that means the user deserves a reward.
        if (result == UnityEngine.Advertisements.ShowResult.Finished)
        {
            viewingsCurrent++;
            currency += currencyPerView;
            timesWhenAdWillRefresh.Add(DateTime.Now.AddMinutes(howManyMinutesBeforeCanWatchAdAgain));
        }
    }

    public void RunAd()// tell the videomanager to play a video.
    {
        Debug.Log("attempting to run ad...");
        vm.PlayVideo();
    }

    public string ReturnUnityAdGameID()
    {
        return UnityAdGameID;
    }
}
