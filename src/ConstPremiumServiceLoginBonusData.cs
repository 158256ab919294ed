/*
 * Premium-service login bonus record: premium type, login day, reward type, item, player ID and
 * count. GetListByType collects the usable entries of one premium type from the global table. It
 * remembers where that type first appeared, so later calls can skip ahead.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConstPremiumServiceLoginBonusData : ConstBaseData
{
	public int nPremiumType;
	public int nLoginDay;
	public int nRewardType;
	public int nItemID;
	public int nPlayerID;
	public int nNum;

	/// <summary>
	/// ConstPremiumServiceLoginBonus専用インデックスオフセット
	/// </summary>
	private static int[] nIndexOffset = new int[3];
	
	public ConstPremiumServiceLoginBonusData ()
	{
		nPremiumType = 0;
		nLoginDay = 0;
		nRewardType = 0;
		nItemID = 0;
		nPlayerID = 0;
		nNum = 0;
	}

	protected override bool RW (DataRW data)
	{
		id = (int)data.RW_MS((uint)id);
		nPremiumType=(int)data.RW_MS((uint)nPremiumType);
		nLoginDay=(int)data.RW_MS((uint)nLoginDay);
		nRewardType=(int)data.RW_MS((uint)nRewardType);
		nItemID=(int)data.RW_MS((uint)nItemID);
		nPlayerID=(int)data.RW_MS((uint)nPlayerID);
		nNum=(int)data.RW_MS((uint)nNum);
			
		return true;
	}


	/// <summary>
	/// nType must be 1 to 3 to index nIndexOffset. Entries with a non-positive type, reward type or
	/// count are skipped before the early-exit check runs.
	/// </summary>
	public static List<ConstPremiumServiceLoginBonusData> GetListByType (int nType)
	{
		List<ConstPremiumServiceLoginBonusData> list = new List<ConstPremiumServiceLoginBonusData> ();
		for (int i = nIndexOffset [nType - 1]; i < ConstData.Instance.premiumServiceLoginBonus.Length; ++i) {
			if ((ConstBaseData)ConstData.Instance.premiumServiceLoginBonus [i] == (ConstBaseData)null) {
				continue;
			}
			if (ConstData.Instance.premiumServiceLoginBonus [i].nPremiumType <= 0
			         || ConstData.Instance.premiumServiceLoginBonus [i].nRewardType <= 0
			          || ConstData.Instance.premiumServiceLoginBonus [i].nNum <= 0) {
				continue;
			} else {
				if (ConstData.Instance.premiumServiceLoginBonus [i].nPremiumType == nType) {
					// Stores the first match as the start index for later calls; a first match at
					// index 0 leaves the offset at 0.
					if (nIndexOffset [nType - 1] == 0) {
						nIndexOffset [nType - 1] = i;
					}
					list.Add (ConstData.Instance.premiumServiceLoginBonus [i]);
				}
			}
			// Stops at the first entry of a higher type, which relies on the table being ordered
			// by nPremiumType.
			if (ConstData.Instance.premiumServiceLoginBonus [i].nPremiumType > nType) {
				break;
			}
		}
		return list;
	}
}
