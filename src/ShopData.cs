/*
 * Caches the shop's item ID lists per category, the jewel exchange counters and a spending
 * restriction state. These are filled from the server by RecieveData and saved through RWInside.
 * lastUpdateTime records when the lists arrived, and the constructor, Clear and TimeClear set it
 * an hour in the past. RemainingAllowance turns the status and the amount spent into the spend
 * still allowed, and GetShopItemList resolves the stone list into shop item rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class ShopData : SavedBaseData
{
	public ShopData()
	{
		arSengoku = null;
		arConsumable = null;
		arWeapon = null;
		arStone = null;
		arBilling = null;
		arJewel = null;
		eStatus = E_RESTRICTION_STATUS.INVALID;
		nSpent = 0;
		dNewItemPackTime = new NetworkDateTime();
		bHasNewItemPack = false;
		lastUpdateTime = System.DateTime.Now.Subtract(new System.TimeSpan(1, 0, 0));
		arJewelExchangeID = null;
		arJewelExchangeCount = null;
	}

	public enum E_PAYMENT_TYPE
	{
		INVALID = 0,
		SHOP_ITEM,
		ENERGY,
		CONTINUE,
		SPONSOR_REMOVE,
		JOB_RESET,
		OTHER,
	}

	public enum E_RESTRICTION_STATUS
	{
		INVALID = 0,
		NO_LIMIT,
		U16,
		U20,
	}
	public int[] arSengoku		{get;set;}		//種別:戦国計略配列
	public int[] arConsumable	{get;set;}		//種別:消耗品配列
	public int[] arWeapon		{get;set;}		//種別:武器配列
	public int[] arStone		{get;set;}		//種別:天儀石配列
	public int[] arBilling		{get;set;}		//種別:課金アイテム配列
	public int[] arJewel		{get;set;}		//種別:ゲーム内課金対象 id:ConstJewelPlayerData
	//ファイルに保存しないパラメータ
	public NetworkDateTime dNewItemPackTime{get;private set;}		//アイテムパック抽選切り替わり時間
	public bool bHasNewItemPack				{ get; private set; }	//新規で量産型ショップ対象があるかどうか

	public System.DateTime lastUpdateTime	{get;set;}		//最終取得日時

	public ShopData.E_RESTRICTION_STATUS	eStatus;
	public int nSpent;
	public int[] arJewelExchangeID		{ get; set; }		//交換済み　アイテムID配列
	public int[] arJewelExchangeCount	{ get; set; }		//交換済み　アイテム個数配列

	protected override SavedBaseData RWInside(DataRW data, System.Object param)
	{
		arSengoku = data.RWArray_MS2(arSengoku);
		arConsumable = data.RWArray_MS2(arConsumable);
		arWeapon = data.RWArray_MS2(arWeapon);
		arStone = data.RWArray_MS2(arStone);
		arBilling = data.RWArray_MS2(arBilling);
		arJewel = data.RWArray_MS2(arJewel);
		// The status is saved as a single byte and nSpent as UInt32. The order of these calls is
		// the saved layout, and lastUpdateTime, dNewItemPackTime and bHasNewItemPack are not part
		// of it.
		eStatus = (E_RESTRICTION_STATUS)(data.RW_MS((byte)eStatus));
		nSpent = (int)(data.RW_MS((UInt32)nSpent));
		arJewelExchangeID = data.RWArray_MS2(arJewelExchangeID);
		arJewelExchangeCount = data.RWArray_MS2(arJewelExchangeCount);
		return(this);
	}

	public class NetworkData : NetworkData_Base
	{
		public NetworkData()
		{
			se = null;
			co = null;
			we = null;
			st = null;
			bi = null;
			es = 0;
			sp = 0;
			hnip = false;
			jeid = null;
			jec = null;
		}
		public int[] se;
		public int[] co;
		public int[] we;
		public int[] st;
		public int[] bi;
		public int[] je;
		public int es;
		public int sp;
		public NetworkDateTime.NetworkData nipt;		//アイテムパック更新日時
		public bool hnip;
		public int[] jeid;		// JewelExchangeID
		public int[] jec;		// JewelExchangeCount
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		ShopData.NetworkData tData = _data as ShopData.NetworkData;

		// The received arrays are taken over by reference, not copied.
		arSengoku = tData.se;
		arConsumable = tData.co;
		arWeapon = tData.we;
		arStone = tData.st;
		arBilling = tData.bi;
		arJewel = tData.je;
		// Receiving stamps lastUpdateTime with the local clock.
		lastUpdateTime = System.DateTime.Now;
		eStatus = (E_RESTRICTION_STATUS)tData.es;
		nSpent = tData.sp;
		// dNewItemPackTime is updated in place rather than replaced, so it depends on the instance
		// created in the constructor.
		dNewItemPackTime.RecieveData(tData.nipt);
		bHasNewItemPack				= tData.hnip;

		arJewelExchangeID			= tData.jeid;
		arJewelExchangeCount		= tData.jec;
		return(this);
	}

	public int RemainingAllowance()
	{
		switch(eStatus)
		{
		case E_RESTRICTION_STATUS.U16:
		{
			// For U16 the cap is 5000, so nSpent 1200 leaves 3800. Spending past the cap gives a
			// negative result; for example, 6000 gives -1000.
			int limit = 5000;
			return(limit - nSpent);
		}
		case E_RESTRICTION_STATUS.U20:
		{
			int limit = 20000;
			return(limit - nSpent);
		}
		// NO_LIMIT reports Int32.MaxValue, and INVALID or any unlisted status reports 0.
		case E_RESTRICTION_STATUS.NO_LIMIT:
		{
			return(Int32.MaxValue);
		}
		default:
			return(0);
		}
	}

	public bool IsExpired()
	{
		// Returns true whatever lastUpdateTime holds.
		return(true);
	}

	/// <summary>
	/// アイテムリストをクリア
	/// </summary>
	public void Clear()
	{
		// Only the five category lists are dropped and the time is pushed back; arJewel and the
		// exchange arrays are left as they are.
		arSengoku = null;
		arConsumable = null;
		arWeapon = null;
		arStone = null;
		arBilling = null;
		lastUpdateTime = System.DateTime.Now.Subtract(new System.TimeSpan(1, 0, 0));
	}

	/// <summary>
	/// キャッシュ時間をクリア
	/// </summary>
	public void TimeClear()
	{
		lastUpdateTime = System.DateTime.Now.Subtract(new System.TimeSpan(1, 0, 0));
	}

	/// <summary>
	/// This is an iterator, so nothing is looked up until the result is enumerated. Only arStone is
	/// walked, and rows that are null, have an id of 0 or less, or report IsInShop false are left
	/// out.
	/// </summary>
	public IEnumerable GetShopItemList()
	{
		if (arStone != null)
		{
			for (var i = 0; i < arStone.Length; i++)
			{
				var billingItem = ConstData.Instance.shopItem[arStone[i]];
				if (billingItem != null && billingItem.id > 0 && billingItem.IsInShop())
				{
					yield return billingItem;
				}
			}
		}
	}
}
