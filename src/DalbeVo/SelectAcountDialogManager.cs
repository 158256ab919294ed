/*
 * Account action dialog for AppDataList.editAppData, opened by the list screen. Choose copies the
 * record into NoahVideoAdsHandler and opens the sample scene. Edit sets saveType to UPDATE and
 * opens the form. Delete removes the record through AppDataList and disables the tapped list
 * button. Cancel clears the record, and both delete and cancel hide the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace DalbeVo {
    public class SelectAcountDialogManager : MonoBehaviour {
        [SerializeField] private GameObject acceptButton;
        [SerializeField] private GameObject cancelButtonButton;
        [SerializeField] private GameObject deleteButton;
        [SerializeField] private GameObject editButton;

        [SerializeField] private Text headerText;

        private Button targetButton;

        void Start() {
            headerText.text = AppDataList.editAppData.AppName;

            SetButtonOnClick(acceptButton, GameStrings.Instance.GetGameStrings("ACOUNT_DIALOG_CHOICE"), () =>
            {
                NoahVideoAdsHandler.consumer_key = AppDataList.editAppData.ConsumerKey;
                NoahVideoAdsHandler.secret_key = AppDataList.editAppData.SecretKey;
                // Splits on commas, matching the format the form saves.
                NoahVideoAdsHandler.zoneIds = AppDataList.editAppData.ZoneIds.Split(',');
                NoahVideoAdsHandler.app_name = AppDataList.editAppData.AppName;
                Application.LoadLevel("noahvideoadssample");
            });

            SetButtonOnClick(editButton, GameStrings.Instance.GetGameStrings("ACOUNT_DIALOG_EDIT"), () =>
            {
                AppDataList.saveType = AppDataList.SaveType.UPDATE;
                Application.LoadLevel("noahvideoadsaddacount");
            });

            SetButtonOnClick(deleteButton, GameStrings.Instance.GetGameStrings("ACOUNT_DIALOG_DELETE"), () =>
            {
                AppDataList.ListDeleteFromEditAppData();
                // Disabling the Button component stops further clicks, while the list entry stays
                // on screen.
                targetButton.enabled = false;
                gameObject.SetActive(false);
            });

            SetButtonOnClick(cancelButtonButton, GameStrings.Instance.GetGameStrings("ACOUNT_DIALOG_CANCEL"), () =>
            {
                AppDataList.ClearEditAppData();
                gameObject.SetActive(false);
            });


        }

        /// <summary>
        /// Runs on every activation, so the header shows the newly chosen account. editAppData must
        /// be set before the dialog is enabled.
        /// </summary>
        private void OnEnable() {
            headerText.text = AppDataList.editAppData.AppName;
        }


        private void SetButtonOnClick(GameObject go, string str, System.Action action) {
            Button button = go.GetComponent<Button>();

            button.onClick.AddListener(() =>
            {
                action();
            });

            Text buttonText = go.transform.Find("Text").gameObject.GetComponent<Text>();
            buttonText.text = str;
        }


        /// <summary>
        /// Must be called before delete is pressed, because the delete handler dereferences
        /// targetButton.
        /// </summary>
        public void SetTargetButton(Button _button) {
            targetButton = _button;
        }
    }
}
