/// <summary>
/// Builds the dialog for choosing how to recover energy. OnAddItem adds a row with null data
/// labelled with a price of five stones and, when video ads are switched on, a pseudo consumable
/// with ID 99999 and count 1. isAdd keeps only owned consumables with a positive count and a fixed
/// or percent recovery effect. GetItemData and isAdd recognise the 99999 ID. isEnabled disables the
/// ad row while the daily limit or the connection blocks it, and OnDetail shows no detail view for
/// that row. The constructor gives the base class the names OnSelectRecoverItem and
/// OnCancelSelectRecoverItem and turns off the narrowing sort.
/// </summary>
public class RecoverSelectMain : SelectDlgBase<RecoverSelectItem, ConsumableData>
{
	public static int nNeedEnergy;

	public RecoverSelectMain()
	{
		methodSelected = "OnSelectRecoverItem";
		methodCanceled = "OnCancelSelectRecoverItem";
		IsShowNarrowSort = false;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_HelpMessage();
	}

	protected override int GetItemNum()
	{
		return GameData.Instance.consumableData.Length;
	}

	protected override ConsumableData GetItemData(int nID)
	{
		if (nID == 99999)
		{
			return CreateVideoAdsConsumableData();
		}
		if (0 <= nID && nID < GameData.Instance.consumableData.Length)
		{
			return GameData.Instance.consumableData[nID];
		}
		return null;
	}

	protected override bool isAdd(ConsumableData consumableData)
	{
		if (consumableData == null)
		{
			return true;
		}
		if (consumableData.nID == 99999)
		{
			if (!NoahVideoAdsHandler201X.IsNoahVideoAdsActive)
			{
				return false;
			}
			return true;
		}
		if (consumableData.nNum <= 0)
		{
			return false;
		}
		if (ConstData.Instance.consumablesData[consumableData.nID].eUseEffect != ConstConsumablesUseData.UseEffect.RecoverFix && ConstData.Instance.consumablesData[consumableData.nID].eUseEffect != ConstConsumablesUseData.UseEffect.RecoverPercent)
		{
			return false;
		}
		return true;
	}

	protected override void OnAddItem()
	{
		AddItem(-1, null, string.Format(StringExtension.Localize("貴石{0}個"), 5));
		if (NoahVideoAdsHandler201X.IsNoahVideoAdsActive)
		{
			ConsumableData item = CreateVideoAdsConsumableData();
			AddItem(item.nID, item, StringExtension.Localize("広告動画視聴"));
		}
		base.OnAddItem();
	}

	protected override bool isEnabled(ConsumableData item, out string text)
	{
		if (item != null && item.nID == 99999 && !NoahVideoAdsHandler201X.IsNoahVideoAdsAvailable)
		{
			text = string.Empty;
			return false;
		}
		return base.isEnabled(item, out text);
	}

	protected override void OnDetail(ConsumableData consumableData)
	{
		if (consumableData != null && consumableData.nID != 99999)
		{
			KTUIRoot.ItemStatusList(sortedItemList, consumableData, base.gameObject);
		}
	}

	protected ConsumableData CreateVideoAdsConsumableData()
	{
		ConsumableData consumableData = new ConsumableData();
		consumableData.nID = 99999;
		consumableData.nNum = 1;
		return consumableData;
	}
}
