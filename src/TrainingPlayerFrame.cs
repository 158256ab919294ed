/*
 * Animates a unit's level and experience rising: a bar fills one segment at a time, the level and
 * the derived HP, attack and speed texts refresh on each level gained, the max level counts up one
 * step each time accumulated time passes 1.0, and popup windows open for passives or class changes
 * unlocked by the new level. SetParam must run before OnStart, which reads the level table with
 * the stored level. SetExpAll hands OnUpdate the next segment and signals each level gained, while
 * OnUpdate drains it a little every frame. SkipToEnd jumps straight to the final display; both
 * paths finish by setting bEnd.
 */
using UnityEngine;

public class TrainingPlayerFrame : KTUIWindowBase
{
	public GameObject				objLevel;
	public GameObject				objExpBar;
	public GameObject				objAddExpBar;
	public GameObject				objMaxLevel;
	public GameObject				objPassiveWindow;
	public GameObject				objClassChangeWindow;
	public GameObject				objposWin1;
	public GameObject				objposWin2;

	public PlayerData				playerData;
	
	/// <summary>
	/// Snapshot taken in SetParam; compared with the running values to colour increases and to find
	/// unlock levels crossed.
	/// </summary>
	private int						nStartLevel;
	private int						nStartMaxLevel;
	private int						nStartExp;
	
	/// <summary>
	/// Running values that the animation advances toward the nAfter targets.
	/// </summary>
	public int						nLevel;
	public int						nMaxLevel;
	public int						nExp;
	
	public int						nAfterLevel;
	public int						nAfterMaxLevel;
	public int						nAfterExp;

	/// <summary>
	/// Set by the second SetParam; when true, OnStart shows the given after-stat numbers instead of
	/// computing them, and SkipToEnd only raises bEnd.
	/// </summary>
	private bool					bUseReiso;
	private int						nHP;
	private int						nAtk;
	private int						nDef;
	private int						nAfterHP;
	private int						nAfterAtk;
	private int						nAfterDef;
	
	public bool						bEnd;
	public bool						bLevelUp;
	
	/// <summary>
	/// nAddExp is experience already drained into the current segment; nAddExpLevelAll is what
	/// remains of it, and zero or less means the segment is done.
	/// </summary>
	private int						nAddExp;
	private int						nAddExpLevelAll;
	
	/// <summary>
	/// Accumulated by AddTime and reset at each max-level step.
	/// </summary>
	private float					fTime;

	public GameObject		objParamHP;
	public GameObject		objParamAtk;
	public GameObject		objParamSpd;
	
	// 別スクリプトから呼ばれるとき用
	protected override void OnAwake()
	{
		base.OnAwake();
	}

	// 初期化はこっち
	protected override void OnStart()
	{
		base.OnStart();
		
		// Indexed by the starting level, so SetParam must have run; this entry is the amount that
		// fills the bar at that level.
		uint levelExp = ConstData.Instance.playerLevel[nLevel].unExp;
		objLevel.ChangeText(nLevel.ToString());
		objMaxLevel.ChangeText(nMaxLevel.ToString());
		
		// 各パラメータを取得
		if(objParamHP == null) objParamHP = gameObject.FindFromNameInChild("Param_Hp", int.MaxValue);
		if(objParamAtk == null) objParamAtk = gameObject.FindFromNameInChild("Param_Attack", int.MaxValue);
		if(objParamSpd == null) objParamSpd = gameObject.FindFromNameInChild("Param_Speed", int.MaxValue);
		// 各パラメータ
		if(bUseReiso == true)
		{
			objParamHP.ChangeText(nAfterHP.ToString());
			objParamAtk.ChangeText(nAfterAtk.ToString());
			objParamSpd.ChangeText(nAfterDef.ToString());
			if(nAfterHP > nHP) objParamHP.SetObjectColor(GameColor.PlusValue);
			if(nAfterAtk > nAtk) objParamAtk.SetObjectColor(GameColor.PlusValue);
			if(nAfterDef > nDef) objParamSpd.SetObjectColor(GameColor.PlusValue);
		}
		else
		{
			// Stats come from a battle unit built from playerData at the current level, the same
			// way each level-up refreshes them.
			playerData.nLevel = nLevel;
			BattlePlayerData battlePlayer = new BattlePlayerData(playerData, new PlayerPosID(), false, false, BattleActorData.ActorType.Normal);
			objParamHP.ChangeText(battlePlayer.GetMaxHP().ToString());
			objParamAtk.ChangeText(battlePlayer.GetAttack(false).ToString());
			objParamSpd.ChangeText(battlePlayer.GetSpeed().ToString());
		}
		
		// Both bars start at the starting experience share, capped at 1; e.g. 30 of 100 gives 0.3.
		KTUIBar bar = objAddExpBar.GetComponent<KTUIBar>();
		int exp = nStartExp;
		float rate = exp / (float)levelExp;
		if(rate > 1.0f) rate = 1.0f;
		bar.rate = rate;
		
		bar = objExpBar.GetComponent<KTUIBar>();
		rate = 0;
		exp = nStartExp;
		rate = exp / (float)levelExp;
		if(rate > 1.0f) rate = 1.0f;
		bar.rate = rate;
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		// SetExpAll returns true only when it starts a segment for a higher level, so the level
		// goes up once per segment; it also refills an empty segment before the popup check below
		// sees it.
		if(SetExpAll())
		{
			bLevelUp = true;
			nLevel++;
		}
		else bLevelUp = false;
		
		// The max level climbs independently of experience, one step whenever the accumulated time
		// passes 1.0.
		if(nMaxLevel < nAfterMaxLevel)
		{
			AddTime();
			if(fTime > 1.0f)
			{
				fTime = 0;
				nMaxLevel++;
			}
		}
		
		if(bLevelUp == true)
		{
			objLevel.ChangeText(nLevel.ToString());
			
			playerData.nLevel = nLevel;
			BattlePlayerData battlePlayer = new BattlePlayerData(playerData, new PlayerPosID(), false, false, BattleActorData.ActorType.Normal);
			objParamHP.ChangeText(battlePlayer.GetMaxHP().ToString());
			objParamAtk.ChangeText(battlePlayer.GetAttack(false).ToString());
			objParamSpd.ChangeText(battlePlayer.GetSpeed().ToString());
			
			if(nLevel > nStartLevel)
			{
				objLevel.SetObjectColor(GameColor.PlusValue);
				objParamHP.SetObjectColor(GameColor.PlusValue);
				objParamAtk.SetObjectColor(GameColor.PlusValue);
				objParamSpd.SetObjectColor(GameColor.PlusValue);
			}
		}
		
		objMaxLevel.ChangeText(nMaxLevel.ToString());
		if(nMaxLevel > nStartMaxLevel) objMaxLevel.SetObjectColor(GameColor.PlusValue);
		
		// ポップアップ
		if(nAddExpLevelAll <= 0 && nMaxLevel >= nAfterMaxLevel)
		{
			int count = 0;
			bEnd = true;
			
			for (int j = 0; j < 3; ++j)
			{
				if (nStartLevel < ConstData.Instance.playerRarity[playerData.nRare].passiveOpenLevel[j] &&
				    ConstData.Instance.playerRarity[playerData.nRare].passiveOpenLevel[j] <= nLevel)
				{
					objPassiveWindow.SetActive(true);
					count++;
					break;
				}
			}
		
			if (ProgressManager.IsCorpsClassChangeEnabled())
			{
				for (int idx = 0; idx < ConstData.Instance.jobGrade.Length; ++idx)
				{
					if (ConstData.Instance.jobGrade[idx] != null &&
					    ConstData.Instance.jobGrade[idx].isEnable &&
					    nStartLevel < ConstData.Instance.jobGrade[idx].nEnableLevel &&
					    ConstData.Instance.jobGrade[idx].nEnableLevel <= nLevel)
					{
						objClassChangeWindow.SetActive(true);
						count++;
						break;
					}
				}
			}
			
			// When both windows open, they are placed at the two marker objects' positions instead
			// of their own.
			if(count > 1)
			{			
				objPassiveWindow.transform.localPosition = new Vector3(objposWin1.transform.localPosition.x, 
					objposWin1.transform.localPosition.y, objposWin1.transform.localPosition.z);
				objClassChangeWindow.transform.localPosition = new Vector3(objposWin2.transform.localPosition.x, 
					objposWin2.transform.localPosition.y, objposWin2.transform.localPosition.z);		
			}
		}
		
		if(bEnd == true) return;
		
		uint levelExp = ConstData.Instance.playerLevel[nLevel].unExp;
		
		KTUIBar bar = objAddExpBar.GetComponent<KTUIBar>();
		
		
		if(nAddExpLevelAll > 0)
		{
			// At least 1 per frame, otherwise levelExp times DeltaTime, clamped to what remains;
			// e.g. levelExp 100 and a delta of 0.05 drain 5.
			int addExp = System.Math.Max(1, (int)(GameMath.DeltaTime() * levelExp));
			if(addExp > nAddExpLevelAll) addExp = nAddExpLevelAll;
			nAddExpLevelAll -= addExp;
			nAddExp += addExp;
		}

		// The add bar shows gained experience on top of the starting amount while still at the
		// starting level; the base bar keeps the starting share there and is empty at any later
		// level.
		int exp = nAddExp;
		if(nLevel == nStartLevel) exp += nStartExp;
		
		float rate = exp / (float)levelExp;
		if(rate > 1.0f) rate = 1.0f;
		bar.rate = rate;
		
		bar = objExpBar.GetComponent<KTUIBar>();
		rate = 0;
		
		exp = 0;
		if(nLevel == nStartLevel) exp += nStartExp;
		
		rate = exp / (float)levelExp;
		if(rate > 1.0f) rate = 1.0f;
		bar.rate = rate;
	}

	/// <summary>
	/// When the current segment is done, starts the next one: the final level gets nAfterExp, any
	/// level before it the full playerLevel[nLevel+1] amount, with nAddExp cleared. E.g. from level
	/// 5 to 7 with nAfterExp 20: at 5 it loads the level 6 amount, at 6 it loads 20, at 7 it
	/// returns false.
	/// </summary>
	public bool SetExpAll()
	{
		// 次の経験値を取りに行こう
		if(nAddExpLevelAll <= 0)
		{
			// レベルアップはどこか
			if(nLevel == nAfterLevel) return false;
			if(nLevel + 1 >= nAfterLevel)
			{
				nAddExpLevelAll = nAfterExp;
				nAddExp = 0;
			}
			else
			{
				uint after = ConstData.Instance.playerLevel[nLevel+1].unExp;
				nAddExpLevelAll = (int)after;
				nAddExp = 0;
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Besides storing the values, sets the first segment: the rest of the current level if the
	/// level will rise, else just the gained amount; e.g. exp 30 with a level amount of 100 gives
	/// 70, and the same level with after exp 50 gives 20.
	/// </summary>
	public void SetParam(int level, int maxlevel, int exp, int afterLevel, int afterMaxLevel, int afterExp, PlayerData player)
	{
		nStartLevel = level;
		nStartMaxLevel = maxlevel;
		nStartExp = exp;
		
		nLevel = level;
		nMaxLevel = maxlevel;
		nExp = exp;
		
		nAfterLevel = afterLevel;
		nAfterMaxLevel = afterMaxLevel;
		nAfterExp = afterExp;
		
		if(level < afterLevel)
		{
			nAddExpLevelAll = (int)ConstData.Instance.playerLevel[nLevel].unExp - exp;
		}
		else
		{
			nAddExpLevelAll = afterExp - exp;
		}
		
		playerData = player;
	}

	public void SetParam(bool bReiso, int hp, int atk, int def, int afterHp, int afterAtk, int afterDef)
	{
		bUseReiso = bReiso;
		nHP = hp;
		nAfterHP = afterHp;
		nAtk = atk;
		nAfterAtk = afterAtk;
		nDef = def;
		nAfterDef = afterDef;
	}
	
	/// <summary>
	/// Only the max-level stepping in OnUpdate reads the total.
	/// </summary>
	public void AddTime()
	{
		fTime += GameMath.DeltaTime();
	}
	
	/// <summary>
	/// Puts every text and bar in its final state at once and runs the same unlock checks; the base
	/// bar keeps the starting share only when the level did not change.
	/// </summary>
	public void SkipToEnd()
	{
		if (bUseReiso == true)
		{
			bEnd = true;
			return;
		}
		
		nLevel = nAfterLevel;
		nMaxLevel = nAfterMaxLevel;
		
		objLevel.ChangeText(nLevel.ToString());
		playerData.nLevel = nLevel;
		BattlePlayerData battlePlayer = new BattlePlayerData(playerData, new PlayerPosID(), false, false, BattleActorData.ActorType.Normal);
		objParamHP.ChangeText(battlePlayer.GetMaxHP().ToString());
		objParamAtk.ChangeText(battlePlayer.GetAttack(false).ToString());
		objParamSpd.ChangeText(battlePlayer.GetSpeed().ToString());
			
		if(nLevel > nStartLevel)
		{
			objLevel.SetObjectColor(GameColor.PlusValue);
			objParamHP.SetObjectColor(GameColor.PlusValue);
			objParamAtk.SetObjectColor(GameColor.PlusValue);
			objParamSpd.SetObjectColor(GameColor.PlusValue);
		}

	
			
		objMaxLevel.ChangeText(nAfterMaxLevel.ToString());
		if(nAfterMaxLevel > nStartMaxLevel) objMaxLevel.SetObjectColor(GameColor.PlusValue);
		
		uint levelExp = ConstData.Instance.playerLevel[nAfterLevel].unExp;
		
		KTUIBar bar = objAddExpBar.GetComponent<KTUIBar>();
		
		float rate = nAfterExp / (float)levelExp;
		if(rate > 1.0f) rate = 1.0f;
		bar.rate = rate;
		
		bar = objExpBar.GetComponent<KTUIBar>();
		
		if(nAfterLevel == nStartLevel)
		{
			rate = nStartExp / (float)levelExp;
			if(rate > 1.0f) rate = 1.0f;
		}
		else rate = 0.0f;
		bar.rate = rate;
		
		
		int count = 0;
		
		// Passive thresholds are checked against nAfterLevel and class grades against nLevel,
		// which equals it here.
		for (int j = 0; j < 3; ++j)
		{
			if (nStartLevel < ConstData.Instance.playerRarity[playerData.nRare].passiveOpenLevel[j] &&
			    ConstData.Instance.playerRarity[playerData.nRare].passiveOpenLevel[j] <= nAfterLevel)
			{
				objPassiveWindow.SetActive(true);
				count++;
				break;
			}
		}
		
		if (ProgressManager.IsCorpsClassChangeEnabled())
		{
			for (int idx = 0; idx < ConstData.Instance.jobGrade.Length; ++idx)
			{
				if (ConstData.Instance.jobGrade[idx] != null &&
				    ConstData.Instance.jobGrade[idx].isEnable &&
				    nStartLevel < ConstData.Instance.jobGrade[idx].nEnableLevel &&
				    ConstData.Instance.jobGrade[idx].nEnableLevel <= nLevel)
				{
					objClassChangeWindow.SetActive(true);
					count++;
					break;
				}
			}
		}
		
		if(count > 1)
		{
			objPassiveWindow.transform.localPosition = new Vector3(objposWin1.transform.localPosition.x, 
				objposWin1.transform.localPosition.y, objposWin1.transform.localPosition.z);
			objClassChangeWindow.transform.localPosition = new Vector3(objposWin2.transform.localPosition.x, 
				objposWin2.transform.localPosition.y, objposWin2.transform.localPosition.z);		
		}

		bEnd = true;
	}
}
