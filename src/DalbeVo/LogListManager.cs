/*
 * Appends one instance of the TextObj prefab per log line under this object, then scrolls the
 * parent ScrollRect to the bottom.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DalbeVo {
	public class LogListManager : MonoBehaviour {
		[SerializeField] private GameObject TextObj;

		private ScrollRect scrollRect;

		private void Start() {
            scrollRect = gameObject.transform.parent.GetComponent<ScrollRect>();
		}

		public void SetLogText(string str) {
            GameObject logObj = CreateLogText();

            logObj.GetComponent<Text>().text = str;

            // 0 is the bottom for verticalNormalizedPosition. This needs Start to have cached
            // scrollRect.
            scrollRect.verticalNormalizedPosition = 0;
		}


		private GameObject CreateLogText() {
            GameObject go = Instantiate(TextObj);
            go.transform.SetParent(transform, false);
            return go;
		}
	}
}
