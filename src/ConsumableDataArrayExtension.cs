/*
 * Query and update helpers over an array of owned consumables; each one scans the entries in order
 * and skips null slots. Lookups by ID use the first entry whose nID matches, so a later entry with
 * the same ID is never read. A null array gives 0, false or null. The boolean checks get this
 * through GetConsumableCount. GetHistory pairs the array with the shared history IDs in GameData
 * to build a fixed ten-slot list for the selection dialog.
 */
using System;

public static class ConsumableDataArrayExtension
{
	/// <summary>
	/// Returns the nNum of the first entry with this ID, or 0 when the array is null or no entry
	/// matches.
	/// </summary>
	public static int GetConsumableCount(this ConsumableData[] itemList, int nID)
	{
		if (itemList == null)
		{
			return 0;
		}

		for (int i = 0; i < itemList.Length; ++i)
		{
			if (itemList[i] != null && itemList[i].nID == nID)
			{
				return itemList[i].nNum;
			}
		}

		return 0;
	}

	/// <summary>
	/// Counts the entries that have a positive nNum rather than adding up their quantities: nNum
	/// values 3, 0 and 5 give 2.
	/// </summary>
	public static int TotalCount(this ConsumableData[] itemList)
	{
		int total = 0;

		if (itemList == null)
		{
			return 0;
		}

		for (int i = 0; i < itemList.Length; ++i)
		{
			if (itemList[i] != null && itemList[i].nNum > 0)
			{
				++total;
			}
		}

		return total;
	}
	
	/// <summary>
	/// True when the entry with ID 41 has a positive count; a missing entry counts as 0.
	/// </summary>
	public static bool isHaveResetItem(this ConsumableData[] itemList)
	{
		return (itemList.GetConsumableCount(41) > 0) ? true : false;
	}
	
	public static bool isHaveCustomizeResetItem(this ConsumableData[] itemList)
	{
		return (itemList.GetConsumableCount(41)>0)? true:false;
	}
	
	public static ConsumableData GetConsumableItem(this ConsumableData[] itemList, int nID)
	{
		if (itemList == null)
		{
			return null;
		}

		for (int i = 0; i < itemList.Length; ++i)
		{
			if (itemList[i] != null && itemList[i].nID == nID)
			{
				return itemList[i];
			}
		}

		return null;
	}

	public static ConsumableData[] GetFavorites(this ConsumableData[] itemList)
	{
		if (itemList == null)
		{
			return null;
		}

		// Entries whose nID is 0 or below are left out even when they are flagged as favorites.
		return Array.FindAll(itemList, (x) => { return x != null && x.nID > 0 && x.bFavorite; } );
	}

	public static void SetFavorite(this ConsumableData[] itemList, int nID, bool bFavorite)
	{
		if (itemList == null)
		{
			return;
		}

		for (int i = 0; i < itemList.Length; ++i)
		{
			if (itemList[i] != null && itemList[i].nID == nID)
			{
				itemList[i].bFavorite = bFavorite;
				// Only the first matching entry changes; the break leaves any later entry with the
				// same ID as it was.
				break;
			}
		}
	}

	public static ConsumableData[] GetHistory(this ConsumableData[] itemList)
	{
		if (itemList == null)
		{
			return null;
		}

		// Slots past the end of the history stay null, as do history IDs with no entry in the
		// array.
		ConsumableData[] history_consumableData = new ConsumableData[10];

		for (int index = 0; index < GameData.Instance.consumableHistory.Length; ++index)
		{
			int history_nID = index;
			// Array.Find runs the lambda at once, so slot index holds the first entry whose ID
			// equals the history ID at that same position.
			history_consumableData[index] = Array.Find(itemList, (x) => { return x != null && x.nID > 0 && x.nID == GameData.Instance.consumableHistory[history_nID]; });
		}

		return history_consumableData;
	}

	public static ConsumableData[] GetRecoverItems(this ConsumableData[] itemList)
	{
		if (itemList == null)
		{
			return null;
		}

		// Keeps entries with a positive ID and a positive count whose use effect is RecoverFix or
		// RecoverPercent.
		return Array.FindAll(itemList, (x) => { return (x != null && x.nID > 0 && x.nNum > 0 && (x.consumable.eUseEffect == ConstConsumablesUseData.UseEffect.RecoverFix || x.consumable.eUseEffect == ConstConsumablesUseData.UseEffect.RecoverPercent)); });
	}

	public static bool isHaveReisoItem(this ConsumableData[] itemList)
	{
		// True if any of the fifteen IDs from 325 to 339 has a positive count; evaluation stops at
		// the first match.
		return ((itemList.GetConsumableCount(325) > 0) || (itemList.GetConsumableCount(326) > 0) || (itemList.GetConsumableCount(327) > 0) ||
			(itemList.GetConsumableCount(328) > 0) || (itemList.GetConsumableCount(329) > 0) || (itemList.GetConsumableCount(330) > 0) ||
			(itemList.GetConsumableCount(331) > 0) || (itemList.GetConsumableCount(332) > 0) || (itemList.GetConsumableCount(333) > 0) ||
			(itemList.GetConsumableCount(334) > 0) || (itemList.GetConsumableCount(335) > 0) || (itemList.GetConsumableCount(336) > 0) ||
			(itemList.GetConsumableCount(337) > 0) || (itemList.GetConsumableCount(338) > 0) || (itemList.GetConsumableCount(339) > 0));
	}
}
