/*
 * Describes an item pack of exactly four item and count pairs, a sale window and eight flags. It
 * passes them through a DataRW with fixed loop counts that must match the array sizes set in the
 * constructor.
 */
using System;

public class ConstItemPackData : ConstBaseData
{
	public struct ItemPack
	{
		public int nItemID;
		public int nNum;
	}

	public ConstItemPackData()
	{
		arItemPacks = new ItemPack[ 4 ];
		arFlags = new bool[ 8 ];
	}

	public string name	{get;set;}
	public ItemPack[]	arItemPacks	{get;set;}
	public System.DateTime dateSellStart	{get;set;}
	public System.DateTime dateSellEnd	{get;set;}
	public bool[]	arFlags	{get;set;}

	protected override bool RW( DataRW data )
	{
		id = (int)data.RW_MS((UInt32)id);
		name = data.RW(name);
		for( int i = 0; i < 4; i++ ){
			// ItemPack is a struct, so the fields are written through the array element itself.
			// Copying the element to a local first would lose the update.
			arItemPacks[i].nItemID	= (int)data.RW_MS((UInt32)arItemPacks[i].nItemID);
			arItemPacks[i].nNum	= (int)data.RW_MS((UInt32)arItemPacks[i].nNum);
		}
		// Dates travel as strings: the current value is formatted with ToString, and whatever
		// comes back is parsed by GameFuncs.DateTimeParse.
		dateSellStart = GameFuncs.DateTimeParse(data.RW(dateSellStart.ToString()));
		dateSellEnd = GameFuncs.DateTimeParse(data.RW(dateSellEnd.ToString()));
		for( int i = 0; i < 8; i++ ){
			arFlags[i] = data.RW_MS(arFlags[i]);
		}
		return(true);
	}

}
