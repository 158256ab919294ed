using UnityEngine;

namespace DalbeVo {
	public class SampleNoahVideoAdsHandler : NoahVideoAdsHandler {
		public void Awake() {
			GameObject go = GameObject.Find("NoahVideoAds");

			// If another object named "NoahVideoAds" exists, this copy destroys itself and skips
			// base.Awake, so only one handler remains.
			if (go != null && go != gameObject) {
				Destroy(gameObject);
				return;
			}
			base.Awake();
        }

        public void Start() {
        }
		public void OnApplicationPause(bool flag) {
		}
	}
}
