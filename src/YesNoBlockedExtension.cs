/*
 * Coroutine that shows the recover-energy yes/no dialog for a Blocked object and waits for a
 * choice. It places the dialog under a parent or in the system layer, sets up the recover button
 * from the daily video-ad count and ad availability, and makes the Blocked object the result
 * receiver.
 */
using System.Collections;
using UnityEngine;

public static class YesNoBlockedExtension
{
    public static IEnumerator YesNoRecover(this KTUIYesNo.Blocked blocked, string message, string recover, string recoversub, string recoversub2, GameObject parent = null, KTUIYesNo.ButtonID active = KTUIYesNo.ButtonID.Yes)
    {
        // Cleared first so that a selection left from earlier use does not end the wait
        // immediately.
        blocked.isSelect = false;
        KTUIRecoverEnergyYesNo yesNo = KTUIRoot.YesNoRecover(message, recover, recoversub, recoversub2, null, null, null, blocked.isErrorSE ? SE_ID.ButtonError : SE_ID.None, active);

        if (parent != null)
        {
            yesNo.gameObject.ToChildObjectNCTrans(parent);
        }
        if (blocked.isSystem)
        {
            yesNo.ToSystem();
        }

        if (yesNo.buttonRecover != null)
        {
            yesNo.buttonRecover.disable = false;
            yesNo.colorRecoverSub2 = GameColor.PlusValue;
            int nCountToday = GameData.Instance.serverDefineData.video_ads_max_day_count - GameData.Instance.selfData.nVideoAdsWatchCount;
            // Having no views left today only switches the sub-line to the minus color; the
            // button's state depends on ad availability below.
            if (nCountToday <= 0)
            {
                yesNo.colorRecoverSub2 = GameColor.MinusValue;
            }
            if (!NoahVideoAdsHandler201X.IsNoahVideoAdsAvailable)
            {
                yesNo.buttonRecover.disable = true;
            }
        }

        yesNo.resultReciever = blocked;

        while (!blocked.isSelect)
        {
            yield return null;
        }
        yield break;
    }
}
