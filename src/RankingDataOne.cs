/*
 * One ranking row with name, score, rank, level, self flag, leader and PSN ID. RecieveData copies
 * the short-named network fields. The name getter hides other players' names while chat
 * restriction is on, and RWInside reads and writes nothing.
 */
using UnityEngine;

public class RankingDataOne : SavedBaseData
{
	private string __name = string.Empty;
	public string name
	{
		get
		{
			// The player's own name is always shown; other names read as empty under restriction,
			// but the stored value is kept.
			if(!isSelf && GameController.Instance.m_isChatRestriction) return string.Empty;
			return __name;
		}
		set
		{
			__name = value;
		}
	}
	public ulong	score;
	public int		rank;
	public int		level;
	public bool		isSelf;
	public int		leaderID;
	public int		leaderLevel;
	
	public string	psnID = string.Empty;
	
	
	public class NetworkData : SavedBaseData.NetworkData_Base
	{
		public string nm;
		public ulong sc;
		public int rk;
		public int lv;
		public int ldid;
		public int ldlv;
		public bool sf;
		public string psn;
	}

	public RankingDataOne(){}
	public override bool isValid()
	{
		return (this != null);
	}

	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		return this;
	}
	public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
	{
		NetworkData nd	= _data as NetworkData;
		
		// Goes through the setter, so the raw name is stored unfiltered.
		this.name = nd.nm;
		this.score = nd.sc;
		this.rank  = nd.rk;
		this.level = nd.lv;
		this.leaderID = nd.ldid;
		this.leaderLevel = nd.ldlv;
		this.isSelf = nd.sf;
		this.psnID = nd.psn;
		return this;
		
	}
}
