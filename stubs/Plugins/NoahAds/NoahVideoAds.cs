// Stands in for the Noah reward-video ad SDK (NoahVideoAds, the NoahVideoAdsHandler base, NoahVideoAdsAndroid).
// Its callers import it through namespace DalbeVo. Ads never fill: a connect succeeds and reports every zone
// as not available, IsReady is false, and a reward video answers at once with isSuccess=false.
using System;
using System.Collections;
using UnityEngine;

namespace DalbeVo
{
	public class NoahVideoAds
	{
		public enum VideoPlayState { Start, Open, Close }
		public enum FailConnectState { UnSupported, NotDelivery, NetWorkError }

		public static readonly NoahVideoAds Instance = new NoahVideoAds();

		bool isConnected;
		string lastError = "";
		public bool isTestDevice;
		public string testDeviceId;

		public void Connect(string consumerKey, string secretKey, string[] zoneIds, Action<Hashtable> connectFailed, Action<Hashtable> availabilityChange)
		{
			isConnected = true;
			foreach (string zoneId in zoneIds ?? new string[0])
				availabilityChange?.Invoke(new Hashtable { { "zoneId", zoneId }, { "available", false } });
		}

		public bool IsConnecting() { return isConnected; }
		public bool IsReady(string zoneId) { return false; }
		public string GetVersion() { return "stand-in"; }
		public string GetLastErrorMessage() { return lastError; }

		public void SetTestDevice(bool isTest, string deviceId)
		{
			isTestDevice = isTest;
			testDeviceId = deviceId;
		}

		public void ShowRewardVideo(string zoneId, Action<Hashtable> playCallback, Action<Hashtable> rewardCallback)
		{
			lastError = "no ad available";
			rewardCallback?.Invoke(new Hashtable { { "zoneId", zoneId }, { "isSuccess", false } });
		}

		public void ShowInterstitialVideo(string zoneId, Action<Hashtable> playCallback) { lastError = "no ad available"; }
	}

	// Base of the game's handler; the keys and zones are set in code before connecting.
	public class NoahVideoAdsHandler : MonoBehaviour
	{
		public static string app_name = "", consumer_key = "", secret_key = "";
		public static string[] zoneIds = new string[0];

		public void Awake() { DontDestroyOnLoad(gameObject); }
	}

	public static class NoahVideoAdsAndroid
	{
		public static void Toast(string text) { Debug.Log("Toast: " + text); }
	}
}
