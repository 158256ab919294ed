using UnityEngine;

namespace DalbeVo {
	public class SampleVelnelinVideoAdsHandler : NoahVideoAdsHandler {
		public void Awake() {
			GameObject go = GameObject.Find("VelnelinVideoAds");

			// If another object named "VelnelinVideoAds" exists, this copy destroys itself and skips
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
