/*
 * Holds server-defined switches and limits for upper disclosure, player promotion and video-ad
 * energy recovery. Values are only received from the network and are never saved locally.
 */
using UnityEngine;

public class ServerDefineData : SavedBaseData {
	public ServerDefineData()
	{
	}

	public int open_high_enlighten;		// 上級開示開放ステータス 上限解放ステータスで上書き
	public int high_enlighten_max;		// 上級開示情報の最大値（総数）
	public int open_player_promote;		// 育成者昇格開放ステータス
	public int video_ads_open;			// 動画広告のエネルギー回復の周知状態
	public int video_ads_get_energy;	// 動画広告のエネルギー回復料
	public int video_ads_max_day_count;	// 動画広告のエネルギー回復限度回数

	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		// Reads and writes nothing, so these values exist only after RecieveData has run.
		return this;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		NetworkData		data = (_data as NetworkData);
		open_high_enlighten		= data.hel;
		high_enlighten_max		= data.helmx;
		open_player_promote		= data.ppr;
		video_ads_open			= data.vao;
		video_ads_get_energy	= data.vage;
		video_ads_max_day_count	= data.vamdc;
		return this;
	}

	/// <summary>
	/// Only the exact value 1 counts as open; 0 or any other value means closed.
	/// </summary>
	public bool IsOpenHighEnlighten(){ return ( open_high_enlighten == 1 ); }
	public bool IsOpenPlayerPromote(){ return ( open_player_promote == 1 ); }

	public class NetworkData : NetworkData_Base
	{
		public int		hel;
		public int		helmx;
		public int		ppr;
		public int		vao;
		public int		vage;
		public int		vamdc;
	}
}
