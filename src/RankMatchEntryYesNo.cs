/*
 * A yes/no dialog that adds a rank match notification switch. Each change to the switch is saved
 * to client settings at once. On Decide with the switch on, it asks the receiver to set a
 * notification before the base dialog handles the press.
 */
using UnityEngine;

public class RankMatchEntryYesNo : KTUIYesNo
{
    public GameObject objNotificationGroup;
    public KTUISwitchButton btnNotifications;

    protected override void OnStart()
    {
        base.OnStart();

        if (objNotificationGroup != null)
        {
            objNotificationGroup.SetActive(true);
            btnNotifications.isOn = ClientSettingData.Instance.bRankMatchNotifications;
        }
    }

    public void OnChangeValue(string name)
    {
        if (name == btnNotifications.name)
        {
            ClientSettingData.Instance.bRankMatchNotifications = btnNotifications.isOn;
            ClientSettingData.Instance.isSettingChanged = true;
            ClientSettingData.Instance.Save();
        }
    }

    public override void OnPushButton(string name)
    {
        if (btnNotifications.isOn && name == "Decide" && recieveObject != null)
        {
            // This runs before the base handler, which may close the dialog.
            recieveObject.SendMessage("SetNotification", SendMessageOptions.DontRequireReceiver);
        }

        base.OnPushButton(name);
    }
}
