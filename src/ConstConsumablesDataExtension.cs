/*
 * Orders consumable definitions by a chosen key (price, owned count from the game data, or effect
 * kind). Ties are broken in turn by sort ID, effect kind, effect value, price and id. The final
 * sign is flipped, so a plain sort lists items from highest to lowest.
 */
using System;
using System.Runtime.CompilerServices;

/// <summary>
/// ConstConsumablesDataのソート用extension
/// </summary>
public static class ConstConsumablesDataExtension
{
	/// <summary>
	/// ソート用の比較
	/// </summary>
	public static int Compare( this ConstConsumablesData self, ConstConsumablesData target, int sortType = 0, bool sortReverse = false )
	{
		int result = 0;
		// A sortType outside the three listed values skips the primary key, and the order then
		// rests on the tie-breakers alone.
		switch( ( ConsumableSelectMain.SortType ) sortType )
		{
		case ConsumableSelectMain.SortType.Price:
			result = self.nPrice.CompareTo( target.nPrice );
			break;
		case ConsumableSelectMain.SortType.Num:
			int nStock = GameData.Instance.consumableData.GetConsumableCount( self.id );
			result = nStock.CompareTo( GameData.Instance.consumableData.GetConsumableCount( target.id ) );
			break;
		case ConsumableSelectMain.SortType.Effect:
			result = self.nEffectKind.CompareTo( target.nEffectKind );
			break;
		}
		if( result == 0 )
		{
			result = self.nSortID.CompareTo( target.nSortID );
		}
		if( result == 0 )
		{
			result = self.nEffectKind.CompareTo( target.nEffectKind );
		}
		if( result == 0 )
		{
			result = self.nEffectValue.CompareTo( target.nEffectValue );
		}
		if( result == 0 )
		{
			result = self.nPrice.CompareTo( target.nPrice );
		}
		if( result == 0 )
		{
			result = self.id.CompareTo( target.id );
		}
		// Returning -result by default puts larger keys first; for example, prices 100 vs 200 give
		// -1 and are returned as 1. Passing sortReverse keeps the ascending sign, and a zero stays
		// zero either way.
		return ( result == 0 || !sortReverse ) ? -result : result;
	}
}
