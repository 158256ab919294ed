/*
 * Builds the sample's menu at startup by cloning a button prefab under this object once per
 * action. Each clone gets a localized label from GameStrings, and its click goes to the matching
 * SampleGUI method. The buttons appear in the order of the calls in Start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DalbeVo {
    public class ButtonListManager : MonoBehaviour {
        [SerializeField]
        private GameObject button;

        [SerializeField]
        private SampleGUI sampleGUI;

        // Use this for initialization
        void Start() {
            // A key missing from the localize file yields an empty label, not an error.
            this.SetButtonOnClick(GameStrings.Instance.GetGameStrings("BUTTON_SET"), () => {
                sampleGUI.ButtonSettingListType();
            });

            this.SetButtonOnClick(GameStrings.Instance.GetGameStrings("BUTTON_VIDEO_ADS_TEST_DEVICE"), () => {
                sampleGUI.ButtonSetTestDevice();
            });

            this.SetButtonOnClick(GameStrings.Instance.GetGameStrings("BUTTON_VIDEO_ADS_INIT"), () => {
                sampleGUI.ButtonConnection();
            });

            this.SetButtonOnClick(GameStrings.Instance.GetGameStrings("BUTTON_VIDEO_ADS_AD_STOCK"), () => {
                sampleGUI.ButtonNoahVideoAdsIsReady();
            });

            this.SetButtonOnClick(GameStrings.Instance.GetGameStrings("BUTTON_VIDEO_ADS_SHOW_VIDEO"), () => {
                sampleGUI.ButtonNoahVideoAdsShowRewardVideo();
            });

            this.SetButtonOnClick(GameStrings.Instance.GetGameStrings("BUTTON_VIDEO_ADS_SHOW_INTERSTITIAL_VIDEO"), () => {
                sampleGUI.ButtonNoahVideoAdsShowInterstitialVideo();
            });

            this.SetButtonOnClick(GameStrings.Instance.GetGameStrings("BUTTON_SHOW_DEBUG_INFO"), () => {
                sampleGUI.ButtonShowDebugInfo();
            });
        }

        private GameObject CreateButtonObject() {
            var obj = Instantiate(button) as GameObject;
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position under the new parent.
            obj.transform.SetParent(transform, false);
            return obj;
        }

        private void SetButtonOnClick(string str, Action action) {
            var obj = CreateButtonObject();
            var btn_selectsetting_obj = obj.GetComponent<Button>();
            btn_selectsetting_obj.onClick.AddListener(() => { action(); });
            // The prefab must have a Button component and a child named Text that carries a Text
            // component.
            var btn_text = obj.transform.Find("Text").gameObject.GetComponent<Text>();
            btn_text.text = str;
        }
    }
}
