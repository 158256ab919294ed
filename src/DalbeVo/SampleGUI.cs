/*
 * Drives the sample screen for the NoahVideoAds plugin: it shows the configured app name, keys and
 * zone ids, and exposes button handlers that ButtonListManager wires to its menu. The ad actions
 * open a zone-selection dialog, hide it when a zone is picked, and then query or show an ad for
 * that zone. SDK callbacks arrive as Hashtables and are parsed into enum or bool values. The
 * results are written to the on-screen log through AddLogText and to the Unity console, and
 * playback callbacks also stop and resume the background music.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DalbeVo;
using UnityEngine.UI;

namespace DalbeVo {
    public class SampleGUI : MonoBehaviour {
        [SerializeField]
        private GameObject topListCanvas;

        [SerializeField]
        private LogListManager logListManager;

        [SerializeField]
        private List<Text> keyTextList;

        [SerializeField]
        private GameObject selectMediaIndexDialog;

        [SerializeField]
        private AudioSource sampleBgm;

        private int particleCount = 0;
        void Awake() {
            // Runs in Awake so the four key labels are filled before the first frame. keyTextList
            // must hold at least four Text entries, in the order app name, consumer key, secret
            // key, zone ids.
            SetUserKeyText();
        }

        // Use this for initialization
        void Start() {
            Application.targetFrameRate = 30;
        }

        // Update is called once per frame
        void Update() {
            if (Input.GetKey(KeyCode.Escape)) {
                // GetKey is true while the key is held, which also covers the Android back button.
                Application.Quit();
            }
        }

        private string GetSavePath() {
            return Application.persistentDataPath + "/sampleGuIdInfo.dat";
        }

        private void SetUserKeyText() {
            this.keyTextList[0].text = NoahVideoAdsHandler.app_name;
            this.keyTextList[1].text = NoahVideoAdsHandler.consumer_key;
            this.keyTextList[2].text = NoahVideoAdsHandler.secret_key;
            this.keyTextList[3].text = string.Join(",", NoahVideoAdsHandler.zoneIds);
        }

        public void ButtonSettingListType() {
            // Switches to the account list scene by name; the scene must be included in the build
            // settings.
            Application.LoadLevel("noahvideoadsacountlist");
        }

        public void ButtonConnection() {
            this.Connection();
        }

        public void ButtonSetTestDevice() {
            // The platform calls back asynchronously with the advertising id, a tracking flag and
            // an error string. The id is logged and registered as a test device.
            Action<string, bool, string> _advertisingIdentifierCallback = (advertisingId, trackingEnabled, error) => {
                Debug.Log("advertisingId=" + advertisingId + " enabled=" + trackingEnabled + " error=" + error);
                AddLogText("advertisingId\n" + advertisingId);
                NoahVideoAds.Instance.SetTestDevice(true, advertisingId);
            };
            Application.RequestAdvertisingIdentifierAsync(new Application.AdvertisingIdentifierCallback(_advertisingIdentifierCallback));
        }

        public void ButtonNoahVideoAdsIsReady() {
            this.selectMediaIndexDialog.SetActive(true);
            // The dialog reports the chosen zone id. The handler hides the dialog first and then
            // logs whether an ad is ready for that zone.
            this.selectMediaIndexDialog.GetComponent<SelectMediaIndexDiaLogManager>().SetButtonAction((string zoneId) => {
                this.selectMediaIndexDialog.SetActive(false);
                string log_str = "VideoAdsIsReady\n" + NoahVideoAds.Instance.IsReady(zoneId).ToString();
                this.AddLogText(log_str);
            });
        }

        public void ButtonNoahVideoAdsShowRewardVideo() {
            this.selectMediaIndexDialog.SetActive(true);
            this.selectMediaIndexDialog.GetComponent<SelectMediaIndexDiaLogManager>().SetButtonAction((string zoneId) => {
                this.selectMediaIndexDialog.SetActive(false);
                // Reward videos get both the play-state callback and the reward callback, while
                // interstitials below get only the play-state one.
                NoahVideoAds.Instance.ShowRewardVideo(zoneId, VideoPlayCallBack, VideoRewardCallBack);
            });
        }

        public void ButtonNoahVideoAdsShowInterstitialVideo() {
            this.selectMediaIndexDialog.SetActive(true);
            this.selectMediaIndexDialog.GetComponent<SelectMediaIndexDiaLogManager>().SetButtonAction((string zoneId) => {
                this.selectMediaIndexDialog.SetActive(false);
                NoahVideoAds.Instance.ShowInterstitialVideo(zoneId, VideoPlayCallBack);
            });
        }

        public void ButtonShowDebugInfo() {
            Debug.Log("button ButtonShowDebugInfo clicked");
            string debugText = "version = " + NoahVideoAds.Instance.GetVersion() + "\n";
            debugText += "consumer_key = " + NoahVideoAdsHandler.consumer_key + "\n";
            debugText += "secret_key = " + NoahVideoAdsHandler.secret_key + "\n";
            debugText += "zoneids = " + string.Join(",", NoahVideoAdsHandler.zoneIds) + "\n";
            debugText += "connect_flag= " + NoahVideoAds.Instance.IsConnecting() + "\n";
            debugText += "last error message = " + NoahVideoAds.Instance.GetLastErrorMessage() + "\n";
            debugText += "Dialog info: ";
            // The collected text is shown as a toast only on Android; other platforms get just the
            // console line above.
            if (Application.platform == RuntimePlatform.Android) {
                NoahVideoAdsAndroid.Toast(debugText);
            }
        }

        public void AddLogText(string text) {
            // Each entry is prefixed with a local timestamp that has a two-digit year and
            // hundredths of a second.
            this.logListManager.SetLogText(DateTime.Now.ToString("yy/MM/dd HH:mm:ss.ff") + " : " + text);
        }

        public enum ListType {
            SETTING,
            SAMPLE,
            MAX
        }

        public void Connection() {
            // Connects with the static credentials and zone ids. Failures and changes in ad
            // availability come back through the two callbacks.
            NoahVideoAds.Instance.Connect(NoahVideoAdsHandler.consumer_key, NoahVideoAdsHandler.secret_key, NoahVideoAdsHandler.zoneIds, ConnectFailedCallBack, VideoAvailabilityChangeCallBack);
        }

        #region callback
        void ConnectFailedCallBack(Hashtable hashTable) {
            if (hashTable == null) {
                return;
            }

            // Enum.Parse throws if failConnectReason is neither a name nor a number of
            // FailConnectState.
            var reason = (NoahVideoAds.FailConnectState)System.Enum.Parse(typeof(NoahVideoAds.FailConnectState), hashTable["failConnectReason"].ToString());

            string str = "OnConnectFailed\n" + reason;
            AddLogText(str);
            Debug.Log(str);
        }

        void VideoAvailabilityChangeCallBack(Hashtable hashTable) {
            if (hashTable == null) {
                return;
            }

            bool isAvailability = false;
            string zoneId = hashTable["zoneId"].ToString();
            // An unparsable value leaves isAvailability false instead of throwing.
            bool.TryParse(hashTable["available"].ToString(), out isAvailability);
            string str = "OnVideoAvailabilityChange\nzoneId = " + zoneId + " available = " + isAvailability;
            AddLogText(str);
            Debug.Log(str);
        }

        void VideoPlayCallBack(Hashtable hashTable) {
            if (hashTable == null) {
                return;
            }

            string zoneId = hashTable["zoneId"].ToString();
            var type = (NoahVideoAds.VideoPlayState)System.Enum.Parse(typeof(NoahVideoAds.VideoPlayState), hashTable["type"].ToString());

            // Music stops when playback starts and resumes on Close; other play states are only
            // logged.
            if (type == NoahVideoAds.VideoPlayState.Start) {
                this.sampleBgm.Stop();
            } else if (type == NoahVideoAds.VideoPlayState.Close) {
                this.sampleBgm.Play();
            }
            string str = "OnVideoAdsPlay\n" + type;
            AddLogText(str);
            Debug.Log(str);
        }

        void VideoRewardCallBack(Hashtable hashTable) {
            if (hashTable == null) {
                return;
            }

            bool isSuccess = false;
            // An unparsable isSuccess value is reported as false.
            bool.TryParse(hashTable["isSuccess"].ToString(), out isSuccess);

            string str = "OnVideoAdsReward\n" + isSuccess;
            AddLogText(str);
            Debug.Log(str);
        }

        #endregion
    }
}
