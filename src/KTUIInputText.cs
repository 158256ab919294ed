/*
 * Shows a modal text-input dialog with a prompt, an edit box, decide and cancel buttons and an
 * optional paste button, and reports what was entered in one of two ways. Callers either set
 * recieveObject with decideMethod and cancelMethod to receive a Result through SendMessage, or
 * hand in a Blocked instance whose fields are filled in and whose isSelect flag a coroutine polls.
 * text, szDefault and nMaxLength must be set before OnStart runs, because that is when they are
 * copied into the UI. After decide or cancel, isSendMessage keeps a later cancel from sending
 * again, and Exit closes the window.
 */
using UnityEngine;
using System.Collections;
using System;

public class KTUIInputText : KTUIWindowBase
{

    /// <summary>
    /// Prompt shown above the edit box. A leading "P:" is stripped in OnStart and switches the
    /// paste button on.
    /// </summary>
    public string text{ get; set; }
    public GameObject recieveObject { get; set; }
    public string decideMethod { get; set; }
    public string cancelMethod { get; set; }

    public SE_ID se_Open { get; set; }

    /// <summary>
    /// When set, decide writes text, isDecide and isSelect into it. Blocked.InputText assigns
    /// itself here and then waits on isSelect.
    /// </summary>
    public Blocked resultReciever { get; set; }

    /// <summary>
    /// Initial content of the edit box, applied in OnStart.
    /// </summary>
    [HideInInspector]
    public string szDefault;

    /// <summary>
    /// Character limit copied to the edit box in OnStart; it also caps pasted text.
    /// </summary>
    [HideInInspector]
    public int nMaxLength;

    [SerializeField]
    GameObject textObject;

    [SerializeField]
    GameObject objPartsRoot;

    [SerializeField]
    KTUIButton buttonDecide;

    [SerializeField]
    KTUIButton buttonPaste;

    [SerializeField]
    KTUIEditBox editBox;

    /// <summary>
    /// Set once decide or cancel has run, so a cancel that arrives afterwards (back button or
    /// forced close) sends no second message and does not overwrite resultReciever.
    /// </summary>
    bool isSendMessage;

    public KTUIInputText()
        : base()
    {
        resultReciever = null;
        recieveObject = null;
        decideMethod = null;
        cancelMethod = null;
        text = "OK?";
        se_Open = SE_ID.Default;
        szDefault = string.Empty;
        nMaxLength = 8;
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        Hook_BackButton();
        objPartsRoot.SetLayerChildAll(gameObject);
    }

    public class Result
    {
        public string text;
        public bool isDecide;

        public Result(string _text, bool _isDecide)
        {
            text = _text;
            isDecide = _isDecide;
        }
    }

    protected override void OnStart()
    {
        base.OnStart();

        if (se_Open != SE_ID.None)
        {
            objPartsRoot.Open(se_Open);
        }

        // For example, "P:Enter code" becomes "Enter code" and the paste button is shown. The
        // length check keeps Substring from throwing on prompts shorter than two characters.
        if (text.Length >= 2 && text.Substring(0, 2) == "P:")
        {
            text = text.Substring(2);
            buttonPaste.gameObject.SetActive(true);
        }

        textObject.ChangeText(text);
        editBox.textObject.ChangeText(szDefault);
        editBox.lengthLimit = nMaxLength;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (buttonDecide != null)
        {
            // Decide can only be pressed while the edit box holds text.
            buttonDecide.enable = editBox.text != string.Empty;
        }
        // Paste is enabled only when the clipboard holds at least two characters, the same test
        // the Paste branch repeats.
        buttonPaste.enable = UniClipboard.value != null && UniClipboard.value.Length > 1;
    }

    public virtual void OnPushButton(string name)
    {
        if (name == "Decide")
        {
            if (recieveObject != null && decideMethod != null && isSendMessage == false)
            {
                recieveObject.SendMessage(decideMethod,
                        new Result(editBox.text, true),
                        SendMessageOptions.DontRequireReceiver);
            }

            if (resultReciever != null)
            {
                resultReciever.text = editBox.text;
                resultReciever.isDecide = true;
                // isSelect is written last, so a coroutine polling it finds text and isDecide
                // already filled in.
                resultReciever.isSelect = true;
            }

            isSendMessage = true;
            Exit();
        }
        else if (name == "Cancel")
        {
            if (recieveObject != null && cancelMethod != null && isSendMessage == false)
            {
                recieveObject.SendMessage(cancelMethod,
                        new Result(string.Empty, false),
                        SendMessageOptions.DontRequireReceiver);
            }

            if (resultReciever != null && isSendMessage == false)
            {
                resultReciever.isDecide = false;
                resultReciever.isSelect = true;
            }

            isSendMessage = true;
            Exit();
        }
        else if (name == "Paste")
        {
            if (UniClipboard.value != null && UniClipboard.value.Length > 1)
            {
                // Clipboard text is cut to the edit box limit. For example, a 12-character value
                // with a limit of 8 keeps its first 8 characters.
                var pasteStr = UniClipboard.value.Substring(0, Math.Min(UniClipboard.value.Length, editBox.lengthLimit));

                editBox.text = pasteStr;
                editBox.UpdateText();
            }
        }
    }

    public override IEnumerator OnPushBackButton()
    {
        // The back button acts as Cancel and then plays the dialog sound.
        OnPushButton("Cancel");
        SoundManager.Instance.PlaySE(SE_ID.Global_Dialog);
        yield break;
    }

    protected override void OnExit()
    {
        gameObject.CloseDirect(objPartsRoot);
    }

    protected override void OnForceClose()
    {
        // A forced close reports a cancel, which sends nothing if decide or cancel already ran.
        OnPushButton("Cancel");
    }

    /// <summary>
    /// Blocking wrapper that opens the dialog and yields until the user decides or cancels;
    /// afterwards text and isDecide hold the outcome.
    /// </summary>
    public class Blocked
    {
        public string text = string.Empty;
        public bool isDecide = false;
        public volatile bool isSelect = false;

        public IEnumerator InputText(string message, int nMaxLength, string szDefault = "", GameObject parent = null)
        {
            isSelect = false;
            var inputText = KTUIRoot.InputText(message, null, nMaxLength, szDefault);
            if (parent != null)
            {
                inputText.gameObject.ToChildObjectNCTrans(parent);
            }

            inputText.resultReciever = this;

            // Yields one frame at a time. isSelect is reset above, so a reused instance waits for
            // the new dialog.
            while (isSelect == false)
            {
                yield return null;
            }
        }
    }
}
