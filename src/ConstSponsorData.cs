// --------------------------------------------------------------------------------
// パートナー用の定数
// --------------------------------------------------------------------------------
using UnityEngine;

/// <summary>
/// 定数スポンサー情報
/// </summary>
public class ConstSponsorData : ConstBaseData
{
	/// <summary>
	/// Picks the unit that GetRewardValueString appends. Credit, Num_NoUnit and None add no suffix,
	/// although Credit values still get digit grouping.
	/// </summary>
	public enum BonusValueType
	{
		None,		// ボーナスの内容に数値反映無し
		Credit,		// クレジット
		Percent,	// ％
		Num,		// 個数
		Num_NoUnit,	// 個数単位なし
		Player,		// 人
	};

	// ボーナスの種類
	public enum RewardType
	{
		/// <summary>
		/// These numbers are read from data through RW_MS and taken from sponsor list entries by
		/// cast, so existing values must keep their numbers.
		/// </summary>
		None = 0,														// なし
		Credit = 1,														// クレジット
		Item = 2,														// 任意アイテム
		SaleShopAll = 3,												// 全ショップ割引
		SaleShopConsumables = 4,										// アイテム割引
		SaleShopWeapon = 5,												// 現代兵器ショップ割引
		SaleShopSengokuEquip = 6,										// 戦国装備ショップ割引
		ShopItemAdd = 7,												// 購入可能アイテム増加
		SaleItemPowerupCost=8,											// 強化購入割引
		SaleLevelupCost=9,												// 訓練費用割引
		GetExpUp=10,													// 獲得経験値増加
		Stone=11,														// 貴石
		EmployTicket=12,												// 召還チケット
		FriendPoint=13,													// 支援ポイント
		Player=14,														// 限定パートナー出現率UP
		SearchTicket=15,												// 限定パートナー検索チケット
		SaleCustomizeCost=16,											// カスタマイズ割引
		SaleEnlightenCost=17,											// 開眼修行割引
		SuccessionRateUp=18,											// 継承確率UP
	};

	public ConstSponsorData()
	{
	}

	public string name { get; set; }										// 名前
	public string explain { get; set; }										// 説明
	public int nIconID { get; set; }										// アイコンID

	public int nMinContractDays { get; set; }								// 最低契約日数
	public int nDungeonCondition {get;set;}									// 開放条件
	private int nReleaseConditionID {get;set;}								// 開放条件
	private int nUseConditionID {get;set;}									// 使用条件
	public int nMaxLevel {get;set;}											// レベル上限
	public int nLevelUpCost {get;set;}										// レベルアップ費用
	public int nDailyCredit { get; set; }									// 毎日クレジット

	//--------------------------------------------------
	// 各種補正
	public ConstSponsorData.RewardType __partnerRewardType;					// 報酬の種類
	/// <summary>
	/// パートナーの報酬の種類(FIXED to GameData)
	/// </summary>
	public ConstSponsorData.RewardType partnerRewardType
	{
		// Scans the game's sponsor list for the entry with this id and stops at the first match. A
		// positive nRewardType there wins. If no entry matches, the type is zero, or the data is
		// absent, the value loaded in RW is used. The scan runs again on every access.
		get
		{
			if (GameData.Instance.sponsorData != null && GameData.Instance.sponsorData.sponsorList != null)
			{
				int i;
				for( i=0; i < GameData.Instance.sponsorData.sponsorList.Length; i++ )
				{
					if (GameData.Instance.sponsorData.sponsorList[i].id == id)
					{
						if (GameData.Instance.sponsorData.sponsorList[i].nRewardType > 0) return (ConstSponsorData.RewardType)GameData.Instance.sponsorData.sponsorList[i].nRewardType;
						break;
					}
				}
			}
			return __partnerRewardType;
		}
	}
	public int partnerRewardParam1 { get; set; }							// パートナーの報酬1
	public int __partnerRewardParam2;											// パートナーの報酬2
	/// <summary>
	/// パートナーの報酬情報(FIXED to GameData)
	/// </summary>
	public int partnerRewardParam2
	{
		// The override is chosen by the entry's nRewardType being positive, not by its param2. So
		// a matched entry with a positive type and a param2 of 0 returns 0 rather than the loaded
		// value.
		get
		{
			if (GameData.Instance.sponsorData != null && GameData.Instance.sponsorData.sponsorList != null)
			{
				int i;
				for( i=0; i < GameData.Instance.sponsorData.sponsorList.Length; i++ )
				{
					if (GameData.Instance.sponsorData.sponsorList[i].id == id)
					{
						if (GameData.Instance.sponsorData.sponsorList[i].nRewardType > 0) return GameData.Instance.sponsorData.sponsorList[i].nRewardParam2;
						break;
					}
				}
			}
			return __partnerRewardParam2;
		}
	}
	public int partnerRewardParam1Max { get; set; }					// パートナーの報酬最大値
	public int partnerRewardParam1MaxLevel{ get; set; }					// パートナーの報酬最大値に至るレベルキャップ
	public int nSortID;															// ソートID

	public int __partnerRewardParam3;											// パートナーの報酬情報
	//--------------------------------------------------
	protected override bool RW( DataRW data ){
		// One method both reads and writes, so every field must stay in this exact order to match
		// the stored layout.
		id = (int)data.RW_MS((uint)id);
		name = data.RW (name);
		explain = data.RW (explain);
		nIconID = data.RW_MSU (nIconID);
		nMinContractDays = data.RW_MSU (nMinContractDays);
		nDungeonCondition = data.RW_MSU (nDungeonCondition);
		nReleaseConditionID = data.RW_MSU (nReleaseConditionID);
		nUseConditionID = data.RW_MSU (nUseConditionID);
		nMaxLevel = data.RW_MSU (nMaxLevel);
		nLevelUpCost = data.RW_MSU (nLevelUpCost);
		nDailyCredit = data.RW_MSU (nDailyCredit);
		__partnerRewardType = (ConstSponsorData.RewardType)((int)data.RW_MS ((uint)__partnerRewardType));

		int nTempParam1 = 0;
		// When reading text data, two columns are read into temporaries. Item keeps the second as
		// param2, and every other type zeroes it. In the binary path both fields pass through
		// directly.
		if (data.isRead && data.isString) {
			int nTempParam2 = 0;
			nTempParam1 = data.RW_MSU (nTempParam1);
			nTempParam2 = data.RW_MSU (nTempParam2);
			switch (__partnerRewardType){
			case ConstSponsorData.RewardType.Item:
				partnerRewardParam1 = nTempParam1;
				__partnerRewardParam2 = nTempParam2;
				break;
			default:
				partnerRewardParam1 = nTempParam1;
				__partnerRewardParam2 = 0;
				break;
			}
		} else {
			partnerRewardParam1 = data.RW_MSU (partnerRewardParam1);
			__partnerRewardParam2 = data.RW_MSU (__partnerRewardParam2);
		}
		partnerRewardParam1Max = data.RW_MSU (partnerRewardParam1Max);
		partnerRewardParam1MaxLevel = data.RW_MSU (partnerRewardParam1MaxLevel);
		nSortID = data.RW_MSU (nSortID);

		// In text data this slot holds a trailing column. It becomes param2 for Player, leaves
		// Item's earlier param2 alone, and zeroes it otherwise. In binary it is stored as
		// __partnerRewardParam3.
		if (data.isRead && data.isString) {
			int nTempParam2 = 0;
			nTempParam2 = data.RW_MSU (nTempParam2);
			switch (__partnerRewardType){
			case ConstSponsorData.RewardType.Player:
				__partnerRewardParam2 = nTempParam2;
				break;
			case ConstSponsorData.RewardType.Item:
				break;
			default:
				__partnerRewardParam2 = 0;
				break;
			}
		} else {
			__partnerRewardParam3 = data.RW_MSU (__partnerRewardParam3);
		}

		return true;
	}

	/// <summary>
	/// レベルが nLevelFrom から nLevelTo にあがるのに必要な費用を計算する
	/// </summary>
	public int GetLevelupCost( int nLevelFrom, int nLevelTo )
	{
		int nCost = 0;
		// Adds up one cost per level step, with x as the level before the step. When nLevelTo is
		// not above nLevelFrom the loop does not run and 0 is returned.
		for( int i=nLevelFrom+1; i<=nLevelTo; ++i)
		{
			int x = i-1;
			// The cost is (10x³+190x²+1800x+10000)·nLevelUpCost/10000, computed in long. For
			// example, x=1 gives 12000, and with nLevelUpCost 5000 that is 6000. At x=0 the step
			// costs exactly nLevelUpCost.
			long _levelCost = ((long)10 * x*x*x + 190 * x*x + 1800*x + 10000)* (long)nLevelUpCost / 10000;
			int nLevelCost = 0;
			// Each step is clamped to 999000000 before the int cast, so the cast cannot wrap.
			if( _levelCost > 999000000 ) {
				nLevelCost = 999000000;
			}else {
				nLevelCost = GameMath.CutFraction( (int)_levelCost, 3, true);
			}
			nCost += nLevelCost;
			// The method returns -1 as soon as the running total passes 999999999, so callers must
			// check for it before using the cost.
			if( nCost > 999999999 )
			{
				return -1;
			}
		}
		return nCost;
	}

	/// <summary>
	/// 報酬(給料)計算
	/// このパートナーを現在のレベルで雇用していたら1日あたり得られる給料
	/// </summary>
	public int GetSaraly( int nLevel )
	{
		// The daily salary uses the same level curve as credit rewards, applied to nDailyCredit.
		return GetRewardCredit (nDailyCredit, nLevel);
	}

	/// <summary>
	/// ボーナスの値を取得
	/// </summary>
	public int GetRewardBonusValue( int nLevel )
	{
		// Credit rewards use the credit curve. The listed types interpolate between param1 and
		// param1Max. Any other type returns param1 unchanged.
		int value = partnerRewardParam1;
		int multiply = 1;

		switch( partnerRewardType )
		{
		case ConstSponsorData.RewardType.Credit:
			return GetRewardCredit (value, nLevel);
		case ConstSponsorData.RewardType.SaleShopAll:
		case ConstSponsorData.RewardType.SaleShopConsumables:
		case ConstSponsorData.RewardType.SaleShopWeapon:
		case ConstSponsorData.RewardType.SaleShopSengokuEquip:
		case ConstSponsorData.RewardType.ShopItemAdd:
		case ConstSponsorData.RewardType.SaleItemPowerupCost:
		case ConstSponsorData.RewardType.SaleLevelupCost:
		case ConstSponsorData.RewardType.GetExpUp:
		case ConstSponsorData.RewardType.Item:					// アイテム増加量
		case ConstSponsorData.RewardType.Stone:					// 貴石増加量
		case ConstSponsorData.RewardType.EmployTicket:			// 勾玉増加量
		case ConstSponsorData.RewardType.FriendPoint:			// 支援ポイント増加量
		case ConstSponsorData.RewardType.Player:				// 出現率UP
		case ConstSponsorData.RewardType.SaleCustomizeCost:
		case ConstSponsorData.RewardType.SaleEnlightenCost:
		case ConstSponsorData.RewardType.SuccessionRateUp:
			// Percent-type rewards are scaled by 100 here and divided back into a whole value or a
			// range by GetRewardString.
			if (IsPercentValue(partnerRewardType))
				multiply = 100;

			if(nLevel >= partnerRewardParam1MaxLevel)
			{
				//最大値に達した
				return partnerRewardParam1Max * multiply;
			}
			// Linear from param1 at level 1 to param1Max at param1MaxLevel. For example, param1=2,
			// max=10, maxLevel=5 and level 3 give 2+8·2/4=6. The percent form gives 600, keeping
			// the fraction that integer division would otherwise drop.
			return partnerRewardParam1 * multiply
				+ (partnerRewardParam1Max - partnerRewardParam1) * (nLevel-1) * multiply / (partnerRewardParam1MaxLevel-1);

		}
		return partnerRewardParam1;
	}

	/// <summary>
	/// クレジット値計算
	/// </summary>
	public static int GetRewardCredit( int nBase, int nLevel )
	{
		// Computes (10x²+190x+1000)·nBase/1000 with x = level−1, so level 1 yields nBase. Level 2
		// with nBase 500 gives 1200·500/1000 = 600, before CutFraction and the 100000000 cap.
		int x = nLevel-1;
		int nValue = (int)((10L*x*x  + 190L*x + 1000L) * nBase / 1000L );
		nValue = GameMath.CutFraction( nValue, 3, false );
		if( nValue > 100000000 )
			nValue = 100000000;
		return nValue;
	}

	/// <summary>
	/// ボーナス内容の文字列取得
	/// </summary>
	public string GetRewardString()
	{
		object tmp;
		// The instance overloads fill in the resolved reward type and param2. The no-argument
		// forms pass the raw param1, not a level-scaled value, while the others pass the caller's
		// nBonusValue in its place.
		return GetRewardString(out tmp);
	}
	/// <summary>
	/// ボーナス内容の文字列取得(外部からBonusValueを指定)
	/// </summary>
	public string GetRewardString( int nBonusValue )
	{
		object tmp;
		return GetRewardString(out tmp, nBonusValue);
	}
	/// <summary>
	/// ボーナス内容の文字列取得
	/// </summary>
	public string GetRewardString( out object obj )
	{
		return GetRewardString( partnerRewardType, partnerRewardParam1, out obj, partnerRewardParam2 );
	}
	/// <summary>
	/// ボーナス内容の文字列取得(外部からBonusValueを指定)
	/// </summary>
	public string GetRewardString( out object obj, int nBonusValue )
	{
		return GetRewardString( partnerRewardType, nBonusValue, out obj, partnerRewardParam2 );
	}
	
	// -------------------------
	// ※GameData依存しないのでstatic
	
	/// <summary>
	/// ボーナスの種類ごとの表記を取得（割合表示の種類では "％"）
	/// </summary>
	public static string GetRewardTitle( ConstSponsorData.RewardType type, int nParam2 = 0 )
	{
		object tmp;
		return GetRewardTitle (type, out tmp, nParam2);
	}
	/// <summary>
	/// ボーナスの種類ごとの表記を取得（割合表示の種類では "％"）
	/// </summary>
	public static string GetRewardTitle( ConstSponsorData.RewardType type, out object obj, int nParam2 = 0 )
	{
		// obj returns the consumable or player definition indexed by nParam2 for Item and Player,
		// and null otherwise. Unlisted types get the localized text for "none".
		obj = null;
		switch (type) {
		case ConstSponsorData.RewardType.Credit:
			return "クレジット".Localize ();
		case ConstSponsorData.RewardType.Item:
			obj = ConstData.Instance.consumablesData[ nParam2 ];
			return ConstData.Instance.consumablesData[ nParam2 ].name;
		case ConstSponsorData.RewardType.SaleShopAll:
			return "全ショップ割引".Localize ();
		case ConstSponsorData.RewardType.SaleShopConsumables:
			return "アイテム割引".Localize ();
		case ConstSponsorData.RewardType.SaleShopWeapon:
			return "現代兵器ショップ割引".Localize ();
		case ConstSponsorData.RewardType.SaleShopSengokuEquip:
			return "戦国装備ショップ割引".Localize ();
		case ConstSponsorData.RewardType.ShopItemAdd:
			return "購入可能アイテム増加".Localize ();
		case ConstSponsorData.RewardType.SaleItemPowerupCost:
			return "強化費用割引".Localize ();
		case ConstSponsorData.RewardType.SaleLevelupCost:
			return "訓練費用割引".Localize ();
		case ConstSponsorData.RewardType.GetExpUp:
			return "訓練入手経験値増加".Localize ();
		case ConstSponsorData.RewardType.Stone:
			return "貴石".Localize ();
		case ConstSponsorData.RewardType.EmployTicket:
			return "勾玉".Localize ();
		case ConstSponsorData.RewardType.FriendPoint:
			return "支援ポイント".Localize ();
		case ConstSponsorData.RewardType.Player:
			obj = ConstData.Instance.playerData[ nParam2 ];
			return ConstData.Instance.playerData[ nParam2 ].name;
		case ConstSponsorData.RewardType.SaleCustomizeCost:
			return "カスタマイズ費用割引".Localize ();
		case ConstSponsorData.RewardType.SaleEnlightenCost:
			return "開眼修行費用割引".Localize ();
		case ConstSponsorData.RewardType.SuccessionRateUp:
			return "継承確率増加".Localize ();
		}
		return "なし".Localize ();
	}

	/// <summary>
	/// ボーナスの値が %(100倍) で扱うかどうか
	/// </summary>
	public static bool IsPercentValue( ConstSponsorData.RewardType type )
	{
		// These four types store bonus values multiplied by 100.
		switch (type) {
		case ConstSponsorData.RewardType.Stone:			// 貴石
		case ConstSponsorData.RewardType.EmployTicket:	// 勾玉
		case ConstSponsorData.RewardType.Player:
		case ConstSponsorData.RewardType.Item:
			return true;
		}
		return false;
	}

	/// <summary>
	/// Maps each reward type to its display unit. ShopItemAdd and any unlisted type give None,
	/// which makes GetRewardString show only the title.
	/// </summary>
	public static ConstSponsorData.BonusValueType GetRewardBonusValueType( ConstSponsorData.RewardType type ) 
	{
		switch (type) {
		case ConstSponsorData.RewardType.Credit:
			return ConstSponsorData.BonusValueType.Credit;
		case ConstSponsorData.RewardType.Item:					// アイテム増加量
		case ConstSponsorData.RewardType.Stone:					// 貴石増加量
		case ConstSponsorData.RewardType.EmployTicket:			// 召喚チケット増加量
			return ConstSponsorData.BonusValueType.Num;
		case ConstSponsorData.RewardType.FriendPoint:			// 支援ポイント増加量
			return ConstSponsorData.BonusValueType.Num_NoUnit;
		case ConstSponsorData.RewardType.SaleShopAll:
		case ConstSponsorData.RewardType.SaleShopConsumables:
		case ConstSponsorData.RewardType.SaleShopWeapon:
		case ConstSponsorData.RewardType.SaleShopSengokuEquip:
		case ConstSponsorData.RewardType.SaleItemPowerupCost:
		case ConstSponsorData.RewardType.SaleLevelupCost:
		case ConstSponsorData.RewardType.GetExpUp:
		case ConstSponsorData.RewardType.SaleCustomizeCost:
		case ConstSponsorData.RewardType.SaleEnlightenCost:
		case ConstSponsorData.RewardType.SuccessionRateUp:
			return ConstSponsorData.BonusValueType.Percent;
		case ConstSponsorData.RewardType.ShopItemAdd:
			return ConstSponsorData.BonusValueType.None;
		case ConstSponsorData.RewardType.Player:				// 出現率UP
			return ConstSponsorData.BonusValueType.Player;
		}
		return ConstSponsorData.BonusValueType.None;
	}

	/// <summary>
	/// 報酬の数値の表記. IsPercentValueの比較です.
	/// </summary>
	public static string RewardValueToString( ConstSponsorData.RewardType type, int nBonusValue )
	{
		if (GetRewardBonusValueType (type) == ConstSponsorData.BonusValueType.Credit) {
			// "N0" adds culture-dependent digit grouping, for credits only.
			return nBonusValue.ToString ("N0");
		}
		return nBonusValue.ToString ();
	}

	/// <summary>
	/// 報酬の数値＋単位の取得
	/// </summary>
	public static string GetRewardValueString( ConstSponsorData.RewardType type, int nBonusValue )
	{
		return GetRewardValueString (type, RewardValueToString(type, nBonusValue));
	}
	/// <summary>
	/// 報酬の数値＋単位の取得
	/// </summary>
	public static string GetRewardValueString( ConstSponsorData.RewardType type, string szBonusValue )
	{
		// Num and Player append a localized unit, Percent appends an unlocalized %, and every
		// other kind returns the text unchanged.
		switch (GetRewardBonusValueType (type)) {
		case ConstSponsorData.BonusValueType.Num:
			return string.Format ("{0}個".Localize (), szBonusValue);
		case ConstSponsorData.BonusValueType.Percent:
			return string.Format ("{0}%", szBonusValue);
		case ConstSponsorData.BonusValueType.Player:
			return string.Format ("{0}人".Localize (), szBonusValue);
		}
		return szBonusValue;
	}

	/// <summary>
	/// ボーナス内容の文字列取得
	/// </summary>
	public static string GetRewardString( ConstSponsorData.RewardType type, int nBonusValue, int nParam2 = 0, bool isFixNum = false )
	{
		object tmp;
		return GetRewardString (type, nBonusValue, out tmp, nParam2, isFixNum);
	}
	/// <summary>
	/// ボーナス内容の文字列取得
	/// </summary>
	public static string GetRewardString( ConstSponsorData.RewardType type, int nBonusValue, out object obj , int nParam2 = 0, bool isFixNum = false)
	{
		string name = GetRewardTitle (type, out obj, nParam2);

		string value;
		// Values in hundredths are shown as a whole number when exact and as a range otherwise.
		// For example, 300 gives "3" and 250 gives "2～3". isFixNum skips this and prints the raw
		// number.
		if (!isFixNum && IsPercentValue (type)) {
			if (nBonusValue % 100 == 0) {
				value = (nBonusValue / 100).ToString ();
			} else {
				value = (nBonusValue / 100).ToString () + "～" + (nBonusValue / 100 + 1).ToString ();
			}
		} else {
			value = RewardValueToString (type, nBonusValue);
		}
		// None-type rewards return the title alone, with no value.
		if (GetRewardBonusValueType(type) != ConstSponsorData.BonusValueType.None) {
			return string.Format ("{0} {1}", name, GetRewardValueString (type, value));
		}
		return name;
	}

	public static UnityEngine.Sprite ConvSprite(ref string text)
	{
		// The names are tested in this fixed order, and only the first one found is stripped
		// (every occurrence) and mapped to its icon. If none matches, text stays unchanged and
		// null is returned.
		if (text.Contains("クレジット".Localize()))
		{
			text = text.Replace("クレジット".Localize(), string.Empty);
			return SpriteCorrecter.GetSprite(SpriteCorrecter.SpriteID.Icon_Credit);
		}
		if (text.Contains("貴石".Localize()))
		{
			text = text.Replace("貴石".Localize(), string.Empty);
			return SpriteCorrecter.GetSprite(SpriteCorrecter.SpriteID.Icon_Stone);
		}
		if (text.Contains("勾玉".Localize()))
		{
			text = text.Replace("勾玉".Localize(), string.Empty);
			return SpriteCorrecter.GetSprite(SpriteCorrecter.SpriteID.Icon_EmployTicket);
		}
		if (text.Contains("支援ポイント".Localize()))
		{
			text = text.Replace("支援ポイント".Localize(), string.Empty);
			return SpriteCorrecter.GetSprite(SpriteCorrecter.SpriteID.Icon_FriendPoint);
		}
		return null;
	}
}
