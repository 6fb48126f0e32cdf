// Stand-in for the Unity Ads plug-in (UnityEngine.Advertisements), an ad service that is not rebuilt here:
// it is supported, ready once initialised, and every ad shown reports Finished at once.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		static bool initialized;

		public static bool isSupported { get { return true; } }
		public static bool allowPrecache { get; set; }

		public static void Initialize (string appId, bool testMode) {
			Debug.Log ("Ads: initialised for game " + appId + (testMode ? " (test mode)" : ""));
			initialized = true;
		}

		public static bool isReady (string zoneId = null) {
			return initialized;
		}

		public static void Show (string zoneId, ShowOptions options) {
			Debug.Log ("Ads: showing an ad");
			if (options != null && options.resultCallback != null)
				options.resultCallback (ShowResult.Finished);
		}
	}
}
