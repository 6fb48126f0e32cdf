/*
 * Tracks two kinds of time: a UTC first-launch timestamp kept in PlayerPrefs that decides whether
 * a day has passed, and stopwatch timers built on Time.realtimeSinceStartup. Because
 * realtimeSinceStartup ignores timeScale, these timers keep counting while PauseGame is in effect.
 * Each stopwatch stores its start moment and reports elapsed seconds rounded to two decimals. The
 * game-screen stopwatch also sends its duration to the analytics client when it is stopped.
 */
using System;
using System.Globalization;
using UnityEngine;

public class TimeHandler : MonoBehaviour {
	private float startTime;
	private float diffTime;
	private float menuStartTime;
	private float heartGACountTime;

	public bool startGameScreenTimer;
	public DateTime startDT;  
	public DateTime nowDT;
	public TimeSpan elapsedDT;
	public double daysAgo;
	public bool isPost24Behavior;

	public void StartRecordTimeForRateMe(){
		startDT= DateTime.UtcNow;
		// Stored as invariant-culture text so that CheckIsPost24Behavior parses it back the same
		// way on any device locale.
		PlayerPrefs.SetString ("DTAppStarted", startDT.ToString(CultureInfo.InvariantCulture));
		Debug.Log ("DT app first started" + startDT.ToString ());
	}

	public bool CheckIsPost24Behavior(){
		nowDT = DateTime.UtcNow;
		// If the key is missing, the default is the current time, so the elapsed time is about
		// zero and the result is false. After ResetDT, the next check therefore also returns
		// false.
		DateTime startTime = DateTime.Parse(PlayerPrefs.GetString ("DTAppStarted", nowDT.ToString (CultureInfo.InvariantCulture) ), CultureInfo.InvariantCulture);


		elapsedDT = nowDT.Subtract (startTime);
		daysAgo = elapsedDT.TotalDays;

		// The threshold is one full day: 1.5 days elapsed gives true, while 23 hours (0.96 days)
		// gives false.
		if (daysAgo >= 1) {
			Debug.Log ("Post24");
			isPost24Behavior = true;
		} else {
			Debug.Log ("Pre24");
			isPost24Behavior = false;
		}

		return isPost24Behavior;
	}


	public void ResetDT(){
		PlayerPrefs.DeleteKey ("DTAppStarted");
		isPost24Behavior = false;
	}

	public void GameScreenTimerOn(){
		startGameScreenTimer = true;
		startTime = Time.realtimeSinceStartup;
	}

	public void GameScreenTimerOff(){
		startGameScreenTimer = false;
		float now = Time.realtimeSinceStartup;
		diffTime = now - startTime;

		//SendEvent:
		string lvlStr = Management.instance.GetLevelManager ().GetCurrentLevel ().ToString ();
		// Rounds to two decimals: 12.3456 s becomes 1234.56, which rounds to 1235 and gives 12.35.
		float diffRounded = Mathf.Round (diffTime * 100f) / 100f;
		string gameTime = diffRounded.ToString ();
		GoogleAnalytics.Client.SendEventHit ("LevelPlayTime", lvlStr, gameTime + " seconds", GoogleAnalytics.Client.Dimension.None);
	}

	public float GetGameScreenTime(){
		return diffTime;
	}

	public string ReturnCurrentTimeSinceLevelStart(){
		float now = Time.realtimeSinceStartup;
		// Measures from the start set by GameScreenTimerOn. Before that call, startTime is zero,
		// so this is the number of seconds since app startup.
		float timeTillNow = now - startTime;
		float diffRounded = Mathf.Round (timeTillNow * 100f) / 100f;
		string returnedTime = diffRounded.ToString ();
		return returnedTime;

	}

	public void StartMenuTimer(){
		menuStartTime = Time.realtimeSinceStartup;

	}

	public string ReturnStartMenuTime(){
		float now = Time.realtimeSinceStartup;
		float menuTimeOpened = now - menuStartTime;
		float diffRounded = Mathf.Round (menuTimeOpened * 100f) / 100f;
		string returnedTime = diffRounded.ToString ();
		return returnedTime;
	}


	public void StartGAHeartCountTimer(){
		heartGACountTime = Time.realtimeSinceStartup;

	}

	public string ReturnStartGAHeartCountTime(){
		float now = Time.realtimeSinceStartup;
		float timeTillNow = now - heartGACountTime;
		float diffRounded = Mathf.Round (timeTillNow * 100f) / 100f;
		string returnedTime = diffRounded.ToString ();
		return returnedTime;
	}

	public void UnPauseGame(){
		Time.timeScale = 1;
	}

	public void PauseGame(){
		Time.timeScale = 0;
	}
}
