/*
 * Wraps a server-supplied time and keeps a process-wide offset between server and device clocks.
 * Every RecieveData call overwrites that offset, so ServerTimeNow and GetRemainTime follow the
 * last received time. IsStart and IsEnd compare the device-relative Actual time instead.
 */
using System;

public class NetworkDateTime : SavedBaseData
{

	public class NetworkData : NetworkData_Base
	{
		public long ao = 0;
		public string dt;

		public NetworkData() { }
	}

	public static double  ServerTimeOffset = 0.0;
	public NetworkDateTime()
		:base()
	{
		Actual = default( DateTime );
		Display = default( DateTime );
	}

	public NetworkDateTime( string d )
		:base()
	{
		Actual = Convert.ToDateTime( d );
		Display = Convert.ToDateTime( d );
	}

	public static DateTime UnixDateTimeMinValue{
		get{
			return new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );
		}
	}

	public DateTime Actual{
		get;
		private set;
	}
	
	public DateTime Display{
		get;
		private set;
	}

	public static DateTime ServerTimeNow
	{
		get{
			return DateTime.Now.AddSeconds( ServerTimeOffset );
		}
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data) 
	{
		NetworkData data = _data as NetworkData;

		// Actual is device now plus the server's ao seconds; Display is the server's parsed date.
		Actual = DateTime.Now.AddSeconds( data.ao );
		Display = Convert.ToDateTime( data.dt );

		// Makes ServerTimeNow equal device time plus Display minus Actual, shared by every
		// instance.
		ServerTimeOffset = ( Display - Actual ).TotalSeconds;

		return this;
	}
	
	public double	GetRemainTime()
	{
		// Seconds from server now until Display; the result is negative once Display has passed.
		return TimeSpan.FromTicks( Display.Ticks ).TotalSeconds - TimeSpan.FromTicks( ServerTimeNow.Ticks ).TotalSeconds;
	}

	public bool IsEnd()
	{
		if( Actual < DateTime.Now ) return true;
		return false;
	}

	public bool IsStart()
	{
		// Differs from IsEnd only at the exact instant Actual equals the device clock.
		if( Actual <= DateTime.Now ) return true;
		return false;
	}
}
