/*
 * Script tag that stores one command string and runs it when InitProcess is called. InitProcess
 * splits the string at ':' into a command name and parameters, matches the name without regard to
 * case, and calls into home, battle, menu, script-controller or player-select objects. Only
 * WeaponGage returns a ProcessData_Command; Process returns false while that battle gauge differs
 * from the requested value, and true in every other case. The static COMPONENTS list, shared by
 * all instances, supplies the player-select screen.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScriptData {
	/// <summary>
	/// コマンド.
	/// </summary>
	public class Tag_Command : Tag_Base {
	/// <summary>
		/// 引数.
		/// </summary>
		public struct Param{
			public	string	name;		//!< 名称.
			public	string	value;		//!< 値.
		};
		/// <summary>
		/// 拡張処理データクラス.
		/// </summary>
		public class ProcessData_Command : ProcessData {
			/// <summary>
			/// Holds what Process needs to poll the WeaponGage command after InitProcess.
			/// </summary>
			public	string	command = string.Empty;	//!< コマンド.
			public int m_nID;
			public int m_nValue;
			public BattleMain battleMainScript;
		};

		public string m_szCommand;	//!< コマンド.

		/// <summary>.
		/// コンストラクタ.
		/// </summary>
		public Tag_Command() {
			m_szCommand = string.Empty;
		}
		/// <summary>
		/// Static, so every Tag_Command sees the same list; only its first entry is used.
		/// </summary>
		public static List<PlayerSelectMain> COMPONENTS
		{
			set { m_components = value; }
			get { return m_components; }
		}
		/// <summary>
		/// Only the unnamed parameter is read or written; every other type returns false.
		/// </summary>
		public override bool RW(DataRW data, ParamType type){
			switch(type){
			case ParamType.NoName:
				m_szCommand = data.RW(m_szCommand);
				return true;
			}
			return false;
		}

		bool FindParamBool(Param[] param, string paramName){
			string value = FindParam(param, paramName);
			// Matches "true" or "on" in any case; a missing parameter yields an empty string and
			// so false.
			if(string.Compare(value, "true", true)==0 || string.Compare(value, "on", true)==0){
				return true;
			}
			return false;
		}
		int FindParamInt(Param[] param, string paramName){
			string value = FindParam(param, paramName);
			// A missing parameter gives 0; a present but non-numeric value makes int.Parse throw.
			if(value==string.Empty){
				return 0;
			}
			return int.Parse(value);
		}
		string FindParam(Param[] param, string paramName){
			if(param!=null){
				for(int i=0; i<param.Length; i++){
					// The first case-insensitive match wins. Bare parameters have an empty name,
					// so searching for string.Empty finds the first of them.
					if(string.Compare(param[i].name, paramName, true)==0){
						return param[i].value;
					}
				}
			}
			return string.Empty;
		}
		public override ProcessData InitProcess(){
			if(m_szCommand!=string.Empty){
				// For "WeaponGage:ID=2:Value=50" this gives command "WeaponGage" with (ID,2) and
				// (Value,50); "Disable_Tap:on" gives one parameter with empty name and value "on".
				// In "a=b=c" the name is a, the value b, and c is dropped.
				string[] com = m_szCommand.Split(new char[]{':'});
				string command = com[0];
				int i;
				Param[] param = null;
				// With no ':' param stays null, and FindParam then returns an empty string for
				// every name.
				if(com.Length>1){
					param = new Param[com.Length-1];
					for(i=0; i<com.Length-1; i++){
						string[] pram = com[i+1].Split(new char[]{'='});
						if(pram.Length>=2){
							param[i].name = pram[0];
							param[i].value = pram[1];
						}else{
							param[i].name = string.Empty;
							param[i].value = pram[0];
						}
					}
				}
				

				// パラメータをセットする.
				if(string.Compare(command, "Home_SetCenter", true)==0){
					int nID = FindParamInt(param, "ID");
					// A missing or non-positive ID skips the call.
					if(nID > 0){
						HomeMain home = _GetHomeMain();
						if(home != null){
							home.SetCenter(nID, false, false);
						}
					}
				}else if(string.Compare(command, "GoBattle_Only", true)==0){
					HomeMain home = _GetHomeMain();
					if(home != null){
						home.GoBattleOnly();
					}
				}else if(string.Compare(command, "NoBattleSetup", true)==0){		// バトル画面の表示をなくす.
					HomeMain home = _GetHomeMain();
					if(home != null){
						home.NoBattleSetup();
					}
				}else if(string.Compare(command, "WeaponGage", true)==0){		// 武器ゲージの設定.
					BattleMain battle = _GetBattleMain();
					if(battle!=null){
						ProcessData_Command pd = new ProcessData_Command();
						pd.command = command;
						pd.m_nID = FindParamInt(param, "ID");
						pd.m_nValue = FindParamInt(param, "Value");
						pd.battleMainScript = battle;
						// The gauge is set immediately; the returned data lets Process wait for
						// it. Without a battle the branch falls through to return null.
						battle.SetWeaponGage(pd.m_nID, pd.m_nValue);
						return pd;
					}
				}else if(string.Compare(command, "WeaponAdd", true)==0){		// チュートリアル用の武器追加.
					BattleMain battle = _GetBattleMain();
					// The weapon is added only while the tutorial rule is set.
					if(battle!=null && GameWorkData.Instance.specialRule.isTutorial){
						battle.TutorailWeaponAdd(FindParamInt(param, "ID"), FindParamInt(param, "Weapon"));
					}
				}else if(string.Compare(command, "NoBattleReport", true)==0){		// バトル演出リプレイをなくす.
					BattleMain battle = _GetBattleMain();
					if(battle!=null){
						battle.isNoBattleReport = true;
					}
				}else if(string.Compare(command, "ContinueBattle", true)==0){		// 連戦.
					BattleMain battle = _GetBattleMain();
					if(battle!=null){
						// A continued battle also suppresses the background clear effect.
						battle.isContinueBattle = true;
						battle.isNoBGClearEffect = true;
					}

				}else if(string.Compare(command, "NoBGClearEffect", true)==0){	// 背景クリアエフェクトなし.
					BattleMain battle = _GetBattleMain();
					if(battle!=null){
						battle.isNoBGClearEffect = true;
					}
				}else if(string.Compare(command, "BGClearEffect", true)==0){		// 通常通りに背景クリアエフェクトをだす.
					BattleMain battle = _GetBattleMain();
					if(battle!=null){
						battle.BGClearEffect();
					}
				}else if(string.Compare(command, "ClearAllPlayer", true)==0){		// 全プレイヤーを削除.
					BattleMain battle = _GetBattleMain();
					if(battle!=null){
						battle.ClearAllPlayer();
					}

				}else if(string.Compare(command, "Disable_Slide", true)==0){		// スライドの無効化指示.
					// Reads the first unnamed parameter, so "Disable_Slide:on" sets true and
					// "Disable_Slide" alone sets false.
					GameWorkData.Instance.specialRule.isDisable_Slide = FindParamBool(param, string.Empty);
				}else if(string.Compare(command, "Disable_Tap", true)==0){		// タップの無効化指示.
					GameWorkData.Instance.specialRule.isDisable_Tap = FindParamBool(param, string.Empty);

				}else if(string.Compare(command, "Input_Control_Start", true)==0){	// 入力の管理開始.
					ScriptController.Instance.SetWaitEnd(false);
				}else if(string.Compare(command, "Input_Control_End", true)==0){	// 入力の管理終了.
					ScriptController.Instance.SetWaitEnd(true);
				}else if(string.Compare(command, "List_OnlySelect", true)==0){	// リストで選択可能にするもののみを選択可能にする.
					
					string	szType	= FindParam(param, "Type");
					
					int nID = 0;
					string szKey = FindParam(param, "ID");
					
					// The ID text may name the player chosen in dungeon selection instead of a
					// number.
					if(ScriptController.Instance.IsScriptSelectPlayer(szKey)){
						//ダンジョン選択で決めた仲間の情報を使う場合
						nID = ScriptController.Instance.GetScriptSelectPlayer();
					}else{
						nID = FindParamInt(param, "ID");
					}
					
					if(string.Compare(szType, "PlayerSelect", true)==0){	// プレイヤー選択
						PlayerSelectMain playerSelect = this._GetPlayerSelectMain();
						if(playerSelect != null){
							playerSelect.SetOnlySelectID(nID);
							
							//プレイヤー選択画面では強制お気に入り画像にスクリプトプレイヤー選択したものは常にお気に入り表示にする
							KTUIListBox listBox = playerSelect.listUI;
							if(listBox != null){
								string searchName = "Sel_Face_GeneralPlayer_ID_" + nID.ToString();
								// Index -1 is tried but skipped when absent; from 0 on, the first
								// absent item ends the scan. Each item without the chosen player's
								// face object has its list button disabled, found on the item or
								// else on a child.
								for(int cnt = -1; cnt < 200; cnt++){
									GameObject obj = ((Component)listBox).gameObject.FindFromNameInChild("Item_" + cnt.ToString());
									if(obj == null) {
										if(cnt >= 0) {
											break;
										} else {
											continue;
										}}
									GameObject noFind = obj.gameObject.FindFromNameInChild(searchName);
									if(noFind == null) {
										if(obj.GetComponent<KTUIListButton>() != null) {
											obj.GetComponent<KTUIListButton>().SetButtonDisableOnly();
										} else {
											obj.GetComponentInChildren<KTUIListButton>().SetButtonDisableOnly();
										}
									}
								}
							}
						}
					}
					// Runs whatever the Type, even when no player-select screen exists.
					ScriptController.Instance.SetWaitEnd(true);
				}else if(string.Compare(command, "Menu", true)==0){		// メニュー関係のステータスを変更する.
					// パラメータをとる.
					string	szType	= FindParam(param, "Type");
					int nStatus = FindParamInt(param, "Status");

					// A missing Status passes 0.
					ProgressManager.SetMenuStatus(szType, nStatus);
				}else if(string.Compare(command, "CommonMenuMessage", true)==0){	// メニューで強制メッセージを出すかどうかを指示する.
					int nStatus = FindParamInt(param, "Status");

					ScriptController.Instance.SetCommonMenuMessage(nStatus);
				}else if(string.Compare(command, "CloseDungeonSelectNew", true)==0){	// ダンジョン選択画面を強制的に戻す.
					// Uses the singleton directly, unlike the scene search in the other Home
					// commands.
					HomeMain.Instance.ForceCancelEventDungeon();
				}else if(string.Compare(command, "BattleShowHideButton", true)==0){
					// コマンドを発行すると、バトル中のほとんどの表示が切り替わるので注意
					
					// パラメータをとる.
					string szTargetID	= FindParam(param, "ID");
					string szType	= FindParam(param, "Type");

					// オブジェクト
					BattleController sc = (BattleController)Object.FindObjectOfType(typeof(BattleController));
					if(sc != null){
						GameObject obj = sc.gameObject.FindFromNameInChild(szTargetID);
						if(obj != null){
							if(string.Compare(szType, "Hide", true)==0){
								obj.SetActive(false);
							}else if(string.Compare(szType, "Show", true)==0){
								obj.SetActive(true);
							}
						}
					}

				}

			}
			// Unknown commands, an empty command string and every branch except WeaponGage end
			// here, so Process then returns true.
			return null;
		}
		public override bool Process(ProcessData data){
			if(data!=null){
				// プロパティが合致しているか.
				ProcessData_Command pd = data as ProcessData_Command;
				if(string.Compare(pd.command, "WeaponGage", true)==0){
					// Keeps returning false as long as GetWeaponGageDiffer reports a nonzero
					// difference for the stored ID and value.
					if(pd.battleMainScript.GetWeaponGageDiffer(pd.m_nID, pd.m_nValue)!=0){
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// バトルメイン取得.
		/// </summary>
		BattleMain _GetBattleMain()
		{
			return BattleMain.Instance;
		}
		/// <summary>
		/// ホームメイン取得.
		/// </summary>
		HomeMain _GetHomeMain()
		{
			// Searches the scene on each call.
			return (HomeMain)Object.FindObjectOfType(typeof(HomeMain));
		}

		/// <summary>
		/// プレイヤー選択メイン取得.
		/// </summary>
		PlayerSelectMain _GetPlayerSelectMain()
		{
			// An empty list gives null, and List_OnlySelect then skips its player-select work.
			if(COMPONENTS.Count == 0) { return null; }
			return COMPONENTS[0];
		}
		private static List<PlayerSelectMain> m_components = new List<PlayerSelectMain>();
	};
}
