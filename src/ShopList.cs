/*
 * Defines two table rows, each loaded through its RW override. ConstBillingItemData describes a
 * purchasable product with per-platform price and product-ID pairs, a sale window, eight flags and
 * a bundled consumable. Its static searches scan ConstData.Instance.billingData for the row
 * matching a store product ID, and nPrice and strProductID both return the Google values.
 * ConstCommonCharacter holds a shared character's name, image, appearance script, five ceremony
 * message IDs, a condition item and an appearance window. In both classes RW reads fields in a
 * fixed order from one DataRW, and dates travel as strings that GameFuncs.DateTimeParse turns back
 * into DateTime.
 */
using System;
using UnityEngine;

public class ConstBillingItemData : ConstBaseData
{
	public int nSortID;
	public string sonyProductID = string.Empty;

	public ConstBillingItemData()
	{
		// RW reads exactly eight flags into this array by index, so it must hold at least eight
		// entries before RW runs.
		arFlags = new bool[8];
	}
	public int nIcon { get; set; }
	//商品名
	public string strNameNew { get; set; }
	public string strName { get; set; }
	public string strExplain { get; set; }
	public string strAdID { get; set; }		// 広告のID
	public bool isStone { get; set; }       //ストーンタイプかどうか

	public bool isFirstPressLimited { get; set; }			// 初回限定フラグ
	//特別決済
	public bool isSpecial { get; set; }

	public int nNum { get; set; }


	//--追加分
	public int nConsumablesID { get; set; }
	public int nConsumablesNum { get; set; }			// 消耗品の数
	public int nSearchTicket { get; set; }
	//-----
	//googleはGoogle専用でつかう
	public int nGooglePrice { get; set; }
    public string googleID { get; set; }

	public int nApplePrice { get; set; }
	public string appleProductID { get; set; }

    //MyGC専用のデータ
	public int nmyGCPrice { get; set; }
	public string myGCID { get; set; }
	
    //Ymobage専用のデータ
	public int nYMobagePrice { get; set; }
	public string YMobageID { get; set; }

    //Mixi専用のデータ
    public int nMixiPrice { get; set; }
    public string MixiID { get; set; }
    
    /// <summary>
	/// 販売期間
	/// </summary>
	public DateTime dateSellStart { get; set; }
	public DateTime dateSellEnd { get; set; }
	//フラグ
	public bool[] arFlags { get; set; }

	protected override bool RW( DataRW data )
	{
		// The order here is the stored field order; the placeholder reads below take values that
		// are discarded, which keeps later fields in step.
		id = ( int )data.RW_MS( ( uint )id );
		nIcon = ( int )data.RW_MS( ( uint )nIcon );
		strName = data.RW( strName );
		strExplain = data.RW( strExplain );
		strAdID = data.RW( strAdID );
		isStone = data.RW_MS( isStone );

		// 未使用のフラグ
		bool isFirstPressLimited = false;
		// This value goes into a local that shadows the property and is then dropped; the property
		// itself is filled later, after the Mixi fields.
		isFirstPressLimited = data.RW_MS(isFirstPressLimited);

		nNum = ( int )data.RW( ( uint )nNum );
		//-----------------------------------------
		//以下google price設定
		nGooglePrice = ( int )data.RW_MS( ( uint )nGooglePrice );
		googleID = data.RW( googleID );

		nApplePrice = ( int )data.RW_MS( ( uint )nApplePrice );
		appleProductID = data.RW( appleProductID );
		
		//mygc追加分
		nmyGCPrice = ( int )data.RW_MS( ( uint )nmyGCPrice );
		myGCID = data.RW( myGCID );
		
		//未使用データ
		int ndummy = 0;
		string sdummy = string.Empty;
		ndummy = ( int )data.RW_MS( ( uint )ndummy );
		sdummy = data.RW( sdummy );

		//販売期間
		dateSellStart = GameFuncs.DateTimeParse( data.RW( dateSellStart.ToString() ), null );
		dateSellEnd = GameFuncs.DateTimeParse( data.RW( dateSellEnd.ToString() ), null );

		//フラグ処理
		for( int i=0; i < 8; i++ ){
			// Stream position i maps to arFlags[i]; the array built in the constructor is reused,
			// not reallocated.
			arFlags[i] = data.RW_MS( arFlags[i] );
		}

		nYMobagePrice = ( int )data.RW_MS( ( uint )nYMobagePrice );
		YMobageID = data.RW( YMobageID );
		
		ndummy = ( int )data.RW_MS( ( uint )ndummy );
		sdummy = data.RW( sdummy );

		//PS4対応追加
		sonyProductID = data.RW(sonyProductID);

        //mixi対応
        nMixiPrice = (int)data.RW_MS((uint)nMixiPrice);
        MixiID = data.RW(MixiID);


		//初回限定フラグ
		this.isFirstPressLimited = data.RW_MS(this.isFirstPressLimited);
		//特別決済
		this.isSpecial = data.RW_MS( this.isSpecial );

		// The bundled consumable ID, its count and the search-ticket value are read with the plain
		// RW overload, not RW_MS.
		this.nConsumablesID = (int)data.RW((uint)this.nConsumablesID);
		this.nConsumablesNum = (int)data.RW((uint)this.nConsumablesNum);
		this.nSearchTicket = (int)data.RW((uint)this.nSearchTicket);

		//以下ソート
		this.nSortID = (int)data.RW((uint)this.nSortID);

		//商品名
		this.strNameNew = data.RW(this.strNameNew);

		return true;
	}


	//IDにマッチするアイテムを検索
	public static ConstBillingItemData SearchByGoogleID(string googleID)
	{
		// Linear scan in array order that skips null slots and rows with id <= 0. It returns the
		// first row whose googleID equals the argument by ordinal string comparison, or null when
		// nothing matches.
		for (int i = 0; i < ConstData.Instance.billingData.Length;i++)
		{
			ConstBillingItemData data = ConstData.Instance.billingData[i];
			if (data == null)
			{
				continue;
			}

			if (data.id <= 0)
			{
				continue;
			}

			if (data.googleID == googleID)
			{
				return data;
			}
		}

		return null;
	}

	public static ConstBillingItemData SearchByAppleID(string appleID)
	{
		// Same scan as SearchByGoogleID, matching on appleProductID.
		for (int i = 0; i < ConstData.Instance.billingData.Length;i++)
		{
			ConstBillingItemData data = ConstData.Instance.billingData[i];
			if (data == null)
			{
				continue;
			}

			if (data.id <= 0)
			{
				continue;
			}

			if (data.appleProductID == appleID)
			{
				return data;
			}
		}

		return null;
	}
	
	public static ConstBillingItemData SearchBySonyProdcutID(string strProdcutID)
	{
		// Same scan, comparing each row's strProductID to the argument.
		for (int i = 0; i < ConstData.Instance.billingData.Length;i++)
		{
			ConstBillingItemData data = ConstData.Instance.billingData[i];
			if (data == null)
			{
				continue;
			}

			if (data.id <= 0)
			{
				continue;
			}

            if (data.strProductID == strProdcutID)
			{
				return data;
			}
		}

		return null;
	}


	//---------------------------
	// Sale時間内にいるかどうか
	public bool IsInShop()
	{
		// Both ends are inclusive and compared against local time, with DateTime.Now read
		// separately for each bound.
		if( DateTime.Now >= dateSellStart && DateTime.Now <= dateSellEnd ) {
			return true;
		}

		return false;
	}

	//-------------------------
	// 価格・商品ID
	public int nPrice { get { return nGooglePrice; } }
	/// <summary>
	/// Both the exposed price and the product ID come from the Google fields, whatever the other
	/// platform fields hold.
	/// </summary>
	public string strProductID { get { return googleID; } }

    private int GetSocialplatformPrice()
    {
        return nGooglePrice;
    }

    
    private string GetSocialplatformProductID()
    {
        return myGCID;
    }

}//~ConstBillingItemData



/*----------------------------------------------------------------------------------*/
/// <summary>
/// 共通キャラクターを管理するテーブルクラス
/// </summary>
public class ConstCommonCharacter : ConstBaseData
{
	/// <summary>
	/// Sets both the array size allocated in the constructor and the number of message IDs RW reads
	/// per character.
	/// </summary>
	public const int MAX_CEREMONY_MSG = 5;							// 各儀式キャラのメッセージの最大数

	public ConstCommonCharacter()
	{
		name = string.Empty;
		nImageID = 0;
		nCeremonyEnableScriptID = 0;
		nCeremonyMsgID = new int[MAX_CEREMONY_MSG];
	}

	/// <summary>
	/// 名前
	/// </summary>
	public string name { get; set; }

	/// <summary>
	/// 画像ID
	/// </summary>
	public int nImageID { get; set; }

	/// <summary>
	/// 登場するシナリオのイベント番号
	/// </summary>
	public int nCeremonyEnableScriptID { get; set; }

	/// <summary>
	/// 各儀式キャラメッセージリスト
	/// </summary>
	public int[] nCeremonyMsgID { get; set; }

	/// <summary>
	/// 条件の必要なアイテム
	/// </summary>
	public int nCondItemID { get; set; }

	/// <summary>
	/// UI表示切替用のアイテムのアイコンID
	/// </summary>
	public int nDispSwitchItemIconID { get; set; }

	/// <summary>
	/// 登場期間
	/// </summary>
	public DateTime dateStart { get; set; }
	public DateTime dateEnd { get; set; }

	protected override bool RW( DataRW data )
	{
		// Same fixed-order pattern; the five message IDs are read in index order between the
		// script ID and the condition item.
		id = ( int )data.RW_MS( ( uint )id );

		name = data.RW( name );		//名前
		nImageID = data.RW_MSU( nImageID );		//画像ID
		nCeremonyEnableScriptID = data.RW_MSU( nCeremonyEnableScriptID );	//登場するシナリオのイベント番号
		for( int i=0; i < MAX_CEREMONY_MSG; i++ ) {
			nCeremonyMsgID[i] = ( int )data.RW_MS( ( uint )nCeremonyMsgID[i] );	//各儀式キャラメッセージリスト
		}

		nCondItemID = data.RW_MSU( nCondItemID );	//条件の必要なアイテム
		nDispSwitchItemIconID = data.RW_MSU( nDispSwitchItemIconID );	//UI表示切替用のアイテムのアイコンID

		//登場期間
		dateStart = GameFuncs.DateTimeParse( data.RW( dateStart.ToString() ), null );
		// The appearance window is read as two strings and parsed back into DateTime values.
		dateEnd = GameFuncs.DateTimeParse( data.RW( dateEnd.ToString() ), null );

		return true;
	}

}//~ConstCommonCharacter
