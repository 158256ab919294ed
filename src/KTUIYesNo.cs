/*
 * A modal dialog window that offers Yes, No and optionally a third button, or that shows a message
 * with no choice when isYesNo is false. Callers get the result in one or both of two ways:
 * KTUIYesNo calls SendMessage with a method name on recieveObject, and the nested Blocked object
 * receives flags. The Blocked coroutines open a dialog through KTUIRoot, register themselves as
 * resultReciever, then yield each frame until a handler sets isSelect. Every path that ends the
 * dialog (button press, back button, window tap, forced close) checks isSendMessage first. Because
 * of that, the named method is sent at most once per instance.
 */
using UnityEngine;

public class KTUIYesNo : KTUIWindowBase
{
    /// <summary>
    /// Holds one caller's answer. Set isErrorSE or isSystem before starting a coroutine. After it
    /// finishes, a Yes press leaves isYes true, an Other press leaves isOther true, and a No, back,
    /// window tap or forced close leaves both false.
    /// </summary>
    public class Blocked
    {
        public Blocked()
        {
            isSelect = false;

            isErrorSE = false;

            isSystem = false;
            isYes = false;
            isOther = false;
        }

        public bool isYes { set; get; }
        public bool isOther { set; get; }
        public bool isErrorSE { set; get; }
        public bool isSystem { set; get; }
        /// <summary>
        /// Volatile so that the polling loops read the value written through resultReciever on
        /// every pass.
        /// </summary>
        public volatile bool isSelect ;

        public System.Collections.IEnumerator YesNo(string message, GameObject parent = null, ButtonID active = ButtonID.Yes)
        {
            // Cleared before the dialog opens so that a result left from an earlier dialog does
            // not end the wait at once.
            this.isSelect = false;

            // Passes SE_ID.ButtonError when isErrorSE is set, and SE_ID.None otherwise.
            KTUIYesNo yesNo = KTUIRoot.YesNo(message, null, null, null,
                this.isErrorSE ? SE_ID.ButtonError : SE_ID.None, active);


            if (parent != null)
            {
                yesNo.gameObject.ToChildObjectNCTrans(parent);
            }

            if (this.isSystem)
            {
                yesNo.ToSystem();
            }

            // The dialog's handlers report the result and set isSelect only through this
            // reference.
            yesNo.resultReciever = this;

            // Yields one frame at a time. The coroutine ends on the first frame that sees isSelect
            // set to true.
            while (!this.isSelect)
            {
                yield return null;
            }
        }

        public System.Collections.IEnumerator YesNoOther(string message, string strOtherButton, GameObject parent = null, ButtonID active = ButtonID.Yes)
        {
            this.isSelect = false;

            // Same flow as YesNo, but strOtherButton is the label for the third button. Pressing
            // that button sets isOther.
            KTUIYesNo yesNo = KTUIRoot.YesNoOther(message, strOtherButton, null, null, null, null,
                this.isErrorSE ? SE_ID.ButtonError : SE_ID.None, active);


            if (parent != null)
            {
                yesNo.gameObject.ToChildObjectNCTrans(parent);
            }

            if (this.isSystem)
            {
                yesNo.ToSystem();
            }

            yesNo.resultReciever = this;

            while (!this.isSelect)
            {
                yield return null;
            }
        }


        /// <summary>
        /// Shows a message with no Yes or No choice. isLong picks KTUIRoot.MessageL over
        /// KTUIRoot.Message, and no ToSystem call is made here.
        /// </summary>
        public System.Collections.IEnumerator Message(string message, GameObject parent = null, bool isLong = false, float fWaitTime = 0.0f)
        {
            this.isSelect = false;

            {
                KTUIYesNo yesNo;
                if (isLong)
                {
                    yesNo = KTUIRoot.MessageL(message, null, null,
                        this.isErrorSE ? SE_ID.ButtonError : SE_ID.None);
                }
                else
                {
                    yesNo = KTUIRoot.Message(message, null, null,
                        this.isErrorSE ? SE_ID.ButtonError : SE_ID.None);
                }

                if (parent != null)
                {
                    yesNo.gameObject.ToChildObjectNCTrans(parent);
                }

                // Button presses are ignored until OnUpdate has counted this many seconds down. A
                // value of 0 accepts input at once.
                yesNo.SetWaitTime(fWaitTime);

                yesNo.resultReciever = this;

                while (!this.isSelect)
                {
                    yield return null;
                }
            }
        }


        public System.Collections.IEnumerator MessageWithEffect(string message, GameObject parent = null, bool isLong = false, GameObject objEffect = null, float fWaitTime = 0.0f)
        {
            this.isSelect = false;

            {
                KTUIYesNo yesNo;
                if (isLong)
                {
                    yesNo = KTUIRoot.MessageL(message, null, null,
                        this.isErrorSE ? SE_ID.ButtonError : SE_ID.None);
                }
                else
                {
                    yesNo = KTUIRoot.Message(message, null, null,
                        this.isErrorSE ? SE_ID.ButtonError : SE_ID.None);
                }

                if (parent != null)
                {
                    yesNo.gameObject.ToChildObjectNCTrans(parent);
                }

                if (null != objEffect)
                {
                    // Reparents objEffect under the dialog so it follows the dialog's transform.
                    // SetLayerChildAll is then called with the dialog object.
                    objEffect.transform.parent = yesNo.gameObject.transform;
                    objEffect.SetLayerChildAll(yesNo.gameObject);
                }

                yesNo.SetWaitTime(fWaitTime);

                yesNo.resultReciever = this;

                while (!this.isSelect)
                {
                    yield return null;
                }
            }
        }
    }


    /// <summary>
    /// Chooses which of Yes or No is drawn in the highlighted style. None and Other leave both in
    /// the normal style.
    /// </summary>
    public enum ButtonID
    {
        None,
        Yes,
        No,
        Other
    };

    // public
    public bool isYesNo { set; get; }
    public string text { set; get; }

    public string strOtherButton { set; get; }

    /// <summary>
    /// The positive* settings style the highlighted button. The normal* settings further down style
    /// every other button.
    /// </summary>
    public Color positiveButtonTextColor = new Color( 0.9019608f, 0.9019608f, 0.9019608f, 1f);
    public Color positiveButtonTextFColor = new Color( 0.99607843f, 0.3529412f, 0.07450981f, 1f);

    public float positiveButtonTextFrameSize = 1.0f;

    public Color normalButtonTextColor = new Color( 0.7137255f, 0.9019608f, 0.9019608f, 1f);
    public Color normalButtonTextFColor = new Color( 0, 0, 0, 1f);


    public ButtonID activeButton = ButtonID.Yes;
    public Sprite spritePositive;
    public Sprite spriteNormal;
    public KTUIButton buttonYes;
    public KTUIButton buttonNo;
    public KTUIButton buttonOther;

    public KTUIDrawFont textYes;
    public KTUIDrawFont textNo;

    public KTUIDrawFont textOther;

    public float normalButtonTextFrameSize;


    /// <summary>
    /// When recieveObject is set, SendMessage calls the method named by yesMethod, noMethod or
    /// otherMethod on it. A null name skips that call.
    /// </summary>
    public GameObject recieveObject { set; get; }
    public string yesMethod { set; get; }
    public string noMethod { set; get; }
    public string otherMethod { set; get; }

    /// <summary>
    /// Sound passed to objPartsRoot.Open in OnStart. SE_ID.None skips the Open call entirely.
    /// </summary>
    public SE_ID se_Open { set; get; }

    // private
    [SerializeField]
    private GameObject textObject = null;
    [SerializeField]
    private KTUIDrawWindow windowObject = null;

    [SerializeField]
    private KTUIButton[] buttons = null;

    [SerializeField]
    private GameObject objPartsRoot = null;
    [SerializeField]
    private float isAutoResize_Min = 0.0f;



    /// <summary>
    /// Set to true by every path that closes the dialog. It stops a second SendMessage on later
    /// presses or on a forced close.
    /// </summary>
    protected bool isSendMessage = false;


    public Blocked resultReciever { get; set; }

    /// <summary>
    /// Seconds left before OnPushButton accepts presses. It is counted down in OnUpdate and may end
    /// slightly below zero.
    /// </summary>
    private float m_fWaitTime = 0;

    public KTUIYesNo()
    {
        this.isYesNo = true;
        this.resultReciever = null;
        this.recieveObject = null;
        this.yesMethod = null;
        this.noMethod = null;
        this.otherMethod = null;
        // Default prompt and button label, used when the creator does not overwrite them.
        this.text = "OK?";
        this.strOtherButton = "Other";
        this.se_Open = SE_ID.Default;
    }

    // Awake
    protected override void OnAwake()
    {
        base.OnAwake();

        this.Hook_BackButton();

        // OnStart and OnExit both use objPartsRoot, so it must be found here, before either of
        // them runs.
        if (this.objPartsRoot == null)
        {
            this.objPartsRoot = this.gameObject.FindFromNameInChild("PartsRoot");  // "PartsRoot" 필수
        }

        this.objPartsRoot.SetLayerChildAll(this.gameObject);

        if (this.textObject == null)
        {
            this.textObject = this.gameObject.FindTextObject();
        }
    }



    /// <summary>
    /// Applies either the highlighted sprite and text style or the normal one to a single button
    /// and its label.
    /// </summary>
    private void SetButtonPositive ( KTUIButton button, KTUIDrawFont text, bool isPositive)
    {
        if ( isPositive ){
            button.SetButtonSprite(this.spritePositive);

            text.cTextColor = positiveButtonTextColor;
            text.cTextFrameColor = positiveButtonTextFColor;
            text.fFrameSize = positiveButtonTextFrameSize;
        } else {
            button.SetButtonSprite(this.spriteNormal);

            text.cTextColor = normalButtonTextColor;
            text.cTextFrameColor = normalButtonTextFColor;
            text.fFrameSize = normalButtonTextFrameSize;
        }
        
    }

    // Use this for initialization
    protected override void OnStart()
    {
        base.OnStart();

        if (this.buttonYes != null && this.buttonNo != null) {
            bool isYesPositive = false;
            bool isNoPositive = false;

            // Example: activeButton == No styles buttonNo as positive and buttonYes as normal.
            // This block needs textYes and textNo whenever both buttons are present.
            switch (this.activeButton) {
                case ButtonID.Yes:
                    isYesPositive = true;
                    break;
                case ButtonID.No:
                    isNoPositive = true;
                    break;
                default:
                    break;
            }

            SetButtonPositive(this.buttonYes, this.textYes, isYesPositive);
            SetButtonPositive(this.buttonNo, this.textNo, isNoPositive);
        }

        // The third button is always given the normal style. Its label is taken from
        // strOtherButton.
        if (this.buttonOther != null) {
            SetButtonPositive(this.buttonOther, this.textOther, false);

            var txtObject = this.textOther.gameObject;
            txtObject.ChangeText(this.strOtherButton);
        }

        if (this.se_Open != SE_ID.None)
        {
            this.objPartsRoot.Open(this.se_Open);
        }

        // Message-only mode removes the choice buttons. The dialog is then closed by a window tap,
        // the back button or a forced close.
        if (this.isYesNo == false)
        {
            if (this.buttons != null)
            {
                foreach (KTUIButton button in this.buttons)
                {
                    Destroy(button.gameObject);
                }
            }
            else
            {
                Destroy(this.gameObject.FindFromNameInChild("Cancel"));
                Destroy(this.gameObject.FindFromNameInChild("Decide"));
            }
        }

        this.textObject.ChangeText(this.text);

        // Grows the window, and never shrinks it, to fit text taller than isAutoResize_Min. It is
        // skipped when the threshold is 0.01 or below or when windowObject is not set.
        if (this.isAutoResize_Min > 0.01f && null != this.windowObject)
        {
            KTUIDrawFont font = this.textObject.GetComponent<KTUIDrawFont>();
            if (null != font)
            {
                // The mesh is refreshed first so that m_fStringHeight reflects the text set just
                // above.
                font.UpdateMesh(false, false);
                float fHeight = font.m_fStringHeight * this.textObject.transform.localScale.y;
                if (this.isAutoResize_Min < fHeight)
                {
                    // Example: with a minimum of 100, a string height of 60 and a y scale of 2,
                    // fHeight is 120 and the window grows by 20.
                    float fChange = fHeight - this.isAutoResize_Min;

                    this.windowObject.size = new Vector2(this.windowObject.size.x, this.windowObject.size.y + fChange);
                }
                
            }
        }
    }

    protected override void OnUpdate()
    {
        // Counts down before base.OnUpdate runs, so a press handled later in this frame already
        // sees the reduced time.
        if (m_fWaitTime > 0.0f)
        {
            m_fWaitTime -= Time.deltaTime;
        }

        base.OnUpdate();
    }

    public virtual void OnPushButton(string name)
    {
        // Ignores every press, including unknown names passed to OnPushButtonSub, until the wait
        // time has elapsed.
        if (m_fWaitTime > 0.001f)
        {
            return;
        }

        // Each branch runs in the same order: the SendMessage callback first, then the
        // resultReciever flags, then Exit. A waiting Blocked coroutine therefore sees isSelect
        // only after the callback has run.
        if (name == "Decide")
        {
            if (this.recieveObject != null && this.yesMethod != null)
            {
                if (this.isSendMessage == false)
                {
                    this.recieveObject.SendMessage(this.yesMethod);
                }
            }

            if (this.resultReciever != null)
            {
                this.resultReciever.isYes = true;
                this.resultReciever.isOther = false;
                this.resultReciever.isSelect = true;
            }

            this.isSendMessage = true;
            this.Exit();
        }
        else if (name == "Cancel")
        {
            if (this.recieveObject != null && this.noMethod != null)
            {
                if (this.isSendMessage == false)
                {
                    this.recieveObject.SendMessage(this.noMethod);
                }
            }

            if (this.resultReciever != null)
            {
                this.resultReciever.isYes = false;
                this.resultReciever.isOther = false;
                this.resultReciever.isSelect = true;
            }

            this.isSendMessage = true;
            this.Exit();
        }
        else if (name == "Other")
        {
            if (this.recieveObject != null && this.otherMethod != null)
            {
                if (this.isSendMessage == false)
                {
                    this.recieveObject.SendMessage(this.otherMethod);
                }
            }

            if (this.resultReciever != null)
            {
                this.resultReciever.isYes = false;
                this.resultReciever.isOther = true;
                this.resultReciever.isSelect = true;
            }

            this.isSendMessage = true;
            this.Exit();
        }
        else if (name == "Window")
        {
            // A tap on the window counts as No only in message-only mode, and it plays the dialog
            // sound. In Yes/No mode the tap does nothing.
            if (this.isYesNo == false)
            {
                if (this.recieveObject != null && this.noMethod != null)
                {
                    if (this.isSendMessage == false)
                    {
                        this.recieveObject.SendMessage(this.noMethod);
                    }
                }

                if (this.resultReciever != null)
                {
                    this.resultReciever.isYes = false;
                    this.resultReciever.isOther = false;
                    this.resultReciever.isSelect = true;
                }

                SoundManager.Instance.PlaySE(SE_ID.Global_Dialog);
                this.isSendMessage = true;
                this.Exit();
            }
        }
        else
        {
            // Names other than Decide, Cancel, Other and Window go to this hook. It is empty here
            // and can be overridden by subclasses.
            this.OnPushButtonSub(name);
        }
    }

    protected virtual void OnPushButtonSub(string name)
    {
    }


    /// <summary>
    /// Only affects the serialized buttons array. If that array is null, nothing is marked.
    /// </summary>
    public void ToSystem()
    {
        if (this.buttons != null)
        {
            foreach (KTUIButton button in this.buttons)
            {
                button.isSystemButton = true;
            }
        }
    }

    public void SetWaitTime(float fWaitTime)
    {
        m_fWaitTime = fWaitTime;
    }


    public override System.Collections.IEnumerator OnPushBackButton()
    {
        // The back button closes only message-only dialogs, reporting them as No. Yes/No dialogs
        // ignore it and stay open.
        if (this.isYesNo == false)
        {
            if (this.recieveObject != null && this.noMethod != null)
            {
                if (this.isSendMessage == false)
                {
                    this.recieveObject.SendMessage(this.noMethod);
                }
            }

            if (this.resultReciever != null)
            {
                this.resultReciever.isYes = false;
                this.resultReciever.isOther = false;
                this.resultReciever.isSelect = true;
            }

            SoundManager.Instance.PlaySE(SE_ID.Global_Dialog);
            this.isSendMessage = true;
            this.Exit();
        }        

        yield break;
    }

    protected override void OnExit()
    {
        // Closes through objPartsRoot, so OnAwake must have resolved it.
        this.gameObject.CloseDirect(this.objPartsRoot);
    }

    protected override void OnForceClose()
    {
        // Reports a forced close as No to both receivers. It does not call Exit, and it sets
        // isSendMessage so that a later press cannot send a second callback.
        if (this.recieveObject != null && this.noMethod != null)
        {
            if (this.isSendMessage == false)
            {
                this.recieveObject.SendMessage(this.noMethod);
            }
        }

        if (this.resultReciever != null)
        {
            this.resultReciever.isYes = false;
            this.resultReciever.isOther = false;
            this.resultReciever.isSelect = true;
        }

        this.isSendMessage = true;
    }
}
