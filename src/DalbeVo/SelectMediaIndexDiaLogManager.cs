/*
 * Sets the dialog header from the localized strings and forwards the zone-selection callback to
 * its MediaIndexListManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace DalbeVo {
	public class SelectMediaIndexDiaLogManager : MonoBehaviour {
		[SerializeField] private Text headerText;
		[SerializeField] private MediaIndexListManager mediaIndexListManager;
		void Start() {
			headerText.text = GameStrings.Instance.GetGameStrings("ACOUNT_DIALOG_VIDEO_ADS_INDEX_HEADER");
		}

        public void SetButtonAction(Action<string> action) {
            mediaIndexListManager.SetButtonAction(action);
        }


	}
}
