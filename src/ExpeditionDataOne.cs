using System;

#if BUILD_TYPE_DEBUG
using UnityPrintLog;
#endif

public class ExpeditionDataOne : SavedBaseData
{
	public class NetworkData : NetworkData_Base
	{
		public int						sort_id;
		public int						category;
		public int						dungeon_id;
		public int						difficulty_id;
		public NetworkDateTime.NetworkData		start_time;
		public int						special_dungeon_id;
		public int						reserved_special_dungeon_id;
		public int						reserved_special_dungeon_rule;
		public string					discovery_time;
		public int						discovery_rate;
		public int						on_battle;
		public int						instruction_id1;
		public int						instruction_id2;
		public int						event_power_instruction;
		public int						additional_instruction_bonus;
		public int						additiona_instruction_discovery;
		public int						stone_cost;
		public int						evaluation;
		public int						formation;
		public string					block;
		public int						detailid;
		public int						advance1;
		public int						advance2;
		public int						advance3;
	}

	public int						nSortID;
	public int						nCategory;
	public int						nDungeonID;
	public int						nDifficultyID;
	public NetworkDateTime			dtStartTime;
	public int						nSpecialDungeonID;
	public int						nReservedSpecialDungeonID;
	public int						nReservedSpecialDungeonRule;
	public DateTime					dtDiscoveryTime;
	public int						nDiscoveryRate;
	public int						nOnBattle;
	public int						nInstructionID1;
	public int						nInstructionID2;
	public int						nEventPowerInstruction;
	public int						nAdditionalInstructionBonus;
	public int						nAdditionalInstructionDiscovery;
	public int						nStoneCost;
	public int						nEvaluation;
	public int						nFormation;
	public string					szBlock;
	public int						nDetailID;
	public int						nAdvance1ID;
	public int						nAdvance2ID;
	public int						nAdvance3ID;

	public ExpeditionDataOne()
	{
		nSortID = 0;
		nCategory = 0;
		nDungeonID = 0;
		nDifficultyID = 0;
		dtStartTime = new NetworkDateTime();
		nSpecialDungeonID = 0;
		nReservedSpecialDungeonID = 0;
		nReservedSpecialDungeonRule = 0;
		dtDiscoveryTime = DateTime.Now;
		nDiscoveryRate = 0;
		nOnBattle = 0;
		nInstructionID1 = 0;
		nInstructionID2 = 0;
		nEventPowerInstruction = 0;
		nAdditionalInstructionBonus = 0;
		nAdditionalInstructionDiscovery = 0;
		nStoneCost = 0;
		nEvaluation = 0;
		nFormation = 0;
		szBlock = string.Empty;
		nDetailID = 0;
		nAdvance1ID = 0;
		nAdvance2ID = 0;
		nAdvance3ID = 0;
	}
	
	public override bool isValid()
	{
		if(this == null || nDungeonID == 0)
		{
			return false;
		}
		
		return true;
	}
	protected override SavedBaseData RWInside(DataRW data, object param){
		this.nSortID = data.RW_MSU(nSortID);
		this.nCategory = data.RW_MSU(nCategory);
		this.nDungeonID = data.RW_MSU(nDungeonID);
		this.nDifficultyID = data.RW_MSU(nDifficultyID);
		this.nSpecialDungeonID = data.RW_MSU(nSpecialDungeonID);
		this.dtDiscoveryTime = Convert.ToDateTime(data.RW(dtDiscoveryTime.ToString()));
		this.nDiscoveryRate = data.RW_MSU(nDiscoveryRate);
		this.nOnBattle = data.RW_MSU(nOnBattle);
		this.nInstructionID1 = data.RW_MSU(nInstructionID1);
		this.nInstructionID2 = data.RW_MSU(nInstructionID2);
		this.nEventPowerInstruction = data.RW_MSU(nEventPowerInstruction);
		this.nAdditionalInstructionBonus = data.RW_MSU(nAdditionalInstructionBonus);
		this.nAdditionalInstructionDiscovery = data.RW_MSU(nAdditionalInstructionDiscovery);
		this.nStoneCost = data.RW_MSU(nStoneCost);
		this.nEvaluation = data.RW_MSU(nEvaluation);
		this.szBlock = data.RW(szBlock);
		this.nDetailID = data.RW_MSU(nDetailID);
		this.nFormation = data.RW_MSU(nFormation);
		this.nReservedSpecialDungeonID = data.RW_MSU(nReservedSpecialDungeonID);
		this.nReservedSpecialDungeonRule = data.RW_MSU(nReservedSpecialDungeonRule);
		this.nAdvance1ID = data.RW_MSU(this.nAdvance1ID);
		this.nAdvance2ID = data.RW_MSU(this.nAdvance2ID);
		this.nAdvance3ID = data.RW_MSU(this.nAdvance3ID);

		return this;
	}

	public override SavedBaseData RecieveData(NetworkData_Base _data)
	{
		var data = _data as NetworkData;
		
		this.nSortID = data.sort_id;
		this.nCategory = data.category;
		this.nDungeonID = data.dungeon_id;
		this.nDifficultyID = data.difficulty_id;
		this.dtStartTime.RecieveData(data.start_time);
		this.nSpecialDungeonID = data.special_dungeon_id;
		this.nReservedSpecialDungeonID = data.reserved_special_dungeon_id;
		this.nReservedSpecialDungeonRule = data.reserved_special_dungeon_rule;
		this.dtDiscoveryTime = GameFuncs.DateTimeParse(data.discovery_time);
		this.nDiscoveryRate = data.discovery_rate;
		this.nOnBattle = data.on_battle;
		this.nInstructionID1 = data.instruction_id1;
		this.nInstructionID2 = data.instruction_id2;
		this.nEventPowerInstruction = data.event_power_instruction;
		this.nAdditionalInstructionBonus = data.additional_instruction_bonus;
		this.nAdditionalInstructionDiscovery = data.additiona_instruction_discovery;
		this.nStoneCost = data.stone_cost;
		this.nEvaluation = data.evaluation;
		this.nFormation = data.formation;
		this.szBlock = data.block;
		this.nDetailID = data.detailid;
		this.nAdvance1ID = data.advance1;
		this.nAdvance2ID = data.advance2;
		this.nAdvance3ID = data.advance3;

		return this;
	}

	public override NetworkData_Base CreateSendData(){
		var data = new NetworkData();
		
		data.sort_id = this.nSortID;
		data.category = this.nCategory;
		data.dungeon_id = this.nDungeonID;
		data.difficulty_id = this.nDifficultyID;
		data.special_dungeon_id = this.nSpecialDungeonID;
		data.reserved_special_dungeon_id = this.nReservedSpecialDungeonID;
		data.reserved_special_dungeon_rule = this.nReservedSpecialDungeonRule;
		data.discovery_time = dtDiscoveryTime.ToString();
		data.discovery_rate = this.nDiscoveryRate;
		data.on_battle = this.nOnBattle;
		data.instruction_id1 = this.nInstructionID1;
		data.instruction_id2 = this.nInstructionID2;
		data.event_power_instruction = this.nEventPowerInstruction;
		data.additional_instruction_bonus = this.nAdditionalInstructionBonus;
		data.additiona_instruction_discovery = this.nAdditionalInstructionDiscovery;
		data.stone_cost = this.nStoneCost;
		data.evaluation = this.nEvaluation;
		data.formation = this.nFormation;
		data.block = this.szBlock;
		data.detailid = this.nDetailID;
		data.advance1 = this.nAdvance1ID;
		data.advance2 = this.nAdvance2ID;
		data.advance3 = this.nAdvance3ID;
		return data;
	}
}
