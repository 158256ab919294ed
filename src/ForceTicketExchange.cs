using UnityEngine;
using System;
using System.Linq;
using System.Collections;
#if UNITY_WP8
#else
using System.Collections.Generic;
#endif

public class ForceTicketExchange : SelectDlgBase<KTUIGiftSelect_Item, KTUIGiftSelect_Item.ListData>
{
    //--------------------------------

	//Field..
    // option menu datas.
	private ForceEventExchangeData[] menus;
    public GameObject objTicketCountParam;
    public GameObject objItemCountParam;
    public GameObject objItemCountMax;
    public GameObject objPlayerCountParam;
    public GameObject objPlayerCountMax;

    //--------------------------------
    
	public ForceTicketExchange()
	{
		methodSelected = "OnSelectListSelect";
		methodCanceled = "OnCancelListSelect";
	}
    protected override void OnAwake()
    {
        base.OnAwake();

        InitList();

        GameObjectExtension.SetLayerChildAll(this.gameObject, this.gameObject, 0);
    }

    protected override void OnStart()
    {
        base.OnStart();

        RefreshCounts();
    }

    //--------------------------------

    void RefreshCounts()
    {
        GameObjectExtension.ChangeText(objTicketCountParam, GameData.Instance.forceEventData.nPoint.ToString());

        int nCount = 0;
        int nMax = 0;

        nCount = GameData.Instance.selfData.GetTotalItemCount();
        nMax = GameData.Instance.selfData.nItemLimit;
        GameObjectExtension.ChangeText(objItemCountParam, nCount.ToString());
        if (nCount >= nMax)
        {
            GameObjectExtension.SetObjectColor(objItemCountParam, GameColor.MinusValue);
        }
        else
        {
            GameObjectExtension.SetObjectColor(objItemCountParam, GameColor.NormalText);
        }
        GameObjectExtension.ChangeText(objItemCountMax, nMax.ToString());

        nCount = GameData.Instance.playerData.GetHavePlayerNum();
        nMax = GameData.Instance.selfData.nPlayerLimit;
        GameObjectExtension.ChangeText(objPlayerCountParam, nCount.ToString());
        if (nCount >= nMax)
        {
            GameObjectExtension.SetObjectColor(objPlayerCountParam, GameColor.MinusValue);
        }
        else
        {
            GameObjectExtension.SetObjectColor(objPlayerCountParam, GameColor.NormalText);
        }
        GameObjectExtension.ChangeText(objPlayerCountMax, nMax.ToString());
    }

    public void InitList()
    {
        //マスターメニューリストデータ取得
        ForceEventExchangeData[] aDefaultMasterMenu = GameWorkData.Instance.forceTicketExchangeList;

        //優先順にソート
        Array.Sort(aDefaultMasterMenu, (item1, item2) =>
        {
            int nComp;
            nComp = item2.nSortID - item1.nSortID;
            if (nComp == 0)
            {
                nComp = item1.nExchangeID - item2.nExchangeID;
            }
            return nComp;
        });

        menus = aDefaultMasterMenu;
    }

    protected override int GetItemNum()
    {
        if (menus == null)
        {
            return 0;
        }

        return Array.FindAll(menus, x => (x != null && x.IsAdd())).Length;
    }

    protected override KTUIGiftSelect_Item.ListData GetItemData(int nID)
    {
        if (menus == null)
        {
            return null;
        }
        ForceEventExchangeData[] aValid = Array.FindAll(menus, x => (x != null && x.IsAdd()));
        if (0 <= nID && nID < aValid.Length)
        {
            return aValid[nID].ToGiftListData();
        }
        return null;
    }

    protected override void OnCanceled()
    {
        Exit();
    }

    protected override bool OnSelected(Result result)
    {
        StartCoroutine(Exchange(result));
        return false;
    }

    private IEnumerator Exchange(Result result)
    {
        int nExchangeID = int.Parse(result.item.id);
        ForceEventExchangeData exchangeData = Array.Find(GameWorkData.Instance.forceTicketExchangeList, x => (x != null && x.nExchangeID == nExchangeID));

        
        string sGiftName = GiftData.GetName((GiftData.E_GIFT_TYPE)exchangeData.nTypeID, exchangeData.nDetailID, exchangeData.nNum);

        KTUIInputNum.Blocked IN = new KTUIInputNum.Blocked();
        int nMax = Mathf.FloorToInt(GiftData.CanGetNum((GiftData.E_GIFT_TYPE)exchangeData.nTypeID, exchangeData.nDetailID) / exchangeData.nNum);
        nMax = Math.Min(nMax, Mathf.FloorToInt(GameData.Instance.selfData.nForcePoint / exchangeData.nCost));
        if (0 < exchangeData.nExchangeLimit)
        {
            nMax = Math.Min(nMax, exchangeData.nExchangeLimit - exchangeData.nExchangeCount);
        }

        int nTimes = 1;
        if (1 < nMax)
        {
            yield return StartCoroutine(IN.InputNum(string.Format(StringExtension.Localize("強行チケット{0}で\n{1}と、\n何回分交換しますか？"), result.item.price, sGiftName), nMax));

            if (!IN.isDecide)
            {
                yield break;
            }
            nTimes = IN.nNum;
        }

        sGiftName = GiftData.GetName((GiftData.E_GIFT_TYPE)exchangeData.nTypeID, exchangeData.nDetailID, exchangeData.nNum * nTimes);
        KTUIYesNo.Blocked YN = new KTUIYesNo.Blocked();
        yield return StartCoroutine(YN.YesNo(string.Format(StringExtension.Localize("強行チケット{0}枚で\n{1}\nと交換します\nよろしいですか？"), exchangeData.nCost * nTimes, sGiftName), null, KTUIYesNo.ButtonID.Yes));

        if (YN.isYes)
        {
            AsyncProcess Async = new AsyncProcess(new AsyncProcess_Network<NetworkSendData_ForceEventTicketExchange, NetworkReceiveData_ForceEventTicketExchange>(new NetworkSendData_ForceEventTicketExchange(nExchangeID, nTimes)));
            yield return Async.WaitEnd();
            if (Async.isSuccess)
            {
                AsyncProcess_ResultData_Network<NetworkReceiveData_ForceEventTicketExchange> resultData = Async.GetResult(0) as AsyncProcess_ResultData_Network<NetworkReceiveData_ForceEventTicketExchange>;
                if (resultData.recieveData.gd != null)
                {
                    GameData.Instance.RecieveData(resultData.recieveData.gd);
                }

                RefreshCounts();

                int nIndex = Array.FindIndex(menus, x => (x != null && x.nExchangeID == nExchangeID));
                if (0 <= nIndex && 0 < menus[nIndex].nExchangeLimit)
                {
                    menus[nIndex].nExchangeCount += nTimes;
                }
                UpdateList();

                YN = new KTUIYesNo.Blocked();
                yield return StartCoroutine(YN.Message(string.Format(StringExtension.Localize("{0}と交換しました"), sGiftName)));
            }
            else
            {
                YN = new KTUIYesNo.Blocked();
                yield return StartCoroutine(YN.Message(string.Format(StringExtension.Localize("交換に失敗しました。\nエラーコード：{0}"), Async.m_nErrorCode)));
            }
        }
    }

    protected override void OnDetail(KTUIGiftSelect_Item.ListData item)
    {
        switch ((GiftData.E_GIFT_TYPE)item.type)
        {
            case GiftData.E_GIFT_TYPE.PLAYER:
                KTUIRoot.PlayerStatus(ConstData.Instance.playerData[item.detail]);
                break;
            case GiftData.E_GIFT_TYPE.WEAPON:
                KTUIRoot.ItemStatusConstData(ConstData.Instance.weaponData[item.detail]);
                break;
            case GiftData.E_GIFT_TYPE.SENGOKU:
                KTUIRoot.ItemStatusConstData(ConstData.Instance.sengokuEquipData[item.detail]);
                break;
            case GiftData.E_GIFT_TYPE.CONSUMABLE:
                KTUIRoot.ItemStatusConstData(ConstData.Instance.consumablesData[item.detail]);
                break;
            case GiftData.E_GIFT_TYPE.WARGOD:
                KTUIRoot.WarGodStatus(ConstData.Instance.warGodData[item.detail]);
                break;
        }
    }
    
    public override IEnumerator OnPushBackButton()
    {
        OnCanceled();

        SoundManager.Instance.PlaySE(SE_ID.Global_Dialog);
        yield break;
    }

    protected override void OnExit()
    {
        GameObjectExtension.CloseDirect(gameObject);
    }

    protected override void OnForceClose()
    {
        OnCanceled();
    }

    protected override bool isEnabled(KTUIGiftSelect_Item.ListData item, out string text)
    {
        text = item.disableReason;
        return item.isEnable;
    }
}
