/*
 * Rewards the player for watching Unity Ads videos and limits how many can be watched. Start
 * builds a VideoManager around this handler and reloads saved refresh times from PlayerPrefs.
 * RunAd marks whether the next video pays hearts or candy and asks the manager to play it, and the
 * manager's callback lands in OnAdSuccessfullyFinished. Each finished video adds a refresh time,
 * Update drops the oldest once it has passed, and OnDestroy saves the list as a star-separated
 * string.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class VideoHandler : MonoBehaviour, IVideoManagerCompatible 
{
	public int currencyPerView = 10;
	public int viewingsPerDay = 3;
	public double currency;
	public int candyForVideo;
	public int heartsForVideo;
	/// <summary>
	/// RunAd sets one of these true and the other false, and they are read when the video ends to
	/// pick the reward. They stay set if the video never plays.
	/// </summary>
	public bool isVideoHearts;
	public bool isVideoCandy;
	public bool collectedFreeCandyVideo;
	public GameObject saveMeHolder;
	public GameObject candyVideoHolder;
	/// <summary>
	/// Counts the views still inside their cooldown, moving together with timesWhenAdWillRefresh as
	/// entries are added or expire.
	/// </summary>
	public int viewingsCurrent;
	public double howManyMinutesBeforeCanWatchAdAgain;

	/// <summary>
	/// Stays in ascending order because each new entry is Now plus the same interval, which lets
	/// Update look only at the first element.
	/// </summary>
	public List<DateTime> timesWhenAdWillRefresh = new List<DateTime>();

	public VideoManager vm;

    [Header("Unity Ads")]
    public string UnityAdGameID = "23913";
    public string UnityAdGameIDIOS = "23914";





    void Start()
    {
		// vm exists only after Start, so RunAd must not be called before then.
		vm = new VideoManager (this);

		if(PlayerPrefs.HasKey("VideoManagerTimesOfViews")){
			string key = PlayerPrefs.GetString ("VideoManagerTimesOfViews");
			// Empty pieces are dropped, so a leading, trailing or doubled star adds no entry. A
			// piece that DateTime.Parse rejects is logged and skipped, and viewingsCurrent counts
			// only the parsed dates.
			string[] keyParts = key.Split (new string[]{ "*" }, StringSplitOptions.RemoveEmptyEntries);

			foreach(string part in keyParts){
				try
				{
					DateTime date = DateTime.Parse(part);
					timesWhenAdWillRefresh.Add(date);
				} catch
				{
					Debug.LogError("error when reading the DateTime element from playerprefs: " + part);
				}
			}
			viewingsCurrent = timesWhenAdWillRefresh.Count;
		}
		// Splits the day's 1440 minutes across the allowed viewings, so with 3 per day each view
		// holds a slot for 480 minutes. viewingsPerDay must be positive: at 0 the division gives
		// infinity, and AddMinutes would then throw.
		howManyMinutesBeforeCanWatchAdAgain = 1440.0 / viewingsPerDay;
    }
	void Update(){
		if (timesWhenAdWillRefresh.Count > 0) {
			// Only one expired entry is removed per frame, so several that fall due at once are
			// cleared over successive frames.
			if (timesWhenAdWillRefresh [0].CompareTo (System.DateTime.Now) == -1) {
				//the next date to be refreshed is earlier than now. (aka, expired)
				Debug.Log("refreshing...");
				timesWhenAdWillRefresh.RemoveAt (0);
				viewingsCurrent--;
			}
		}
	}

	void OnDestroy(){
		if(timesWhenAdWillRefresh.Count > 0){
			// Dates are written in the current culture's default format and read back with
			// DateTime.Parse in Start. When the list is empty nothing is written, and any earlier
			// saved string stays as it was.
			string key = string.Empty;
			Debug.Log ("writing ad refresh times: " + timesWhenAdWillRefresh.Count);
			foreach (DateTime date in timesWhenAdWillRefresh) {
				key += date.ToString ();
				// A separator follows every date except the last, so three dates give "A*B*C".
				if(timesWhenAdWillRefresh.IndexOf(date) < timesWhenAdWillRefresh.Count - 1){
					key += '*';
				}				
			}
			PlayerPrefs.SetString ("VideoManagerTimesOfViews", key);
		}
	}

    public bool CanWePlayAnAdNow()
    {
        bool returnValue = true;
        // A full quota blocks ads only in play mode: with viewingsCurrent 3 and viewingsPerDay 3,
        // this returns false in play and true elsewhere.
        if (viewingsCurrent >= viewingsPerDay && Management.instance.GetGameStateManager().CheckIfInPlayMode())
        {
            returnValue = false;
        }
        return returnValue;
    }

    public void OnAdSuccessfullyFinished(UnityEngine.Advertisements.ShowResult result)
    {
        // Only a Finished result pays out, counts as a view and starts a cooldown. Skipped is only
        // logged to analytics, and any other result does nothing.
        if (result == UnityEngine.Advertisements.ShowResult.Finished)
        {
            viewingsCurrent++;
            // The reward flags are read through the handler held by Management, while the flags
            // cleared below belong to this instance.
            if (Management.instance.GetVideoHandler().isVideoHearts == true)
            {
                Management.instance.GetPlayerManager().AddHeartSpecific(heartsForVideo);
                isVideoHearts = false;

                string lvlStr = Management.instance.GetLevelManager().GetCurrentLevel().ToString();
                GoogleAnalytics.Client.SendEventHit("VideoBribeFullViewHearts", lvlStr, "VideoBribeFullViewHearts", GoogleAnalytics.Client.Dimension.None);

            }

            if (Management.instance.GetVideoHandler().isVideoCandy == true)
            {
                Management.instance.GetPlayerManager().AddCandy(candyForVideo);
                GameObject scorePfx = PoolMaster.SpawnReference("PopPfxUI", "FreeCandyPfx", Management.instance.GetScorePfxManager().candyScorePosition.transform.position);
                if (scorePfx != null)
                {
                    scorePfx.transform.SetParent(Management.instance.GetScorePfxManager().pfxHolderGame.transform, false);
                    scorePfx.transform.localPosition = Management.instance.GetScorePfxManager().candyScorePosition.transform.localPosition;
                    // Clear, then Simulate with restart, then Play resets a reused pooled effect
                    // so that it replays from its start.
                    scorePfx.GetComponent<ParticleSystem>().Clear();
                    scorePfx.GetComponent<ParticleSystem>().Simulate(0, false, true);
                    scorePfx.GetComponent<ParticleSystem>().Play();
                    scorePfx.GetComponentInChildren<Text>().text = "+" + Management.instance.GetVideoHandler().candyForVideo.ToString();
                }

                isVideoCandy = false;
                saveMeHolder.SetActive(true);
                candyVideoHolder.SetActive(false);
                collectedFreeCandyVideo = true;

                string lvlStr = Management.instance.GetLevelManager().GetCurrentLevel().ToString();
                GoogleAnalytics.Client.SendEventHit("VideoBribeFullViewCandy", lvlStr, "VideoBribeFullViewCandy", GoogleAnalytics.Client.Dimension.None);

            }
			timesWhenAdWillRefresh.Add (System.DateTime.Now.AddMinutes (howManyMinutesBeforeCanWatchAdAgain));
        }
        if (result == UnityEngine.Advertisements.ShowResult.Skipped)
        {
            Debug.Log("skipped");

            //ANALYTICS
            string lvlStr = Management.instance.GetLevelManager().GetCurrentLevel().ToString();
            GoogleAnalytics.Client.SendEventHit("VideoSkipped", lvlStr, "VideoSkipped", GoogleAnalytics.Client.Dimension.None);
        }
    }

    public bool CheckIfAdIsReady() 
	{
        bool adReady = false;

		if (UnityEngine.Advertisements.Advertisement.isReady()) 
		{
			adReady = true;
		} 
		else 
		{
			adReady = false;
		}
		return adReady;
	}

	public void RunAd(bool isHeart) 
	{
		Debug.Log ("attempting to run ad...");
		if (isHeart == true) 
		{
			isVideoHearts = true;
			isVideoCandy = false;
		}
		else 
		{
			isVideoHearts = false;
			isVideoCandy = true;
		}
        // PlayVideo shows an ad only when Unity Ads is ready and CanWePlayAnAdNow agrees;
        // otherwise nothing happens and the flags set above remain.
        vm.PlayVideo();
	}

    public string ReturnUnityAdGameID()
    {
        return UnityAdGameID;
    }

}
