// Stand-in for the Google Analytics plug-in, an analytics service that is not rebuilt here:
// each event hit is reported with Debug.Log.
using UnityEngine;

namespace GoogleAnalytics {
	public class Client {
		public enum Dimension { None }

		public static void SendEventHit (string category, string action, string label, int value = -1) {
			Debug.Log ("GA event: " + category + " | " + action + " | " + label + (value != -1 ? " | " + value : ""));
		}

		public static void SendEventHit (string category, string action, string label, Dimension dimension) {
			SendEventHit (category, action, label);
		}
	}
}
