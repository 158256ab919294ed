/*
 * Keeps a lazily created singleton of four settings, stored in LocalSave as one binary blob
 * encoded to a string under "LocalSetting". Setters mark the data dirty only on a real change, and
 * SaveRequest writes only when it is dirty.
 */
using UnityEngine;

public class LocalSettingData : SavedBaseData
{
	private static LocalSettingData __Instance;
	private bool isNeedSave = false;

	/// <summary>
	/// The first access creates the instance and loads it.
	/// </summary>
	public static LocalSettingData Instance { get{ CreateInstance(); return __Instance; } }

	private bool __isUsePostEffect = true;
	public bool isUsePostEffect { get{ return __isUsePostEffect; } set { SetValue( ref __isUsePostEffect, value ); } }

	private int __nLastSelectedDungeon = 0;
	public int nLastSelectedDungeon { get{ return __nLastSelectedDungeon; } set { SetValue( ref __nLastSelectedDungeon, value ); } }
	private int __nLastPlayedDungeon = 0;
	public int nLastPlayedDungeon { get{ return __nLastPlayedDungeon; } set { SetValue( ref __nLastPlayedDungeon, value ); } }
	private int __nLastPlayedAnotherDungeon = 0;
	public int nLastPlayedAnotherDungeon { get{ return __nLastPlayedAnotherDungeon; } set { SetValue( ref __nLastPlayedAnotherDungeon, value ); } }

	private LocalSettingData() {}

	public static void CreateInstance()
	{
		if( __Instance == null )
		{
			__Instance = new LocalSettingData();
			__Instance.Load();
		}
	}

	private void SetValue<Type>( ref Type now, Type v ) where Type : System.IComparable
	{
		// CompareTo means assigning an equal value leaves the dirty flag unchanged.
		if( now.CompareTo( v ) != 0 )
		{
			now = v;
			isNeedSave = true;
		}
	}

	protected override SavedBaseData RWInside( DataRW data, object param )
	{
		// Reading and writing share this sequence, so the order of fields is the binary layout.
		// Reordering it would misread existing saves.
		isUsePostEffect = data.RW( isUsePostEffect );
		nLastSelectedDungeon = data.RW_MSU( nLastSelectedDungeon );
		nLastPlayedDungeon = data.RW_MSU( nLastPlayedDungeon );
		nLastPlayedAnotherDungeon = data.RW_MSU( nLastPlayedAnotherDungeon );

		return this;
	}

	public void Load()
	{
		string sBase64 = LocalSave.GetString( "LocalSetting" );
		// A missing key or data that fails to decode leaves the defaults in place.
		if( sBase64 != null )
		{
			byte[] v = sBase64.DecordToBinary();
			if( v != null )
			{
				SetSaveData( v );
			}
		}
	}

	public void SaveRequest()
	{
		if( isNeedSave )
		{
			Save();
		}
	}

	public void Save()
	{
		byte[] v = GetSaveData();
		LocalSave.SetString( "LocalSetting", v.EncodeToString( false ) );

		LocalSave.Save();

		isNeedSave = false;
	}

	byte[] GetSaveData()
	{
		DataRW data = DataRW.CreateWriter();
		SavedBaseData result = RW( data );
		return data.GetBinary();
	}

	bool SetSaveData( byte[] buffer )
	{
		DataRW data = DataRW.CreateReader( buffer );
		SavedBaseData result = RW( data );

		// Loading assigns through the setters, which mark the data dirty, so the flag is cleared
		// here.
		isNeedSave = false;

		return true;
	}

}
