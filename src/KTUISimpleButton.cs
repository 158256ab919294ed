/*
 * Button that, on mouse down, plays the dialog sound and sends OnPushButton with its own object
 * name to messageReciever. Objects named Back or Cancel, or with escapeShortcut set, also answer
 * the back button with the same message but no sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KTUISimpleButton : ExMonoBehaviour
{
    public GameObject messageReciever;
    public bool escapeShortcut = false;

    protected override void OnAwake()
    {
        base.OnAwake();
        // The check runs only in OnAwake, so renaming the object or setting escapeShortcut
        // afterwards does not register the back hook.
        if (this.name == "Back" || this.name == "Cancel" || escapeShortcut)
        {
            this.Hook_BackButton();
        }
    }

    public override void OnMouseEvent_MouseDown(MouseManager_EventParam p)
    {
        if (messageReciever)
        {
            SoundManager.Instance.PlaySE(SE_ID.Global_Dialog);
            messageReciever.SendMessage("OnPushButton", this.name, SendMessageOptions.DontRequireReceiver);
        }
    }

    public override IEnumerator OnPushBackButton()
    {
        if (this.messageReciever != null)
        {
            this.messageReciever.SendMessage("OnPushButton", this.name, SendMessageOptions.DontRequireReceiver);
        }

        yield break;
    }
}
