/*
 * Connects the reward-video ad SDK and decides whether a reward video may be shown, based on a
 * local switch, a server flag, a daily watch limit and the SDK's availability reports. Connection
 * state and availability are static fields, so they are shared by all handler instances and by the
 * nested Blocked class. Awake registers the instance and Start makes the first connection. Each
 * read of IsNoahVideoAdsAvailable asks for a new connection, which only goes ahead after an error
 * or before the first attempt. Blocked starts one video, mutes the background music while it is
 * open, and records whether the reward callback reported success.
 */
using System;
using System.Collections;
using DalbeVo;
using UnityEngine;

public class NoahVideoAdsHandler201X : NoahVideoAdsHandler
{
	/// <summary>
	/// Tracks one playback. nowPlaying turns true when a video starts and turns false only in the
	/// reward callback, so IsVideoEnd waits for the reward result rather than for the close event.
	/// </summary>
	public class Blocked
	{
		public bool nowPlaying { get; set; }

		public bool canSendReward { get; private set; }

		public Blocked()
		{
			nowPlaying = false;
			canSendReward = false;
		}

		/// <summary>
		/// Returns true only when a video was actually started, and only the first zone id is used.
		/// If availability, SDK readiness or the instance blocks the video, it returns false with
		/// an error message.
		/// </summary>
		public bool ShowRewardVideo(out string strError)
		{
			strError = null;
			if (!IsNoahVideoAdsAvailable)
			{
				strError = "現在は視聴できません。";
				return false;
			}
			if (!noahvideoavailable)
			{
				strError = "現在は視聴できません。";
				return false;
			}
			// An empty zone list returns false and leaves strError null.
			if (zoneIds.Length <= 0)
			{
				return false;
			}
			string text = zoneIds[0];
			if (NoahVideoAds.Instance != null && NoahVideoAds.Instance.IsReady(text))
			{
				nowPlaying = true;
				NoahVideoAds.Instance.ShowRewardVideo(text, VideoPlayCallBack, VideoRewardCallBack);
				Debug.Log("Nobu201X_Video:ShowRewardVideo");
				return true;
			}
			strError = "現在は視聴できません。";
			return false;
		}

		/// <summary>
		/// Coroutine that yields once per frame until VideoRewardCallBack, given a non-null table,
		/// clears nowPlaying.
		/// </summary>
		public IEnumerator IsVideoEnd()
		{
			while (nowPlaying)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Parses the "type" entry as a VideoPlayState by name or number; Enum.Parse throws on an
		/// unknown value. Open mutes the background music, Close unmutes it, and other states are
		/// ignored.
		/// </summary>
		private void VideoPlayCallBack(Hashtable hashTable)
		{
			if (hashTable == null)
			{
				return;
			}
			hashTable["zoneId"].ToString();
			switch ((NoahVideoAds.VideoPlayState)Enum.Parse(typeof(NoahVideoAds.VideoPlayState), hashTable["type"].ToString()))
			{
			case NoahVideoAds.VideoPlayState.Open:
				SoundManager.Instance.MuteBGM(true);
				Debug.Log("Nobu201X_Video:VideoOpen");
				break;
			case NoahVideoAds.VideoPlayState.Close:
				SoundManager.Instance.MuteBGM(false);
				Debug.Log("Nobu201X_Video:VideoClose");
				break;
			}
		}

		/// <summary>
		/// A value in "isSuccess" that does not parse as a bool is treated as false. Clearing
		/// nowPlaying last ends any IsVideoEnd wait after canSendReward is set.
		/// </summary>
		private void VideoRewardCallBack(Hashtable hashTable)
		{
			if (hashTable == null)
			{
				return;
			}
			bool result = false;
			bool.TryParse(hashTable["isSuccess"].ToString(), out result);
			Debug.Log("Nobu201X_Video:VideoRewardCallBack");
			if (result)
			{
				canSendReward = true;
				Debug.Log("Nobu201X_Video:canSendReward");
			}
			else
			{
				canSendReward = false;
			}
			nowPlaying = false;
		}
	}

	private enum E_CONNECT_STATUS
	{
		E_CONNECT_STATUS_NONE,
		E_CONNECT_STATUS_NOW_CONNECTING,
		E_CONNECT_STATUS_ERROR_UNSUPPORTED,
		E_CONNECT_STATUS_ERROR_NOT_DELIVERY,
		E_CONNECT_STATUS_ERROR_NETWORK,
		E_CONNECT_STATUS_SUCCESS
	}

	public static NoahVideoAdsHandler201X Instance;

	/// <summary>
	/// Local master switch, combined with the server flag in IsNoahVideoAdsActive.
	/// </summary>
	private static bool noahvideoadsActive = true;

	/// <summary>
	/// Set only by VideoAvailabilityChangeCallBack and read by Blocked.ShowRewardVideo.
	/// </summary>
	private static bool noahvideoavailable = false;

	private static E_CONNECT_STATUS eConnectStatus = E_CONNECT_STATUS.E_CONNECT_STATUS_NONE;

	public static bool IsNoahVideoAdsActive => noahvideoadsActive && GameData.Instance.serverDefineData.video_ads_open > 0;

	/// <summary>
	/// Reading this property can start a connection attempt. For example, a daily max of 3 with 3
	/// already watched gives nRest 0, so it returns false.
	/// </summary>
	public static bool IsNoahVideoAdsAvailable
	{
		get
		{
			if (IsNoahVideoAdsActive)
			{
				if (Instance != null)
				{
					Instance.CheckConnection();
				}
				int nRest = GameData.Instance.serverDefineData.video_ads_max_day_count - GameData.Instance.selfData.nVideoAdsWatchCount;
				if (0 < nRest)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Replaces any earlier Instance with this one before the base Awake runs.
	/// </summary>
	public new void Awake()
	{
		Instance = this;
		base.Awake();
	}

	private void Start()
	{
		if (noahvideoadsActive)
		{
			Connection();
		}
	}

	public void CheckConnection()
	{
		Connection();
	}

	/// <summary>
	/// Does nothing while a connection is in progress or after one has succeeded, so only the NONE
	/// and error states lead to a new Connect call.
	/// </summary>
	private void Connection()
	{
		if (eConnectStatus != E_CONNECT_STATUS.E_CONNECT_STATUS_NOW_CONNECTING && eConnectStatus != E_CONNECT_STATUS.E_CONNECT_STATUS_SUCCESS)
		{
			eConnectStatus = E_CONNECT_STATUS.E_CONNECT_STATUS_NOW_CONNECTING;
			NoahVideoAds.Instance.Connect(consumer_key, secret_key, zoneIds, ConnectFailedCallBack, VideoAvailabilityChangeCallBack);
		}
	}

	/// <summary>
	/// Maps the SDK's failure reason to an error status, and any error status allows Connection to
	/// retry. A reason not listed here leaves the status at NOW_CONNECTING.
	/// </summary>
	private void ConnectFailedCallBack(Hashtable hashTable)
	{
		if (hashTable == null)
		{
			return;
		}
		switch ((NoahVideoAds.FailConnectState)Enum.Parse(typeof(NoahVideoAds.FailConnectState), hashTable["failConnectReason"].ToString()))
		{
		case NoahVideoAds.FailConnectState.UnSupported:
			eConnectStatus = E_CONNECT_STATUS.E_CONNECT_STATUS_ERROR_UNSUPPORTED;
			Debug.Log("Nobu201X_Video:UnSupported");
			break;
		case NoahVideoAds.FailConnectState.NotDelivery:
			eConnectStatus = E_CONNECT_STATUS.E_CONNECT_STATUS_ERROR_NOT_DELIVERY;
			Debug.Log("Nobu201X_Video:NotDelivery");
			break;
		case NoahVideoAds.FailConnectState.NetWorkError:
			eConnectStatus = E_CONNECT_STATUS.E_CONNECT_STATUS_ERROR_NETWORK;
			Debug.Log("Nobu201X_Video:NetWorkError");
			break;
		}
	}

	/// <summary>
	/// Any non-null availability report counts as a successful connection, which stops further
	/// Connect calls. The "available" entry, read as false if it does not parse, sets whether a
	/// video can be shown.
	/// </summary>
	private void VideoAvailabilityChangeCallBack(Hashtable hashTable)
	{
		if (hashTable == null)
		{
			return;
		}
		eConnectStatus = E_CONNECT_STATUS.E_CONNECT_STATUS_SUCCESS;
		bool result = false;
		hashTable["zoneId"].ToString();
		bool.TryParse(hashTable["available"].ToString(), out result);
		if (result)
		{
			noahvideoavailable = true;
			Debug.Log("Nobu201X_Video:VideoAvailable");
		}
		else
		{
			noahvideoavailable = false;
			Debug.Log("Nobu201X_Video:VideoNotAvailable");
		}
	}
}
