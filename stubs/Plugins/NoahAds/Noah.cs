// Stands in for the Noah ad SDK (banner and offer wall, namespace NoahUnity): Noah, the NoahHandler base that
// receives its answers, and NewJSON. Ads never fill: connect, GUID and commit succeed, there is never a banner
// or an offer to show, and a banner request answers ERROR_INDEPENDENT. Answers reach the handler's
// OnConnect/OnCommit/OnGUID/OnBannerView as JSON {"result":n}, by SendMessage as the native side would.
using System;
using UnityEngine;

namespace NoahUnity
{
	public class Noah
	{
		public enum ResultState
		{
			SUCCEED,
			SUCCEED_SHOW_UINOTIFY,
			SUCCEED_AND_CLOSE,
			SUCCEED_MISMATCH_FACTOR,
			ERROR_INDEPENDENT,
			ERROR_CHANGE_STATUS,
			ERROR_EXCEED_INFLATE_COUNT,
		}
		public enum BannerSize { SIZE_AUTO, NOAH_BANNER_FIXED_SP_H }
		public enum BannerEffect { NONE }
		public enum Orientation { PORTLAIT }

		public static readonly Noah Instance = new Noah();

		internal NoahHandler handler;
		public string guid;
		public BannerEffect bannerEffect;

		public static ResultState ConvertResultState(int result)
		{
			return Enum.IsDefined(typeof(ResultState), result) ? (ResultState)result : ResultState.ERROR_INDEPENDENT;
		}

		public void Connect(string consumerKey, string secretKey, string actionId) { Answer("OnConnect", ResultState.SUCCEED); }
		public void Commit(string actionId) { Answer("OnCommit", ResultState.SUCCEED); }

		public void SetGUID(string guid, string name = null)
		{
			this.guid = guid;
			Answer("OnGUID", ResultState.SUCCEED);
		}

		public bool GetBannerFlag() { return false; }
		public bool GetOfferFlag() { return false; }
		public Vector2 GetBannerSize(BannerSize size) { return Vector2.zero; }
		public void SetBannerEffect(BannerEffect effect) { bannerEffect = effect; }
		public void ShowBannerView(BannerSize size, float x, float y) { Answer("OnBannerView", ResultState.ERROR_INDEPENDENT); }

		// No banner is ever shown, so there is none to close.
		public void CloseBanner() { }

		public void Offer(string userId, Orientation orientation) { Debug.Log("Noah: no offer to show"); }

		void Answer(string method, ResultState result)
		{
			if (handler != null)
				handler.SendMessage(method, "{\"result\":" + (int)result + "}", SendMessageOptions.DontRequireReceiver);
		}
	}

	// Base of the game's handler: set up in the scene with the keys, it connects on Start and receives answers.
	public class NoahHandler : MonoBehaviour
	{
		public string consumer_key, secret_key, action_id;
		public bool NoahDebug;

		public void Start()
		{
			Noah.Instance.handler = this;
			Noah.Instance.Connect(consumer_key, secret_key, action_id);
		}

		public void OnDestroy()
		{
			if (Noah.Instance.handler == this) Noah.Instance.handler = null;
		}

		public void OnApplicationPause(bool pause) { Log("OnApplicationPause", pause.ToString()); }
		public void OnCommit(string arg) { Log("OnCommit", arg); }
		public void OnConnect(string arg) { Log("OnConnect", arg); }
		public void OnGUID(string arg) { Log("OnGUID", arg); }
		public void OnBannerView(string arg) { Log("OnBannerView", arg); }

		void Log(string what, string arg)
		{
			if (NoahDebug) Debug.Log("NoahHandler." + what + ": " + arg);
		}
	}
}
