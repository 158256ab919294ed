/*
 * Fills one row of a bonus-check list with a condition text in objInfoText and an effect text in
 * objEffectText. The row's ListData holds a bonus type, two parameters whose meaning depends on
 * that type, and an effect percentage. OnChangeItemData, called by the select-dialog item base,
 * picks both texts by switching on the type. NONE and any unlisted type write nothing, so the
 * objects keep whatever text they already had.
 */
using UnityEngine;

//=============================================
/// <summary>
/// EventBonusCheckItem : ボーナスチェック項目表示
/// </summary>
//=============================================
public class EventBonusCheckItem : SelectDlgItemBase<EventBonusCheckItem.ListData>
{
	public enum E_BONUS_TYPE
	{
		NONE			= 0,
		SINGLE_PLAYER	= 1,
		MULTIPLE_PLAYER	= 2,
		GROUP_RANK		= 3,
		ITEM			= 4,
	};

	public GameObject objInfoText;
	public GameObject objEffectText;

	public class ListData
	{
		/// <summary>
		/// Parameter use by type: SINGLE_PLAYER indexes playerData with nParam1; MULTIPLE_PLAYER
		/// indexes powerList with nParam1 and playerRarity with nParam2; GROUP_RANK uses both as
		/// the low and high percentage; ITEM uses neither.
		/// </summary>
		public E_BONUS_TYPE nBonusType;
		public int			nParam1;
		public int			nParam2;
		public int			nEffect;

		public ListData( E_BONUS_TYPE _nBonusType, int _nParam1, int _nParam2, int _nEffect )
		{
			nBonusType	= _nBonusType;
			nParam1		= _nParam1;
			nParam2		= _nParam2;
			nEffect		= _nEffect;
		}
	};

	//-------------------------------------------
	/// <summary>
	/// アイテムデータ変更時処理
	/// </summary>
	//-------------------------------------------
	override protected void OnChangeItemData()
	{
		switch ( itemData.nBonusType )
		{
		case E_BONUS_TYPE.SINGLE_PLAYER:
			{
				ConstPlayerData pd = ConstData.Instance.playerData[ itemData.nParam1 ];
				// If the lookup gives null, neither text is changed for this row.
				if ( pd != null )
				{
					objInfoText.ChangeText( "☆" + pd.nRare + pd.name + "を編成する" );
					objEffectText.ChangeText( "1人につき+" + itemData.nEffect + "％上昇" );
				}
				break;
			}
		case E_BONUS_TYPE.MULTIPLE_PLAYER:
			{
				ConstPowerListData lpd		= ConstData.Instance.powerList[ itemData.nParam1 ];
				ConstPlayerRarity rarity	= ConstData.Instance.playerRarity[ itemData.nParam2 ];
				string bonusInfo			= string.Empty;

				// Each part of the condition is optional. With both lookups found the text becomes
				// 所属「name」の☆N武将を編成する, with N taken from nParam2 itself. With neither found, only
				// the closing phrase remains.
				if ( lpd != null )
				{
					bonusInfo += "所属「" + lpd.name + "」の";
				}

				if ( rarity != null )
				{
					bonusInfo += "☆" + itemData.nParam2;
				}

				bonusInfo += "武将を編成する";

				objInfoText.ChangeText( bonusInfo );
				objEffectText.ChangeText( "1人につき+" + itemData.nEffect + "％上昇" );
				break;
			}
		case E_BONUS_TYPE.GROUP_RANK:
			{
				objInfoText.ChangeText( "所属軍勢の順位ボーナスが加算される" );
				// For example, nParam1 5 and nParam2 20 give "順位により+5～+20％上昇".
				objEffectText.ChangeText( string.Format( "順位により+{0}～+{1}％上昇", itemData.nParam1, itemData.nParam2 ) );
				break;
			}
		case E_BONUS_TYPE.ITEM:
			{
				objInfoText.ChangeText( "イベント専用アイテムを使用する" );
				objEffectText.ChangeText( "指定の効果が反映される" );
				break;
			}
		}
	}
}
