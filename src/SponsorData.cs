// --------------------------------------------------------------------------------
// スポンサー情報
// --------------------------------------------------------------------------------
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// ゲームスポンサー情報
/// </summary>

public class SponsorData : SavedBaseData
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public SponsorData()
	{
		// The fixed capacities are 256 sponsor slots left null, and 6 normal and 3 limited contact
		// slots pre-filled with empty settings. The default cap is 4 normal contacts. The limited
		// flags and dates stay null until loaded or received.
		sponsorList = new SponsorDataOne[256];
		normalContacts = new SponsorSettingOne[6];
		limitedContacts = new SponsorSettingOne[3];
		for (int i = 0; i < normalContacts.Length; ++i)
		{
			normalContacts[i] = new SponsorSettingOne ();
		}
		for (int i = 0; i < limitedContacts.Length; ++i)
		{
			limitedContacts[i] = new SponsorSettingOne ();
		}
		nMaxNormalContacts = 4;
		isLimitedContacts = null;
		limitedContactsDate = null;
	}

	public SponsorDataOne[] sponsorList { get; set; }			// 自分について
	public SponsorSettingOne[] normalContacts { get; set; }		// 通常パートナー
	public SponsorSettingOne[] limitedContacts { get; set; }	// 限定パートナー
	public int nMaxNormalContacts { get; set; }					// 所持できる通常パートナーの上限

	public bool[] isLimitedContacts { get; set; }					// 限定パートナーがそれぞれ有効か
	public string[] limitedContactsDate { get; set; }					// 限定パートナーの現時点での取得した日

	// -------------------------
	// セーブ読み込みRW
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		// The save layout depends on this order. limitedContactsDate is not part of this stream
		// and arrives only through RecieveData.
		sponsorList = sponsorList.RW(data, param, -1, true, true);
		normalContacts = normalContacts.RW (data, param, -1, true, true);
		limitedContacts = limitedContacts.RW (data, param, -1, true, true);
		nMaxNormalContacts = data.RW_MSU(nMaxNormalContacts);
		// The flag array is allocated to match the limited slot count before RWArray, so a load
		// has an array to fill.
		if (isLimitedContacts == null) isLimitedContacts = new bool[limitedContacts.Length];
		data.RWArray (isLimitedContacts);

		return this;
	}

	/// <summary>
	/// ネットワーク用抽象データを実データに反映
	/// </summary>
	public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
	{
		SponsorData.NetworkData data = _data as SponsorData.NetworkData;

		// Each part is replaced only when the payload carries it. The cap xn is applied only
		// together with nm.
		if (data.lt != null)
		{
			sponsorList = sponsorList.RecieveData(data.lt);
		}
		if (data.nm != null)
		{
			normalContacts = normalContacts.RecieveData (data.nm);
			nMaxNormalContacts = data.xn;
		}
		if (data.lm != null)
		{
			limitedContacts = limitedContacts.RecieveData (data.lm);
		}
		if (data.xl != null)
		{
			isLimitedContacts = data.xl;
		}
		if (data.xlt != null)
		{
			limitedContactsDate = data.xlt;
		}

		// Contact values are recomputed only after a sponsor list update.
		if (data.lt != null)
		{
			RefreshContants ();
		}
		return this;
	}
	// 次回得られるスポンサーからの給料
	public int GetTotalSalary()
	{
		int a;
		int nTotal = 0;
		if( sponsorList != null ){
			// Adds up nSalary over the non-null sponsor slots, so an empty list gives 0.
			for (a=0; a < sponsorList.Length; a++) {
				if (sponsorList [a]!=null) {
					nTotal += sponsorList [a].nSalary;
				}
			}
		}
		return nTotal;
	}

	/// <summary>
	/// 価値を再計算する
	/// </summary>
	private void RefreshContants()
	{
		for (int i = 0; i < normalContacts.Length; ++i)
		{
			if( normalContacts[i] != null ) normalContacts[i].Refresh();
		}
		for (int i = 0; i < limitedContacts.Length; ++i)
		{
			if (limitedContacts[i] != null) limitedContacts[i].Refresh();
		}
	}

	public override SavedBaseData.NetworkData_Base CreateSendData()
	{
		SponsorData.NetworkData data = new SponsorData.NetworkData();
		// lt is left null, so a RecieveData of this payload keeps the current sponsor list and
		// skips the refresh.
		data.nm  = normalContacts.CreateSendData<SponsorSettingOne, SponsorSettingOne.NetworkData> ();
		data.lm = limitedContacts.CreateSendData<SponsorSettingOne, SponsorSettingOne.NetworkData> ();
		data.xn = nMaxNormalContacts;
		data.xl = isLimitedContacts;
		data.xlt = limitedContactsDate;

		return data;
	}

    public void Clear()
    {
		// Resets to the constructor defaults while keeping the arrays. It expects every contact
		// slot to be non-null.
		sponsorList.Clear ();
		for (int i = 0; i < normalContacts.Length; ++i)
		{
			normalContacts[i].Clear ();
		}
		for (int i = 0; i < limitedContacts.Length; ++i)
		{
			limitedContacts[i].Clear ();
		}
        nMaxNormalContacts = 4;
        isLimitedContacts = null;
        limitedContactsDate = null;
    }

	public void RecieveData_List(SponsorDataOne.NetworkData data)
	{
		if (sponsorList != null)
		{
			// Only the first slot whose sponsor id matches is updated. An unmatched id is ignored,
			// and no new slot is created.
			for( int i=0; i < sponsorList.Length; i++ ){
				if (sponsorList[i] != null && sponsorList[i].sponsor != null) {
					if (sponsorList [i].sponsor.id == data.id) {
						sponsorList [i].RecieveData(data);
						return;
					}
				}
			}
		}
	}

	/// <summary>
	///  有効なパートナーを列挙
	/// </summary>
	public IEnumerable GetActiveSponsorList()
	{
		// Yields every non-null slot, including empty ones with id 0 and disabled limited ones,
		// unlike GetActiveSponsorCount.
		if (normalContacts != null)
		{
			for (int i = 0; i < normalContacts.Length; ++i)
			{
				if (normalContacts[i] != null) yield return normalContacts[i];
			}
		}
		if (limitedContacts != null)
		{
			for (int i = 0; i < limitedContacts.Length; ++i)
			{
				if (limitedContacts[i] != null) yield return limitedContacts[i];
			}
		}
	}

	/// <summary>
	/// 現在取得しているパートナー数を数える
	/// </summary>
	public int GetActiveSponsorCount()
	{
		int nCount = 0;
		if (normalContacts != null) {
			for (int i = 0; i < normalContacts.Length; ++i) {
				if (normalContacts [i] != null && normalContacts [i].id > 0) {
					nCount++;
				}
			}
		}
		if (limitedContacts != null && isLimitedContacts != null) {
			// A limited slot counts only when its flag is set and it holds an id above 0. The loop
			// stops at the shorter of the two arrays.
			for (int i = 0; (i < limitedContacts.Length && i < isLimitedContacts.Length); ++i) 
			{
				if(isLimitedContacts [i] == true && limitedContacts [i] != null && limitedContacts [i].id > 0 ) {
					nCount++;
				}
			}
		}
		return nCount;
	}

	/// <summary>
	/// 現在取得している特定のパートナーの合計数の計算
	/// </summary>
	public int GetActiveTotalParam(ConstSponsorData.RewardType rewardType)
	{
		int nTotal = 0;
		foreach (SponsorSettingOne sponsorOne in GetActiveSponsorList())
		{
			// The match uses partnerRewardType, which the game data's sponsor list may override.
			if (sponsorOne.sponsor != null && sponsorOne.sponsor.partnerRewardType == rewardType)
			{
				nTotal += sponsorOne.sponsorData.nBonusValue;
			}
		}
		return nTotal;
	}

	/// <summary>
	/// 限定パートナーの総数を数える
	/// </summary>
	public int GetLimitedContactsMax()
	{
		if (isLimitedContacts == null)
		{
			return 0;
		}
		// The total is the flag array's length, which is 0 before any load.
		return isLimitedContacts.Length;
	}
	/// <summary>
	/// 指定した限定パートナーが有効か
	/// </summary>
	public bool IsEnableLimitedContacts( int nIndex )
	{
		if (isLimitedContacts == null)
		{
			return false;
		}
		if( nIndex < 0 || nIndex >= isLimitedContacts.Length )
		{
			return false;
		}
		return isLimitedContacts[nIndex];
	}
	/// <summary>
	/// 有効な限定パートナーの数だけ数える
	/// </summary>
	public int GetLimitedContactsCount()
	{
		if (isLimitedContacts == null)
		{
			return 0;
		}
		// Counts only the true flags.
		return Array.FindAll (isLimitedContacts, x => x).Length;
	}

	/// <summary>
	/// ネットワークデータ基本構造を継承したスポンサー情報のネットワークデータ
	/// </summary>
	public class NetworkData : SavedBaseData.NetworkData_Base
	{
		/// <summary>
		/// A null field means that part was not sent. RecieveData then leaves the matching data as
		/// it is.
		/// </summary>
		public SponsorDataOne.NetworkData[] lt;
		public SponsorSettingOne.NetworkData[] nm;
		public SponsorSettingOne.NetworkData[] lm;
		public int xn;
		public bool[] xl;
		public string[] xlt;

		public NetworkData()
		{
			lt = null;
			nm = null;
			lm = null;
			xn = 0;
			xl = null;
			xlt = null;
		}
	}
}
