/*
 * Runs the scene where the player picks a leader. OnStart reads the current leader from GameData,
 * sets up one of two list widgets chosen by ClientSettingData.Instance.isOptimizedList, and calls
 * Refresh. Refresh recomputes HP, attack and speed for leaderPlayer from base stats, equipment,
 * job rank, power and enlighten bonuses and passive skills, and writes them into named child
 * objects, with a second "New" row coloured against the first. A pick from the list only changes
 * leaderPlayer and selectedPlayer locally. The server hears of it only when the confirm button
 * starts SendLeader, which reloads GameData and reads the leader back from it.
 */
using System.Collections;
using UnityEngine;

public class SetupCorpsLeaderMain : SceneMainBase
{
	/// <summary>
	/// Only one of these two lists is used per visit, chosen in OnStart by bUseGridList, and
	/// SendLeader refreshes that same one after a successful change.
	/// </summary>
	public PlayerSelectSMain	playerSelect;
	public PlayerSelectSGrid	playerSelectG;

	/// <summary>
	/// Refresh reads only this field, and list picks overwrite it before the server confirms, so it
	/// can differ from the leader stored in GameData until SendLeader succeeds.
	/// </summary>
	protected PlayerData	leaderPlayer;							/// 現在のリーダー
	/// <summary>
	/// Its uniqueID is what SendLeader posts; every assignment in this class sets it to the same
	/// player as leaderPlayer.
	/// </summary>
	protected PlayerData	selectedPlayer;							/// リスト上で選択されているプレイヤー

	/// <summary>
	/// Holds the open status panel. While it is non-null, PlayerFace presses do not open a second
	/// one, and OnPlayerStatusExit resets it.
	/// </summary>
	private PlayerStatus playerStatus;

	/// <summary>
	/// The obj* fields are passed by ref to FindFromNameInChildWithCache together with the child's
	/// name, serving as the cached reference for that child.
	/// </summary>
	public GameObject	objButtonSNSTwitter;
	public GameObject	objPlayerFace;
	public GameObject	objPlayerName;
	public GameObject	objParamHP;
	public GameObject	objParamAttack;
	public GameObject	objParamSpeed;
	public GameObject	objParamHPNew;
	public GameObject	objParamAttackNew;
	public GameObject	objParamSpeedNew;

	/// <summary>
	/// Copied once in OnStart, so changing the setting during the scene does not switch list
	/// widgets.
	/// </summary>
	private bool		bUseGridList;

	protected override void OnAwake()
	{
		base.OnAwake();
		
		Hook_HelpMessage();
	}
	
	protected override void OnStart()
	{
		base.OnStart();
		
		this.bUseGridList	= ClientSettingData.Instance.isOptimizedList;
		
		// Re-enables key input that was held off under the SwitchScene reason.
		MouseManager_InputPlane.Instance.EnableKey(MouseManager_InputPlane.KeyDisableReason.SwitchScene);
		this.leaderPlayer	= GameData.Instance.selfData.GetLeader();
		this.selectedPlayer	= this.leaderPlayer;
		
		// The grid list gets a receiver object and the method name OnSelectPlayerGrid, with at
		// most one selection in SetLeader mode. The other list gets OnSelectPlayer, which takes a
		// Result wrapper instead of a bare PlayerData.
		if (this.bUseGridList)
		{
			this.playerSelectG.gameObject.SetActive(true);
			
			this.playerSelectG.mode				= PlayerSelectSGrid.Mode.SetLeader;
			this.playerSelectG.nMaxSelection	= 1;
			this.playerSelectG.objReceiver		= this.gameObject;
			this.playerSelectG.szOnSelect		= "OnSelectPlayerGrid";
		}
		else
		{
			this.playerSelect.gameObject.SetActive(true);

			this.playerSelect.SetMode_SetLeader();
			this.playerSelect.methodSelected = "OnSelectPlayer";
		}

		// The share button is handled in OnPushButton only when NetConf.IsYahooCollab is set, so
		// otherwise it is hidden here.
		if (!NetConf.IsYahooCollab)
		{
			GameObject object_Button_SNS_Twitter = gameObject.FindFromNameInChildWithCache ("Button_SNS_Twitter", ref this.objButtonSNSTwitter);
			if (object_Button_SNS_Twitter)
				object_Button_SNS_Twitter.SetActive(false);
		}

		// Must run after leaderPlayer is assigned above, because Refresh dereferences it without a
		// null check.
		this.Refresh();
	}
	
	/// <summary>
	/// Each displayed stat is base + equipment + job-rank change + skill percent. The "New" variant
	/// uses 10 more percentage points of skill percent. Both then pass through the same floor and
	/// passive-rate steps, so SetColor can compare them.
	/// </summary>
	public void Refresh()
	{
		this.SetParam	("PlayerName"	, this.leaderPlayer.name, ref this.objPlayerName);

		GameObject objPlayerFace	= gameObject.FindFromNameInChildWithCache ("PlayerFace", ref this.objPlayerFace);

		PlayerFrameSN script_PlayerFace = objPlayerFace.GetComponent<PlayerFrameSN>();
		script_PlayerFace.SetBaseParts(true);
		script_PlayerFace.playerData	= this.leaderPlayer;

		// Built only to query passive skill effects for the leader, with a default position and
		// the flags false.
		BattlePlayerData	battlePlayer	= new BattlePlayerData(this.leaderPlayer, default(PlayerPosID), false, false, BattleActorData.ActorType.Normal);
		int					nAddHP			= 0;
		int					nAddAttack		= 0;
		int					nAddSpeed		= 0;
		
		// Equipment rates are percentages: 100 plus any IncreaseEquipPower passive. The weapon and
		// armor rates each add their own passive on top of that.
		int		nBaseRate = 100;
		nBaseRate += ConstPassiveSkill.GetTotalEffect(battlePlayer.GetPassiveEffectList(PassiveSkillEffectID.IncreaseEquipPower));

		int nWeaponRate = nBaseRate + ConstPassiveSkill.GetTotalEffect(battlePlayer.GetPassiveEffectList(PassiveSkillEffectID.IncreaseEquipPower_Weapon));
		int nArmorRate  = nBaseRate + ConstPassiveSkill.GetTotalEffect(battlePlayer.GetPassiveEffectList(PassiveSkillEffectID.IncreaseEquipPower_Armor));

		// Each equipment stat is scaled by the rate and rounded half away from zero by adding ±50
		// before integer division, which truncates toward zero. E.g. HP 37 at rate 120 gives (4440
		// + 50) / 100 = 44, and −37 gives (−4440 − 50) / 100 = −44.
		if (this.leaderPlayer.equipedSWeapon1 != null)
		{
			int nAdd;

			nAdd	= this.leaderPlayer.equipedSWeapon1.GetHP() < 0 ? -50 : 50;
			nAddHP	+= (this.leaderPlayer.equipedSWeapon1.GetHP() * nWeaponRate + nAdd) / 100;

			nAdd	= this.leaderPlayer.equipedSWeapon1.GetAttack() < 0 ? -50 : 50;
			nAddAttack	+= (this.leaderPlayer.equipedSWeapon1.GetAttack() * nWeaponRate + nAdd) / 100;

			nAdd	= this.leaderPlayer.equipedSWeapon1.GetSpeed() < 0 ? -50 : 50;
			nAddSpeed	+= (this.leaderPlayer.equipedSWeapon1.GetSpeed() * nWeaponRate + nAdd) / 100;
		}

		// The second slot uses nArmorRate instead of nWeaponRate, with the same rounding.
		if (this.leaderPlayer.equipedSWeapon2 != null)
		{
			int nAdd;

			nAdd	= this.leaderPlayer.equipedSWeapon2.GetHP() < 0 ? -50 : 50;
			nAddHP	+= (this.leaderPlayer.equipedSWeapon2.GetHP() * nArmorRate + nAdd) / 100;

			nAdd	= this.leaderPlayer.equipedSWeapon2.GetAttack() < 0 ? -50 : 50;
			nAddAttack	+= (this.leaderPlayer.equipedSWeapon2.GetAttack() * nArmorRate + nAdd) / 100;

			nAdd	= this.leaderPlayer.equipedSWeapon2.GetSpeed() < 0 ? -50 : 50;
			nAddSpeed	+= (this.leaderPlayer.equipedSWeapon2.GetSpeed() * nArmorRate + nAdd) / 100;
		}

		// GetChangeParam for the job rank yields the HP, attack and speed additions at indices 0,
		// 1 and 2.
		ConstJobData	jobData		= ConstData.Instance.jobData[this.leaderPlayer.nJob];
		int				nWorkHP		= jobData.GetChangeParam(this.leaderPlayer.nJobRank)[0];
		int				nWorkAttack	= jobData.GetChangeParam(this.leaderPlayer.nJobRank)[1];
		int				nWorkSpeed	= jobData.GetChangeParam(this.leaderPlayer.nJobRank)[2];
		
		// Percentage points: the powerBuffData value for nPower plus nEnlighten × 0.01, each added
		// only when positive.
		float	fBaseSkillAddRate	= 0.0f;

		if (GameData.Instance.powerBuffData[battlePlayer.playerData.nPower] > 0)
		{
			fBaseSkillAddRate	+= GameData.Instance.powerBuffData[battlePlayer.playerData.nPower];
		}

		if (battlePlayer.playerData.nEnlighten > 0)
		{
			fBaseSkillAddRate	+= (float)battlePlayer.playerData.nEnlighten * 0.01f;
		}

		// A percent of each base stat, rounded half up by adding 0.5 before the floor. E.g. nMaxHP
		// 1000 with rate 5 gives floor(50.5) = 50.
		int nSkillAddHP		= Mathf.FloorToInt(this.leaderPlayer.nMaxHP * fBaseSkillAddRate * 0.01f + 0.5f);
		int nSkillAddAttack	= Mathf.FloorToInt(this.leaderPlayer.nAttack * fBaseSkillAddRate * 0.01f + 0.5f);
		int nSkillAddSpeed	= Mathf.FloorToInt(this.leaderPlayer.nSpeed * fBaseSkillAddRate * 0.01f + 0.5f);

		int nParamHP	= this.leaderPlayer.nMaxHP + nAddHP + nWorkHP + nSkillAddHP;
		int nParamAttack = this.leaderPlayer.nAttack + nAddAttack + nWorkAttack + nSkillAddAttack;
		int nParamSpeed = this.leaderPlayer.nSpeed + nAddSpeed + nWorkSpeed + nSkillAddSpeed;

		// Non-positive totals are raised to 10 for HP and attack and to 1 for speed.
		nParamHP	= (nParamHP <= 0) ? 10 : nParamHP;
		nParamAttack	= (nParamAttack <= 0) ? 10 : nParamAttack;
		nParamSpeed	= (nParamSpeed <= 0) ? 1 : nParamSpeed;

		// Same sum but with 10 more percentage points. For nMaxHP 1000 and rate 5, floor(1000 × 15
		// × 0.01 + 0.5) = 150 replaces the 50 above, and the floors below match those for the
		// current values.
		int nParamHP_Fixture	= this.leaderPlayer.nMaxHP + Mathf.FloorToInt(this.leaderPlayer.nMaxHP * (10f + fBaseSkillAddRate) * 0.01f + 0.5f) + nAddHP + nWorkHP;
		int nParamAttackFixture = this.leaderPlayer.nAttack + Mathf.FloorToInt(this.leaderPlayer.nAttack * (10f + fBaseSkillAddRate) * 0.01f + 0.5f) + nAddAttack + nWorkAttack;
		int nParamSpeedFixture = this.leaderPlayer.nSpeed + Mathf.FloorToInt(this.leaderPlayer.nSpeed * (10f + fBaseSkillAddRate) * 0.01f + 0.5f) + nAddSpeed + nWorkSpeed;

		nParamHP_Fixture	= (nParamHP_Fixture <= 0) ? 10 : nParamHP_Fixture;
		nParamAttackFixture	= (nParamAttackFixture <= 0) ? 10 : nParamAttackFixture;
		nParamSpeedFixture	= (nParamSpeedFixture <= 0) ? 1 : nParamSpeedFixture;
		
		// Each passive multiplier is applied after the floors, to both current and New values,
		// rounding by adding 0.5 before the int cast. Speed, HP and attack each use a fresh
		// CalcRate.
		CalcRate	calcRate = new CalcRate();
		calcRate.Add(ConstPassiveSkill.GetTotalEffect(battlePlayer.GetPassiveEffectList(PassiveSkillEffectID.IncreaseSpeed)));

		calcRate.BlockEnd();

		nParamSpeed	= (int)((float)nParamSpeed * calcRate.rate + 0.5f);
		nParamSpeedFixture	= (int)((float)nParamSpeedFixture * calcRate.rate + 0.5f);

		calcRate = new CalcRate();
		calcRate.Add(ConstPassiveSkill.GetTotalEffect(battlePlayer.GetPassiveEffectList(PassiveSkillEffectID.IncreaseHP)));

		calcRate.BlockEnd();

		nParamHP	= (int)(nParamHP * calcRate.rate + 0.5f);
		nParamHP_Fixture	= (int)(nParamHP_Fixture * calcRate.rate + 0.5f);

		calcRate = new CalcRate();
		calcRate.Add(ConstPassiveSkill.GetTotalEffect(battlePlayer.GetPassiveEffectList(PassiveSkillEffectID.IncreaseAttack)));

		calcRate.BlockEnd();

		nParamAttack	= (int)(nParamAttack * calcRate.rate + 0.5f);
		nParamAttackFixture	= (int)(nParamAttackFixture * calcRate.rate + 0.5f);

		// Writes the current values, then the New values, then colours each New value against its
		// current value. SetColor is given the same cached field that SetParam used for that
		// object.
		this.SetParam	("Param_HP"			, nParamHP, ref this.objParamHP);
		this.SetParam	("Param_Attack"		, nParamAttack, ref this.objParamAttack);
		this.SetParam	("Param_Speed"		, nParamSpeed, ref this.objParamSpeed);
		this.SetParam	("Param_HP_New"		, nParamHP_Fixture, ref this.objParamHPNew);
		this.SetParam	("Param_Attack_New"	, nParamAttackFixture, ref this.objParamAttackNew);
		this.SetParam	("Param_Speed_New"	, nParamSpeedFixture, ref this.objParamSpeedNew);
		this.SetColor	("Param_HP_New"		, nParamHP, nParamHP_Fixture, ref this.objParamHPNew);
		this.SetColor	("Param_Attack_New"	, nParamAttack, nParamAttackFixture, ref this.objParamAttackNew);
		this.SetColor	("Param_Speed_New"	, nParamSpeed, nParamSpeedFixture, ref this.objParamSpeedNew);
	}
	
	/// <summary>
	/// Formats nValue with a .NET numeric format string before writing it as the child's text.
	/// </summary>
	private void SetParam(string name, int nValue, string format, ref GameObject refObj)
	{
		gameObject.FindFromNameInChildWithCache (name, ref refObj).ChangeText(nValue.ToString(format));
	}
	
	private void SetParam(string name, int nValue, ref GameObject refObj)
	{
		gameObject.FindFromNameInChildWithCache (name, ref refObj).ChangeText(nValue.ToString());
	}
	
	private void SetParam(string name, string value, ref GameObject refObj)
	{
		gameObject.FindFromNameInChildWithCache (name, ref refObj).ChangeText(value);
	}
	
	/// <summary>
	/// Compares the two values: higher than current uses PlusValue, lower uses MinusValue, equal
	/// uses NormalText.
	/// </summary>
	public void SetColor(string name, int nOrigin, int nNew, ref GameObject refObj)
	{
		if (nNew > nOrigin)
		{
			gameObject.FindFromNameInChildWithCache (name, ref refObj).SetObjectColor(GameColor.PlusValue);
		}
		else if(nNew < nOrigin)
		{
			gameObject.FindFromNameInChildWithCache (name, ref refObj).SetObjectColor(GameColor.MinusValue);
		}
		else
		{
			gameObject.FindFromNameInChildWithCache (name, ref refObj).SetObjectColor(GameColor.NormalText);
		}
	}
	
	/// <summary>
	/// A coroutine so the share path can wait on its confirmation dialog. Back and Button_Confirm
	/// act at once, and SendLeader runs as its own coroutine rather than being awaited.
	/// </summary>
	public IEnumerator OnPushButton(string name)
	{
		if(name == "Back")
		{
			GameController.Instance.SceneReply_SetupCorps_Leader_Cancel();
		}
		else if(name == "Button_Confirm")
		{
			StartCoroutine(SendLeader());
		}
		/// プレイヤー情報用の処理
		else if (name=="PlayerFace")
		{
			// Allows only one status panel at a time; the reference is cleared in
			// OnPlayerStatusExit.
			if(playerStatus==null)
			{
				playerStatus=KTUIRoot.PlayerStatus(leaderPlayer, false, true, 1, gameObject);
			}
		}

		// This check is separate from the chain above, so it runs for any name but matches only
		// the share button.
		if (NetConf.IsYahooCollab && name == "Button_SNS_Twitter")
		{
			string uid				= NetConf.UserID;
			string lid 				= this.leaderPlayer.uniqueID.ToString();
			string searchID 		= YahooTweetSearch.EncryptSearchID(GameData.Instance.selfData.nSearchID.ToString());

			// A canTweetLeaderTime in the future means posting is blocked, so a localized notice
			// is shown and the coroutine ends.
			if (GameData.Instance.selfData.canTweetLeaderTime > System.DateTime.Now)
			{
				KTUIRoot.MessageL("1時間以内に10回以上投稿されたため、機能が一時的にブロックされています。\n※機能が復帰するのは最終投稿時刻から1時間後となります".Localize());
				yield break;
			}

			KTUIYesNo.Blocked	yesNo	= new KTUIYesNo.Blocked();
			// Waits on the yes/no dialog, with Yes as the default button; any answer but Yes stops
			// here.
			yield return StartCoroutine(yesNo.YesNo("リーダー武将をTwitterに投稿します。よろしいですか？\n\n※現在設定しているリーダー武将を変更しても、今回のツイート内容はタイムラインに残ります".Localize(), null,KTUIYesNo.ButtonID.Yes));

			if (!yesNo.isYes)
				yield break;

			YahooTweetSearch.OpenLeaderTweet(uid, lid, searchID);
		}
	}
	
	/// <summary>
	/// A long press on the face does the same as a short press: it opens the status panel if none
	/// is open.
	/// </summary>
	public void OnPushButtonLong(string name)
	{
		if (name=="PlayerFace")
		{
			if(playerStatus==null)
			{
				playerStatus=KTUIRoot.PlayerStatus(leaderPlayer, false, true, 1, gameObject);
			}
		}
	}
	
	/// <summary>
	/// Recomputes the displayed stats so they reflect the changed equipment.
	/// </summary>
	public void OnPlayerChangeEquip()
	{
		this.Refresh();
	}

	/// <summary>
	/// Previews the picked player as leader without contacting the server; SendLeader later posts
	/// selectedPlayer.
	/// </summary>
	public void OnSelectPlayer(SelectDlgBase<PlayerFrameSN_ListItem, PlayerData>.Result result)
	{
		this.selectedPlayer	= result.item;

		this.leaderPlayer = this.selectedPlayer;
		this.Refresh();
	}

	/// <summary>
	/// Same as OnSelectPlayer, for the grid list, which passes the PlayerData directly.
	/// </summary>
	public void OnSelectPlayerGrid(PlayerData result)
	{
		this.selectedPlayer	= result;

		this.leaderPlayer = this.selectedPlayer;
		this.Refresh();
	}

	/// <summary>
	/// Posts selectedPlayer.uniqueID as the new leader and waits for the reply. On success the
	/// response's gd is merged into GameData and the leader is read back from there, so the display
	/// follows the server rather than the local pick. The active list is then refreshed and a
	/// confirmation shown. On failure the error code goes to SceneReply_Error_GotoTitle.
	/// </summary>
	public IEnumerator SendLeader()
	{
		AsyncProcess	asyncProcess	= new AsyncProcess(new AsyncProcess_Network<NetworkSendData_SetLeader, NetworkRecieveData_SetLeader>(new NetworkSendData_SetLeader(this.selectedPlayer.uniqueID)));

		yield return asyncProcess.WaitEnd();
			
		if (asyncProcess.isSuccess)
		{
			AsyncProcess_ResultData_Network<NetworkRecieveData_SetLeader>	data	= asyncProcess.GetResult(0) as AsyncProcess_ResultData_Network<NetworkRecieveData_SetLeader>;

			GameData.Instance.RecieveData(data.recieveData.gd);

			this.leaderPlayer = GameData.Instance.selfData.GetLeader();
			this.selectedPlayer	= this.leaderPlayer;

			this.Refresh();
			
			if (this.bUseGridList)
			{
				this.playerSelectG.RefreshList();
			}
			else
			{
				this.playerSelect.UpdateList();
			}
			
			KTUIYesNo.Blocked	yesNo	= new KTUIYesNo.Blocked();
			yield return StartCoroutine(yesNo.Message(this.leaderPlayer.name + "をリーダーにしました".Localize()));
		}
		else
		{
			GameController.Instance.SceneReply_Error_GotoTitle(asyncProcess.m_nErrorCode, true);
		}
	}

	/// <summary>
	/// Redraws after the status panel closes and clears the reference so PlayerFace can open a new
	/// one.
	/// </summary>
	public void OnPlayerStatusExit()
	{
		this.Refresh();
		playerStatus=null;
	}

	/// <summary>
	/// Closes the open status panel; does nothing when none is open.
	/// </summary>
	public void OnDetailList()
	{
		if(playerStatus != null)	playerStatus.Exit();
	}

	/// <summary>
	/// Two tab-separated sentences, localized as a single string.
	/// </summary>
	public override string GetHelpMessage()
	{
		return (
			"リーダー武将を設定します。" + "\t" + 
			"リーダー武将は、他のプレイヤーの援軍として登場します。" + "\t").Localize();
	}
}
