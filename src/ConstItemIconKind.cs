/*
 * Maps an icon row to a category from eCategory and an image ID, and passes id, category and image
 * ID through a DataRW in that fixed order.
 */
using System;

//アイテムアイコン種類管理テーブル
public class ConstItemIconKind : ConstBaseData
{
	//アイテム管理テーブル.nItemTypeがここの条件に該当する
	public enum eCategory
	{
		eCategory_None = 0,
		eCategory_Consumables = 1,//消費アイテム
		eCategory_Weapon = 2,//武器＆報告書
		eCategory_Sengoku = 3,//戦国計略
	}

	public ConstItemIconKind()
	{
		// A new row starts as eCategory_None until RW fills it. The category is kept as a plain
		// int.
		nItemIconCategory = (int)eCategory.eCategory_None;
		nItemIconKindID = 0;
	}

	public int	nItemIconCategory	{get; set;}		//分類
	public int	nItemIconKindID		{get; set;}		//画像ID

	//仮想メソッド
	protected override bool RW(DataRW data)
	{
		id = (int)data.RW_MS((UInt32)id);
		nItemIconCategory = (int)data.RW_MS((UInt32)nItemIconCategory);
		nItemIconKindID = (int)data.RW_MS((UInt32)nItemIconKindID);
		return(true);
	}
}
