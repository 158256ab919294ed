using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;

// Issue 13 (J9-J13): formation and leader, training and succession, class change / enlighten / reset,
// reiso and promote, roster and inventory. Each request is the game's own send class as LitJson writes it,
// each reply a server answer read through the game's reply class into GameData, as the scenes do.
public class CorpsTests
{
	// Units (uid = id of the row): A rare 3, B rare 2, C rare 1 of A's family, D a second copy of A.
	const string A = "{'uid':1,'id':1,'lv':1,'job_id':1,'job_rank':1}";
	const string B = "{'uid':2,'id':2,'lv':10,'job_id':1,'job_rank':1,'pv':[5,0,0,0,0],'fpv':[true,false,false,false,false]}";
	const string C = "{'uid':3,'id':3,'lv':20,'job_id':2,'job_rank':1,'pv':[5,0,0,0,0],'fpv':[true,false,false,false,false]}";
	const string D = "{'uid':4,'id':1,'lv':1,'job_id':1,'job_rank':1}";
	const string Self = "'slf':{'crt':50000,'st':30,'pl':4,'ld':1,'pfs':[false,false,false,false],'afs':[0,0,0,0]}";

	static T Reply<T>(string json) where T : NetworkRecieveData
	{
		T reply = JsonMapper.ToObject<T>(json.Replace('\'', '"'));
		Assert.Equal(0, reply.errorCode);
		return reply;
	}

	static JsonData Sent(NetworkSendData send)
	{
		return JsonMapper.ToObject(JsonMapper.ToJson(send));
	}

	// A server date: seconds from now (ao) and the time it names.
	static string Date(int seconds)
	{
		return "{'ao':" + seconds + ",'dt':'" + System.DateTime.Now.AddSeconds(seconds).ToString("yyyy-MM-dd HH:mm:ss") + "'}";
	}

	static PlayerData Unit(ulong uid)
	{
		return GameData.Instance.playerData.GetPlayerFromUniqueID(uid);
	}

	// A fresh engine and controller, the master rows these jobs read, and the user's data as login's reply gives it
	// (extra game-data fields in gd; players, formations, campaigns and items start as A-D and none).
	static void Start(string gd = "")
	{
		TestGame.Reset();
		TestGame.StartController();
		GameWorkData.Instance.resetFormationFlag();
		var levels = new List<ConstBaseData>();
		for (int i = 1; i <= 60; i++) levels.Add(new ConstPlayerLevel { id = i, unExp = 1000 });
		var rarity = new List<ConstBaseData>();
		for (int i = 1; i <= 4; i++) rarity.Add(new ConstPlayerRarity { id = i, enlightenGainSame = 100 * i, enlightenGainDiff = 50 * i });
		var costDown = new ConstPassiveSkill { id = 6 };
		costDown.effect[0] = new ConstPassiveSkill.Effect((int)PassiveSkillEffectID.DecreaseCost, 2);
		TestGame.LoadTables(new Dictionary<string, ConstBaseData[]> {
			{ "PlayerData", new ConstBaseData[] {
				new ConstPlayerData { id = 1, name = "A", nRare = 3, nSameID = 1, nJobID = 1, nCost = 5, nBaseHP = 100, nBaseAttack = 50, nBaseSpeed = 10, nMaxPassive = 4 },
				new ConstPlayerData { id = 2, name = "B", nRare = 2, nSameID = 2, nJobID = 1, nCost = 3, nMaxPassive = 4 },
				new ConstPlayerData { id = 3, name = "C", nRare = 1, nSameID = 1, nJobID = 2, nCost = 2, nMaxPassive = 4 } } },
			{ "PlayerLevel", levels.ToArray() },
			{ "PlayerRarity", rarity.ToArray() },
			{ "JobData", new ConstBaseData[] {
				new ConstJobData { id = 1, name = "", explain = "", nType = 1, nEnableJobID1 = new[] { 2, 0, 0 } },
				new ConstJobData { id = 2, name = "", explain = "", nType = 2, nPassive2 = new[] { 6, 0 } } } },
			{ "PassiveSkill", new ConstBaseData[] { new ConstPassiveSkill { id = 5, rarity = 3 }, costDown } },
			{ "PlayerPromote", new ConstBaseData[] { new ConstPlayerPromote { id = 1, promotePlayerID = 3, materialPlayerID1 = 2, materialExp1 = 3000, materialPlayerID2 = 3, materialExp2 = 500 } } },
		});
		foreach (string part in new[] { "'pl':[" + A + "," + B + "," + C + "," + D + "]", "'fm':[]", "'ded':[]", "'ci':[]" })
			if (!gd.Contains(part.Substring(0, 5))) gd += "," + part;
		GameData.Instance.RecieveData(Reply<NetworkRecieveData_GetData>("{'errorCode':0,'gd':{" + Self + gd + "}}").gd);
	}

	// ---- J9 formation and leader ---------------------------------------------------------------------------

	[Fact]
	public void FormationDecideSendsEveryDeckAndTheReplyRebuildsThem()
	{
		Start(",'fm':[{'f_index':0,'fm':[{'pid':1,'pos':4},{'pid':9,'pos':5}],'sid':[2,99,0]}]");
		FormationData deck = GameData.Instance.formationData[0];
		// A main member the user no longer owns is dropped on receive; a stale sub ID is skipped.
		Assert.Equal(2, deck.allMemberValidCount());
		Assert.Equal(1, deck.subMemberValidCount());
		Assert.Equal(5 + 3, deck.GetTotalCost());
		Assert.Equal(0, GameData.Instance.formationData[1].allMemberValidCount());

		JsonData sent = Sent(new NetworkSendData_SetData_FormationData(0));
		Assert.Equal(E_PROTOCOL.E_PROTOCOL_SETDATA, new NetworkSendData_SetData_FormationData(0).GetProtocol());
		Assert.Equal(0, (int)sent["nSelectedFormation"]);
		Assert.Equal(50, sent["gd"]["fm"].Count);
		Assert.Equal(1, (int)sent["gd"]["fm"][0]["fm"][0]["pid"]);

		// The reply's formations replace every slot: B moves to the main line, slots it leaves out come back empty.
		GameData.Instance.RecieveData(Reply<NetworkRecieveData_SetData>("{'errorCode':0,'gd':{'fm':[{'f_index':1,'fm':[{'pid':2,'pos':0},{'pid':3,'pos':1}],'sid':[1]}]}}").gd);
		Assert.Equal(0, GameData.Instance.formationData[0].allMemberValidCount());
		Assert.Equal(3, GameData.Instance.formationData[1].allMemberValidCount());
		Assert.True(GameData.Instance.formationData[1].isSet(Unit(1)));
	}

	[Fact]
	public void FormationModesOwnTheirBlocksAndAnExpeditionDeckCannotBeCleared()
	{
		Start();
		int[] starts = new int[5];
		GameWorkData.Instance.isForceEventFormation = true;
		starts[1] = GameData.Instance.FormationStartIndex;
		GameWorkData.Instance.isEventFormation = true;
		starts[2] = GameData.Instance.FormationStartIndex;
		GameWorkData.Instance.resetFormationFlag();
		GameWorkData.Instance.isAssaultFormation = true;
		starts[4] = GameData.Instance.FormationStartIndex;
		Assert.Equal(0, GameWorkData.Instance.GetFormationIndex(12));
		GameWorkData.Instance.resetFormationFlag();
		Assert.Equal(new[] { 0, 10, 20, 0, 40 }, starts);
		// Five normal decks, plus one bought slot.
		Assert.False(GameData.Instance.FormationIndexUsable(5));
		GameData.Instance.RecieveData(Reply<NetworkRecieveData_GetData>("{'errorCode':0,'gd':{'slf':{'pfs':[false,false,false,false],'afs':[1,0,0,0]}}}").gd);
		Assert.True(GameData.Instance.FormationIndexUsable(5));

		// The deck an expedition is out with (formation 30) is locked in the formation screen.
		GameWorkData.Instance.expedition = new ExpeditionData();
		GameWorkData.Instance.expedition.RecieveData(JsonMapper.ToObject<ExpeditionData.NetworkData>(
			("{'es':[{'difficulty_id':2,'formation':30,'start_time':" + Date(-60) + "}],'em':[],'formationNum':1}").Replace('\'', '"')));
		GameWorkData.Instance.isExpeditionFormation = true;
		Assert.Equal(30, GameWorkData.Instance.GetFormationIndex(0));
		GameObject scene = new GameObject("SetupCorpsFormation");
		scene.SetActive(false);
		SetupCorpsFormationMain main = scene.AddComponent<SetupCorpsFormationMain>();
		main.objRemoveAllButton = new GameObject("Button_RemoveAll");
		KTUIButton removeAll = main.objRemoveAllButton.AddComponent<KTUIButton>();
		main.EnableRemoveAllButton();
		GameWorkData.Instance.resetFormationFlag();
		Assert.True(removeAll.isDisable);
	}

	[Fact]
	public void LeaderReplyNamesTheUnitOtherPlayersBorrow()
	{
		Start();
		Assert.Equal("A", GameData.Instance.selfData.GetLeader().name);
		NetworkSendData_SetLeader send = new NetworkSendData_SetLeader(Unit(2).uniqueID);
		Assert.Equal(E_PROTOCOL.E_PROTOCOL_SET_LEADER, send.GetProtocol());
		Assert.Equal(2, (int)Sent(send)["uid"]);

		GameData.Instance.RecieveData(Reply<NetworkRecieveData_SetLeader>("{'errorCode':0,'gd':{'slf':{'ld':2,'pfs':[false,false,false,false],'afs':[0,0,0,0]}}}").gd);
		Assert.Equal("B", GameData.Instance.selfData.GetLeader().name);
		Assert.True(GameData.Instance.selfData.IsLeader(Unit(2)));
		Assert.False(GameData.Instance.selfData.IsLeader(Unit(1)));
	}

	// ---- J10 training and succession -----------------------------------------------------------------------

	[Fact]
	public void TrainingSendsTheMentorsAndTheReplyLevelsTheTarget()
	{
		Start();
		GameObject scene = new GameObject("SetupCorpsLevelup");
		scene.SetActive(false);
		SetupCorpsLevelupMain main = scene.AddComponent<SetupCorpsLevelupMain>();
		// The target picked as its own mentor is dropped and the mentors are packed to the front.
		main.PlayerPowerUp = Unit(1);
		main.Playerfood[0] = Unit(1);
		main.Playerfood[2] = Unit(2);
		main.RefreshFoodPlayer();
		Assert.Same(Unit(2), main.Playerfood[0]);
		Assert.Null(main.Playerfood[2]);

		// Rare 2 at level 10 of the same job type: ((3*10)^2*2 + 2^2*350) * 1.5 = 4800, four levels at 1000 each.
		PlayerDataExtension.PlayerDataLevelUp param = Unit(1).GetTrainingLevelupParam(new[] { Unit(2) });
		Assert.Equal(4800, param.nAddExpAll);
		Assert.Equal(4, param.nUpLevel);
		Assert.Equal(100, Unit(1).GetPlayerDataLevelUpCost(1));
		JsonData sent = Sent(new NetworkSendData_Training(1, new ulong[] { 2 }, param.nAddExpAll));
		Assert.Equal(1, (int)sent["target"]);
		Assert.Equal(2, (int)sent["materials"][0]);
		Assert.Equal(4800, (int)sent["exp"]);

		NetworkReceiveData_Training reply = Reply<NetworkReceiveData_Training>("{'errorCode':0,'bSccess':true,'gd':{'pl':[{'uid':1,'id':1,'lv':5,'ex':800,'job_id':1,'job_rank':1}," + C + "," + D + "]}}");
		GameData.Instance.RecieveData(reply.gd);
		Assert.True(reply.bSccess);
		Assert.Equal(5, Unit(1).nLevel);
		Assert.Null(Unit(2));

		// At its level cap the target keeps only mentors that still raise the cap: B goes, a copy of itself stays.
		GameData.Instance.RecieveData(Reply<NetworkRecieveData_GetData>("{'errorCode':0,'gd':{'pl':[{'uid':1,'id':1,'lv':40,'job_id':1,'job_rank':1}," + B + "," + D + "]}}").gd);
		main.PlayerPowerUp = Unit(1);
		main.Playerfood[0] = Unit(2);
		main.Playerfood[1] = Unit(4);
		main.RefreshFoodPlayer();
		Assert.Same(Unit(4), main.Playerfood[0]);
		Assert.Null(main.Playerfood[1]);
	}

	[Fact]
	public void TrainingExpAndLevelCapRules()
	{
		Start();
		PlayerData a = Unit(1);
		// Another job type gives no bonus: ((2*20)^2*2 + 350) = 3550; a family member adds 50/10 = 5 to the cap rate.
		PlayerDataExtension.PlayerDataLevelUp param = a.GetTrainingLevelupParam(new[] { Unit(3) });
		Assert.Equal(3550, param.nAddExpAll);
		Assert.Equal(5, param.nMaxLevelUpRate);
		// A copy of the same unit (rare 3) raises the cap by two levels.
		Assert.Equal(200, a.GetTrainingLevelupParam(new[] { Unit(4) }).nMaxLevelUpRate);
		// Levels stop at the cap (40) while the whole exp is still sent.
		var many = new PlayerData[10];
		for (int i = 0; i < many.Length; i++) many[i] = Unit(2);
		param = a.GetTrainingLevelupParam(many);
		Assert.Equal(48000, param.nAddExpAll);
		Assert.Equal(39, param.nUpLevel);
		Assert.Equal(1 * 100 * 10, a.GetPlayerDataLevelUpCost(10));

		// The cap may be raised by 20 levels in all: at 19 only one more level counts, and the warning is set.
		GameData.Instance.RecieveData(Reply<NetworkRecieveData_GetData>("{'errorCode':0,'gd':{'pl':[{'uid':1,'id':1,'lv':1,'add_maxlv':19,'job_id':1,'job_rank':1}," + D + "]}}").gd);
		param = Unit(1).GetTrainingLevelupParam(new[] { Unit(4) });
		Assert.Equal(100, param.nMaxLevelUpRate);
		Assert.True(param.bMaxLevelUpRateOver);

		// A training campaign of 130% adds 30 points: 4800 gives 6240.
		Start(",'ded':[{'ded':{'ID':1,'UpKind':4,'Percent':130},'sd':" + Date(-3600) + ",'ed':" + Date(86400) + "}]");
		Assert.Equal(6240, Unit(1).GetTrainingLevelupParam(new[] { Unit(2) }).nAddExpAll);
		Assert.NotNull(DungeonEventData.GetLimitCampaign_Levelup());
	}

	[Fact]
	public void SuccessionChanceCostAndRequest()
	{
		Start();
		PlayerData a = Unit(1), b = Unit(2), c = Unit(3);
		// Rarity 3 trait: 50 plus the mentor's levels past its open level (10 - 10 = 0); each assist adds its
		// rarity rate, doubled when it holds the same trait.
		Assert.Equal(50, ConstPassiveSkill.CalculateSuccessionChance(a, b, 0));
		Assert.Equal(2, new[] { c }.GetSuccessionAssistChanceRate(b.passive[0]));
		Assert.Equal(9000, b.passive[0].GetSuccessionCost());
		b.nLevel = 80;
		Assert.Equal(100, ConstPassiveSkill.CalculateSuccessionChance(a, b, 0));

		NetworkSendData_Succession send = new NetworkSendData_Succession(a, b, null, 1, 0, LimitEventData.GetLimitCampaign_Successionup());
		Assert.Equal(E_PROTOCOL.E_PROTOCOL_SUCCESSION, send.GetProtocol());
		JsonData sent = Sent(send);
		Assert.Equal(2, (int)sent["ma"]);
		Assert.Null(sent["ast"]);
		Assert.Equal(0, (int)sent["sb"]);
		Assert.Equal(3, (int)Sent(new NetworkSendData_Succession(a, b, new[] { c }, 1, 0, 0))["ast"][0]);

		// A failed succession still takes the mentor; the refund arrives with the user's data.
		NetworkReceiveData_Succession reply = Reply<NetworkReceiveData_Succession>("{'errorCode':0,'sc':false,'gd':{'pl':[" + A + "," + C + "],'slf':{'crt':51000,'et':1,'pfs':[false,false,false,false],'afs':[0,0,0,0]}}}");
		GameData.Instance.RecieveData(reply.gd);
		Assert.False(reply.sc);
		Assert.Null(Unit(2));
		Assert.Equal(51000, GameData.Instance.selfData.nCredit);
	}

	// ---- J11 class change, enlighten and unit reset --------------------------------------------------------

	[Fact]
	public void ClassChangeRequestAndTheNewJobsPassive()
	{
		Start(",'ci':[{'id':41,'nm':1}]");
		PlayerData a = Unit(1);
		Assert.Equal(new[] { 2, 0, 0 }, a.job.GetEnableJob(a.nJobRank));
		NetworkSendData_ClassChange send = new NetworkSendData_ClassChange(a.uniqueID, 2, a.nJobRank + 1, false, GameData.Instance.consumableData.isHaveResetItem());
		Assert.Equal(E_PROTOCOL.E_PROTOCOL_CLASS_CHANGE, send.GetProtocol());
		JsonData sent = Sent(send);
		Assert.Equal(2, (int)sent["job"]);
		Assert.Equal(2, (int)sent["rank"]);
		Assert.True((bool)sent["item"]);

		// Job 2 at rank 2 carries a cost-down passive of 2.
		Assert.Equal(5, a.nCost);
		GameData.Instance.RecieveData(Reply<NetworkReceiveData_ClassChange>("{'errorCode':0,'gd':{'pl':[{'uid':1,'id':1,'lv':1,'job_id':2,'job_rank':2}]}}").gd);
		Assert.Equal(2, Unit(1).nJob);
		Assert.Equal(3, Unit(1).nCost);
	}

	[Fact]
	public void EnlightenGainCapAndCost()
	{
		Start();
		PlayerData a = Unit(1), b = Unit(2), d = Unit(4);
		// Rarity 3 base: the same unit gives the same-gain, another unit the other-gain.
		Assert.Equal(300, EnlightenFunc.CalcEnlightenIncrease(a, d));
		Assert.Equal(150, EnlightenFunc.CalcEnlightenIncrease(a, b));
		Assert.Equal(string.Empty, EnlightenFunc.GetDisableEnlightenReason(a, b));
		// While the high tier is closed the rate stops at 3000, and the extra cost is capped at 4.
		a.nEnlighten = 2950;
		Assert.Equal(3000, EnlightenFunc.GetNewEnlighten(a, b));
		Assert.Equal(4, 2950.GetAdditionalCostByEnlighten());
		Assert.Equal(5 + 4, a.nCost);
		Assert.False(EnlightenFunc.IsPlayerHighEnlightened_ValueVer(3500));

		// Opened: past the border the high maximum applies, and every started 1000 costs 2 more.
		GameData.Instance.RecieveData(Reply<NetworkRecieveData_GetData>("{'errorCode':0,'gd':{'def':{'hel':1,'helmx':5000}}}").gd);
		Assert.Equal(3000, EnlightenFunc.GetMaxEnlighten(a));
		a.nEnlighten = 3000;
		Assert.Equal(5000, EnlightenFunc.GetMaxEnlighten(a));
		Assert.False(EnlightenFunc.IsPlayerHighEnlightened_ValueVer(3000));
		Assert.True(EnlightenFunc.IsPlayerHighEnlightened_ValueVer(3010));
		Assert.Equal(new[] { 0, 1, 4, 6, 8 }, new[] { 500.GetAdditionalCostByEnlighten(), 501.GetAdditionalCostByEnlighten(),
			3000.GetAdditionalCostByEnlighten(), 4000.GetAdditionalCostByEnlighten(), 4001.GetAdditionalCostByEnlighten() });

		JsonData sent = Sent(new NetworkSendData_Enlighten(a, new[] { b }, new[] { 1 }, new[] { -1, 0 }));
		Assert.Equal(2, (int)sent["ama"][0]);
		Assert.Equal(0, (int)sent["apsm"][1]);
		NetworkReceiveData_Enlighten reply = Reply<NetworkReceiveData_Enlighten>("{'errorCode':0,'oe':3000,'ne':3150,'gd':{'pl':[{'uid':1,'id':1,'lv':1,'job_id':1,'job_rank':1,'enlighten':3150}]}}");
		GameData.Instance.RecieveData(reply.gd);
		Assert.True(EnlightenFunc.IsPlayerHighEnlightened_ValueVer(reply.ne));
		Assert.Equal(5 + 6, Unit(1).nCost);
	}

	[Fact]
	public void UnitResetRequestAndReply()
	{
		Start();
		NetworkSendData_PlayerReset send = new NetworkSendData_PlayerReset(Unit(2), 3);
		Assert.Equal(E_PROTOCOL.E_PROTOCOL_PLAYER_RESET, send.GetProtocol());
		Assert.Equal(2, (int)Sent(send)["ba"]);
		Assert.Equal(3, (int)Sent(send)["rt"]);
		GameData.Instance.RecieveData(Reply<NetworkReceiveData_PlayerReset>("{'errorCode':0,'gd':{'pl':[" + A + ",{'uid':2,'id':2,'lv':1,'job_id':1,'job_rank':1}],'slf':{'st':5,'pfs':[false,false,false,false],'afs':[0,0,0,0]}}}").gd);
		Assert.Equal(1, Unit(2).nLevel);
		Assert.Equal(5, GameData.Instance.selfData.nStone);
	}

	// ---- J12 reiso and promote -----------------------------------------------------------------------------

	[Fact]
	public void ReisoExchangeAndBoostRequestsAndTheBoostedStats()
	{
		Start();
		JsonData exchange = Sent(new NetworkSendData_Reiso(3));
		Assert.Equal(3, (int)exchange["exc"]);
		Assert.Equal(0, (int)exchange["uid"]);
		JsonData boost = Sent(new NetworkSendData_Reiso(Unit(1), 1, 1, 0, 0, 0, 3));
		Assert.Equal(0, (int)boost["exc"]);
		Assert.Equal(1, (int)boost["uid"]);
		Assert.Equal(3, (int)boost["spda"]);
		Assert.Empty(new NetworkReceiveData_Reiso().exc);

		// Each HP or strength point adds 20 to the base, a speed point 1 (level 1 shows the base as it is).
		Assert.Equal(100, Unit(1).nMaxHP);
		NetworkReceiveData_Reiso reply = Reply<NetworkReceiveData_Reiso>("{'errorCode':0,'exc':[],'gd':{'pl':[{'uid':1,'id':1,'lv':1,'job_id':1,'job_rank':1,'rshp':2,'rsst':1,'rssp':3}]}}");
		GameData.Instance.RecieveData(reply.gd);
		Assert.Equal(new[] { 140, 70, 13 }, new[] { Unit(1).nMaxHP, Unit(1).nAttack, Unit(1).nSpeed });
		Assert.Equal(new[] { 1001, 1002 }, Reply<NetworkReceiveData_Reiso>("{'errorCode':0,'exc':[1001,1002]}").exc);
	}

	[Fact]
	public void PromoteMaterialsProgressAndRequests()
	{
		Start();
		ConstPlayerPromote promote = PlayerPromoteFunc.GetValidDataList()[1];
		Assert.Equal(3000, promote.GetMaterialPlayerExp_FromPlayerID(2));
		Assert.Equal(0, promote.GetMaterialPlayerExp_FromPlayerID(1));
		Assert.Equal(new[] { 0, 2, 0 }, new[] { promote.GetMaterialPlayerID(0), promote.GetMaterialPlayerID(1), promote.GetMaterialPlayerID(4) });
		Assert.True(promote.IsExistsMaterialPlayerID(0));

		Assert.Equal(E_PROTOCOL.E_PROTOCOL_PLAYER_PROMOTE_GET_PROGRESS, new NetworkSendData_PlayerPromoteGetProgress(1).GetProtocol());
		Assert.Equal(-1, Reply<NetworkReceiveData_PlayerPromoteGetProgress>("{'errorCode':0}").prg);
		Assert.Equal(4500, Reply<NetworkReceiveData_PlayerPromoteGetProgress>("{'errorCode':0,'prg':4500}").prg);
		JsonData exec = Sent(new NetworkSendData_PlayerPromoteExec(1, new ulong[] { 2, 3 }, 3500));
		Assert.Equal(3500, (int)exec["exp"]);
		Assert.Equal(E_PROTOCOL.E_PROTOCOL_PLAYER_PROMOTE_EXEC, new NetworkSendData_PlayerPromoteExecFinish(1).GetProtocol());
		NetworkReceiveData_PlayerPromoteExec reply = Reply<NetworkReceiveData_PlayerPromoteExec>("{'errorCode':0,'bPromoteBig':true,'gd':{'pl':[" + A + "]}}");
		GameData.Instance.RecieveData(reply.gd);
		Assert.True(reply.bPromoteBig);
		Assert.Null(Unit(3));
	}

	// ---- J13 roster and inventory ----------------------------------------------------------------------------

	[Fact]
	public void SellingUnitsPaysByRarityAndLevel()
	{
		Start();
		bool caution = false;
		// (2*2-1)^2*200 + 300 + 9*2*200 = 5700 for B; (1)^2*200 + 300 + 19*200 = 4300 for C.
		Assert.Equal(10000, new[] { Unit(2), Unit(3), null }.GetPlayerSellReward(ref caution));
		Assert.True(caution);
		caution = false;
		new[] { Unit(3) }.GetPlayerSellReward(ref caution);
		Assert.False(caution);
		Assert.Equal(new[] { 20, 1, 0 }, new[] { new[] { Unit(1) }.GetEmployTicketNum(), new[] { Unit(2) }.GetEmployTicketNum(), new[] { Unit(3) }.GetEmployTicketNum() });
		Assert.False(new[] { Unit(2) }.CheckSellingRarePlayers());
		Assert.True(new[] { Unit(1) }.CheckSellingRarePlayers());

		Assert.Equal(3, (int)Sent(new NetworkSendData_SellPlayer(new ulong[] { 2, 3 }))["aunUID"][1]);
		GameData.Instance.RecieveData(Reply<NetworkRecieveData_SellPlayer>("{'errorCode':0,'gd':{'pl':[" + A + "," + D + "],'slf':{'crt':60000,'et':1,'pfs':[false,false,false,false],'afs':[0,0,0,0]}}}").gd);
		Assert.Equal(2, GameData.Instance.playerData.GetHavePlayerNum());
		Assert.Equal(60000, GameData.Instance.selfData.nCredit);
	}

	[Fact]
	public void EquipChangeSendsOnlyTheUnitsItTouched()
	{
		Start(",'eq':[{'tp':1,'uid':10,'id':7,'wc':[]}],'pl':[{'uid':1,'id':1,'lv':1,'job_id':1,'job_rank':1,'wp':10}," + B + "," + C + "]");
		EquipItemData weapon = GameData.Instance.equipItemData.GetItemFromUniqueID(10);
		PlayerData owner = GameData.Instance.playerData.GetEquipedData(weapon);
		Assert.Same(Unit(1), owner);
		// As the equip screen does: the weapon leaves its owner before the new unit takes it.
		owner.EraseEquip(weapon);
		Unit(2).equipedWeapon = weapon as EquipItemData.Weapon;
		NetworkSendData_ChangeEquip_EquipData send = new NetworkSendData_ChangeEquip_EquipData();
		Assert.Equal(E_PROTOCOL.E_PROTOCOL_GET_CHANGE_EQUIP, send.GetProtocol());
		Assert.Equal(new ulong[] { 1, 2 }, System.Array.ConvertAll(send.gd.pl, p => p.uid));
		Assert.Equal(10ul, send.gd.pl[1].wp);
		// With nothing changed the whole roster goes.
		GameData.Instance.ClearChangeEquip();
		Assert.Equal(3, System.Array.FindAll(new NetworkSendData_ChangeEquip_EquipData().gd.pl, p => p != null).Length);

		NetworkSendData_Protect[] protects = { new NetworkSendData_ProtectPlayer(2, true), new NetworkSendData_ProtectItem(10, false), new NetworkSendData_FavoriteItem(41, true) };
		Assert.Equal(new[] { 1, 2, 3 }, System.Array.ConvertAll(protects, p => (int)Sent(p)["type"]));
		Assert.Equal(E_PROTOCOL.E_PROTOCOL_PROTECT, protects[0].GetProtocol());
	}

	[Fact]
	public void ItemUseScriptCommandsWorkDataAndLimits()
	{
		Start(",'ci':[{'id':41,'nm':3},{'id':42,'nm':0},{'id':43,'nm':5}]");
		Assert.Equal(2, GameData.Instance.consumableData.TotalCount());
		Assert.Equal(5, GameData.Instance.consumableData.GetConsumableCount(43));

		InteractiveCommand command = new InteractiveCommand("YesNo,use,Use it?,1");
		Assert.Equal("YesNo", command.Command());
		Assert.Equal("use", command.ParamS(0));
		Assert.Equal(1, command.ParamI(2));
		Assert.Equal(string.Empty, command.ParamS(5));
		InteractiveWorkData work = new InteractiveWorkData();
		for (int i = 0; i < 16; i++) Assert.True(work.SetValue("k" + i, i));
		Assert.True(work.SetValue("k3", "again"));
		Assert.False(work.SetValue("k16", 16));
		JsonData sent = Sent(new NetworkSendData_Interactive("ItemUseC,41", work));
		Assert.Equal("ItemUseC,41", (string)sent["cmd"]);
		Assert.Equal("again", (string)sent["wd"]["v"][3]);

		NetworkRecieveData_Interactive reply = Reply<NetworkRecieveData_Interactive>("{'errorCode':0,'cmd':'Finish,Used,0','ag':true,'wd':{'k':['use'],'v':['1']},'gd':{'ci':[{'id':41,'nm':2}]}}");
		GameData.Instance.RecieveData(reply.gd);
		work.RecieveData(reply.wd);
		Assert.Equal("Finish", new InteractiveCommand(reply.cmd).Command());
		Assert.Equal(2, GameData.Instance.consumableData.GetConsumableCount(41));

		// More units than the roster limit (4) stop the flow until the limit is raised.
		Assert.True(GameController.Instance.GeneralExpandCheck());
		GameData.Instance.RecieveData(Reply<NetworkRecieveData_GetData>("{'errorCode':0,'gd':{'slf':{'pl':3,'pfs':[false,false,false,false],'afs':[0,0,0,0]}}}").gd);
		Assert.False(GameController.Instance.GeneralExpandCheck());
	}
}
