/*
 * Lists the opponents of the displayed rank-match group by descending score, with divider rows
 * inserted where the promotion block ends and the demotion block begins. When the group has bonus
 * targets, it also shows score-target progress. The group is re-read from the shared event work
 * data on every access. AddAllItem sorts the entries once into sortedList and GetItemData serves
 * them by index, so the item comparison returns 0. Cancelling reopens the screen this one was
 * reached from.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class RankMatchGroupSelect : SelectDlgBase<RankMatchGroupSelectItem, RankingListData>
{

	public                  GameObject                      prefabEventDetail;
	public					GameObject						prefabSessionSelect;
	public GameObject objShortRange;
	public GameObject objTargetButton;
    public GameObject objCurrBonus;
    public GameObject objTotalScore;
    public GameObject objNextTargetRemain;
    public GameObject objAllTargetComplete;
    public GameObject objNextText;
	[HideInInspector]
    public bool bFromSessionSelect;
	[HideInInspector]
	public RankMatchSessionSelectRoot.ETabState			eSessionSelectTab;

    public RankMatchGroupSelect()
    {
        methodSelected = "OnSelectGroupOpponent";
        methodCanceled = "OnCancelGroupOpponent";
    }

    private RankMatchGroupData rGroupData
    {
        get
        {
            return GameWorkData.Instance.rankMatchEvent.rDisplayGroupData;
        }
    }

#region Function List

	protected override void OnAwake()
	{
		// The target panel is used only when both objects exist and the group has at least one
		// bonus target. The list's range object is then destroyed and replaced by the short one.
		if (objShortRange != null && objTargetButton != null && rGroupData.anBonusTarget.Length > 0)
		{
			objTargetButton.SetActive(true);
            
            Destroy(listUI.objectRange);
            listUI.objectRange = objShortRange;

            if (objCurrBonus != null)
            {
                objCurrBonus.ChangeText(string.Format(StringExtension.Localize("現在\n昇格人数＋{0}"), rGroupData.nTargetsCleared));
            }

            if (objTotalScore != null)
            {
                objTotalScore.ChangeText(rGroupData.nTotalScore.ToString());
            }

            if (objNextTargetRemain != null)
            {
                // A next target of 0 or less shows a dash; otherwise it shows the remaining score,
                // e.g. target 500 with total 320 shows 180.
                objNextTargetRemain.ChangeText(rGroupData.nNextTarget <= 0 ? StringExtension.Localize("-") : (rGroupData.nNextTarget - rGroupData.nTotalScore).ToString());
            }

            if (objAllTargetComplete != null)
            {
                objAllTargetComplete.SetActive(rGroupData.nNextTarget == 0);
            }

            if (objNextText != null)
            {
                // A different label is used while no target has been cleared or when only one
                // target exists.
                objNextText.ChangeText((rGroupData.nTargetsCleared == 0 || rGroupData.anBonusTarget.Length == 1) ? StringExtension.Localize("昇格＋1まで") : StringExtension.Localize("次の＋1まで"));
            }

		}
		else
		{
			if (objTargetButton != null)
			{
				objTargetButton.SetActive(false);
			}
			if (objShortRange != null)
			{
				Destroy(objShortRange);
			}
		}

		base.OnAwake();
        bDoubleSort = true;
	}

    protected override void AddAllItem()
    {
        // These flags record whether any promoted or demoted entry exists, so each divider row is
        // inserted at most once.
        bool bHasUp = false;
        bool bHasDown = false;

        List<RankMatchOpponentData> tmpList = new List<RankMatchOpponentData>();
        foreach (var item in rGroupData.arOpponentData)
        {
            if (item == null)
            {
                continue;
            }
            switch (item.eResult)
            {
            case RankMatchOpponentData.eSessionResult.RankUp:
                bHasUp = true;
                break;
            case RankMatchOpponentData.eSessionResult.RankDown:
                bHasDown = true;
                break;
            }
            tmpList.Add(item);
        }

        sortedList.Clear();
        // Each pass takes the first entry with the highest score. If every remaining score is 0 or
        // less, the first remaining entry is taken.
        while (tmpList.Count > 0)
        {
            int nMax = 0;
            int nMaxIndex = 0;
            for (int i = 0; i < tmpList.Count; i++)
            {
                if (tmpList[i].nScore > nMax)
                {
                    nMax = tmpList[i].nScore;
                    nMaxIndex = i;
                }
            }
            // The promotion divider goes before the first entry that is not promoted, and the
            // demotion divider goes before the first demoted entry. For example, 900 (up), 700
            // (none), 300 (down) gives 900, up divider, 700, down divider, 300.
            if (tmpList[nMaxIndex].eResult != RankMatchOpponentData.eSessionResult.RankUp && bHasUp)
            {
                sortedList.Add(new RankMatchGroupItemData(RankMatchOpponentData.eSessionResult.RankUp));
                bHasUp = false;
            }
            if (tmpList[nMaxIndex].eResult == RankMatchOpponentData.eSessionResult.RankDown && bHasDown)
            {
                sortedList.Add(new RankMatchGroupItemData(RankMatchOpponentData.eSessionResult.RankDown));
                bHasDown = false;
            }
            sortedList.Add(tmpList[nMaxIndex].CreateGroupItemData());
            tmpList.RemoveAt(nMaxIndex);
        }
        // If every entry was promoted, no earlier pass placed the promotion divider, so it is
        // appended last.
        if (bHasUp)
        {
            sortedList.Add(new RankMatchGroupItemData(RankMatchOpponentData.eSessionResult.RankUp));
            bHasUp = false;
        }

        for (int i = 0; i < sortedList.Count; i++)
        {
            AddItem(i, sortedList[i]);
        }
    }

    /// <summary>
    /// Holds opponent rows and divider rows in display order; AddAllItem clears and rebuilds it.
    /// </summary>
    List<RankMatchGroupItemData> sortedList = new List<RankMatchGroupItemData>();
    protected override RankingListData GetItemData(int nID)
    {
        if (nID < sortedList.Count)
        {
            return sortedList[nID];
        }
        return null;
    }

    protected override int GetItemSortResult(RankingListData item, RankingListData itemComp)
    {
        return 0;
    }

	protected override void OnPushButtonOthers(string name)
	{
		
	}

	/// <summary>
	/// When reached from session select, recreates that screen on its previous tab with the same
	/// receiver and overlay. Otherwise it recreates the event detail screen at the local origin.
	/// Either screen is then opened through the overlay root with its title.
	/// </summary>
	protected override void OnCanceled()
	{
		GameObject				objTemp;
		string					labelText = string.Empty;
		if (bFromSessionSelect)
		{
			objTemp = (GameObject)Instantiate(prefabSessionSelect);
			objTemp.transform.parent = gameObject.transform.parent;
			RankMatchSessionSelectRoot	rSs = objTemp.GetComponent<RankMatchSessionSelectRoot>();
			rSs.tabState = eSessionSelectTab;

			rSs.objectReciever = objectReciever;
			rSs.overlayUIRoot = overlayUIRoot;

			rSs.SetTab();
			labelText = StringExtension.Localize("作戦表");
		}
		else
		{
			objTemp = (GameObject)Instantiate(prefabEventDetail);
			objTemp.transform.parent = gameObject.transform.parent;
			RankMatchEventDetail rAd = objTemp.GetComponent<RankMatchEventDetail>();
			
			rAd.objectReciever = objectReciever;
			rAd.overlayUIRoot = overlayUIRoot;
			
			objTemp.transform.localPosition = new Vector3();
			
			labelText = GameWorkData.Instance.rankMatchEvent.sEventName;
		}
		overlayUIRoot.OpenUI(objTemp, labelText);
	}

#endregion
	
}
