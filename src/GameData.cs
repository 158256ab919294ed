/*
 * GameData holds the player's saved game state as one lazily created shared instance: players,
 * equipment, formations, friends, gifts, reward tables, event data and several flag sets. It moves
 * data along three paths. RWInside reads or writes every persisted field in a fixed order through
 * DataRW, and GetSaveData and SetSaveData use it. RecieveData merges a server NetworkData message,
 * touching only the sections present and also pushing some of them into GameWorkData,
 * ClientSettingData and SoundManager. CreateSendData builds the outgoing message from a subset of
 * fields. The formation helpers map the current formation mode, read from GameWorkData flags, to a
 * block of formationData slots.
 */
using System;

public class GameData : SavedBaseData
{
	/// <summary>
	/// Set only in RecieveData, from csn, when a server-message list arrives. It is neither written
	/// by RWInside nor sent by CreateSendData.
	/// </summary>
	public bool isChargeStoneNotify;

	/// <summary>
	/// The constructor is private, so only CreateInstance and DebugCreateInstance build instances.
	/// It allocates every container at a fixed size. Array elements stay null until InitSaveData,
	/// RW or RecieveData fill them.
	/// </summary>
	private GameData()
	{
		playerData = new PlayerData[GameDefine.MAX_PLAYER_TEMP];
		equipItemData = new EquipItemData[GameDefine.MAX_EQUIP_ITEM_TEMP];
		// The 50 slots hold every formation mode: normal from 0, force from 10, event from 20,
		// expedition from 30 and assault from 40, as FormationStartIndex maps them.
		formationData = new FormationData[50];
		selfData = new SelfData();
		scriptFlags = new GameFlags(0);
		dungeonClearFlags_Normal = new DungeonClearFlag(0);
		dungeonClearFlags_Hell = new DungeonClearFlag(0);
		friendData = new FriendData[100];
		giftData = new GiftData[200];
		inviteData = new InvitationData();
		battleResultData = new BattleResultData();
		battleReportData = new BattleReportData();
		collectionPlayerFlags = new GameFlags(0);
		collectionWeaponFlags = new GameFlags(0);
		collectionSengokuEquipFlags = new GameFlags(0);
		collectionConsumablesFlags = new GameFlags(0);
		guideFlags = new GuideFlag(0);
		consumableData = new ConsumableData[GameDefine.MAX_EQUIP_ITEM_TEMP];
		sponsorData = new SponsorData();
		shopData = new ShopData();
		emergencyReportData = new EmergencyReportData();
		emergencyReportRewardReportData = new EmergencyReportRewardReportData();
		ceremonyExclusiveMsgFlags = new GameFlags(0);
		missionFlags = new GameFlags(512);
		pointRewardData = new PointRewardData[500];
		rankingRewardData = new RankingRewardData[500];
		powerBuffData = new PowerBuffData();
		eventWorkData = new EventWorkData();
		serverMessage = new ServerMessage[1];
		rankMatchPointRewardData = new PointRewardData[500];
		rankMatchRankingRewardData = new RankingRewardData[500];
		// Keeps ten entries; RecieveData copies at most ten incoming values into it.
		consumableHistory = new int[10];
		coopEventPointRewardData = new PointRewardData[500];
		forceEventData = new ForceEventData();
		isChargeStoneNotify = false;
		warGodData = new WarGodData[GameDefine.MAX_WARGOD];
		groupRankingData = new GroupRankingDataOne[GameDefine.MAX_GROUP_RANKING_DATA_LENGTH];
		limitedMissionData = new LimitedMissionData();
		serverDefineData = new ServerDefineData();
		dungeonEventData = new DungeonEventData[100];
	}

	private static GameData __Instance;

	/// <summary>
	/// Each read calls CreateInstance, so the first access constructs and initialises the shared
	/// instance.
	/// </summary>
	public static GameData Instance
	{
		get
		{
			CreateInstance();
			return __Instance;
		}
	}

	public PlayerData[] playerData
	{
		private set;
		get;
	}

	public EquipItemData[] equipItemData
	{
		private set;
		get;
	}

	public WarGodData[] warGodData { get; private set; }

	public GroupRankingDataOne[] groupRankingData { get; set; }

	public FormationData[] formationData { get; set; }

	/// <summary>
	/// nIndex is translated by GameWorkData.GetFormationIndex and used directly as the array index.
	/// A result outside 0..49 throws IndexOutOfRangeException.
	/// </summary>
	public FormationData GetFormationData(int nIndex)
	{
		return this.formationData[GameWorkData.Instance.GetFormationIndex(nIndex)];
	}

	/// <summary>
	/// Gives the exclusive end of the active mode's slot block: its start plus its slot count. The
	/// mode flags are tested in the order event, force, expedition, assault, with normal last, the
	/// same order as in the two properties below. Example: expedition mode with
	/// nExpeditionFormationSlot 3 gives 30 + 3 = 33, so slots 30 to 32.
	/// </summary>
	public int FormationDataMax
	{
		get
		{
			return this.FormationStartIndex + (GameWorkData.Instance.isEventFormation ? this.selfData.nEventFormationSlot : ((!GameWorkData.Instance.isForceEventFormation) ? ((!GameWorkData.Instance.isExpeditionFormation) ? ((!GameWorkData.Instance.isAssaultFormation) ? this.selfData.nNormalFormationSlot : this.selfData.nAssaultFormationSlot) : this.selfData.nExpeditionFormationSlot) : this.selfData.nForceFormationSlot));
		}
	}

	public int FormationStartIndex
	{
		get
		{
			// If several mode flags are set at once, the first one in the order event, force,
			// expedition, assault wins. Otherwise normal mode returns 0.
			return (!GameWorkData.Instance.isEventFormation) ? ((!GameWorkData.Instance.isForceEventFormation) ? ((!GameWorkData.Instance.isExpeditionFormation) ? ((!GameWorkData.Instance.isAssaultFormation) ? 0 : 40) : 30) : 10) : 20;
		}
	}

	public int FormationUsableCount
	{
		get
		{
			// Always equals FormationDataMax minus FormationStartIndex for the same flags.
			return (!GameWorkData.Instance.isEventFormation) ? ((!GameWorkData.Instance.isForceEventFormation) ? ((!GameWorkData.Instance.isExpeditionFormation) ? ((!GameWorkData.Instance.isAssaultFormation) ? this.selfData.nNormalFormationSlot : this.selfData.nAssaultFormationSlot) : this.selfData.nExpeditionFormationSlot) : this.selfData.nForceFormationSlot) : this.selfData.nEventFormationSlot;
		}
	}

	/// <summary>
	/// The slot must lie below the array length; then any one of several conditions makes it
	/// usable. It may be locked by eventWorkData, or fall inside any mode's slot block whatever the
	/// current mode is. In expedition mode it may also be the expedition's formation minus 30.
	/// Example: nForceFormationSlot 2 makes 10 and 11 usable and 12 not (unless another condition
	/// holds).
	/// </summary>
	public bool FormationIndexUsable(int index)
	{
		return index < this.formationData.Length && ((this.eventWorkData != null && this.eventWorkData.IsLockedFormation(index)) || (index >= 0 && index < this.selfData.nNormalFormationSlot) || (index >= 20 && index < 20 + this.selfData.nEventFormationSlot) || (index >= 10 && index < 10 + this.selfData.nForceFormationSlot) || (GameWorkData.Instance.isExpeditionFormation && index == GameWorkData.Instance.expedition.GetFormation() - 30) || (index >= 30 && index < 30 + this.selfData.nExpeditionFormationSlot) || (index >= 40 && index < 40 + this.selfData.nAssaultFormationSlot));
	}

	public SelfData selfData { get; set; }

	public GameFlags scriptFlags { get; set; }

	/// <summary>
	/// Follows the client's current world type through GetDungeonClearFlag's Auto case.
	/// </summary>
	public DungeonClearFlag dungeonClearFlags
	{
		get
		{
			return this.GetDungeonClearFlag(WorldType.Auto);
		}
	}

	public DungeonClearFlag dungeonClearFlags_Normal { get; set; }

	public DungeonClearFlag dungeonClearFlags_Hell { get; set; }

	/// <summary>
	/// Auto returns the Hell flags only when ClientUserData's world type is Hell, and Normal flags
	/// for every other value. Enum values not listed in the switch return null.
	/// </summary>
	public DungeonClearFlag GetDungeonClearFlag(WorldType eWorldType = WorldType.Auto)
	{
		switch (eWorldType)
		{
		case WorldType.Normal:
			return this.dungeonClearFlags_Normal;
		case WorldType.Hell:
			return this.dungeonClearFlags_Hell;
		case WorldType.Auto:
			return (ClientUserData.Instance.eWorldType != WorldType.Hell) ? this.dungeonClearFlags_Normal : this.dungeonClearFlags_Hell;
		default:
			return null;
		}
	}

	public FriendData[] friendData
	{
		private set;
		get;
	}

	public GiftData[] giftData
	{
		private set;
		get;
	}

	public InvitationData inviteData
	{
		private set;
		get;
	}

	public BattleResultData battleResultData { get; set; }

	public BattleReportData battleReportData { get; set; }

	public GameFlags collectionPlayerFlags { get; set; }

	public GameFlags collectionWeaponFlags { get; set; }

	public GameFlags collectionSengokuEquipFlags { get; set; }

	public GameFlags collectionConsumablesFlags { get; set; }

	public GuideFlag guideFlags { get; set; }

	public ConsumableData[] consumableData
	{
		private set;
		get;
	}

	public SponsorData sponsorData { get; set; }

	public ShopData shopData { get; set; }

	public EmergencyReportData emergencyReportData { get; set; }

	public EmergencyReportRewardReportData emergencyReportRewardReportData { get; set; }

	public GameFlags ceremonyExclusiveMsgFlags { get; set; }

	public GameFlags missionFlags { get; set; }

	public PointRewardData[] pointRewardData
	{
		private set;
		get;
	}

	public RankingRewardData[] rankingRewardData
	{
		private set;
		get;
	}

	public PowerBuffData powerBuffData { get; set; }

	public EventWorkData eventWorkData { get; set; }

	public ServerMessage[] serverMessage
	{
		private set;
		get;
	}

	public PointRewardData[] rankMatchPointRewardData { get; private set; }

	public RankingRewardData[] rankMatchRankingRewardData { get; private set; }

	public int[] consumableHistory { get; private set; }

	public PointRewardData[] coopEventPointRewardData { get; private set; }

	public ForceEventData forceEventData { get; set; }

	public LimitedMissionData limitedMissionData { get; set; }

	public ServerDefineData serverDefineData { get; set; }

	public DungeonEventData[] dungeonEventData { get; private set; }

	/// <summary>
	/// Only the first call allocates. InitSaveData runs right after the constructor, so the
	/// instance starts from the baseline values set there.
	/// </summary>
	public static void CreateInstance()
	{
		if (GameData.__Instance == null)
		{
			GameData.__Instance = new GameData();
			GameData.__Instance.InitSaveData();
		}
	}

	/// <summary>
	/// Builds an independent, initialised instance that is not stored in __Instance, so Instance
	/// keeps returning the shared one.
	/// </summary>
	public static GameData DebugCreateInstance()
	{
		GameData gameData = new GameData();
		gameData.InitSaveData();
		return gameData;
	}

	/// <summary>
	/// The same sequence both reads and writes, depending on the DataRW passed. The call order is
	/// the binary layout: moving, inserting or removing a call shifts every later field, and data
	/// written with the old order would load into the wrong members. serverMessage,
	/// consumableHistory, limitedMissionData and isChargeStoneNotify are not part of this layout.
	/// </summary>
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		this.playerData.RW(data, param, -1, true, true);
		this.formationData.RW(data, param, -1, true, true);
		this.selfData.RW(data, param);
		this.equipItemData.RW(data, param, -1, true, true);
		this.scriptFlags.RW(data, null);
		this.dungeonClearFlags_Normal.RW(data, null);
		this.friendData.RW(data, param, -1, true, true);
		this.giftData.RW(data, param, -1, true, true);
		this.inviteData.RW(data, param);
		this.battleResultData.RW(data, param);
		this.battleReportData.RW(data, param);
		this.collectionPlayerFlags.RW(data, null);
		this.collectionWeaponFlags.RW(data, null);
		this.collectionSengokuEquipFlags.RW(data, null);
		this.collectionConsumablesFlags.RW(data, null);
		this.consumableData.RW(data, param, -1, true, true);
		this.sponsorData.RW(data, param);
		this.shopData.RW(data, param);
		this.emergencyReportData.RW(data, param);
		this.emergencyReportRewardReportData.RW(data, param);
		this.ceremonyExclusiveMsgFlags.RW(data, null);
		this.missionFlags.RW(data, null);
		this.pointRewardData.RW(data, param, -1, true, true);
		this.dungeonClearFlags_Hell.RW(data, null);
		this.powerBuffData.RW(data, null);
		this.eventWorkData.RW(data, null);
		this.rankingRewardData.RW(data, param, -1, true, true);
		this.rankMatchPointRewardData.RW(data, param, -1, true, true);
		this.rankMatchRankingRewardData.RW(data, param, -1, true, true);
		this.coopEventPointRewardData.RW(data, param, -1, true, true);
		this.forceEventData.RW(data, param);
		this.warGodData.RW(data, param, -1, true, true);
		this.guideFlags.RW(data, param);
		this.groupRankingData.RW(data, param, -1, true, true);
		this.serverDefineData.RW(data, param);
		this.dungeonEventData.RW(data, param, -1, true, true);
		return this;
	}

	/// <summary>
	/// If the message is not a GameData.NetworkData, nothing is merged, but the menus are still
	/// refreshed and this is returned. Each section is applied only when its field is non-null, so
	/// a partial message leaves all other state as it was.
	/// </summary>
	public override SavedBaseData RecieveData(SavedBaseData.NetworkData_Base _data)
	{
		GameData.NetworkData networkData = _data as GameData.NetworkData;
		if (networkData != null)
		{
			if (networkData.dod != null)
			{
				// Handled first: CheckDefineData resizes playerData, equipItemData and
				// consumableData to the current GameDefine lengths before pl, eq and ci below
				// store received entries in them.
				DefineOverrideData.RecieveData(networkData.dod);
				this.CheckDefineData();
			}
			if (networkData.pl != null)
			{
				// The stored array is replaced by whatever RecieveData returns, and the same holds
				// for eq, fr, gf, ci and the reward lists.
				this.playerData = this.playerData.RecieveData(networkData.pl);
			}
			if (networkData.eq != null)
			{
				this.equipItemData = this.equipItemData.RecieveData(networkData.eq);
			}
			if (networkData.fm != null)
			{
				// A formation message replaces all slots rather than merging. Each slot becomes a
				// fresh FormationData(i), and only slots whose index matches some f_index get
				// received data. Example: entries for f_index 0 and 20 fill slots 0 and 20 and
				// leave the other 48 at defaults. With duplicate indices, Array.Find uses the
				// first match.
				for (int i = 0; i < this.formationData.Length; i++)
				{
					this.formationData[i] = new FormationData(i);
					FormationData.NetworkData networkData2 = Array.Find<FormationData.NetworkData>(networkData.fm, (FormationData.NetworkData x) => x != null && x.f_index == i);
					if (networkData2 != null)
					{
						this.formationData[i].RecieveData(networkData2);
					}
				}
			}
			if (networkData.slf != null)
			{
				this.selfData.RecieveData(networkData.slf);
			}
			if (networkData.scf != null)
			{
				this.scriptFlags.RecieveData(networkData.scf);
			}
			if (networkData.fed != null)
			{
				this.forceEventData.RecieveData(networkData.fed);
			}
			if (networkData.dgcf != null)
			{
				this.dungeonClearFlags_Normal.RecieveData(networkData.dgcf);
			}
			if (networkData.fr != null)
			{
				GameWorkData.Instance.friendDataCandidate = null;
				this.friendData = this.friendData.RecieveData(networkData.fr);
				this.friendData.ProcessLocalSave();
			}
			if (networkData.gf != null)
			{
				this.giftData = this.giftData.RecieveData(networkData.gf);
				if (GameController.Instance.m_isChatRestriction)
				{
					int nWriteIndex = 0;
					// With chat restricted, compacts the gift array in place, dropping friend-call
					// gifts sent by users and keeping the order of the rest; nWriteIndex is the next write
					// slot, so it never passes j.
					for (int j = 0; j < this.giftData.Length; j++)
					{
						if (this.giftData[j] != null)
						{
							if (this.giftData[j].eGiftType != GiftData.E_GIFT_TYPE.FRIEND_APPLY || this.giftData[j].eSenderType != GiftData.E_SENDER_TYPE.USER)
							{
								if (nWriteIndex != j)
								{
									this.giftData[nWriteIndex] = this.giftData[j];
								}
								nWriteIndex++;
							}
						}
					}
					// Nulls the tail left behind by compaction so moved entries are not also kept
					// at their old positions. Example: [A, F, B] with F a user friend-apply gift
					// becomes [A, B, null].
					for (int k = nWriteIndex; k < this.giftData.Length; k++)
					{
						this.giftData[k] = null;
					}
				}
				// Runs after the chat-restriction filter, so it sees only the kept gifts.
				this.giftData.ProcessLocalSave();
			}
			if (networkData.iv != null)
			{
				this.inviteData.RecieveData(networkData.iv);
			}
			if (networkData.br != null)
			{
				this.battleResultData.RecieveData(networkData.br);
			}
			if (networkData.bre != null)
			{
				this.battleReportData.RecieveData(networkData.bre);
			}
			if (networkData.cpf != null)
			{
				this.collectionPlayerFlags.RecieveData(networkData.cpf);
			}
			if (networkData.cwf != null)
			{
				this.collectionWeaponFlags.RecieveData(networkData.cwf);
			}
			if (networkData.csf != null)
			{
				this.collectionSengokuEquipFlags.RecieveData(networkData.csf);
			}
			if (networkData.ccf != null)
			{
				this.collectionConsumablesFlags.RecieveData(networkData.ccf);
			}
			if (networkData.ci != null)
			{
				this.consumableData = this.consumableData.RecieveData(networkData.ci);
			}
			if (networkData.sp != null)
			{
				this.sponsorData.RecieveData(networkData.sp);
			}
			if (networkData.sh != null)
			{
				this.shopData.RecieveData(networkData.sh);
			}
			if (networkData.er != null)
			{
				this.emergencyReportData.RecieveData(networkData.er);
			}
			if (networkData.errr != null)
			{
				this.emergencyReportRewardReportData.RecieveData(networkData.errr);
			}
			if (networkData.cmf != null)
			{
				this.ceremonyExclusiveMsgFlags.RecieveData(networkData.cmf);
			}
			if (networkData.mf != null)
			{
				this.missionFlags.RecieveData(networkData.mf);
			}
			if (networkData.ms != null)
			{
				GameWorkData.Instance.missionData.RecieveData(networkData.ms);
			}
			if (networkData.wms != null)
			{
				GameWorkData.Instance.weeklyMissionData.RecieveData(networkData.wms);
			}
			if (networkData.ems != null)
			{
				// The limited mission list in GameWorkData is rebuilt from scratch on each
				// message, whereas ms and wms merge into their existing objects.
				GameWorkData.Instance.limitedMissionData = new MissionData(MissionData.Type.Limited);
				GameWorkData.Instance.limitedMissionData.RecieveData(networkData.ems);
			}
			if (networkData.emd != null)
			{
				// Replaced with a new object before receiving; this field is not persisted by
				// RWInside.
				this.limitedMissionData = new LimitedMissionData();
				this.limitedMissionData.RecieveData(networkData.emd);
			}
			if (networkData.rkil != null)
			{
				GameWorkData.Instance.rankingInfoList = GameWorkData.Instance.rankingInfoList.RecieveData(networkData.rkil);
			}
			if (networkData.prd != null)
			{
				// Cleared before receiving so entries from an earlier, longer list do not survive.
				// The loop then numbers entries by position until the first null. Example: three
				// received entries get nSortID 0, 1 and 2, and the loop stops at index 3.
				this.pointRewardData.Clear<PointRewardData>();
				this.pointRewardData = this.pointRewardData.RecieveData(networkData.prd);
				for (int l = 0; l < 500; l++)
				{
					if (this.pointRewardData[l] == null)
					{
						break;
					}
					this.pointRewardData[l].nSortID = l;
				}
			}
			if (networkData.rrd != null)
			{
				this.rankingRewardData.Clear<RankingRewardData>();
				this.rankingRewardData = this.rankingRewardData.RecieveData(networkData.rrd);
			}
			if (networkData.hdgcf != null)
			{
				this.dungeonClearFlags_Hell.RecieveData(networkData.hdgcf);
			}
			if (networkData.pbd != null)
			{
				this.powerBuffData.RecieveData(networkData.pbd);
			}
			if (networkData.evw != null)
			{
				this.eventWorkData.RecieveData(networkData.evw);
			}
			if (networkData.der != null)
			{
				GameWorkData.Instance.dungeonEventReward = new DungeonEventRewardData();
				GameWorkData.Instance.dungeonEventReward.RecieveData(networkData.der);
			}
			if (networkData.ucs != null)
			{
				// The settings string is decoded into the client settings, then the stored volumes
				// are scaled by 1/100 for SoundManager: a BGM value of 80 becomes 0.8f.
				ClientSettingData.Instance.SetSaveData(networkData.ucs.DecordToBinary());
				SoundManager.Instance.SetBGMVolume((float)ClientSettingData.Instance.unBGMVolume / 100f);
				SoundManager.Instance.SetSEVolume((float)ClientSettingData.Instance.unSEVolume / 100f);
			}
			if (networkData.svm != null)
			{
				this.serverMessage.Clear<ServerMessage>();
				this.serverMessage = this.serverMessage.RecieveData(networkData.svm);
				// csn is applied only when a server-message list is present in the same message.
				this.isChargeStoneNotify = networkData.csn;
			}
			if (networkData.rmprd != null)
			{
				this.rankMatchPointRewardData.Clear<PointRewardData>();
				// Same clear, receive and renumber sequence as pointRewardData, applied to the
				// rank-match list.
				this.rankMatchPointRewardData = this.rankMatchPointRewardData.RecieveData(networkData.rmprd);
				for (int m = 0; m < 500; m++)
				{
					if (this.rankMatchPointRewardData[m] == null)
					{
						break;
					}
					this.rankMatchPointRewardData[m].nSortID = m;
				}
			}
			if (networkData.rmrrd != null)
			{
				this.rankMatchRankingRewardData.Clear<RankingRewardData>();
				this.rankMatchRankingRewardData = this.rankMatchRankingRewardData.RecieveData(networkData.rmrrd);
			}
			if (networkData.ch != null)
			{
				// Copies at most ten values. A shorter array overwrites only its length: four
				// values replace entries 0 to 3, and 4 to 9 keep their old values. Values past the
				// tenth are ignored.
				Array.Copy(networkData.ch, this.consumableHistory, Math.Min(networkData.ch.Length, 10));
			}
			if (networkData.ceprd != null)
			{
				this.coopEventPointRewardData.Clear<PointRewardData>();
				this.coopEventPointRewardData = this.coopEventPointRewardData.RecieveData(networkData.ceprd);
				for (int n = 0; n < 500; n++)
				{
					if (this.coopEventPointRewardData[n] == null)
					{
						break;
					}
					this.coopEventPointRewardData[n].nSortID = n;
				}
			}
			if (networkData.ndt != null)
			{
				// The NetworkDateTime object is not kept; only what its own RecieveData does has
				// any effect.
				NetworkDateTime networkDateTime = new NetworkDateTime();
				networkDateTime.RecieveData(networkData.ndt);
			}
			if (networkData.wg != null)
			{
				// Received in place, and the return value is not assigned back, unlike playerData.
				// The same applies to grd and ded.
				this.warGodData.RecieveData(networkData.wg);
			}
			if (networkData.gdf != null)
			{
				this.guideFlags.RecieveData(networkData.gdf);
			}
			if (networkData.psd != null)
			{
				GameWorkData.Instance.premiumServiceData.RecieveData(networkData.psd);
			}
			if (networkData.grd != null)
			{
				this.groupRankingData.RecieveData(networkData.grd);
			}
			if (networkData.def != null)
			{
				this.serverDefineData.RecieveData(networkData.def);
			}
			if (networkData.rbp != null)
			{
				GameWorkData.Instance.rankingBonusPlayerList = GameWorkData.Instance.rankingBonusPlayerList.RecieveData(networkData.rbp);
			}
			if (networkData.fsi != null)
			{
				GameWorkData.Instance.freeSearchInfo = networkData.fsi;
			}
			if (networkData.ded != null)
			{
				this.dungeonEventData.RecieveData(networkData.ded);
			}
		}
		// Runs whether or not the cast succeeded, so open menus always redraw after a receive.
		if (CommonMenu.Instance != null)
		{
			CommonMenu.Instance.Refresh();
		}
		if (CommonTopBar.Instance != null)
		{
			CommonTopBar.Instance.Refresh();
		}
		return this;
	}

	public override SavedBaseData.NetworkData_Base CreateSendData()
	{
		// Sends only part of the state. Friends, gifts, invitations, battle results, consumables,
		// shop, sponsor, emergency reports, rank-match and co-op reward lists, server messages and
		// consumable history are not included.
		return new GameData.NetworkData
		{
			pl = this.playerData.CreateSendData<PlayerData, PlayerData.NetworkData>(),
			eq = this.equipItemData.CreateSendData<EquipItemData, EquipItemData.NetworkData>(),
			fm = this.formationData.CreateSendData<FormationData, FormationData.NetworkData>(),
			slf = (this.selfData.CreateSendData() as SelfData.NetworkData),
			scf = (this.scriptFlags.CreateSendData() as GameFlags.NetworkData),
			dgcf = (this.dungeonClearFlags_Normal.CreateSendData() as GameFlags.NetworkData),
			cpf = (this.collectionPlayerFlags.CreateSendData() as GameFlags.NetworkData),
			cwf = (this.collectionWeaponFlags.CreateSendData() as GameFlags.NetworkData),
			csf = (this.collectionSengokuEquipFlags.CreateSendData() as GameFlags.NetworkData),
			ccf = (this.collectionConsumablesFlags.CreateSendData() as GameFlags.NetworkData),
			cmf = (this.ceremonyExclusiveMsgFlags.CreateSendData() as GameFlags.NetworkData),
			mf = (this.missionFlags.CreateSendData() as GameFlags.NetworkData),
			prd = this.pointRewardData.CreateSendData<PointRewardData, PointRewardData.NetworkData>(),
			rrd = this.rankingRewardData.CreateSendData<RankingRewardData, RankingRewardData.NetworkData>(),
			hdgcf = (this.dungeonClearFlags_Hell.CreateSendData() as GameFlags.NetworkData),
			pbd = (this.powerBuffData.CreateSendData() as PowerBuffData.NetworkData),
			evw = (this.eventWorkData.CreateSendData() as EventWorkData.NetworkData),
			fed = (this.forceEventData.CreateSendData() as ForceEventData.NetworkData),
			wg = this.warGodData.CreateSendData<WarGodData, WarGodData.NetworkData>(),
			gdf = (this.guideFlags.CreateSendData() as GameFlags.NetworkData),
			grd = this.groupRankingData.CreateSendData<GroupRankingDataOne, GroupRankingDataOne.NetworkData>(),
			def = (this.serverDefineData.CreateSendData() as ServerDefineData.NetworkData),
			ded = this.dungeonEventData.CreateSendData<DungeonEventData, DungeonEventData.NetworkData>()
		};
	}

	/// <summary>
	/// Resets to a new-player baseline. Only formation slot 0 gets an object, and the other slots
	/// stay null. forceEventData and serverDefineData are replaced by new objects rather than
	/// cleared. inviteData, warGodData, the rank-match and co-op reward lists, serverMessage,
	/// consumableHistory and limitedMissionData are not touched here. Of selfData, only level and
	/// experience are reset.
	/// </summary>
	public void InitSaveData()
	{
		this.playerData.Clear<PlayerData>();
		this.equipItemData.Clear<EquipItemData>();
		this.formationData.Clear<FormationData>();
		this.formationData[0] = new FormationData();
		this.selfData.nLevel = 1;
		this.selfData.uExp = 0U;
		this.scriptFlags.ClearAll();
		this.dungeonClearFlags_Normal.ClearAll();
		this.dungeonClearFlags_Hell.ClearAll();
		this.friendData.Clear<FriendData>();
		this.giftData.Clear<GiftData>();
		this.battleResultData.Clear();
		this.battleReportData.Clear();
		this.collectionPlayerFlags.ClearAll();
		this.collectionWeaponFlags.ClearAll();
		this.collectionSengokuEquipFlags.ClearAll();
		this.collectionConsumablesFlags.ClearAll();
		this.guideFlags.ClearAll();
		this.consumableData.Clear<ConsumableData>();
		this.sponsorData.Clear();
		this.shopData.Clear();
		this.emergencyReportData.Clear();
		this.emergencyReportRewardReportData.Clear();
		this.ceremonyExclusiveMsgFlags.ClearAll();
		this.missionFlags.ClearAll();
		this.pointRewardData.Clear<PointRewardData>();
		this.rankingRewardData.Clear<RankingRewardData>();
		this.powerBuffData.Clear();
		this.eventWorkData.Clear();
		this.forceEventData = new ForceEventData();
		this.groupRankingData.Clear<GroupRankingDataOne>();
		this.serverDefineData = new ServerDefineData();
		this.dungeonEventData.Clear<DungeonEventData>();
	}

	public byte[] GetSaveData()
	{
		DataRW dataRW = DataRW.CreateWriter();
		// Writes every field in RWInside order in SaveData mode; SetSaveData must read with the
		// same mode to match.
		this.RW(dataRW, new SaveDataRWStatus(SaveDataRWStatus.Mode.SaveData, 0));
		return dataRW.GetBinary();
	}

	public bool SetSaveData(byte[] buffer)
	{
		DataRW dataRW = DataRW.CreateReader(buffer);
		this.RW(dataRW, new SaveDataRWStatus(SaveDataRWStatus.Mode.SaveData, 0));
		// Returns true whatever the buffer held; the method itself does no validation.
		return true;
	}

	public LimitEventData GetLimitEventData(int index)
	{
		// Returns null for an out-of-range index or an empty slot instead of throwing.
		if (index < 0 || index >= this.dungeonEventData.Length)
		{
			return null;
		}
		if (this.dungeonEventData[index] == null)
		{
			return null;
		}
		return this.dungeonEventData[index].limitEventData;
	}

	public void CheckDefineData()
	{
		// Each of the three arrays is reallocated only when its length differs from the GameDefine
		// limit, and existing entries are carried over through CopyArray. Arrays that already
		// match keep their identity.
		if (this.playerData.Length != GameDefine.MAX_PLAYER_TEMP)
		{
			PlayerData[] newArray = new PlayerData[GameDefine.MAX_PLAYER_TEMP];
			newArray.CopyArray(this.playerData, null);
			this.playerData = newArray;
		}
		if (this.equipItemData.Length != GameDefine.MAX_EQUIP_ITEM_TEMP)
		{
			EquipItemData[] newArray = new EquipItemData[GameDefine.MAX_EQUIP_ITEM_TEMP];
			newArray.CopyArray(this.equipItemData, null);
			this.equipItemData = newArray;
		}
		if (this.consumableData.Length != GameDefine.MAX_EQUIP_ITEM_TEMP)
		{
			ConsumableData[] newArray = new ConsumableData[GameDefine.MAX_EQUIP_ITEM_TEMP];
			newArray.CopyArray(this.consumableData, null);
			this.consumableData = newArray;
		}
	}

	public void ClearChangeEquip()
	{
		// Walks the shared instance's players, not this object's, so called on a
		// DebugCreateInstance copy it still changes the singleton. Null slots are skipped.
		foreach (PlayerData playerData in GameData.Instance.playerData)
		{
			if (playerData != null)
			{
				if (playerData.isChangeEquip)
				{
					playerData.isChangeEquip = false;
				}
			}
		}
	}

	/// <summary>
	/// The wire message: each field is one section, and a null field means the section was not
	/// sent. RecieveData applies each non-null section, and CreateSendData fills a subset.
	/// </summary>
	public class NetworkData : SavedBaseData.NetworkData_Base
	{
		public PlayerData.NetworkData[] pl;

		public EquipItemData.NetworkData[] eq;

		public FormationData.NetworkData[] fm;

		public SelfData.NetworkData slf;

		public GameFlags.NetworkData scf;

		public GameFlags.NetworkData dgcf;

		public FriendData.NetworkData[] fr;

		public GiftData.NetworkData[] gf;

		public InvitationData.NetworkData iv;

		public BattleResultData.NetworkData br;

		public BattleReportData.NetworkData bre;

		public GameFlags.NetworkData cpf;

		public GameFlags.NetworkData cwf;

		public GameFlags.NetworkData csf;

		public GameFlags.NetworkData ccf;

		public GameFlags.NetworkData gdf;

		public ConsumableData.NetworkData[] ci;

		public SponsorData.NetworkData sp;

		public ShopData.NetworkData sh;

		public EmergencyReportData.NetworkData er;

		public EmergencyReportRewardReportData.NetworkData errr;

		public GameFlags.NetworkData cmf;

		public GameFlags.NetworkData mf;

		public MissionData.NetworkData ms;

		public PointRewardData.NetworkData[] prd;

		public RankingRewardData.NetworkData[] rrd;

		public GameFlags.NetworkData hdgcf;

		public PowerBuffData.NetworkData pbd;

		/// <summary>
		/// Applied first in RecieveData, before the arrays whose lengths depend on GameDefine.
		/// </summary>
		public DefineOverrideData.NetworkData dod;

		public EventWorkData.NetworkData evw;

		public DungeonEventRewardData.NetworkData der;

		public int[] all;

		/// <summary>
		/// An encoded settings blob that RecieveData decodes to binary and loads into
		/// ClientSettingData.
		/// </summary>
		public string ucs;

		public ServerMessage.NetworkData[] svm;

		public PointRewardData.NetworkData[] rmprd;

		public RankingRewardData.NetworkData[] rmrrd;

		/// <summary>
		/// Only the first ten values are used.
		/// </summary>
		public int[] ch;

		public PointRewardData.NetworkData[] ceprd;

		public NetworkDateTime.NetworkData ndt;

		public ForceEventData.NetworkData fed;

		public RankingInfo.NetworkData[] rkil;

		/// <summary>
		/// Read only when svm is also present.
		/// </summary>
		public bool csn;

		public MissionData.NetworkData wms;

		public MissionData.NetworkData ems;

		public LimitedMissionData.NetworkData emd;

		public WarGodData.NetworkData[] wg;

		public PremiumServiceData.NetworkData psd;

		public GroupRankingDataOne.NetworkData[] grd;

		public ServerDefineData.NetworkData def;

		public RankingBonusPlayerData.NetworkData[] rbp;

		/// <summary>
		/// Stored directly into GameWorkData.freeSearchInfo without conversion.
		/// </summary>
		public SearchInfoOutlineData[] fsi;

		public DungeonEventData.NetworkData[] ded;
	}
}
