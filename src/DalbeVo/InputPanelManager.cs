/*
 * Drives the add and edit account form. On Start it wires the back and add buttons with localized
 * labels and, if AppDataList.editAppData holds a consumer key, fills the fields from it. Each
 * frame the add button is enabled only while the four text fields are non-empty. Pressing add
 * copies the fields into NoahVideoAdsHandler's static settings and saves them through
 * AppDataList.SaveAppData. It then clears the edit record and loads the account list scene.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace DalbeVo {
    public class InputPanelManager : MonoBehaviour {
        [SerializeField] private GameObject backButton;
        [SerializeField] private GameObject addAcountButton;

        [SerializeField] private InputField appName;
        [SerializeField] private InputField appId;
        [SerializeField] private InputField secretKey;
        [SerializeField] private InputField zoneIds;
        [SerializeField] private Toggle toggle;

        private Button addAcountButtonObject;

        void Start() {
            SetButton();
            SetEditText();
        }

        /// <summary>
        /// With no record, or an empty key, the fields are left untouched, so the form starts blank
        /// for a new account.
        /// </summary>
        private void SetEditText() {
            if (AppDataList.editAppData == null || AppDataList.editAppData.ConsumerKey == null || AppDataList.editAppData.ConsumerKey == string.Empty) {
                return;
            }
            appId.text = AppDataList.editAppData.ConsumerKey;
            secretKey.text = AppDataList.editAppData.SecretKey;
            zoneIds.text = AppDataList.editAppData.ZoneIds;
            appName.text = AppDataList.editAppData.AppName;
            toggle.isOn = AppDataList.editAppData.DebugMode;
        }


        /// <summary>
        /// addAcountButtonObject is assigned in SetButton from Start. Unity runs Start before the
        /// first Update.
        /// </summary>
        private void Update() {
            addAcountButtonObject.interactable = CheckInput();
        }

        private void SetButton() {
            Button back = backButton.GetComponent<Button>();
            back.onClick.AddListener(() =>
            {
                SceneChange();
            });

            Text text = backButton.transform.Find("Text").gameObject.GetComponent<Text>();
            text.text = GameStrings.Instance.GetGameStrings("BACK_BUTTON");

            Button addAcount = addAcountButton.GetComponent<Button>();
            // Saving happens before the scene change, which also clears the edit record.
            addAcount.onClick.AddListener(() =>
            {
                AddAcount();
                SceneChange();
            });

            addAcountButtonObject = addAcount;

            text = addAcountButton.transform.Find("Text").gameObject.GetComponent<Text>();
            text.text = GameStrings.Instance.GetGameStrings("ADD_ACOUNT_BUTTON");

        }

        private void AddAcount() {
            NoahVideoAdsHandler.consumer_key = appId.text;
            NoahVideoAdsHandler.secret_key = secretKey.text;
            // The split does no trimming. For example, "a, b" gives "a" and " b", and text with no
            // comma gives one element.
            NoahVideoAdsHandler.zoneIds = zoneIds.text.Split(',');
            NoahVideoAdsHandler.app_name = appName.text;

            AppDataList.AppData appData = new AppDataList.AppData();
            appData.ConsumerKey = NoahVideoAdsHandler.consumer_key;
            appData.SecretKey = NoahVideoAdsHandler.secret_key;
            // Joining back with commas makes the saved ZoneIds equal the typed text.
            appData.ZoneIds = string.Join(",", NoahVideoAdsHandler.zoneIds);
            appData.AppName = NoahVideoAdsHandler.app_name;
            appData.DebugMode = toggle.isOn;

            // SaveAppData receives a list holding only this new entry.
            List<AppDataList.AppData> list = new List<AppDataList.AppData>();
            list.Add(appData);
            AppDataList.SaveAppData(list);
        }

        private void SceneChange() {
            AppDataList.ClearEditAppData();
            Application.LoadLevel("noahvideoadsacountlist");
        }
        /// <summary>
        /// The debug toggle does not count toward enabling the add button.
        /// </summary>
        private bool CheckInput() {
            return appName.text != string.Empty && appId.text != string.Empty && secretKey.text != string.Empty && zoneIds.text != string.Empty;
        }
    }
}
