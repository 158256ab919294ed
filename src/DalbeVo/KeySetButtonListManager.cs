/*
 * Builds the account list screen. It creates one button per saved account, or per entry of the
 * serialized appDataList.AppKeyList when nothing is loaded, plus create and back buttons. Tapping
 * an account stores it as AppDataList.editAppData, shows the dialogBack panel and passes the
 * tapped Button to that panel's SelectAcountDialogManager. Start clears any earlier edit record
 * last.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace DalbeVo {
	public class KeySetButtonListManager : MonoBehaviour {
		[SerializeField] private GameObject button;
		[SerializeField] private GameObject backButton;
		[SerializeField] private GameObject dialogBack;
		[SerializeField] private GameObject createAcountButton;
		[SerializeField] private AppDataList appDataList;


		private void Start() {
			CreateButtonList();
            CreateAddAcountButton();
            AppDataList.ClearEditAppData();
        }

        private void CreateAddAcountButton() {
            Button createButton = createAcountButton.GetComponent<Button>();

            // Create marks the next save as INSERT before opening the form scene.
            createButton.onClick.AddListener(() => 
            {
                AppDataList.saveType = AppDataList.SaveType.INSERT;
                Application.LoadLevel("noahvideoadsaddacount");
            });
            Text text = createAcountButton.transform.Find("Text").gameObject.GetComponent<Text>();
            text.text = GameStrings.Instance.GetGameStrings("CREATE_ACOUNT_BUTTON");

            Button back = backButton.GetComponent<Button>();
            back.onClick.AddListener(() => 
            {   
                Application.LoadLevel("noahvideoadssample");
            });
            text = backButton.transform.Find("Text").gameObject.GetComponent<Text>();
            text.text = GameStrings.Instance.GetGameStrings("BACK_BUTTON");
        }

        /// <summary>
        /// editAppData is set before SetActive(true), because the dialog's OnEnable, and its Start
        /// on first activation, read the record's AppName.
        /// </summary>
        private void ButtonSettingButtonList(AppDataList.AppData app,Button button) {
            AppDataList.editAppData = app;
            dialogBack.SetActive(true);
            dialogBack.GetComponent<SelectAcountDialogManager>().SetTargetButton(button);
        }

        private void CreateButtonList() {
            List<AppDataList.AppData> list = AppDataList.LoadAppData();

            // A null or empty loaded list falls back to the serialized defaults. Those labels also
            // show DebugMode.
            if(list != null && list.Count > 0) {
                foreach (AppDataList.AppData app in list) {
                    GameObject go = CreateButtonObject();

                    // app and go are fresh per iteration, so each click handler opens its own
                    // account and button.
                    SetButtonOnClick(app.AppName + "\n" + app.ConsumerKey + "\n" + app.SecretKey + "\n" + app.ZoneIds, () => 
                    {
                        ButtonSettingButtonList(app,go.GetComponent<Button>());
                    }, go);
                }
            } else {
                foreach (AppDataList.AppData app in appDataList.AppKeyList) {
                    GameObject go = CreateButtonObject();

                    SetButtonOnClick(app.AppName + "\n" + app.ConsumerKey + "\n" + app.SecretKey + "\n" + app.ZoneIds+"\n"+app.DebugMode, () =>
                    {
                        ButtonSettingButtonList(app,go.GetComponent<Button>());
                    }, go);
                }

            }

        }

        /// <summary>
        /// SetParent with false keeps the prefab's local layout values instead of its world
        /// position.
        /// </summary>
        private GameObject CreateButtonObject() {
            GameObject go = Instantiate(button);
            go.transform.SetParent(transform, false);
            return go;
        }


        /// <summary>
        /// The prefab needs a child named "Text". Without it, Find returns null and the label
        /// lookup throws.
        /// </summary>
        private void SetButtonOnClick(string str, System.Action action, GameObject go) {
            Button button = go.GetComponent<Button>();

            button.onClick.AddListener(() =>
            {
                action();
            });

            Text buttonText = go.transform.Find("Text").gameObject.GetComponent<Text>();
            buttonText.text = str;
        }
    }
}
