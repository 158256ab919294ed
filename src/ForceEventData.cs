/*
 * Tracks a player's state in a forced event: entries, current dungeon, points, selected formation,
 * cleared routes and clear count. RecieveData loads it from the server, CreateSendData sends it
 * back without dates, and RWInside persists part of it locally. Entry dates drive the weekly
 * refill in GetEntries and the reset check in GetClearCount, both against server time from
 * NetworkDateTime.
 */
using System;
using System.Collections;
using UnityEngine;

public class ForceEventData : SavedBaseData
{
	public class NetworkData : NetworkData_Base
	{
		public int re = 0;
		public int cd = 0;
		public int pt = 0;
		public int sf = 0;
		public int cr = 0;
		public bool cf = false;
		public NetworkDateTime.NetworkData ed = null;
		public int cc = 0;
		public int fe = 0;//dummy

		/// <summary>
		/// free_entry
		/// </summary>
		public int wfe;
		/// <summary>
		/// ダンジョン実績日曜評価まで持てる挑戦回数制限
		/// </summary>
		public int mfe;
		/// <summary>
		/// 挑戦回数回復した日
		/// </summary>
		public NetworkDateTime.NetworkData egd = null;

		public NetworkData() { }
	}

	private int nEntries;
	/// <summary>
	/// Weekly free entries and the cap on stored entries; these come only from RecieveData and are
	/// neither persisted nor reset by the constructor.
	/// </summary>
	private int nFreeEntries = 1;
	private int nMaxEntries = 1;
	public int nCurrentDungeonID;
	public int nPoint;
	private int __nSelectedFormation;
	private int nClearedRoutes;
	public bool bClearFlag;

	public ForceEventData()
	{
		nEntries = 0;
		nCurrentDungeonID = 0;
		nPoint = 0;
		nSelectedFormation = 0;
		nClearedRoutes = 0;
		bClearFlag = false;
		dEntryDate = null;
		nClearCount = 0;
		dEntryGetDate = null;
	}


	public int nSelectedFormation
	{
		get
		{
			return __nSelectedFormation;
		}
		set
		{
			// レガシー処理
			__nSelectedFormation = 10 + ( value % 10 );
		}
	}

	public BitArray bClearedRoutes
	{
		get
		{
			// Bit i of nClearedRoutes, lowest bit first, tells whether route i is cleared; all 32
			// bits are exposed.
			return new BitArray( new int[] { nClearedRoutes } );
		}
	}

	public ConstDungeonDetail selectedDungeon{
		get;
		set;
	}

	public NetworkDateTime dEntryDate{
		get;
		private set;
	}

	public int nClearCount{
		get;
		private set;
	}
	
	private NetworkDateTime dEntryGetDate{
		get;
		set;
	}
	
	protected override SavedBaseData RWInside( DataRW data, object param )
	{
		nEntries = data.RW_MSU( nEntries );
		nCurrentDungeonID = data.RW_MSU( nCurrentDungeonID );
		nPoint = data.RW_MSU( nPoint );
		// Reading goes through the setter, so a stored value is normalized again on load.
		nSelectedFormation = data.RW_MSU( nSelectedFormation );
		// Dates, free entries and the entry cap are not part of this stream.
		nClearedRoutes = data.RW_MSU( nClearedRoutes );
		bClearFlag = data.RW( bClearFlag );
		nClearCount = data.RW_MSU( nClearCount ); 
		return this;
	}

	public override SavedBaseData RecieveData( NetworkData_Base _data )
	{
		NetworkData data = _data as NetworkData;
		nEntries = data.re;
		nCurrentDungeonID = data.cd;
		nPoint = data.pt;
		nSelectedFormation = data.sf;
		nClearedRoutes = data.cr;
		bClearFlag = data.cf;
		// Dates are replaced only when the server sends them, so a missing date keeps the previous
		// one.
		if( data.ed != null )
		{
			dEntryDate = new NetworkDateTime( );
			dEntryDate.RecieveData( data.ed );
		}
		nClearCount = data.cc;
		nFreeEntries = data.wfe;
		nMaxEntries = data.mfe;
		if( data.egd != null )
		{
			dEntryGetDate = new NetworkDateTime();
			dEntryGetDate.RecieveData( data.egd );
		}

		return this;
	}

	public override NetworkData_Base CreateSendData()
	{
	    NetworkData _data = new NetworkData();
		_data.re = nEntries;
		_data.cd = nCurrentDungeonID;
		_data.pt = nPoint;
		_data.sf = nSelectedFormation;
		_data.cr = nClearedRoutes;
		_data.cf = bClearFlag;
		// Dates are never sent back; the server keeps its own.
		_data.ed = null;
		_data.cc = nClearCount;
		_data.fe = 0;
		_data.wfe = nFreeEntries;
		_data.mfe = nMaxEntries;
		_data.egd = null;
	    return _data;
	}

	public int GetEntries()
	{
		int dayOfWeek;
		// Days since the latest Monday: Sunday gives -1, corrected to 6, and Wednesday gives 2.
		// The computed date is therefore the most recent Monday, or today on a Monday.
		dayOfWeek = (int)NetworkDateTime.ServerTimeNow.DayOfWeek - 1;
		if( dayOfWeek < 0 )
		{
			dayOfWeek = dayOfWeek + 7;
		}
		DateTime sundate = NetworkDateTime.ServerTimeNow.Date.AddDays(-dayOfWeek).Date;

		if( this.dEntryGetDate == null )
		{
			// With no record of a weekly grant, only the free entries are offered.
			return this.nFreeEntries;
		}

		if( this.dEntryGetDate.Display < sundate )
		{
			// A grant before this week's boundary refills once, capped: cap 3, entries 2, free 1
			// gives min(3, 3) = 3.
			return Mathf.Min(nMaxEntries, nEntries + nFreeEntries);
		}
		return nEntries;
	}

	public int GetClearCount( ConstDungeonCategory dungeon )
	{
		// Clears recorded before the category's start date, or with no entry date at all, count as
		// 0.
		if( dEntryDate == null || dEntryDate.Display < dungeon.dateStart )
		{
			return 0;
		}
		return nClearCount;
	}
}
