/*
 * Creates one button per entry in NoahVideoAdsHandler.zoneIds at Start. Clicking a button passes
 * its zone string to whatever callback SetButtonAction last registered.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace DalbeVo {
	public class MediaIndexListManager : MonoBehaviour {
		[SerializeField] private GameObject button;

		private Action<string> acceptAction;

        void Start() {
            // NoahVideoAdsHandler.zoneIds must be set before this Start runs.
            foreach (string zone in NoahVideoAdsHandler.zoneIds) {
                // Each click handler captures its own copy of the zone string.
                string str = zone;
                SetButtonOnClick(str, ()=> 
                {
                    // acceptAction is read at click time, so SetButtonAction may be called after
                    // Start. A click with no callback set throws NullReferenceException.
                    acceptAction(str);
                });


            }
        }

        private GameObject CreateButtonObject() {
            GameObject go = Instantiate(button);
            go.transform.SetParent(transform, false);
            return go;
        }


        private void SetButtonOnClick(string str, System.Action action) {
            GameObject go = CreateButtonObject();

            Button button = go.GetComponent<Button>();

            button.onClick.AddListener(() =>
            {
                action();
            });

            Text buttonText = go.transform.Find("Text").gameObject.GetComponent<Text>();
            buttonText.text = str;
        }

        public void SetButtonAction(Action<string> action) {
            acceptAction = action;
        }

    }
}
