/*
 * Compares two equipment rows for sorting. The selected stat is compared first, then sortID, price
 * and id break ties. The sign is flipped unless sortReverse is set.
 */
using System;
using UnityEngine;

public static class ConstSengokuEquipDataExtension
{
	public static int Compare( this ConstSengokuEquipData self, ConstSengokuEquipData target, int sortType = 0, bool sortReverse = false )
	{
		int result = 0;

		switch((WeaponSelectMain.SortType)(sortType)){
		case WeaponSelectMain.SortType.Attack:	result = self.nChangeAttack.CompareTo(target.nChangeAttack);	break;
		case WeaponSelectMain.SortType.HP:		result = self.nChangeHP.CompareTo(target.nChangeHP);			break;
		case WeaponSelectMain.SortType.Speed:	result = self.nChangeSpeed.CompareTo(target.nChangeSpeed);		break;
		case WeaponSelectMain.SortType.Kind:	result = self.nKind.CompareTo(target.nKind);					break;
		case WeaponSelectMain.SortType.Price:	result = self.nPrice.CompareTo(target.nPrice);					break;
		}

		if(result == 0){	result = self.nSortID.CompareTo(target.nSortID);	}
		if(result == 0){	result = self.nPrice.CompareTo(target.nPrice);		}
		if(result == 0){	result = self.id.CompareTo(target.id);				}

		// With attack 10 against 5, CompareTo gives 1, and without sortReverse this returns -1, so
		// the default order is descending. An unrecognised sortType leaves 0, and only the
		// tiebreakers decide.
		return (result == 0 || !sortReverse) ? (-result) : result;
	}
}
