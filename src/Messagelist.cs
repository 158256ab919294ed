/*
 * Displays a block of text in a scrollable text area with either agree and disagree buttons or a
 * single close button. The text and mode come from the static szMessage and bViewOnly, which
 * callers must set before instantiating the prefab, because Start reads them. In both modes the
 * close button is enabled 0.2 seconds after start.
 */
using System.Collections;
using UnityEngine;

public class Messagelist : MonoBehaviour {
    public static string szMessage = string.Empty;
    /// <summary>
    /// Reset to false after being read, so each view-only display has to set it again.
    /// </summary>
    public static bool bViewOnly = false;

    private KTUIButton buttonAgree = null;

    public GameObject objReciever { get; set; }

    void Start() {
        GameObject obj, objParts;
        if (bViewOnly) {
            obj = gameObject.FindFromNameInChild("Button_Agree");
            if (obj != null) {
                obj.SetActive(false);
            }
            obj = gameObject.FindFromNameInChild("Button_Disagree");
            if (obj != null) {
                obj.SetActive(false);
            }
            obj = gameObject.FindFromNameInChild("Button_Close");
            if (obj != null) {
                obj.SetActive(true);
            }
            bViewOnly = false;
        }
        else {
            // In agree mode the agree button starts disabled. Nothing in this class enables it
            // again.
            objParts = gameObject.FindFromNameInChild("Button_Agree");
            if (objParts != null) {
                buttonAgree = objParts.GetComponent<KTUIButton>();
                if (buttonAgree != null) {
                    buttonAgree.enable = false;
                }
            }
        }

        GameObject objEx = gameObject.FindFromNameInChild("PCBrowser_TextArea");
        PCBrowserTextArea pcBrowser = objEx.GetComponent<PCBrowserTextArea>();
        // The stored message is passed through Localize before it is displayed.
        pcBrowser.SetText(StringExtension.Localize(szMessage));

        // Button_Close is looked up without a null check, so the prefab must contain it in both
        // modes.
        StartCoroutine(EnableCloseButton(gameObject.FindFromNameInChild("Button_Close").GetComponent<KTUIButton>()));
    }

    public IEnumerator EnableCloseButton(KTUIButton close) {
        yield return StartCoroutine(GameFuncs.WaitForSeconds(0.2f));
        close.enable = true;
    }

    int Dot(int nSize) {
        return nSize * Screen.width / 640;
    }

    /// <summary>
    /// Each of the three buttons destroys this object only when objReciever is set. Otherwise the
    /// press has no effect.
    /// </summary>
    public void OnPushButton(string name) {
        if (name == "Button_Agree") {
            if (objReciever != null) {
                Destroy(gameObject);
                return;
            }
        }
        else if (name == "Button_Disagree") {
            if( objReciever != null) {
                Destroy(gameObject);
                return;
            }
        }
        else if (name == "Button_Close") {
            if( objReciever != null) {
                Destroy(gameObject);
                return;
            }
        }
    }
}
