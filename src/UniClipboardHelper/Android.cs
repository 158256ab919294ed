/*
 * Hands text to Android's share sheet rather than writing the clipboard directly. It builds an
 * ACTION_SEND intent with type text/plain and the text as EXTRA_TEXT, then starts it from Unity's
 * current activity. It relies on Unity's Java bridge, so it needs the Android player.
 */
using UnityEngine;


namespace UniClipboardHelper
{
    public static class Android
    {
        public static void SetClipboard(string exportData)
        {

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject kIntent = new AndroidJavaObject("android.content.Intent");

            kIntent.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
            kIntent.Call<AndroidJavaObject>("setType", "text/plain");
            kIntent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", exportData);
            currentActivity.Call("startActivity", kIntent);

            kIntent.Dispose();
            currentActivity.Dispose();
        }
    }
}
