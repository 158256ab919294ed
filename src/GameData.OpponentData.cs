/*
 * Holds another player's profile and moves it through save data and network data. While
 * GameController reports chat restriction, the name getter and nameWith both return empty.
 * RWInside reads and writes __name directly, so the saved copy keeps the real name either way.
 */
using UnityEngine;
using System;

public class OpponentData : SavedBaseData
{
	string __name = String.Empty;
	public string name
	{
		get {
			// With chat restriction on, every name read returns empty, including the one
			// CreateSendData writes out.
			if ( GameController.Instance.m_isChatRestriction ) {
				return String.Empty;
			}

			return this.__name;
		}
		set { this.__name = value; }
	}

	/// <summary>
	/// Returns empty instead of just the suffix when chat restriction is on.
	/// </summary>
	public string nameWith( string with )
	{
		if ( GameController.Instance.m_isChatRestriction ) {
			return String.Empty;
		}

		return this.__name + with;
	}

	public int          nLevel { set; get; }

	public ulong        user_id { set; get; }
	public int			leaderID { set; get; }
	public int			leaderLevel { set; get; }
	public string       psn_id { set; get; }    // PSN ID

	public OpponentData()
	{
		nLevel = 1;
		name = String.Empty;
		user_id = 1;
		leaderID = 0;
		leaderLevel = 1;
		psn_id = String.Empty;
	}

	protected override SavedBaseData RWInside( DataRW data , System.Object param)
	{
		// The level goes through the unsigned RW_MS variant, so it round-trips via a uint cast.
		this.nLevel		= (int)data.RW_MS( (uint)this.nLevel );
		this.__name		= data.RW( this.__name );
		this.user_id	= data.RW( this.user_id );
		this.leaderID	= data.RW( this.leaderID );
		this.leaderLevel= data.RW( this.leaderLevel );
		this.psn_id     = data.RW( this.psn_id );

		return this;
	}

	public override SavedBaseData RecieveData( NetworkData_Base _data )
	{
		NetworkData data = _data as NetworkData;

		this.nLevel = data.lv;
		this.name = data.nm;
		this.user_id = data.uid;
		this.leaderID = data.ldid;
		this.leaderLevel = data.ldlv;
		// A missing psn becomes an empty string, so psn_id is not left null after receiving.
		this.psn_id = ( data.psn != null )? data.psn : String.Empty;

		return this;
	}

	public override NetworkData_Base CreateSendData()
	{
		NetworkData data = new NetworkData();
		data.lv = this.nLevel;
		data.nm = this.name;
		data.uid = this.user_id;
		data.ldid = this.leaderID;
		data.ldlv = this.leaderLevel;
		data.psn = this.psn_id;
		return data;
	}

	public class NetworkData : NetworkData_Base
	{
		public string nm;
		public int lv;
		public ulong uid;
		public int ldid;
		public int ldlv;
		public string psn;		// PSN ID
	}
}
