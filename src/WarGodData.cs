/*
 * Records one owned war god, its ID and level, and derives battle values from the matching
 * constant entry. The level raises the trigger chance linearly from the base toward the maximum.
 * GetSkillAction runs the linked skill against the current battle player and enemy lists. The
 * extension methods search and count arrays of these records.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// 軍神
/// </summary>
public class WarGodData : SavedBaseData
{
	/// <summary>
	/// サーバーから受け取るデータ
	/// </summary>
	public class NetworkData : NetworkData_Base
	{
		public int id;
		public int lv;

		public NetworkData()
		{
			id = 0;
			lv = 0;
		}
	}

	public WarGodData()
	{
		nID = 0;
		nLevel = 0;
	}

	public WarGodData(int id, int level = 0)
	{
		nID = id;
		nLevel = level;
	}

	public int nID{ get; set; }
	public int nLevel{ get; set; }

	public ConstWarGodData warGod { get { return nID <= 0 ? null : ConstData.Instance.warGodData[nID]; } }

	public int nTriggerChance
	{ 
		get
		{ 
			// Adds level/10 of the gap between base and maximum chance, rounded half up, and caps
			// the total at 10000. Base 1000, maximum 3000 and level 5 give 1000 + 1000 = 2000.
			return System.Math.Min(this.warGod.nTriggerChance + Mathf.FloorToInt((float)this.nLevel / 10f * (this.warGod.nTriggerChanceMax - this.warGod.nTriggerChance) + 0.5f), 10000);
		} 
	}

	public int nTriggerCount
	{ 
		get
		{ 
			return this.warGod.nTriggerCount;
		} 
	}

	// データ読み書き
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		nID = data.RW_MSU(nID);
		nLevel = data.RW_MSU(nLevel);

		return this;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		NetworkData data = _data as NetworkData;
		// Returns a new record built from the payload and leaves this instance unchanged.
		WarGodData war_god = new WarGodData();

		war_god.nID = data.id;
		war_god.nLevel = data.lv;

		return war_god;
	}

	public ConstPlayerAction[] GetSkillAction(out ConstPlayerSkill.ActionAddInfo[] addInfo)
	{
		// 軍神スキルが無いので取得出来ない
		if (this.warGod.triggerSkill == null)
		{
			addInfo = null;
			return null;
		}

		return this.warGod.triggerSkill.GetAction(out addInfo, BattleActorData.GetPlayerList(), BattleActorData.GetEnemyList(), null, null);
	}

	// クライアント上で有効か
	public bool isClientOK()
	{
		if (this.warGod != null)
		{
			// 軍神データが有効であればOK
			return this.warGod.isClientOK();
		}
		// それ以外はクライアント上で有効が分からないので
		return true;
	}
}

/// <summary>
/// 拡張機能
/// </summary>
public static class WarGodDataExtension
{
	// IDで検索
	public static WarGodData Get(this WarGodData[] list, int id)
	{
		// Returns the first non-null record with that ID, or null when none matches.
		return Array.Find(list, x => x != null && x.nID == id);
	}

	public static int Count(this WarGodData[] list)
	{
		// Counts records that are non-null and have a positive ID.
		return Array.FindAll(list, x => x != null && x.nID > 0).Length;
	}
}
