/*
 * Defines four row types for one-shot rewards: daily, mission, trophy and weekly. Each derives
 * from ConstBaseData, sets defaults in its constructor and overrides RW to pass every field
 * through a DataRW. Each RW call passes in the current value and stores what comes back, so the
 * order of the calls fixes the field order of a record. Arrays are sized by class constants and
 * the loops always cover every slot, so each record carries that many entries whether or not they
 * are used.
 */
using UnityEngine;

public class ConstRewardOneShotDaily : ConstBaseData
{
	/// <summary>
	/// These counts size the arrays in the constructor and bound the RW loops, so changing one
	/// changes how many entries a record holds.
	/// </summary>
	public const int nMaxCondition = 4;
	public const int nMaxPlayer = 4;
	public const int nMaxConsumables = 4;

	public string		name			{ get; set; }
	public string		explain			{ get; set; }
	public ConstRewardOneShotCondition[]	condition;
	public int			nStone			{ get; set; }
	public int			nEmployTicket	{ get; set; }
	public int			nCredit			{ get; set; }
	public int			nSelfExp		{ get; set; }
	public int[]		nPlayerID		{ get; set; }
	public int[]		nConsumablesID	{ get; set; }
	public int[]		nConsumablesNum	{ get; set; }

	public ConstRewardOneShotDaily()
	{
		name = string.Empty;
		explain = string.Empty;
		condition = new ConstRewardOneShotCondition[nMaxCondition];
		nStone = 0;
		nEmployTicket = 0;
		nCredit = 0;
		nSelfExp = 0;
		nPlayerID = new int[nMaxPlayer];
		nConsumablesID = new int[nMaxConsumables];
		nConsumablesNum = new int[nMaxConsumables];
	}
	
	/// <summary>
	/// Transfers id, the two texts, the conditions, four scalar rewards, the player IDs and then
	/// the consumables, and always returns true.
	/// </summary>
	protected override bool RW(DataRW data)
	{
		id				= data.RW_MSU(id);
		name			= data.RW(name);
		explain			= data.RW(explain);
		// Each condition reads or writes itself through the same DataRW, so its fields sit between
		// explain and nStone in the record.
		for(int i = 0;i < nMaxCondition;++i){
			condition[i].RW(data);
		}
		nStone			= data.RW_MSU(nStone);
		nEmployTicket	= data.RW_MSU(nEmployTicket);
		nCredit			= data.RW_MSU(nCredit);
		nSelfExp		= data.RW_MSU(nSelfExp);
		for(int i = 0;i < nMaxPlayer;++i){
			nPlayerID[i] = data.RW_MSU(nPlayerID[i]);
		}
		// ID and count alternate per slot (ID0, Num0, ID1, Num1 and so on), which keeps the two
		// arrays paired by index.
		for(int i = 0;i < nMaxConsumables;++i){
			nConsumablesID[i]	= data.RW_MSU(nConsumablesID[i]);
			nConsumablesNum[i]	= data.RW_MSU(nConsumablesNum[i]);
		}
		return true;
	}
}

public class ConstRewardOneShotMission : ConstBaseData
{
	public string				name						{ get; set; }
	public string				explain						{ get; set; }
	public int					sortID						{ get; set; }
	public int					condition					{ get; set; }
	public int					conditionParam				{ get; set; }
	public int					conditionParamStart			{ get; set; }
	public int					dispCondition_MissionID		{ get; set; }
	public int					dispCondition_ScriptID		{ get; set; }
	public RewardOneShotType	rewardType					{ get; set; }
	public int					rewardID					{ get; set; }
	public int					rewardNum					{ get; set; }

	public ConstRewardOneShotMission()
	{
		name = string.Empty;
		explain = string.Empty;
		sortID = 0;
		condition = 0;
		conditionParam = 0;
		conditionParamStart = 0;
		dispCondition_MissionID = 0;
		dispCondition_ScriptID = 0;
		rewardType = RewardOneShotType.None;
		rewardID = 0;
		rewardNum = 0;
	}

	protected override bool RW(DataRW data)
	{
		id							= data.RW_MSU(id);
		name						= data.RW(name);
		explain						= data.RW(explain);
		sortID						= data.RW_MSU(sortID);
		condition					= data.RW_MSU(condition);
		conditionParam				= data.RW_MSU(conditionParam);
		conditionParamStart			= data.RW_MSU(conditionParamStart);
		dispCondition_MissionID		= data.RW_MSU(dispCondition_MissionID);
		dispCondition_ScriptID		= data.RW_MSU(dispCondition_ScriptID);
		// The enum is cast to uint for the RW_MS call and the result is cast back, so its
		// underlying number is what gets stored.
		rewardType					= (RewardOneShotType)data.RW_MS(((uint)rewardType));
		rewardID					= data.RW_MSU(rewardID);
		rewardNum					= data.RW_MSU(rewardNum);

		return true;
	}
}

public class ConstRewardOneShotTorophy : ConstBaseData
{
	public enum Condition
	{
		None = 0,
	};

	public	const int		nMaxTelop = 8;

	public string			name		{ get; set; }
	public string			explain		{ get; set; }
	public string[]			telop;
	public int				nStillID	{ get; set; }
	public int				nStone		{ get; set; }
	public Condition		condition	{ get; set; }
	public int				nConditionParam	{ get; set; }
	public int				nExtraRewardID { get; set; }

	public ConstRewardOneShotTorophy()
	{
		name = string.Empty;
		explain = string.Empty;
		telop = new string[nMaxTelop];
		nStillID = 0;
		nStone = 0;
		condition = Condition.None;
		nConditionParam = 0;
		nExtraRewardID = 0;
	}

	/// <summary>
	/// The transfer order differs from the declaration order. Condition and its parameter come
	/// right after name, and explain comes after nStone, so keep this sequence when adding fields.
	/// </summary>
	protected override bool RW(DataRW data)
	{
		id		= data.RW_MSU(id);
		name	= data.RW(name);
		condition		= (Condition)data.RW_MS((uint)condition);
		nConditionParam	= data.RW_MS(nConditionParam);
		nStillID	= data.RW_MSU(nStillID);
		nStone		= data.RW_MSU(nStone);
		explain		= data.RW(explain);
		// All eight telop strings are transferred every time, including empty slots.
		for(int i = 0;i < nMaxTelop;++i){
			telop[i]	= data.RW(telop[i]);
		}
		nExtraRewardID	= data.RW_MSU(nExtraRewardID);
		return true;
	}
	
}

public class ConstRewardOneShotWeekly : ConstBaseData
{
	public string				name						{ get; set; }
	public string				explain						{ get; set; }
	public int					sortID						{ get; set; }
	public int					condition					{ get; set; }
	public int					conditionParam				{ get; set; }
	public int					conditionParamStart			{ get; set; }
	public RewardOneShotType	rewardType					{ get; set; }
	public int					rewardID					{ get; set; }
	public int					rewardNum					{ get; set; }
	public int					dispCondition_MissionID		{ get; set; }
	
	public ConstRewardOneShotWeekly()
	{
		name = string.Empty;
		explain = string.Empty;
		sortID = 0;
		condition = 0;
		conditionParam = 0;
		conditionParamStart = 0;
		rewardType = RewardOneShotType.None;
		rewardID = 0;
		rewardNum = 0;
		dispCondition_MissionID = 0;
	}

	protected override bool RW(DataRW data)
	{
		id							= data.RW_MSU(id);
		name						= data.RW(name);
		explain						= data.RW(explain);
		sortID						= data.RW_MSU(sortID);
		condition					= data.RW_MSU(condition);
		conditionParam				= data.RW_MSU(conditionParam);
		conditionParamStart			= data.RW_MSU(conditionParamStart);
		rewardType					= (RewardOneShotType)data.RW_MS(((uint)rewardType));
		rewardID					= data.RW_MSU(rewardID);
		rewardNum					= data.RW_MSU(rewardNum);
		// The fields match the mission row without the script prerequisite, but
		// dispCondition_MissionID is transferred last here, after the reward, instead of before
		// it.
		dispCondition_MissionID		= data.RW_MSU(dispCondition_MissionID);
		return true;
	}
}
