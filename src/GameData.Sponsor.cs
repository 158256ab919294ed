/*
 * Stores the player's chosen sponsor and contact days, holding a reference to the matching
 * SponsorDataOne instead of a raw id. Writing id or sponsor, or calling Clear, resolves through
 * SetID against GameData's sponsorList. Reading id returns the resolved sponsor's id, so an id
 * with no match reads back as 0.
 */
using System;

public class SponsorSettingOne : SavedBaseData
{
	public SponsorSettingOne()
	{
		this.sponsorData = null;
		this.nContactDays = 0;
	}

	public int id
	{
		set	{ SetID( value ); }
		get	{ return (this.sponsorData == null)? 0: this.sponsorData.sponsor.id; }
	}

	public SponsorDataOne sponsorData
	{
		set;
		get;
	}

	public ConstSponsorData sponsor
	{
		set		{ this.id = ( value != null )? value.id: 0; }
		get		{ return (this.sponsorData == null)? null: this.sponsorData.sponsor; }
	}

	public int nContactDays
	{
		set;
		get;
	}

	public override bool isValid()
	{
		return ( this != null && this.sponsorData != null );
	}

	protected override SavedBaseData RWInside( DataRW data, System.Object param )
	{
		// Loading goes through the id property, so a stored id is resolved at once and an
		// unmatched one is written back as 0.
		this.id				= data.RW_MSU( this.id );
		this.nContactDays	= data.RW_MSU( this.nContactDays );

		return this;
	}

	public override SavedBaseData RecieveData( NetworkData_Base _data )
	{
		NetworkData data = _data as NetworkData;

		this.id				= data.id;
		this.nContactDays	= data.dy;

		return this;
	}

	public override NetworkData_Base CreateSendData()
	{
		NetworkData data	= new NetworkData();
		data.id				= this.id;
		data.dy				= this.nContactDays;
		return data;
	}

	public void Clear()
	{
		this.id				= 0;
		this.nContactDays	= 0;
	}

	/// <summary>
	/// Takes the first entry whose sponsor id matches; a non-positive id, missing list or no match
	/// leaves sponsorData null.
	/// </summary>
	private void SetID( int nID )
	{
		if( nID > 0 ){
			SponsorDataOne[] sponsorDataList = GameData.Instance.sponsorData.sponsorList;
			if( sponsorDataList != null ){
				for( int nI = 0; nI < sponsorDataList.Length; ++nI ) {
					if( sponsorDataList[nI] != null && sponsorDataList[nI].sponsor != null && sponsorDataList[nI].sponsor.id == nID ) {
						this.sponsorData = sponsorDataList[nI];
						return;
					}
				}
			}
		}
		this.sponsorData = null;
	}

	/// <summary>
	/// Re-resolves the current id so sponsorData points into the present sponsorList; a null
	/// sponsorData resolves 0 and stays null.
	/// </summary>
	public void Refresh()
	{
		SetID( this.id );
	}
	public class NetworkData : NetworkData_Base
	{
		public int		id;
		public int		dy;
	}
}
