/*
 * Confirmation window for running a search paid for with either search tickets or a consumable
 * item. The caller sets the cost with SetSearch, and OnStart then calls RefreshDisplay to fill the
 * ticket or item panel, opening WindowParent with its animation unless isNoAnime is set. Decide
 * and Cancel presses go out by SendMessage to messageReciever, and the execute messages carry
 * nExeNum.
 */
using UnityEngine;

public class YesNoExeSearch : KTUIWindowBase
{
    private int nExeNum = 1;

    public GameObject messageReciever;

    public bool isNoAnime;

    private KTUIFade fade;

    private int nNeed;

    private int nItemKind;

    private bool bTicket;

    public GameObject objItem;

    public GameObject objTicket;

    public GameObject objSearchTitle;

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    protected override void OnStart()
    {
        base.OnStart();
        this.gameObject.SetLayerChildAll(this.gameObject, 0);
        this.RefreshDisplay();

        if (!this.isNoAnime)
        {
            GameObject obj = this.gameObject.FindFromNameInChild("WindowParent");
            obj.Open();
        }
    }

    /// <summary>
    /// Call before OnStart, since RefreshDisplay reads these values only then; a null title keeps
    /// the current title text.
    /// </summary>
    public void SetSearch(int num, int need, bool ticket, string strTitle = null, int itemkind = 0)
    {
        if (strTitle != null)
        {
            objSearchTitle.ChangeText(strTitle);
        }

        this.nExeNum = num;
        this.nNeed = need;
        this.bTicket = ticket;
        this.nItemKind = itemkind;
    }

    private void SetParam(string name, int nValue)
    {
        GameObject obj = this.gameObject.FindFromNameInChild(name);
        obj.ChangeText(nValue.ToString());
    }

    private void SetParam(string name, string value)
    {
        GameObject obj = this.gameObject.FindFromNameInChild(name);
        obj.ChangeText(value);
    }

    protected void RefreshDisplay()
    {
        // Only one panel is activated: tickets when bTicket is set, otherwise the item panel.
        if (this.bTicket)
        {
            this.objTicket.SetActive(true);

            int nNum = GameData.Instance.selfData.nSearchTicket;

            // A need of 0 or less becomes 999 and is stored back, so later reads of nNeed see 999
            // too.
            this.nNeed = this.nNeed <= 0 ? 999 : this.nNeed;
            int nTemp = this.nNeed;

            this.objTicket.FindFromNameInChild("Param_UseNum").ChangeText(nTemp.ToString());
            this.objTicket.FindFromNameInChild("Param_PlayerTicketText").ChangeText(string.Format("(現在の紹介状所持数：{0})", nNum));
        }
        else
        {
            ConsumableData retItem = GameData.Instance.consumableData.GetConsumableItem(this.nItemKind);
            // If no consumable of this kind is found, neither panel is shown.
            if (retItem != null)
            {
                this.objItem.SetActive(true);

                int nNum = retItem.nNum;
                int nTemp;

                this.nNeed = this.nNeed <= 0 ? 999 : this.nNeed;
                nTemp = this.nNeed;
                // Builds the item label as the item name, a localized multiplication sign and the
                // count, for example a name followed by " × 3".
                string strName = retItem.name + StringExtension.Localize(" × ") + nTemp.ToString();

                this.objItem.FindFromNameInChild("Title_UseNum").ChangeText(strName);
                this.objItem.FindFromNameInChild("Param_UseNum").ChangeText(nTemp.ToString());
                this.objItem.FindFromNameInChild("Param_PlayerItemText").ChangeText(string.Format("(現在のアイテム所持数：{0})", nNum));
            }
        }
    }

    public void OnPushButton(string name)
    {
        // While a script runs, a press goes through only if it matches the single allowed button
        // (when one is set) and IsWaitEnd reports true.
        bool wait = ScriptController.Instance.IsRunScript();
        if (wait)
        {
            if (KTUIButton.szOnlyArrowedButton != null && name != KTUIButton.szOnlyArrowedButton)
            {
                return;
            }

            if (!ScriptController.Instance.IsWaitEnd())
            {
                return;
            }
        }

        // Button names other than Cancel and Decide are ignored, and neither branch closes the
        // window here.
        if (name == "Cancel")
        {
            if (this.messageReciever != null)
            {
                this.messageReciever.SendMessage("OnSearchCancel", SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (name == "Decide")
        {
            if (this.messageReciever != null)
            {
                // Which execute message is sent depends on the payment type; a receiver without
                // the handler is not an error because of DontRequireReceiver.
                if (this.bTicket)
                {
                    this.messageReciever.SendMessage("OnSearchExeTicket", this.nExeNum, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    this.messageReciever.SendMessage("OnSearchExeItem", this.nExeNum, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    protected override void OnExit()
    {
        // Closes WindowParent directly on exit, with no closing animation.
        GameObject wparent = this.gameObject.FindFromNameInChild("WindowParent");
        this.gameObject.CloseDirect(wparent);
    }
}
