/*
 * Stores one packed UInt32 timestamp per name or ID through the DataIDs store, saved as
 * timestamps.dat, and keeps in listTime the largest stamp added. DateTime2Uint packs a date into
 * 4-second steps counted from 2010, and Unit2DateTime unpacks such a value back into a DateTime.
 */
using UnityEngine;
using System;


public class DataTimeStamp : DataIDs 
{
	public DataTimeStamp()
	{}
	public static DataTimeStamp Instance
	{
		get{
			return __Instance;
		}
	}

	// ファイル名
	public const string filename = "timestamps.dat";

	/// <summary>
	/// Must handle listTime in step with GetBinaryPreWrite so that the written binary reads back
	/// into the same field.
	/// </summary>
	protected override void InitPreRead( DataRW data )
	{
		listTime = data.RW( 0u );
	}

	// バイナリ作成
	protected override void GetBinaryPreWrite( DataRW data )
	{
		data.RW( listTime );
	}

	/**
	 * ローカルから日時を取得
	 */
	public UInt32 GetTime( string name )
	{
		return GetData( name );
	}
	public UInt32 GetTime( UInt32 uID )
	{
		return GetData ( uID );
	}
	public void Edit_AddFile(string name, DateTime time)
	{
		Edit_AddFile(name, DateTime2Uint(time));
	}
	public static UInt32 DateTime2Uint(DateTime time)
	{
		// Any date before 2010 packs to the marker 1, which Unit2DateTime turns back into the
		// start of 2010.
		if( time.Year < 2010 )
		{
			// 日付なし
			return 1;
		}
		// Mixed radix with 366 days a year so leap days fit, and seconds are floored to 4-second
		// steps; the first day of 2010 at 00:00:08 gives ((0*366+1)*24*60)*15 + 8/4 = 21602.
		int nt = time.Year - 2010;
		nt *= 366;
		nt += time.DayOfYear;
		nt *= 24;
		nt += time.Hour;
		nt *= 60;
		nt += time.Minute;
		nt *= 15;
		nt += time.Second / 4;
		return (UInt32)nt;
	}
	public static DateTime Unit2DateTime(UInt32 nTimeValue)
	{
		DateTime stamp = new DateTime(2010,1,1,0,0,0);
		if (nTimeValue == 1)
		{
			return stamp;
		}
		// Peels the fields off in reverse order; 21602 gives second 2*4 = 8, then 1440 gives
		// minute 0, 24 gives hour 0, 1 gives day 1 and year 0, so AddDays(day-1) adds nothing.
		int second = (int)(nTimeValue%15)*4;
		nTimeValue /= 15;
		int minute = (int)(nTimeValue%60);	nTimeValue /= 60;
		int hour = (int)(nTimeValue%24);	nTimeValue /= 24;
		int day = (int)(nTimeValue%366);	nTimeValue /= 366;
		int year = (int)(nTimeValue);

        // add years
        stamp = stamp.AddYears(year);

        // add days and hours and minutes and seconds
        stamp = stamp.AddDays(day-1);
        stamp = stamp.AddHours(hour);
        stamp = stamp.AddMinutes(minute);
        stamp = stamp.AddSeconds(second);

		return stamp;
	}
	
	protected override void Edit_AddFile_PreProcess(uint id, uint _data)
	{
		// Keeps listTime at the largest stamp ever added.
		if( listTime<_data )
		{
			listTime = _data;
		}
	}
	protected override bool Edit_AddFile_IsNeedUpdate(uint uSrc, uint uDst)
	{
		// An update is reported only when uDst is strictly greater than uSrc.
		return uSrc < uDst;
	}

    public uint listTime;

	private static DataTimeStamp __Instance;
}
