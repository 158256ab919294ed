/*
 * Shop yes/no confirmation that shows an explanation and a warning, with an optional Detail button
 * that opens a notice page. Refresh builds the two texts, shows objDetail only when nInfoNum is
 * positive, writes the texts and points ShopEventListener's receiver at this window's receive
 * object. OnStart calls Refresh once; callers can call it again after changing the inputs.
 */
using UnityEngine;

public class ShopCheckYesNo : KTUIYesNo
{
    public GameObject objExplain;

    public GameObject objWarning;

    public GameObject objDetail;

    public int nInfoNum;

    public SearchInfoOutlineData SearchData;

    public SearchInfoOutlineData SearchDataSameSaveID;

    protected bool hasEnoughStone = true;

    public ShopCheckYesNo()
    {
        this.strTop = string.Empty;
        this.strBottom = string.Empty;
        this.strExplain = string.Empty;
        this.strWarning = string.Empty;
    }

    public string strTop { get; set; }

    public string strBottom { get; set; }

    public string strExplain { get; set; }

    public string strWarning { get; set; }

    protected override void OnStart()
    {
        base.OnStart();
        this.Refresh();
    }

    public void Refresh()
    {
        this.GenerateMsgs();

        if (this.objDetail)
        {
            if (this.nInfoNum > 0)
            {
                this.objDetail.SetActive(true);
            }
            else
            {
                this.objDetail.SetActive(false);
            }
        }

        this.objExplain.ChangeText(this.strExplain);
        this.objWarning.ChangeText(this.strWarning);

        ShopEventListener.Instance.objReceiver = this.recieveObject;
    }

    protected void GenerateMsgs()
    {
        // strTop and strBottom are the inputs; strExplain and strWarning are rebuilt from them on
        // every call, so anything written straight into them is overwritten.
        this.strExplain = this.strTop;
        this.strWarning = this.strBottom;

        // With no info number the name from SearchDataSameSaveID is appended after two line
        // breaks, so that field must be set in this case.
        if (this.nInfoNum <= 0)
        {
            this.strExplain = this.strExplain + StringExtension.Localize("\n\n") + this.SearchDataSameSaveID.strName;
        }
    }

    public override void OnPushButton(string name)
    {
        if (name == "Detail")
        {
            string url = string.Empty;
            // Adds nInfoNum as the id parameter to the notice address; Detail is handled here and
            // not passed on to the base class.
            url = string.Concat(WebAddress.Notice, "&id=", this.nInfoNum);
            if (url != string.Empty)
            {
                WebViewWindow.Open(url, this.gameObject, false);
            }

            return;
        }

        base.OnPushButton(name);
    }
}
