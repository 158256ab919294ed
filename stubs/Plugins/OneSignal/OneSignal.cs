// Stands in for the OneSignal Unity SDK (push notifications). Plain: it records what it was given;
// no notification arrives here.
using System.Collections.Generic;

public class OneSignal
{
	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

	public static string appId, googleProjectNumber;
	public static NotificationReceived notificationReceived;
	public static bool soundEnabled = true, vibrateEnabled = true;

	public static void Init(string appId, string googleProjectNumber, NotificationReceived handler)
	{
		OneSignal.appId = appId;
		OneSignal.googleProjectNumber = googleProjectNumber;
		notificationReceived = handler;
	}

	public static void EnableSound(bool enable) { soundEnabled = enable; }
	public static void EnableVibrate(bool enable) { vibrateEnabled = enable; }
}
