// Stands in for the Prime31 Twitter plugin (TwitterAndroid, TwitterManager). A sign-in service that
// answers "not signed in": no login completes, and a post fails with requestDidFailEvent.
using System;

namespace Prime31
{
	public static class TwitterAndroid
	{
		public static string consumerKey, consumerSecret;

		public static void init(string consumerKey, string consumerSecret, string callbackUrlScheme)
		{
			TwitterAndroid.consumerKey = consumerKey;
			TwitterAndroid.consumerSecret = consumerSecret;
		}

		public static bool isLoggedIn() { return false; }

		// No account can sign in here, so loginSucceededEvent never fires.
		public static void showLoginDialog() { UnityEngine.Debug.Log("Twitter: not signed in"); }

		// Nobody is signed in, so there is nothing to sign out.
		public static void logout() { }

		public static void postStatusUpdate(string status, byte[] image)
		{
			TwitterManager.OnRequestFailed("not signed in");
		}
	}

	public static class TwitterManager
	{
		public static event Action<string> loginSucceededEvent;
		public static event Action<object> requestDidFinishEvent;
		public static event Action<string> requestDidFailEvent;

		internal static void OnRequestFailed(string error) { requestDidFailEvent?.Invoke(error); }
	}
}
