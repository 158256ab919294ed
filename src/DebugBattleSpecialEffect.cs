/*
 * Debug window for editing one battle special-effect record. Each button press opens a blocking
 * picker or number input as a coroutine, writes the chosen value into specialEffect and refreshes
 * the four labels. The caller may fill specialEffect before OnStart, so the labels first show
 * those values. Decide passes the record to objReciever by SendMessage and then closes, while
 * Cancel closes without sending anything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DebugBattleSpecialEffect : KTUIWindowBase
{
    /// <summary>
    /// Optional target for the OnSelectSpecialEffect message; when it is null, Decide just closes
    /// the window.
    /// </summary>
    public GameObject objReciever = null;

    [SerializeField]
    private GameObject objEffectName;
    [SerializeField]
    private GameObject objTurnRemain;
    [SerializeField]
    private GameObject objParam1;
    [SerializeField]
    private GameObject objParam2;

    /// <summary>
    /// Edited in place by every accepted input and passed as it stands to the receiver on Decide.
    /// </summary>
    public BattleActorData.SpecialEffectData specialEffect = new BattleActorData.SpecialEffectData();

    protected override void OnStart()
    {
        base.OnStart();
        UpdateInfo();
    }

    /// <summary>
    /// Rewrites all four labels from specialEffect; each branch calls it after an accepted edit so
    /// the display follows the data.
    /// </summary>
    private void UpdateInfo()
    {
        objEffectName.ChangeText(specialEffect.effect.ToString());
        objTurnRemain.ChangeText(specialEffect.turnRemain.ToString());
        objParam1.ChangeText(specialEffect.param1.ToString());
        objParam2.ChangeText(specialEffect.param2.ToString());
    }

    /// <summary>
    /// Dispatches on the button name. Each edit branch yields until its dialog closes and changes
    /// specialEffect only when isDecide is true, so cancelling a dialog leaves the value untouched.
    /// </summary>
    public IEnumerator OnPushButton(string name)
    {
        if (name == "Param_Effect")
        {
            var items = new List<SimpleSelect.Item>();
            // Offers IDs 1 through 28, each labelled with the enum name it casts to; the chosen
            // item's m_nID comes back as nSelectedID and is cast back to the enum.
            for (int i = 1; i < 29; i++)
                items.Add(new SimpleSelect.Item(i, ((BattleActorData.SpecialEffect)i).ToString()));

            SimpleSelect.Blocked select = new SimpleSelect.Blocked();
            yield return StartCoroutine(select.Select(items.ToArray()));

            if (select.isDecide)
            {
                specialEffect.effect = (BattleActorData.SpecialEffect)select.nSelectedID;
                UpdateInfo();
            }
        }
        else if (name == "Param_Turn")
        {
            KTUIInputNumDetail.Blocked inputNum = new KTUIInputNumDetail.Blocked();
            // The turn count is limited to 0..100, and the dialog starts at the current value.
            yield return StartCoroutine(inputNum.InputNum(0, 100, specialEffect.turnRemain));

            if (inputNum.isDecide == true)
            {
                specialEffect.turnRemain = inputNum.nNum;
                UpdateInfo();
            }
        }
        else if (name == "Param_Param1")
        {
            KTUIInputNumDetail.Blocked inputNum = new KTUIInputNumDetail.Blocked();
            // Both params accept any value from -999999999 to 999999999, a range that fits in an
            // int.
            yield return StartCoroutine(inputNum.InputNum(-999999999, 999999999, specialEffect.param1));

            if (inputNum.isDecide == true)
            {
                specialEffect.param1 = inputNum.nNum;
                UpdateInfo();
            }
        }
        else if (name == "Param_Param2")
        {
            KTUIInputNumDetail.Blocked inputNum = new KTUIInputNumDetail.Blocked();
            yield return StartCoroutine(inputNum.InputNum(-999999999, 999999999, specialEffect.param2));

            if (inputNum.isDecide == true)
            {
                specialEffect.param2 = inputNum.nNum;
                UpdateInfo();
            }
        }
        else if (name == "Decide")
        {
            if (objReciever != null)
            {
                objReciever.SendMessage("OnSelectSpecialEffect", specialEffect, SendMessageOptions.DontRequireReceiver);
            }
            Exit();
        }
        else if (name == "Cancel")
        {
            Exit();
        }
    }
}
