/*
 * Holds a reward frame's sub-parts and forwards its button presses to objMessageReciever by
 * SendMessage, tagged with the frame's own object name, which the receiver parses to find the
 * frame.
 */
using UnityEngine;

public class LotteryGachaRewardDetail : ExMonoBehaviour
{
    public GameObject objMessageReciever;

    public GameObject objWindow;
    public GameObject objPlayer;
    public GameObject objEquipment;
    public GameObject objOther;
    public GameObject objTextNum;
    public GameObject objTextGift;
    public GameObject objWarGod;

    /// <summary>
    /// Index of the result entry this frame shows; it is -1 from OnAwake until the spawner assigns
    /// it.
    /// </summary>
    public int nObjID { get; set; }

    protected override void OnAwake()
    {
        nObjID = -1;

        base.OnAwake();
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    public void OnPushButton(string name)
    {
        if (objMessageReciever != null)
        {
            objMessageReciever.SendMessage("OnPushButton", this.gameObject.name, SendMessageOptions.DontRequireReceiver);
        }
    }
    public void OnPushButtonLong(string name)
    {
        if (objMessageReciever != null)
        {
            objMessageReciever.SendMessage("OnPushButtonLong", this.gameObject.name, SendMessageOptions.DontRequireReceiver);
        }
    }
}
