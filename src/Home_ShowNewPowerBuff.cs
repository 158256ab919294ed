/*
 * Window announcing a power buff. Set looks up the power's name by ID and writes a localized
 * message with the percentage into the "SubText" child. A Back press closes the window once.
 */
using UnityEngine;

public class Home_ShowNewPowerBuff : KTUIWindowBase
{
    public Home_ShowNewPowerBuff()
    {
        this.isClosed = false;
    }
    public bool isClosed { get; set; }

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    public void Set(PowerBuffOpenData powerBuffData)
    {
        ConstPowerListData powerData = ConstData.Instance.powerList[powerBuffData.nID];
        string sName = powerData.name;

        GameObject objText = this.gameObject.FindFromNameInChild("SubText");
        // Localize binds only to the two literals, so the power name and the amount are inserted
        // without localization.
        objText.ChangeText(sName + "の武将の能力値が、\n".Localize() + powerBuffData.nAmount + "％上昇します。".Localize());
    }

    public void OnPushButton(string name)
    {
        if (this.isClosed == false && name == "Back")
        {
            this.gameObject.Close();
            this.isClosed = true;
        }
    }
}
