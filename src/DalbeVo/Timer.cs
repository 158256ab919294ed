/*
 * Shows elapsed time since Start as mm:ss in this object's Text. Minutes above 99 print more
 * digits.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DalbeVo {
	public class Timer : MonoBehaviour {
		private int minute;
		private float seconds;
		private float oldSeconds;
		void Start() {
			minute = 0;
			seconds = 0f;
			oldSeconds = 0f;
		}

		void Update() {
			//経過時間を足していく．
			seconds += Time.deltaTime;
			//60秒経過したら･･･
			if(seconds>= 60f) {
				//分にタスを足して,
				minute++;
				//60秒引く．
				seconds -= 60;
			}
			// Rewrites the label only when the whole-second part changes, so about once per
			// second.
			if ((int)seconds != (int)oldSeconds) {
				gameObject.GetComponent<Text>().text = minute.ToString("00") + ":" + ((int)seconds).ToString("00");
			}
			oldSeconds = seconds;
		}
	}
}
