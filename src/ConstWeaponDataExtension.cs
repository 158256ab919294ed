/*
 * Compares two weapons by a chosen WeaponSelectMain sort key, then breaks ties by sort ID, then
 * price, then ID.
 */
using System;

public static class ConstWeaponDataExtension
{
	/// <summary>
	/// 武器のソート優先度を比較する
	/// </summary>
	/// <param name="self"></param>
	/// <param name="target"></param>
	/// <param name="sortType"></param>
	/// <param name="sortReverse"></param>
	/// <returns></returns>
	public static int Compare(this ConstWeaponData self, ConstWeaponData target, int sortType = 0, bool sortReverse = false)
	{
		int compareValue = 0;

		WeaponSelectMain.SortType type = (WeaponSelectMain.SortType)sortType;
		// Sort types without a case leave the value at 0, so the tie-breakers alone decide.
		switch (type)
		{
			case WeaponSelectMain.SortType.Kind: compareValue = self.nKind.CompareTo(target.nKind); break;
			case WeaponSelectMain.SortType.Weapon_Power: compareValue = self.nAttack.CompareTo(target.nAttack); break;
			case WeaponSelectMain.SortType.Weapon_Wait: compareValue = ((int)self.GetWaitDisplay()).CompareTo((int)target.GetWaitDisplay()); break;
			case WeaponSelectMain.SortType.Weapon_Max: compareValue = self.nCustomizeLimit.CompareTo(target.nCustomizeLimit); break;
			case WeaponSelectMain.SortType.Price: compareValue = self.nPrice.CompareTo(target.nPrice); break;
		}

		// 同値なら
		if (compareValue == 0)
		{
			compareValue = self.nSortID.CompareTo(target.nSortID);
		}

		// ソート順での同値なら
		if (compareValue == 0)
		{
			compareValue = self.nPrice.CompareTo(target.nPrice);
		}

		// ID
		if (compareValue == 0)
		{
			compareValue = self.id.CompareTo(target.id);
		}

		// 降順だったら判定を逆さに
		return compareValue == 0 || !sortReverse ? -compareValue : compareValue;
	}
}
