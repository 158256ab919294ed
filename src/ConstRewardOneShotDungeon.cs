/*
 * Describes a one-time dungeon reward: currency amounts, experience, and fixed-size lists of
 * characters, weapons, consumables with counts, and equipment. ConstDungeonDetail looks these
 * records up by ID for normal and hell play. RW reads and writes all fields in a single fixed
 * order.
 */
using UnityEngine;

public class ConstRewardOneShotDungeon : ConstBaseData
{
	public const int nMaxPlayer = 4;
	public const int nMaxWeapon = 4;
	public const int nMaxConsumables = 4;
	public const int nMaxSengokuEquip = 4;

	public int nStone{
		get; set;
	}
	public int nEmployTicket{
		get; set;
	}
	public int nSearchTicket{
		get; set;
	}
	public int nEnergy{
		get; set;
	}
	public int nCost{
		get; set;
	}
	public int nCredit{
		get; set;
	}
	public int nFriendPoint{
		get; set;
	}
	public int nSelfExp{
		get; set;
	}
	public int nPlayerExp{
		get; set;
	}

	public int[] nPlayerID{
		get; set;
	}
	public int[] nWeaponID{
		get; set;
	}
	public int[] nConsumablesID{
		get; set;
	}
	public int[] nConsumablesNum{
		get; set;
	}
	public int[] nSengokuEquipID{
		get; set;
	}

	public int nFriend{
		get; set;
	}
	public int nForcePoint{
		get; set;
	}
	public int nWarGodID{
		get; set;
	}
	
	/// <summary>
	/// Every amount starts at 0, and each list is allocated at its nMax size so RW can index it
	/// directly.
	/// </summary>
	public ConstRewardOneShotDungeon()
	{
		nStone = 0;
		nEmployTicket = 0;
		nSearchTicket = 0;
		nEnergy = 0;
		nCost = 0;
		nCredit = 0;
		nFriendPoint = 0;
		nSelfExp = 0;
		nPlayerExp = 0;

		nPlayerID = new int[ ConstRewardOneShotDungeon.nMaxPlayer ];
		nWeaponID  = new int[ ConstRewardOneShotDungeon.nMaxWeapon ];
		nConsumablesID = new int[ ConstRewardOneShotDungeon.nMaxConsumables ];
		nConsumablesNum = new int[ ConstRewardOneShotDungeon.nMaxConsumables ];
		nSengokuEquipID = new int[ ConstRewardOneShotDungeon.nMaxSengokuEquip ];

		nFriend = 0;

		nForcePoint = 0;

		nWarGodID = 0;
	}
	
	protected override bool RW(DataRW data)
	{
		// The order of these calls is the stored layout; a change to field order or to any nMax
		// constant shifts every following value.
		id = data.RW_MSU( id );
		nStone = data.RW_MSU( nStone );
		nEmployTicket = data.RW_MSU( nEmployTicket );
		nSearchTicket = data.RW_MSU( nSearchTicket );
		nEnergy = data.RW_MSU( nEnergy );
		nCost = data.RW_MSU( nCost );
		nCredit = data.RW_MSU( nCredit );
		nFriendPoint = data.RW_MSU( nFriendPoint );
		nSelfExp = data.RW_MSU( nSelfExp );
		nPlayerExp = data.RW_MSU( nPlayerExp );

		for( int pc = 0 ; pc < ConstRewardOneShotDungeon.nMaxPlayer ; pc++ )
		{
			nPlayerID[ pc ] = data.RW_MSU( nPlayerID[ pc ] );
		}

		for( int pc = 0 ; pc < ConstRewardOneShotDungeon.nMaxWeapon ; pc++ )
		{
			nWeaponID[ pc ] = data.RW_MSU( nWeaponID[ pc ] );
		}

		// Consumables are stored as interleaved ID and count pairs, not as two separate runs.
		for( int pc = 0 ; pc < ConstRewardOneShotDungeon.nMaxConsumables ; pc++ )
		{
			nConsumablesID[ pc ] = data.RW_MSU( nConsumablesID[ pc ] );
			nConsumablesNum[ pc ] = data.RW_MSU( nConsumablesNum[ pc ] );
		}

		for( int pc = 0 ; pc < ConstRewardOneShotDungeon.nMaxSengokuEquip ; pc++ )
		{
			nSengokuEquipID[ pc ] = data.RW_MSU( nSengokuEquipID[ pc ] );
		}

		nFriend = data.RW_MSU( nFriend );

		nForcePoint = data.RW_MSU( nForcePoint );

		nWarGodID = data.RW_MSU( nWarGodID );

		return true;
	}
}
