/*
 * Collects time-limited mission entries keyed by their id, filled only from the server. RWInside
 * neither reads nor writes, so nothing here goes into local saves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 期間限定ミッションデータを管理する
/// ※「イベント」という機能はコンテンツの解放（ダンジョンの挑戦制限を開放してくれるやつ）なので、
/// 　ミッションの概念のみ拝借している。
/// </summary>
public class LimitedMissionData : SavedBaseData
{
	public LimitedMissionData()
	{
		ranking_list = new Dictionary<int, LimitedMissionDataOne>();
	}

	public Dictionary<int, LimitedMissionDataOne> ranking_list {  get; set; }

	/// <summary>
	/// Valid only once at least one entry has been received.
	/// </summary>
	public override bool isValid()
	{
		return this != null && 0 < ranking_list.Count;
	}

	protected override SavedBaseData RWInside(DataRW data, System.Object param)
	{
		return this;
	}

	/// <summary>
	/// Entries are added or replaced by id, so a repeated id keeps the last entry received. Entries
	/// from earlier calls stay in the dictionary.
	/// </summary>
	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		NetworkData data = _data as NetworkData;
		for(int i=0; i<data.lms.Length; i++)
		{
			LimitedMissionDataOne one_data = new LimitedMissionDataOne();

			one_data.RecieveData(data.lms[i]);

			ranking_list[one_data.id] = one_data;
		}

		return this;
	}

	public bool HasOne(int id)
	{
		foreach(int each_id in ranking_list.Keys)
		{
			if(each_id == id)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns null for an unknown id rather than throwing.
	/// </summary>
	public LimitedMissionDataOne GetOne(int id)
	{
		if(!HasOne(id)) return null;

		return ranking_list[id];
	}

	public new class NetworkData : NetworkData_Base
	{
		public LimitedMissionDataOne.NetworkData[] lms;
	}
}
