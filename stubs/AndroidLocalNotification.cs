// Stand-in for the Android local-notification plug-in (a device service, not rebuilt here):
// the notification is reported with Debug.Log.
using UnityEngine;

public class AndroidLocalNotification {
	public static void SendNotification (int id, long delay, string title, string message, Color32 bgColor,
		bool sound, bool vibrate, bool lights, string bigIcon) {
		Debug.Log ("Notification " + id + " in " + delay + " s: " + title + " - " + message);
	}
}
