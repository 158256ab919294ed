/*
 * Holds one group's ranking entry and copies it to and from the short-named NetworkData fields.
 */
using UnityEngine;

public class GroupRankingDataOne : SavedBaseData {
	public int		id			= -1;
	public int		ranking_id	= -1;
	public string	name		= string.Empty;
	public long		score		=  0;
	public int		rank		=  0;
	public int		image_kind	=  0;
	public int		image_id	=  0;
	public string	group_title	= string.Empty;
	public int		ranking_bonus=  0;
	public bool		is_own_group;

	public GroupRankingDataOne()
	{
	}

	public override bool		isValid()
	{
		// id and ranking_id start at -1, so an entry is valid only after both are set, for example
		// by RecieveData.
		return (this != null && id != -1 && ranking_id != -1);
	}

	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		// Reads and writes no fields, so nothing of this entry goes through the DataRW save path.
		return this;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		// is_own_group is copied neither here nor in CreateSendData, so it keeps whatever the
		// caller sets.
		NetworkData		data = (_data as NetworkData);
		id			= data.id;
		ranking_id	= data.rid;
		name		= data.nm;
		score		= data.sc;
		rank		= data.rk;
		image_kind	= data.imgkd;
		image_id	= data.imgid;
		group_title	= data.gt;
		ranking_bonus= data.rb;
		return this;
	}
	public override NetworkData_Base CreateSendData()
	{
		NetworkData		data = new NetworkData();
		data.id		= id;
		data.rid	= ranking_id;
		data.nm		= name;
		data.sc		= score;
		data.rk		= rank;
		data.imgkd	= image_kind;
		data.imgid	= image_id;
		data.gt		= group_title;
		data.rb		= ranking_bonus;
		return data;
	}

	public class NetworkData : NetworkData_Base
	{
		public int		id;
		public int		rid;
		public string	nm;
		public long		sc;
		public int		rk;
		public int		imgkd;
		public int		imgid;
		public string	gt;
		public int		rb;
	}
}
