/*
 * Holds the state of one dungeon run during battle: which dungeon or assault event and stage is
 * active, the turn, time and move limits, and the enemy lineup for each stage. Static table rows
 * are found through ConstData by chaining IDs, while assault values come from GameWorkData. One of
 * the two Init overloads starts a normal or an assault run, NextStage advances after checking
 * IsDungeonFinish, and GetBattleEnemy builds each stage's enemies. RWInside saves and restores the
 * fields. The enemy generators share cRandBattleEnemy, so the order of their random draws decides
 * the lineup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleStageData : SavedBaseData
{
	public int dungeonID { get; set; }

	/// <summary>
	/// Resolved by chaining dungeonID to dungeonDetail, then subDungeonID to dungeonSub, then
	/// categoryID to the category row; a zero ID at any link gives null.
	/// </summary>
	public ConstDungeonCategory dungeonCategory
	{
		get
		{
			int categoryID = this.dungeonCategoryID;
			if (categoryID > 0 && ConstData.Instance.dungeonCategory != null)
			{
				return ConstData.Instance.dungeonCategory[categoryID];
			}
			return null;
		}
	}

	public int dungeonCategoryID
	{
		get
		{
			ConstDungeonSub dungeonSub = this.dungeonSub;
			if (dungeonSub != null)
			{
				return dungeonSub.categoryID;
			}
			return 0;
		}
	}

	public ConstDungeonSub dungeonSub
	{
		get
		{
			int subID = this.dungeonSubID;
			if (subID > 0 && ConstData.Instance.dungeonSub != null)
			{
				return ConstData.Instance.dungeonSub[subID];
			}
			return null;
		}
	}

	public int dungeonSubID
	{
		get
		{
			ConstDungeonDetail dungeonDetail = this.dungeonDetail;
			if (dungeonDetail != null)
			{
				return dungeonDetail.subDungeonID;
			}
			return 0;
		}
	}

	public ConstDungeonDetail dungeonDetail
	{
		get
		{
			if (this.dungeonID > 0 && ConstData.Instance != null && ConstData.Instance.dungeonDetail != null)
			{
				return ConstData.Instance.dungeonDetail[this.dungeonID];
			}
			return null;
		}
	}

	/// <summary>
	/// Keyed by eventID, while the level row below is keyed by dungeonID, which holds the selected
	/// floor in assault runs.
	/// </summary>
	public ConstAssaultDungeon assaultDungeon
	{
		get
		{
			if (this.eventID > 0 && ConstData.Instance != null && ConstData.Instance.assaultDungeon != null)
			{
				return ConstData.Instance.assaultDungeon[this.eventID];
			}
			return null;
		}
	}

	public ConstAssaultDungeonLevel assaultDungeonDetail
	{
		get
		{
			if (this.dungeonID > 0 && ConstData.Instance != null && ConstData.Instance.assaultDungeonLevel != null)
			{
				return ConstData.Instance.assaultDungeonLevel[this.dungeonID];
			}
			return null;
		}
	}

	/// <summary>
	/// Read from the live assault user data, not from this object's fields, so it reflects the
	/// current difficulty choice.
	/// </summary>
	public ConstAssaultDifficulty assaultDungeonDifficulty
	{
		get
		{
			if (GameWorkData.Instance != null && GameWorkData.Instance.dataAssaultEvent != null && GameWorkData.Instance.dataAssaultEvent.dbAssaultData != null)
			{
				return ConstData.Instance.assaultDifficulty[GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nDifficultyID];
			}
			return null;
		}
	}

	/// <summary>
	/// An index of 0 reads the first order selection; any other value reads the second.
	/// </summary>
	public ConstAssaultOrder assaultDungeonOrder(int index)
	{
		if (GameWorkData.Instance != null && GameWorkData.Instance.dataAssaultEvent != null && GameWorkData.Instance.dataAssaultEvent.dbAssaultData != null)
		{
			if (index == 0)
			{
				return ConstData.Instance.assaultOrder[GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nOrderSelect1];
			}
			return ConstData.Instance.assaultOrder[GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nOrderSelect2];
		}
		return null;
	}

	public int eventID { get; set; }

	public int stage { get; set; }

	/// <summary>
	/// The stored value is kept, but reads give 0 whenever the active special rule has no time
	/// limit.
	/// </summary>
	public int limitTime
	{
		get
		{
			return (!GameWorkData.Instance.specialRule.isTimeLimit) ? 0 : this.__limitTime;
		}
		set
		{
			this.__limitTime = value;
		}
	}

	public int limitTurn { get; set; }

	public int limitMove { get; set; }

	/// <summary>
	/// Turns are stored shifted by 200 in offsetTurn, which is the field that gets saved. For
	/// example, setting 3 stores 203 and reading gives 3. A stored offsetTurn below 100 is returned
	/// as is.
	/// </summary>
	public int nowTurn
	{
		get
		{
			if (this.offsetTurn < 100)
			{
				return this.offsetTurn;
			}
			return this.offsetTurn - 200;
		}
		set
		{
			this.offsetTurn = value + 200;
		}
	}

	public int offsetTurn { get; set; }

	public int battleNum { get; set; }

	public bool thinkingTime { get; set; }

	public int damageDisp1 { get; set; }

	public int damageDisp2 { get; set; }

	/// <summary>
	/// Non-zero only when the debug player move cost switch is on.
	/// </summary>
	public float fMoveCost
	{
		get
		{
			return (!DebugData.Instance.isPlayerMoveCost) ? 0f : DebugData.Instance.fPlayerMoveCost;
		}
	}

	public int bossNum { get; set; }

	/// <summary>
	/// Assault runs index the one-shot reward table by the level's clear bonus. Otherwise the Hell
	/// or Normal reward of dungeonDetail is returned, so dungeonDetail must exist here.
	/// </summary>
	public ConstRewardOneShotDungeon oneShotReward
	{
		get
		{
			if (this.assaultEvent)
			{
				return ConstData.Instance.rewardOneShotDungeon[this.assaultDungeonDetail.nClearBonus];
			}
			if (this.eWorldType == WorldType.Hell)
			{
				if (this.dungeonDetail.oneShotRewardHell != null)
				{
					return this.dungeonDetail.oneShotRewardHell;
				}
				return null;
			}
			else
			{
				if (this.dungeonDetail.oneShotRewardNormal != null)
				{
					return this.dungeonDetail.oneShotRewardNormal;
				}
				return null;
			}
		}
	}

	public bool assaultEvent { get; set; }

	public int nGroupIndex { get; set; }

	public int nConsumable { get; set; }

	public int nLastIncrement { get; set; }

	public BattleStageData()
	{
		this.dungeonID = 0;
		this.eventID = 0;
		this.stage = 0;
		this.limitTime = 0;
		this.limitTurn = 0;
		this.battleNum = 0;
		this.stageID = 0;
		// The setter turns this into offsetTurn 200, but the next line overwrites it with 50, so
		// nowTurn reads 50 on a fresh object.
		this.nowTurn = 0;
		this.offsetTurn = 50;
		this.thinkingTime = false;
		this.damageDisp1 = 0;
		this.damageDisp2 = 0;
		this.assaultEvent = false;
		this.limitMove = 0;
		this.nGroupIndex = 0;
		this.nConsumable = 0;
		this.nLastIncrement = 0;
	}

	/// <summary>
	/// The param must be a SaveDataRWStatus. Fields are read or written only for battle-initial or
	/// full-progress data, in this fixed order, which is the stored layout. limitTime is written
	/// through its getter, so 0 is saved when the special rule has no time limit.
	/// </summary>
	protected override SavedBaseData RWInside(DataRW data, object param)
	{
		SaveDataRWStatus saveDataRWStatus = param as SaveDataRWStatus;
		if (saveDataRWStatus.isBattleInitialData() || saveDataRWStatus.isBattleProgressDataAll())
		{
			this.dungeonID = data.RW_MSU(this.dungeonID);
			this.eventID = data.RW_MSU(this.eventID);
			this.stage = data.RW_MSU(this.stage);
			this.limitTime = data.RW_MSU(this.limitTime);
			this.limitTurn = data.RW_MSU(this.limitTurn);
			this.offsetTurn = data.RW_MSU(this.offsetTurn);
			this.battleNum = data.RW_MSU(this.battleNum);
			this.thinkingTime = data.RW_MS(this.thinkingTime);
			this.damageDisp1 = data.RW_MSU(this.damageDisp1);
			this.damageDisp2 = data.RW_MSU(this.damageDisp2);
			this.stageID = data.RW_MSU(this.stageID);
			this.bossNum = data.RW_MSU(this.bossNum);
			// The enum goes through a uint so it uses the same serializer as the other numeric
			// fields.
			this.eWorldType = (WorldType)data.RW_MS((uint)this.eWorldType);
			this.assaultEvent = data.RW(this.assaultEvent);
			this.limitMove = data.RW_MSU(this.limitMove);
			this.nGroupIndex = data.RW_MSU(this.nGroupIndex);
			this.nConsumable = data.RW_MSU(this.nConsumable);
			this.nLastIncrement = data.RW_MSU(this.nLastIncrement);
		}
		return this;
	}

	public int GetStageBGID()
	{
		if (this.assaultEvent)
		{
			return this.assaultDungeonDetail.nBackground;
		}
		return this.dungeonDetail.battleBG;
	}

	public ConstBattleBG GetStageBGData()
	{
		if (this.assaultEvent)
		{
			return ConstData.Instance.battleBG[this.assaultDungeonDetail.nBackground];
		}
		return this.dungeonDetail.battleBGData;
	}

	/// <summary>
	/// Seeds the shared enemy RNG and records what SetSeed returns. Passing NoInitRand to
	/// GetBattleEnemy afterwards keeps this seed instead of reseeding.
	/// </summary>
	public void SetBattleEnemyGenerateRand(ulong uSeed)
	{
		this.uGetBattleEnemy_RandSeed = this.cRandBattleEnemy.SetSeed(uSeed);
	}

	/// <summary>
	/// The enemy source is chosen in priority order: a non-empty special-rule enemy list, then a
	/// one-shot reserved array, then generation from dungeon tables.
	/// </summary>
	public BattleEnemyData[] GetBattleEnemy(GameWorkData.ReadyBattleResourceFlag uFlag = GameWorkData.ReadyBattleResourceFlag.None)
	{
		if (GameWorkData.Instance.specialRule.enemyList != null)
		{
			int enemyCount = GameWorkData.Instance.specialRule.enemyList.ValidCountC<GameWorkData.SpecialRule.SpecialRuleEnemy>();
			if (enemyCount > 0)
			{
				BattleEnemyData[] enemies = new BattleEnemyData[enemyCount];
				int[] lineCounts = new int[3];
				lineCounts.Fill(0);
				enemyCount = 0;
				foreach (GameWorkData.SpecialRule.SpecialRuleEnemy specialRuleEnemy in GameWorkData.Instance.specialRule.enemyList.ValidListC<GameWorkData.SpecialRule.SpecialRuleEnemy>())
				{
					enemies[enemyCount] = new BattleEnemyData();
					enemies[enemyCount].Set(specialRuleEnemy.nID, specialRuleEnemy.nLevel, specialRuleEnemy.eLine, 0, 1, enemyCount, false);
					// HP is a percentage of max HP, and the multiply comes before the divide. For
					// example, max 1000 with nHP 50 gives 500.
					enemies[enemyCount].SetHP(enemies[enemyCount].GetMaxHP() * specialRuleEnemy.nHP / 100);
					lineCounts[(int)specialRuleEnemy.eLine]++;
					enemyCount++;
				}
				int[] lineIndices = new int[3];
				lineIndices.Fill(0);
				for (int i = 0; i < enemyCount; i++)
				{
					enemies[i].SetHorizion(lineIndices[(int)enemies[i].nLine], lineCounts[(int)enemies[i].nLine]);
					lineIndices[(int)enemies[i].nLine]++;
				}
				return enemies;
			}
			// An empty special-rule list is cleared together with the reserved data, so generation
			// below runs instead.
			GameWorkData.Instance.specialRule.enemyList = null;
			GameWorkData.Instance.enemyDataReserved = null;
		}
		if (GameWorkData.Instance.enemyDataReserved != null)
		{
			// The reserved lineup is handed out once and cleared, so the next call generates anew.
			BattleEnemyData[] enemyDataReserved = GameWorkData.Instance.enemyDataReserved;
			GameWorkData.Instance.enemyDataReserved = null;
			return enemyDataReserved;
		}
		if ((uFlag & GameWorkData.ReadyBattleResourceFlag.NoInitRand) == GameWorkData.ReadyBattleResourceFlag.None)
		{
			this.uGetBattleEnemy_RandSeed = this.cRandBattleEnemy.SetSeed();
		}
		if (this.assaultEvent)
		{
			ConstAssaultDungeonLevel assaultDungeonDetail = this.assaultDungeonDetail;
			int groupID = 0;
			int nEnemyLowerLimit = 0;
			int nEnemyUpperLimit = 0;
			int difficultyModifier = 0;
			// The modifier stays 0 when the current difficulty ID is not listed for this level.
			for (int i = 0; i < assaultDungeonDetail.nDifficulty.Length; i++)
			{
				if (assaultDungeonDetail.nDifficulty[i] == GameWorkData.Instance.dataAssaultEvent.dbAssaultData.nDifficultyID)
				{
					difficultyModifier = assaultDungeonDetail.nDifficultyModifier[i];
					break;
				}
			}
			// stage is zero-based and boss group levels are one-based, so stage 2 matches a boss
			// group level of 3. A match uses the boss level limits.
			for (int i = 0; i < assaultDungeonDetail.nBossGroup.Length; i++)
			{
				if (this.stage + 1 == assaultDungeonDetail.nBossGroupLevel[i])
				{
					groupID = assaultDungeonDetail.nBossGroup[i];
					nEnemyLowerLimit = assaultDungeonDetail.nBossLowerLimit;
					nEnemyUpperLimit = assaultDungeonDetail.nBossUpperLimit;
					break;
				}
			}
			if (groupID == 0)
			{
				// Only the leading positive group IDs count, up to the first non-positive entry.
				int groupCount = 0;
				for (int i = 0; i < assaultDungeonDetail.nDungeonGroup.Length; i++)
				{
					if (assaultDungeonDetail.nDungeonGroup[i] > 0)
					{
						groupCount++;
					}
					else
					{
						break;
					}
				}
				// This pick uses UnityEngine.Random, not the seeded cRandBattleEnemy. Because
				// Random.value can be exactly 1, the index is clamped, so with 4 groups a value of
				// 1.0 gives index 3.
				int groupIndex = Mathf.FloorToInt(UnityEngine.Random.value * (float)groupCount);
				if (groupIndex >= groupCount && groupCount > 0)
				{
					groupIndex = groupCount - 1;
				}
				groupID = assaultDungeonDetail.nDungeonGroup[groupIndex];
				nEnemyLowerLimit = assaultDungeonDetail.nEnemyLowerLimit;
				nEnemyUpperLimit = assaultDungeonDetail.nEnemyUpperLimit;
			}
			DungeonEnemyListID dungeonEnemyListID = default(DungeonEnemyListID);
			dungeonEnemyListID.listID = (ushort)groupID;
			// The level-add range is the chosen limits shifted by the difficulty modifier,
			// truncated to ushort.
			dungeonEnemyListID.levelAddMin = (ushort)(nEnemyLowerLimit + difficultyModifier);
			dungeonEnemyListID.levelAddMax = (ushort)(nEnemyUpperLimit + difficultyModifier);
			dungeonEnemyListID.eventID = 0;
			dungeonEnemyListID.rewardID = 0;
			if (dungeonEnemyListID.listID >= 0 && dungeonEnemyListID.listID < ConstData.Instance.dungeonEnemyList.Length)
			{
				ConstDungeonEnemyList constDungeonEnemyList = ConstData.Instance.dungeonEnemyList[(int)dungeonEnemyListID.listID];
				if (constDungeonEnemyList != null)
				{
					return this.GetBattleEnemy(constDungeonEnemyList, dungeonEnemyListID, uFlag);
				}
			}
		}
		else
		{
			ConstDungeonDetail dungeonDetail = this.dungeonDetail;
			if (dungeonDetail != null && dungeonDetail.enemyList != null && this.stage < dungeonDetail.enemyList.Length)
			{
				DungeonEnemyListID stageEnemyListID = dungeonDetail.enemyList[this.stage];
				if (stageEnemyListID.listID >= 0 && stageEnemyListID.listID < ConstData.Instance.dungeonEnemyList.Length)
				{
					ConstDungeonEnemyList stageEnemyList = ConstData.Instance.dungeonEnemyList[(int)stageEnemyListID.listID];
					if (stageEnemyList != null)
					{
						// Only normal dungeons get the dungeon passive. Assault lineups return
						// without it.
						return this.AppendDungeonPassive(this.GetBattleEnemy(stageEnemyList, stageEnemyListID, uFlag));
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Builds a fixed 30-slot array in which slots past the generated count stay null. It also
	/// copies the list's bossNum into this object.
	/// </summary>
	protected BattleEnemyData[] GetBattleEnemy(ConstDungeonEnemyList enemy, DungeonEnemyListID enemyListID, GameWorkData.ReadyBattleResourceFlag uFlag)
	{
		BattleEnemyData[] result = new BattleEnemyData[30];
		int count = 0;
		ConstDungeonEnemyDetail[] selected = new ConstDungeonEnemyDetail[30];
		this.bossNum = enemy.bossNum;
		EnemyLine treasureLine = EnemyLine.Invalid;
		// A treasure enemy joins only if the flag allows it, one exists with a positive ID, and
		// its appear round equals stage+1.
		if ((uFlag & GameWorkData.ReadyBattleResourceFlag.NoTreasureEnemy) == GameWorkData.ReadyBattleResourceFlag.None && GameData.Instance.battleResultData != null && GameData.Instance.battleResultData.treasureEnemy != null && GameData.Instance.battleResultData.treasureEnemy.nEnemyID > 0 && GameData.Instance.battleResultData.treasureEnemy.nAppearRound == this.stage + 1)
		{
			// The line is rolled from 0 to 2 and stepped down while the line below it has no
			// slots, stopping at 1. The roll is drawn even in assault runs, which shifts later
			// random draws although no treasure enemy is added there.
			treasureLine = (EnemyLine)this.cRandBattleEnemy.rand(3u);
			while ((int)treasureLine > 1 && enemy.lineMax[(int)treasureLine - 1] <= 0)
			{
				treasureLine = (EnemyLine)((int)treasureLine - 1);
			}
		}
		for (int i = 0; i < 3; i++)
		{
			int selectedCount = 0;
			if (enemy.lineMax[i] > 0)
			{
				ConstDungeonEnemyDetail[] candidates = new ConstDungeonEnemyDetail[30];
				int candidateCount = 0;
				int totalRate = 0;
				for (int j = 0; j < enemy.detail[i].Length; j++)
				{
					ConstDungeonEnemyDetail candidate = enemy.detail[i][j];
					if (candidate.isValid())
					{
						ConstDungeonEnemyDetail entry = enemy.detail[i][j];
						// Rate-0 entries are fixed picks, taken in table order up to lineMax.
						// Entries with a rate form the weighted pool.
						if (entry.rate == 0)
						{
							if (selectedCount < enemy.lineMax[i])
							{
								selected[selectedCount] = enemy.detail[i][j];
								selectedCount++;
							}
						}
						else
						{
							int previousRate = totalRate;
							ConstDungeonEnemyDetail weighted = enemy.detail[i][j];
							totalRate = previousRate + (int)weighted.rate;
							candidates[candidateCount] = enemy.detail[i][j];
							candidateCount++;
						}
					}
				}
				// A weighted draw without replacement. For example, with rates 10 and 30 (total
				// 40) and a roll of 25, subtracting 10 leaves 15 and subtracting 30 goes negative,
				// so the second entry is picked. It then leaves the pool by swapping with the last
				// entry, and the total drops to 10.
				while (selectedCount < enemy.lineMax[i] && candidateCount > 0)
				{
					int roll = this.cRandBattleEnemy.rand((uint)totalRate);
					for (int j = 0; j < candidateCount; j++)
					{
						roll -= (int)candidates[j].rate;
						if (roll < 0)
						{
							totalRate -= (int)candidates[j].rate;
							selected[selectedCount] = candidates[j];
							selectedCount++;
							candidates[j] = candidates[--candidateCount];
							break;
						}
					}
				}
			}
			if (!this.assaultEvent && (int)treasureLine == i)
			{
				// The treasure enemy is added after the line's picks, even beyond lineMax. It
				// takes the dungeon's Hell or Normal level.
				selected[selectedCount] = default(ConstDungeonEnemyDetail);
				selected[selectedCount].enemyID = (ushort)GameData.Instance.battleResultData.treasureEnemy.nEnemyID;
				selected[selectedCount].level = (ushort)((this.eWorldType != WorldType.Hell) ? this.dungeonDetail.levelNormal : this.dungeonDetail.levelHell);
				selected[selectedCount].line = (short)i;
				selected[selectedCount].horizon = 0;
				selected[selectedCount].rate = 0;
				selectedCount++;
			}
			if (selectedCount > 0)
			{
				// A Fisher–Yates style shuffle: a random remaining entry moves into slot j of the
				// new array, and the gap it leaves is filled with selected[j].
				ConstDungeonEnemyDetail[] shuffled = new ConstDungeonEnemyDetail[selectedCount];
				for (int j = selectedCount; j-- > 0; )
				{
					int pick = this.cRandBattleEnemy.rand((uint)(j + 1));
					shuffled[j] = selected[pick];
					selected[pick] = selected[j];
				}
				// Entries with a non-zero horizon are then sorted ascending among themselves.
				// Horizon-0 entries keep their shuffled positions.
				for (int j = 0; j < selectedCount - 1; j++)
				{
					if (shuffled[j].horizon != 0)
					{
						for (int k = j + 1; k < selectedCount; k++)
						{
							if (shuffled[k].horizon != 0 && shuffled[j].horizon > shuffled[k].horizon)
							{
								ConstDungeonEnemyDetail swap = shuffled[j];
								shuffled[j] = shuffled[k];
								shuffled[k] = swap;
							}
						}
					}
				}
				for (int j = 0; j < selectedCount; j++)
				{
					if (count < 30)
					{
						// With min 2 and max 4, rand(3) gives 0 to 2, so levelAdd is 2 to 4. Hell
						// extra levels and the coop event bonus are added on top.
						int levelAdd = (int)enemyListID.levelAddMin;
						if (enemyListID.levelAddMax > enemyListID.levelAddMin)
						{
							levelAdd += this.cRandBattleEnemy.rand((uint)enemyListID.levelAddMax - (uint)enemyListID.levelAddMin + 1u);
						}
						if (this.eWorldType == WorldType.Hell)
						{
							levelAdd += this.dungeonDetail.nExtraAddLevel;
						}
						if (GameWorkData.Instance.dataCoopEventBattle.isValid())
						{
							levelAdd += GameWorkData.Instance.dataCoopEventBattle.nAddLV;
						}
						// j is the position within the line, and count serves as the actor ID
						// across all three lines.
						result[count] = this.GetEnemyBattleData(shuffled[j], levelAdd, (EnemyLine)i, j, selectedCount, count);
						count++;
					}
				}
			}
		}
		return result;
	}

	protected BattleEnemyData GetEnemyBattleData(ConstDungeonEnemyDetail detail, int nLevelAdd, EnemyLine line, int nHorizon, int nHorizonTotal, int nActorID)
	{
		BattleEnemyData battleEnemyData = new BattleEnemyData();
		bool isLame = false;
		// Bit 16 of the table's line value marks the enemy as lame. The line itself is passed in
		// separately.
		if ((detail.line & 16) != 0)
		{
			isLame = true;
		}
		battleEnemyData.Set(detail.enemyID, detail.level + nLevelAdd, line, nHorizon, nHorizonTotal, nActorID, isLame);
		return battleEnemyData;
	}

	/// <summary>
	/// Bosses always receive the dungeon passive. Other enemies without one become candidates, and
	/// a random count of them, clamped by nPassiveMin and nPassiveMax, also receives it. If both
	/// bounds are 0, only bosses get it.
	/// </summary>
	protected BattleEnemyData[] AppendDungeonPassive(BattleEnemyData[] enemyList)
	{
		if (this.dungeonDetail.nPassiveID > 0)
		{
			List<int> candidates = new List<int>();
			for (int i = 0; i < enemyList.Length; i++)
			{
				if (enemyList[i] != null)
				{
					if (enemyList[i].isBoss)
					{
						enemyList[i].nDungeonPassiveID = this.dungeonDetail.nPassiveID;
					}
					else if (enemyList[i].nDungeonPassiveID == 0)
					{
						candidates.Add(i);
					}
				}
			}
			if (this.dungeonDetail.nPassiveMax != 0 || this.dungeonDetail.nPassiveMin != 0)
			{
				int maxCount = candidates.Count;
				if (this.dungeonDetail.nPassiveMax > 0 && this.dungeonDetail.nPassiveMax < maxCount)
				{
					maxCount = this.dungeonDetail.nPassiveMax;
				}
				// For example, with 5 candidates, a max of 3 and a min of 1, rand(4) gives 0 to 3,
				// and a 0 is raised to 1.
				int passiveCount = this.cRandBattleEnemy.rand(maxCount + 1);
				if (passiveCount < this.dungeonDetail.nPassiveMin)
				{
					passiveCount = this.dungeonDetail.nPassiveMin;
				}
				if (passiveCount > 0)
				{
					if (passiveCount >= candidates.Count)
					{
						foreach (int index in candidates)
						{
							enemyList[index].nDungeonPassiveID = this.dungeonDetail.nPassiveID;
						}
					}
					else
					{
						for (int j = 0; j < passiveCount; j++)
						{
							// rand(candidates.Count) is used with an int argument, unlike the
							// uint calls elsewhere.
							int pick = this.cRandBattleEnemy.rand(candidates.Count);
							enemyList[candidates[pick]].nDungeonPassiveID = this.dungeonDetail.nPassiveID;
							candidates.RemoveAt(pick);
						}
					}
				}
			}
			candidates.Clear();
		}
		return enemyList;
	}

	/// <summary>
	/// Starts a normal or Hell run. A missing dungeon row falls back to one battle with thinking
	/// time on and no limits. Setting nowTurn to 0 stores offsetTurn 200.
	/// </summary>
	public void Init(int _dungeonID, WorldType _eWorldType, int _eventID = 0)
	{
		this.assaultEvent = false;
		this.dungeonID = _dungeonID;
		this.eWorldType = _eWorldType;
		this.eventID = _eventID;
		this.nGroupIndex = 0;
		this.nConsumable = GameWorkData.Instance.nConsumable;
		ConstDungeonDetail dungeonDetail = this.dungeonDetail;
		if (dungeonDetail != null)
		{
			this.limitTime = dungeonDetail.limitTime;
			this.limitTurn = dungeonDetail.limitTurn;
			this.battleNum = dungeonDetail.battleNum;
			this.thinkingTime = dungeonDetail.thinkingTime;
			this.damageDisp1 = dungeonDetail.damageDisp1;
			this.damageDisp2 = dungeonDetail.damageDisp2;
			this.limitMove = dungeonDetail.nMoveLimit;
		}
		else
		{
			this.limitTime = 0;
			this.limitTurn = 0;
			this.battleNum = 1;
			this.thinkingTime = true;
			this.damageDisp1 = 0;
			this.damageDisp2 = 0;
			this.limitMove = 0;
		}
		this.nowTurn = 0;
		this.stage = 0;
		this.stageID = 0;
		this.nLastIncrement = 0;
	}

	/// <summary>
	/// Starts an assault run from the selected floor, event and formation. The move limit comes
	/// from selectedDiff.
	/// </summary>
	public void Init()
	{
		this.eWorldType = WorldType.Normal;
		this.dungeonID = GameWorkData.Instance.dataAssaultEvent.selectedFloor;
		this.eventID = GameWorkData.Instance.dataAssaultEvent.selectedData.nEventID;
		this.nGroupIndex = GameWorkData.Instance.dataAssaultEvent.selectFormation;
		this.nConsumable = GameWorkData.Instance.nConsumable;
		this.assaultEvent = true;
		AssaultUserData dbAssaultData = GameWorkData.Instance.dataAssaultEvent.dbAssaultData;
		ConstAssaultDungeon constAssaultDungeon = ConstData.Instance.assaultDungeon[this.eventID];
		ConstAssaultDungeonLevel constAssaultDungeonLevel = ConstData.Instance.assaultDungeonLevel[this.dungeonID];
		ConstAssaultDifficulty constAssaultDifficulty = ConstData.Instance.assaultDifficulty[GameWorkData.Instance.dataAssaultEvent.selectedDiff];
		if (constAssaultDungeon != null && constAssaultDungeonLevel != null && constAssaultDifficulty != null)
		{
			this.limitTime = 0;
			this.limitTurn = constAssaultDungeon.nRemain;
			this.battleNum = constAssaultDungeonLevel.nBattleNum;
			this.thinkingTime = true;
			this.damageDisp1 = 0;
			this.damageDisp2 = 0;
			this.limitMove = constAssaultDifficulty.nMove;
			// Turns already spent equal the event's turn allowance minus the user's remaining
			// turns. For example, 10 - 7 gives turn 3.
			this.nowTurn = constAssaultDungeon.nRemain - dbAssaultData.nRemain;
		}
		else
		{
			this.limitTime = 0;
			this.limitTurn = 0;
			this.battleNum = 1;
			this.thinkingTime = true;
			this.damageDisp1 = 0;
			this.damageDisp2 = 0;
			this.nowTurn = 0;
		}
		this.stage = 0;
		this.stageID = 0;
		this.nLastIncrement = 0;
	}

	/// <summary>
	/// Tells whether the current stage is the last one. Assault runs compare against the level's
	/// battle count. Normal runs end at 8 stages, at the end of the enemy list, or when the next
	/// entry's listID is 0.
	/// </summary>
	public bool IsDungeonFinish()
	{
		bool result = false;
		if (this.assaultEvent)
		{
			if (this.stage + 1 >= this.assaultDungeonDetail.nBattleNum)
			{
				result = true;
			}
		}
		else if (this.stage + 1 >= 8)
		{
			result = true;
		}
		else
		{
			ConstDungeonDetail dungeonDetail = this.dungeonDetail;
			if (this.stage + 1 >= dungeonDetail.enemyList.Length)
			{
				result = true;
			}
			else if (dungeonDetail.enemyList[this.stage + 1].listID <= 0)
			{
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// The finish check runs before the increment, so the result describes the stage just played.
	/// stage and stageID advance even when the run is over.
	/// </summary>
	public bool NextStage()
	{
		bool result = this.IsDungeonFinish();
		this.stageID++;
		this.stage++;
		return result;
	}

	/// <summary>
	/// Chooses Hell or Normal rewards and enemy levels, and adds Hell extra levels.
	/// </summary>
	public WorldType eWorldType;

	private int __limitTime;

	/// <summary>
	/// Reset by Init, advanced with stage by NextStage, and saved by RWInside.
	/// </summary>
	private int stageID;

	public ulong uGetBattleEnemy_RandSeed;

	/// <summary>
	/// One generator is shared by lineup, treasure-line and passive draws, so adding or removing a
	/// draw changes every later result for the same seed.
	/// </summary>
	private GameRand cRandBattleEnemy = new GameRand();
}
