/*
 * Keeps the player's expedition state in thirteen slots, together with modifiers, bonus
 * characters, counters and the chosen formation. It carries this state three ways: RWInside for
 * the saved record, RecieveData from a server NetworkData, and CreateSendData back into one. The
 * query helpers scan the slots in index order and answer from the first active slot, meaning a
 * positive nDifficultyID, or a positive nSpecialDungeonID for the special dungeon queries.
 * isExpeditionPlayer checks the active slot's formation number against GameData's formation list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ExpeditionData : SavedBaseData
{
	public const int MAX_EXPEDITION		 = 13;

	public ExpeditionData()
	{
		expeditions					= new ExpeditionDataOne[MAX_EXPEDITION];
		modifiers					= new ExpeditionModifierOne[MAX_EXPEDITION];
		characters					= null;
		
		// Building a new instance also clears the expedition bonus fields held on
		// GameWorkData.Instance, so construction changes that shared state.
		GameWorkData.Instance.tempExpeditionBonusPlayersDungeonID	= 0;
		GameWorkData.Instance.tempExpeditionBonusPlayers			= null;
		
		nExpeditionCount			= 0;
		nSpecialDungeonCount		= 0;
		nSelectedFormation			= 0;
		nFormationNum				= 1;
		
		reportData					= null;
	}

	public ExpeditionDataOne[]			expeditions { get; set; }
	public ExpeditionModifierOne[]		modifiers { get; set; }
	public ExpeditionBonusCharacter[]	characters { get; set; }
	
	public int							nExpeditionCount;
	public int							nSpecialDungeonCount;
	
	private int __nSelectedFormation;
	public int							nSelectedFormation
	{
		set
		{
			// Every value written is mapped into 30 to 39: 0 becomes 30, 12 becomes 32, and 35
			// stays 35, so a stored 35 read back through RWInside is unchanged. A negative value
			// such as -3 gives 27, because the C# remainder keeps the sign.
			__nSelectedFormation = 30 + (value % 10);
		}
		get
		{
			return __nSelectedFormation;
		}
	}
	
	public int					nFormationNum;
	
	public BattleReportData		reportData;
	
	protected override SavedBaseData RWInside(DataRW data , object param)
	{
		// The three arrays come first, then the four counters, in this order. reportData is not
		// part of this record and is filled only by RecieveData.
		expeditions				= expeditions.RW(data , param , -1 , true , true);
		modifiers					= modifiers.RW(data , param , -1 , true , true);
		characters					= characters.RW(data , param , -1 , true , true);

		nExpeditionCount			= data.RW_MSU(nExpeditionCount);
		nSpecialDungeonCount		= data.RW_MSU(nSpecialDungeonCount);
		nSelectedFormation			= data.RW_MSU(nSelectedFormation);
		nFormationNum				= data.RW_MSU(nFormationNum);

		return this;
	}
	public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
	{
		NetworkData data    		= _data as NetworkData;
	
		expeditions			    	= expeditions.RecieveData(data.es);
		modifiers				    = modifiers.RecieveData(data.em);
		
		// Bonus characters are replaced only when the server sends a non-empty list. A null or
		// empty bc leaves the previous characters in place.
		if(data.bc != null && data.bc.Length > 0)
		{
			characters					= new ExpeditionBonusCharacter[data.bc.Length];
			characters				    = characters.RecieveData(data.bc);
		}
		
		nExpeditionCount		    = data.expeditionCount;
		nSpecialDungeonCount		= data.specialDungeonCount;
		// This assignment goes through the setter, so a server value is also mapped into 30 to 39.
		nSelectedFormation		    = data.selectedFormation;
		nFormationNum		    	= data.formationNum;
		
		// A new BattleReportData is built only when brd is present; otherwise the earlier report
		// is kept.
		if(data.brd != null)
		{
			reportData				= new BattleReportData();
			reportData.RecieveData(data.brd);
		}
		
		return this;
	}
	public override SavedBaseData.NetworkData_Base CreateSendData()
	{
		NetworkData data    		= new NetworkData();
			
		// Only slots, modifiers, characters and counters are sent; reportData is not.
		data.es						= expeditions.CreateSendData<ExpeditionDataOne, ExpeditionDataOne.NetworkData>();
		data.em						= modifiers.CreateSendData<ExpeditionModifierOne, ExpeditionModifierOne.NetworkData>();
		
		if(characters != null)
		{
			data.bc						= characters.CreateSendData<ExpeditionBonusCharacter, ExpeditionBonusCharacter.NetworkData>();
		}
		else
		{
			data.bc						= null;
		}
		
		data.expeditionCount		= nExpeditionCount;
		data.specialDungeonCount	= nSpecialDungeonCount;
		data.selectedFormation		= nSelectedFormation;
		data.formationNum   		= nFormationNum;

		return data;
	}

	/// <summary>
	/// Matches on nDungeonID and returns the first such slot whether or not it is active, or null
	/// when none matches.
	/// </summary>
	public ExpeditionDataOne	GetData( int nID )
	{
		for( int n = 0; n < expeditions.Length; n++ )
		{
			if( expeditions[ n ] != null && expeditions[ n ].nDungeonID == nID )
				return expeditions[ n ];
		}
		
		return null;
	}

	/// <summary>
	/// Uses the same scan as onExpedition but returns the active slot itself, or null.
	/// </summary>
	public ExpeditionDataOne	OnExpeditionData(  )
	{
		for( int n = 0; n < expeditions.Length; n++ )
		{
			if( expeditions[ n ] != null && expeditions[ n ].nDifficultyID > 0 )
				return expeditions[ n ];
		}
		
		return null;
	}
	
	public List<ExpeditionBonusCharacter> GetBonusCharacterForDungeon(int nDungeonID)
	{
		List<ExpeditionBonusCharacter> datas = new List<ExpeditionBonusCharacter>();
		
		if(characters != null)
		{
			foreach(ExpeditionBonusCharacter data in characters)
			{
				// A character whose nDungeonID is 0 applies to every dungeon, so it is included
				// for any requested ID. With no characters the result is an empty list, not null.
				if(data.nDungeonID == nDungeonID || data.nDungeonID == 0)
				{
					datas.Add(data);
				}
			}
		}
		
		return datas;
	}

	public bool					onExpedition()
	{
		for( int n = 0; n < expeditions.Length; n++ )
		{
			if( expeditions[ n ] != null && expeditions[ n ].nDifficultyID > 0 )
				return true;
		}
		
		return false;
	}

	public int					GetDifficultyID()
	{
		for( int n = 0; n < expeditions.Length; n++ )
		{
			if( expeditions[ n ] != null && expeditions[ n ].nDifficultyID > 0 )
				return expeditions[ n ].nDifficultyID;
		}
		
		return 0;
	}

	public int					GetFormation()
	{
		for( int n = 0; n < expeditions.Length; n++ )
		{
			if( expeditions[ n ] != null && expeditions[ n ].nDifficultyID > 0 )
				return expeditions[ n ].nFormation;
		}

		return 0;
	}
	
	public int					GetStoneCost()
	{
		for( int n = 0; n < expeditions.Length; n++ )
		{
			if( expeditions[ n ] != null && expeditions[ n ].nDifficultyID > 0 )
				return expeditions[ n ].nStoneCost;
		}
		
		return 0;
	}
	
	public DateTime				GetStartTime()
	{
		for( int n = 0; n < expeditions.Length; n++ )
		{
			if( expeditions[ n ] != null && expeditions[ n ].nDifficultyID > 0 )
				return expeditions[ n ].dtStartTime.Actual;
		}

		// DateTime.MinValue stands for no active slot; otherwise the Actual value of the slot's
		// dtStartTime is returned.
		return DateTime.MinValue;
	}

	public bool					onBattle()
	{
		for( int n = 0; n < expeditions.Length; n++ )
		{
			// Battle state is keyed on nOnBattle, independent of nDifficultyID.
			if( expeditions[ n ] != null && expeditions[ n ].nOnBattle > 0 )
				return true;
		}
		
		return false;
	}
	
	public int					GetSpecialDungeonID()
	{
		for( int n = 0; n < expeditions.Length; n++ )
		{
			// The special dungeon queries test nSpecialDungeonID instead of nDifficultyID, so they
			// can pick a different slot than the other helpers.
			if( expeditions[ n ] != null && expeditions[ n ].nSpecialDungeonID > 0 )
				return expeditions[ n ].nSpecialDungeonID;
		}
		
		return 0;
	}

	public int					GetDiscoveryRate()
	{
		for( int n = 0; n < expeditions.Length; n++ )
		{
			if( expeditions[ n ] != null && expeditions[ n ].nDifficultyID > 0 )
				return expeditions[ n ].nDiscoveryRate;
		}
		
		return 0;
	}
	
	public DateTime				GetDiscoveryTime()
	{
		for( int n = 0; n < expeditions.Length; n++ )
		{
			if( expeditions[ n ] != null && expeditions[ n ].nSpecialDungeonID > 0 )
				return expeditions[ n ].dtDiscoveryTime;
		}

		return DateTime.MinValue;
	}

	public BattleRank			GetEvaluation()
	{
		for( int n = 0; n < expeditions.Length; n++ )
		{
			if( expeditions[ n ] != null && expeditions[ n ].nDifficultyID > 0 )
				return (BattleRank)expeditions[ n ].nEvaluation;
		}

		// With no active slot the rank falls back to BattleRank.C; otherwise the stored int is
		// cast to BattleRank.
		return BattleRank.C;
	}

	public ExpeditionModifierOne	GetModifierByCategory(int nCategory)
	{
		// A null modifiers array gives null, the same as when no category matches.
		if(modifiers == null)
		{
			return null;
		}
		
		for(int i = 0; i < modifiers.Length; i++)
		{
			if(modifiers[i] != null && modifiers[i].nCategory == nCategory )
			{
				return modifiers[i];
			}
		}
		
		return null;
	}
	
	public void					UpdateExpeditionAdditionalInstructionBonus( int nSlotID , int nAdditionalInstructionBonus , int nAdditionalInstructionDiscovery)
	{
		for(int i = 0; i < expeditions.Length; i++)
		{
			// Empty slots are skipped, as in the other loops.
			if(expeditions[i] != null && expeditions[i].nSortID == nSlotID)
			{
				// Every slot whose nSortID matches gets the new values, not just the first. An
				// unmatched nSlotID changes nothing.
				expeditions[i].nAdditionalInstructionBonus  = nAdditionalInstructionBonus;
				expeditions[i].nAdditionalInstructionDiscovery	= nAdditionalInstructionDiscovery;
			}
		}
	}
	
	public string				GetBlockLabel()
	{
		for( int n = 0; n < expeditions.Length; n++ )
		{
			if( expeditions[ n ] != null && expeditions[ n ].nDifficultyID > 0 )
				return expeditions[ n ].szBlock;
		}
		return string.Empty;
	}
	
	public int 					GetDetailID()
	{
		for( int n = 0; n < expeditions.Length; n++ )
		{
			if( expeditions[ n ] != null && expeditions[ n ].nDifficultyID > 0 )
				return expeditions[ n ].nDetailID;
		}
		return 0;
	}
	
	public bool					isExpeditionPlayer( PlayerData playerData )
	{
		if( playerData == null )
			return false;
		
		for( int n = 0; n < expeditions.Length; n++ )
		{
			if( expeditions[ n ] != null && expeditions[ n ].nDifficultyID > 0 )
			{
				int nFormationNo = expeditions[ n ].nFormation;
				
				// Only formation numbers from 30 up to 30 + nExpeditionFormationSlot - 1 count,
				// and they index GameData.Instance.formationData directly. For example, with 3
				// slots, formations 30, 31 and 32 are checked and 33 is skipped.
				if( nFormationNo < 30 )
					continue;
				
				if( nFormationNo >= 30 + GameData.Instance.selfData.nExpeditionFormationSlot)
					continue;
				
				// This skips a formation number past the end of formationData or an entry that is
				// not set.
				if( GameData.Instance.formationData.Length <= nFormationNo )
					continue;
				
				if(GameData.Instance.formationData[nFormationNo] == null)
					continue;
				
				if(GameData.Instance.formationData[nFormationNo].isSet(playerData))
				{
					return true;
				}	
			}
		}
		
		return false;
	}
	
	#region NetworkData
	
	/// <summary>
	/// Wire form with short field names: es holds the slots, em the modifiers, bc the bonus
	/// characters and brd the battle report.
	/// </summary>
	public class NetworkData : SavedBaseData.NetworkData_Base
	{
		public ExpeditionDataOne.NetworkData[] 		es;
		public ExpeditionModifierOne.NetworkData[] 	em;
		
		public ExpeditionBonusCharacter.NetworkData[] 	bc;
		
		public int									expeditionCount;
		public int									specialDungeonCount;
		public int									selectedFormation;
		public int									formationNum;
		
		public BattleReportData.NetworkData			brd;
	}
	
	#endregion
}
