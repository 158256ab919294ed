using System.Collections.Generic;

#if BUILD_TYPE_DEBUG
using UnityPrintLog;
#endif

/// <summary>
/// 装備アイテム情報配列ハンドル用エクステンション
/// </summary>
public static class ItemDataArrayExtension
{
	/// <summary>
	/// 装備アイテム情報配列を指定ユニークIDから検索して取得する
	/// </summary>
	/// <param name="itemList"></param>
	/// <param name="uniqueID"></param>
	/// <returns></returns>
	public static EquipItemData GetItemFromUniqueID( this EquipItemData[] itemList, ulong uniqueID )
	{
		if( itemList == null )
		{
			return null;
		}

		for( int i=0; i<itemList.Length; i++ )
		{
			if( itemList[i] != null && itemList[i].uniqueID == uniqueID )
			{
				return itemList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// スタッフ一覧だけ返却する
	/// </summary>
	/// <param name="itemList"></param>
	public static EquipItemData.Weapon[] GetWeaponArray( this EquipItemData[] itemList )
	{
		List<EquipItemData.Weapon> weaponList = new List<EquipItemData.Weapon>();
		
		if( itemList == null )
		{
			return null;
		}

		for( int i=0; i<itemList.Length; i++ )
		{
			if( itemList[i] != null && itemList[i] is EquipItemData.Weapon )
			{
				weaponList.Add( (EquipItemData.Weapon)itemList[i] );
			}
		}

		return weaponList.ToArray();
	}

	/// <summary>
	/// 戦国武将所持リストだけ返却する
	/// </summary>
	/// <param name="itemList"></param>
	public static EquipItemData.SengokuEquip[] GetSengokuArray( this EquipItemData[] itemList )
	{
		List<EquipItemData.SengokuEquip> sengokuList = new List<EquipItemData.SengokuEquip>();
		
		if( itemList == null )
		{
			return null;
		}
		
		for( int i=0; i<itemList.Length; i++ )
		{
			if( itemList[i] != null && itemList[i] is EquipItemData.SengokuEquip )
			{
				sengokuList.Add( (EquipItemData.SengokuEquip)itemList[i] );
			}
		}
		
		return sengokuList.ToArray();
	}

	/// <summary>
	/// 所持している装備アイテム数を返却する
	/// </summary>
	/// <param name="itemList"></param>
	/// <returns></returns>
	public static int GetHaveEquipItemNum( this EquipItemData[] itemList ) {
		int count = 0;
		for( int i = 0; i < itemList.Length; i++ ) {
			if( itemList[i] != null ) {
				count += 1;
			}
		}
		return count;
	}

	/// <summary>
	/// スタッフの持ち数をカウントして返却する
	/// </summary>
	/// <param name="itemList"></param>
	public static int GetWeaponCount( this EquipItemData[] itemList )
	{
		int count = 0;
		
		for( int i=0; i<itemList.Length; i++ )
		{
			if( itemList[i] != null && itemList[i] is EquipItemData.Weapon )
			{
				count += 1;
			}
		}
		
		return count;
	}

	/// <summary>
	/// 戦国武将のスタッフ(武器)を持ち数をカウントして返却する
	/// </summary>
	/// <param name="itemList"></param>
	public static int GetSengokuWeaponCount( this EquipItemData[] itemList )
	{
		int Count = 0;
		
		for( int i=0; i<itemList.Length; i++ )
		{
			if( itemList[i] != null && itemList[i] is EquipItemData.SengokuEquip )
			{
				var sengokuEquip = itemList[i] as EquipItemData.SengokuEquip;
				if(sengokuEquip.sengokuEquip.IsWeapon())
				{
					Count += 1;
				}
			}
		}
		
		return Count;
	}

	/// <summary>
	/// 戦国武将のスタッフ(鎧)を持ち数をカウントして返却する
	/// </summary>
	/// <param name="itemList"></param>
	public static int GetSengokuArmorCount( this EquipItemData[] itemList )
	{
		int Count = 0;
		
		for( int i=0; i<itemList.Length; i++ )
		{
			if( itemList[i] != null && itemList[i] is EquipItemData.SengokuEquip )
			{
				var sengokuEquip = itemList[i] as EquipItemData.SengokuEquip;
				if(sengokuEquip.sengokuEquip.IsArmor())
				{
					Count += 1;
				}
			}
		}
		
		return Count;
	}

	/// <summary>
	/// 戦国武将のスタッフの持ち数をカウントして返却する
	/// </summary>
	/// <param name="itemList"></param>
	public static int GetSengokuEquipCount( this EquipItemData[] itemList )
	{
		int Count = 0;
		
		for( int i=0; i<itemList.Length; i++ )
		{
			if( itemList[i] != null && itemList[i] is EquipItemData.SengokuEquip )
			{
				Count += 1;
			}
		}
		
		return Count;
	}
}
