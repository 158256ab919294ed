using UnityEngine;
using System;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace ScriptData
{
	public class Tag_Condition : Tag_Base
	{
		public class ConditionTypeConv : DataRW.DataConv {
			public override int ConvNumber(string t) {
				return (int)OtherExtension.ToEnumValue(t, ConditionType.None);
			}
		}
		public class CompareOperationConv : DataRW.DataConv {
			
			static CompareOperation String2Operation(string text) {
				CompareOperation eRet = CompareOperation.None;
				
				try {
					eRet = (CompareOperation)Enum.Parse(typeof(CompareOperation), text);
				} catch(Exception e) {
					Debug.LogError("String2Operation (" + text + ")\n" + e.ToString() + " Exception caught.");
					return CompareOperation.None;
				}
				
				return eRet;
			}
			public override int ConvNumber(string t) {
				return (int)String2Operation(t);
			}
		}
		public class ClientTypeConv : DataRW.DataConv {
			
			static ClientType String2ClientType(string text) {
				ClientType eRet = ClientType.None;
				
				try {
					eRet = (ClientType)Enum.Parse(typeof(ClientType), text);
				} catch(Exception e) {
					Debug.LogError("String2ClientType (" + text + ")\n" + e.ToString() + " Exception caught.");
					return ClientType.None;
				}
				
				return eRet;
			}
			public override int ConvNumber(string t) {
				return (int)String2ClientType(t);
			}
		}
		
		public class ExecCaseConv : DataRW.DataConv {
			public override int ConvNumber(string t) {
				return (int)OtherExtension.ToEnumValue(t, ExecCase.None);
			}
		}
		
		private enum ConditionType
		{
			None = 0,
			And,
			Or,
			Not,
			True,
			False,
			Count,
		}
		private enum Condition_Result
		{
			None = 0,
			False,
			True,
		}
		public enum ExecCase
		{
			None = 0,	//!< 条件チェックしない
			BattleStage, //!< バトルステージ画面
		};
		private enum CompareOperation
		{
			None = 0,
			Equal,			//!< 0:==
			NotEqual,		//!< 1:!=
			Greater,		//!< 2:>
			GreaterEqual,	//!< 3:>=
			Less,			//!< 4:<
			LessEqual,		//!< 5:<=
		}
		private enum ClientType
		{
			None = 0,
			WebBrowser,
			Android,
			iOS,
		}
		private ConditionType m_eCondition;
		private CompareOperation m_eCompareOperation;
		public ParamType m_ConditionType;
		public GameController.GameScene m_eScene;
		public BattleMain.State m_eBattlePhase;
		public string m_szCondition;
		public int m_nID;
		public PlayerPosID m_sPos; //!< 参戦キャラの位置
		public int m_nParam;
		public int m_nParam2;
		public int m_nConditionMatchCount;
		public Tag_Base m_cTrueProcess;
		public Tag_Base m_cFalseProcess;
		private float m_fTime;
		
		public Tag_Condition() {
			m_eCondition = ConditionType.And;
			m_ConditionType = ParamType.None;
			m_eCompareOperation = CompareOperation.None;
			m_eScene = GameController.GameScene.None;
			m_eBattlePhase = BattleMain.State.None;
			m_szCondition = string.Empty;
			m_nID = 0;
			m_nParam = 0;
			m_nParam2 = 0;
			m_nConditionMatchCount = 0;
			m_sPos = PlayerPosID.InvalidPos;
			m_cTrueProcess = null;
			m_cFalseProcess = null;
			m_fTime = 0.0f;
		}
		
		public bool m_isChildAnd {
			get {
				return (m_eCondition != ConditionType.Or && m_eCondition != ConditionType.Count);
			}
		}
		
		public bool m_isNot {
			get {
				return m_eCondition == ConditionType.Not;
			}
		}
		
		public override bool RW(DataRW data, ParamType type) {
			
			m_ConditionType = type;
			switch(type) {
			case ParamType.Compare:
				m_szCondition = data.RW(m_szCondition);
				m_eCompareOperation = (CompareOperation)data.RW_MS((uint)m_eCompareOperation, new CompareOperationConv());
				m_nParam = data.RW_MS(m_nParam);
				return true;
				
			case ParamType.BattleMember:
				m_nID = (int)data.RW_MS((uint)m_nID);
				m_sPos = (PlayerPosID)data.RW_MS((byte)m_sPos, new PlayerPosConv());
				return true;
				
			case ParamType.Damage:
			case ParamType.DungeonClear:
			case ParamType.ScriptClear:
			case ParamType.Dungeon:
			case ParamType.DungeonCategory:
			case ParamType.DungeonBattleNum:
			case ParamType.Weapon:
			case ParamType.EventID:
			case ParamType.AssaultID:
			case ParamType.Assault:
			case ParamType.AssaultClear:
			case ParamType.HighEnlighten:
				m_nParam = (int)data.RW_MS((uint)m_nParam);
				return true;
				
			case ParamType.NoName:
				m_eCondition = (ConditionType)data.RW_MS((uint)m_eCondition, new ConditionTypeConv());
				return true;
				
			case ParamType.Scene:
				m_eScene = (GameController.GameScene)data.RW_MS((uint)m_eScene, new SceneConv());
				return true;
				
			case ParamType.BattlePhase:
				m_eBattlePhase = (BattleMain.State)data.RW_MS((uint)m_eBattlePhase, new BattlePhaseConv());
				return true;
				
			case ParamType.PushButton:
			case ParamType.Platform:
				m_szCondition = data.RW(m_szCondition);
				return true;
			
			case ParamType.OverlayUI:
				m_nParam = data.RW(m_nParam != 0, new OnOffConv()) ? 1 : 0;
				return true;
				
			case ParamType.Client:
				m_nParam = (int)data.RW_MS((uint)m_nParam, new ClientTypeConv());
				return true;
				
			case ParamType.ExecCase:
				m_nParam = (int)data.RW_MS((uint)m_nParam, new ExecCaseConv());
				return true;
				
			case ParamType.WaitEnd:
				return true;
			case ParamType.Count:
				m_eCondition = ConditionType.Count;
				m_nParam = data.RW_MS(m_nParam);
				return true;
				
			case ParamType.Time:
				m_nParam = (int)data.RW_MS((uint)m_nParam);
				return true;
			
			case ParamType.DungeonEventCount:	// 難易度、回数
				m_nParam = data.RW_MS(m_nParam);
				m_nParam2 = data.RW_MS(m_nParam2);
				return true;
			
			case ParamType.RequireVersion:	// 必要なバージョン	xx.yy.zzzz形式
				m_nParam = data.RW_MSU(m_nParam);
				return true;
				
			case ParamType.StoryFlashback:
				m_nParam = !data.RW(m_nParam != 0, new OnOffConv()) ? 0 : 1;
				return true;
			}
			
			return false;
		}
		
		Condition_Result isClearConditionOne(GameController.GameScene sceneNext, ExecCase execCase)
		{
			switch(m_ConditionType) {
			case ParamType.ExecCase:
				if((int)execCase == m_nParam) {
					return Condition_Result.True;
				}
				return Condition_Result.False;
				
			case ParamType.Dungeon:
				if(GameWorkData.Instance != null && GameWorkData.Instance.stage != null) {
					if(GameWorkData.Instance.stage.assaultEvent) {
						return Condition_Result.False;
					}
					if(GameWorkData.Instance.stage.dungeonDetail == null) {
						return Condition_Result.False;
					}
					if(GameWorkData.Instance.stage.dungeonDetail.id != m_nParam) {
						return Condition_Result.False;
					}
				}
				return Condition_Result.True;
				
				
			case ParamType.DungeonBattleNum:
				if(GameWorkData.Instance != null && GameWorkData.Instance.stage != null && GameWorkData.Instance.stage.stage + 1 != m_nParam) {
					return Condition_Result.False;
				}
				return Condition_Result.True;
				
			case ParamType.Damage:
				
				if(BattleMain.Instance != null && BattleMain.Instance.playerSet != null) {
					int nDeathCount = 0;
					for(int i = 0; i < 3; i++) {
						for(int j = 0; j < 3; j++) {
							if(PlayerOverlayIcon.IsDamagePos(new PlayerPosID(j, i)) == true) {
								BattlePlayerData data = BattleMain.Instance.playerSet.GetBattlePlayerDataWithMove(j, i);
								if(data != null) {
									nDeathCount++;
								}
							}
						}
					}
					if(nDeathCount == m_nParam) {
						return Condition_Result.True;
					}
				}
				return Condition_Result.False;
				
			case ParamType.BattlePhase:
				
				if(BattleMain.Instance != null) {
					if(BattleMain.Instance.GetState() != m_eBattlePhase) {
						return Condition_Result.False;
					}
				}
				return Condition_Result.True;
				
			case ParamType.BattleMember:
				
				if(BattleMain.Instance != null && BattleMain.Instance.playerSet != null) {
					// メンバー存在チェック
					BattlePlayerData data = BattleMain.Instance.playerSet.GetBattlePlayerDataWithMove(m_sPos.x, m_sPos.y);
					// 自分チェック
					if(data == null) {
						return Condition_Result.False;
					}
					
					if(data.playerData.id != m_nID) {
						return Condition_Result.False;
					}
				}
				return Condition_Result.True;
				
			case ParamType.Scene:
				
				if(sceneNext != GameController.GameScene.None) {
					// そのシーンへ移行した瞬間に条件を満たす
					if(sceneNext == m_eScene) {
						if(m_eScene == GameController.GameScene.DungeonBattle && ClientUserData.Instance.eWorldType != WorldType.Normal) {
							return Condition_Result.False;
						}
						return Condition_Result.True;
					}
				} else {
					// 今そのシーンにいて、シーンが切り替わっていなければ条件を満たす
					if(GameController.Instance.isChangingScene) {
						return Condition_Result.False;
					}
					if(GameController.Instance.IsSceneNow(m_eScene)) {
						if(m_eScene == GameController.GameScene.DungeonBattle && ClientUserData.Instance.eWorldType != WorldType.Normal) {
							return Condition_Result.False;
						}
						return Condition_Result.True;
					}
				}
				return Condition_Result.False;
				
			case ParamType.None:	//!< 条件が無い時
			case ParamType.Time:
				if(m_fTime > m_nParam*0.01f + 0.001f) {
					return Condition_Result.True;
				}
				// 何かあったら
				if(ScriptObjectMain.Instance!=null && ScriptObjectMain.Instance.fadeTap && ProgressManager.IsTutorialFinished()) {	// チュートリアル中以外
					return Condition_Result.True;
				}
				return Condition_Result.False;
				
			case ParamType.PushButton:
				if(KTUIButton.szOnlyArrowedButton != m_szCondition) {
					return Condition_Result.True;
				}
				return Condition_Result.False;
				
			case ParamType.Compare: {
				ScriptController.ScriptParam scriptParam = ScriptController.Instance.GetScriptParam(m_szCondition);
				if(scriptParam != null) {
					switch(m_eCompareOperation) {
					case CompareOperation.Equal:
						return (scriptParam.nValue != m_nParam ? Condition_Result.False : Condition_Result.True);
					case CompareOperation.NotEqual:
						return (scriptParam.nValue == m_nParam ? Condition_Result.False : Condition_Result.True);
					case CompareOperation.Greater:
						return (scriptParam.nValue <= m_nParam ? Condition_Result.False : Condition_Result.True);
					case CompareOperation.GreaterEqual:
						return (scriptParam.nValue < m_nParam ? Condition_Result.False : Condition_Result.True);
					case CompareOperation.Less:
						return (scriptParam.nValue >= m_nParam ? Condition_Result.False : Condition_Result.True);
					case CompareOperation.LessEqual:
						return (scriptParam.nValue > m_nParam ? Condition_Result.False : Condition_Result.True);
					}
				}
				}
				return Condition_Result.False;
				
			case ParamType.Weapon: {
				if(BattleData.Instance != null) {
					for(int i = 0; i < BattleData.Instance.playerData.Length; i++) {
						if(BattleData.Instance.playerData[i] != null && BattleData.Instance.playerData[i].playerData.id == m_nParam) {
							if(BattleData.Instance.playerData[i].isUseWeapon) {
								return Condition_Result.True;
							}
							return Condition_Result.False;
						}
					}
				}
				}
				return Condition_Result.False;
				
			case ParamType.Client: {
					switch((ClientType)m_nParam) {
					case ClientType.WebBrowser:
						return (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ? Condition_Result.False : Condition_Result.True);
						
					case ClientType.Android:
						return (Application.platform != RuntimePlatform.Android ? Condition_Result.False : Condition_Result.True);
						
					case ClientType.iOS:
						return (Application.platform != RuntimePlatform.IPhonePlayer ? Condition_Result.False : Condition_Result.True);
					}
				}
				return Condition_Result.False;
			case ParamType.DungeonClear:
				return (GameData.Instance.dungeonClearFlags_Normal.IsDungeonClear(m_nParam) ? Condition_Result.True : Condition_Result.False);
				
			case ParamType.ScriptClear:
				return (GameData.Instance.scriptFlags.isSet(m_nParam) ? Condition_Result.True : Condition_Result.False);
				
			case ParamType.OverlayUI:
				return (KTUIWindowBase.isOpened() == (m_nParam == 0) ? Condition_Result.False : Condition_Result.True);
				
			case ParamType.WaitEnd:
				if(ScriptController.Instance.IsWaitEnd()) {
					return Condition_Result.True;
				}
				return Condition_Result.False;
				
			case ParamType.EventID:
				return (ScriptController.Instance.m_nSelectedEventID != m_nParam ? Condition_Result.False : Condition_Result.True);
				
			case ParamType.DungeonCategory:
				return (ScriptController.Instance.m_nSelectedDungeonCategory != m_nParam ? Condition_Result.False : Condition_Result.True);
			case ParamType.Platform: {
				
				string szPlatform = string.Empty;
#if UNITY_ANDROID
				szPlatform = "ANDROID";
#elif UNITY_IPHONE
				szPlatform = "IOS";
#else
				szPlatform = "EDITOR";
#endif
				if(szPlatform == m_szCondition) {
					return Condition_Result.True;
				}
				return Condition_Result.False;
				}
			case ParamType.DungeonEventCount: // 難易度、回数
				if(GameWorkData.Instance.dungeonEventReward != null && GameWorkData.Instance.dungeonEventReward.IsCount(m_nParam, m_nParam2)) {
					return Condition_Result.True;
				}
				return Condition_Result.False;
			
			case ParamType.RequireVersion:		// 必要なバージョン	xx.yy.zzzz形式
				if(NetConf.Instance.VERSION >= m_nParam) {
					return Condition_Result.True;
				}
				return Condition_Result.False;
			
			case ParamType.AssaultID: // アサルトの日付
				return (ScriptController.Instance.m_nSelectedAssaultEvent != m_nParam ? Condition_Result.False : Condition_Result.True);
				
			case ParamType.Assault: // アサルトである条件一致
				if(GameWorkData.Instance == null) {
					return Condition_Result.False;
				}
				if(GameWorkData.Instance.stage == null) {
					return Condition_Result.False;
				}
				if(GameWorkData.Instance.stage.assaultEvent == false) {
					return Condition_Result.False;
				}
				if(GameWorkData.Instance.stage.assaultDungeonDetail.id != m_nParam) {
					return Condition_Result.False;
				}
				return Condition_Result.True;
				
			case ParamType.AssaultClear: // アサルトクリア数
				if(GameWorkData.Instance != null && ScriptController.Instance.m_nClearedAssaultEvent == m_nParam) {
					return Condition_Result.True;
				}
				return Condition_Result.False;
				
			case ParamType.HighEnlighten: // 上位天城・教団
				if(GameWorkData.Instance.bEnteredHighEnlightenEntrance == false) {
					return Condition_Result.False;
				}
				switch(sceneNext) {
				case GameController.GameScene.SetupCorpsEnlighten: // 教団天城
					return Condition_Result.True;
				case GameController.GameScene.None: // 今そのシーンにいて、シーンが切り替わっていなければ条件を満たす
					if(GameController.Instance.isChangingScene) {
						return Condition_Result.False;
					}
					if(GameController.Instance.IsSceneNow(GameController.GameScene.SetupCorpsEnlighten)) {
						return Condition_Result.True;
					}
					break;
				}
				
				return Condition_Result.False;
				
			case ParamType.StoryFlashback:
				return ((ScriptController.Instance.m_isFlashback == (m_nParam == 0)) ? Condition_Result.False : Condition_Result.True);
				
			case ParamType.Reserved_00:
			case ParamType.Reserved_01:
			case ParamType.Reserved_02:
			case ParamType.Reserved_03:
			case ParamType.Reserved_04:
			case ParamType.Reserved_05:
			case ParamType.Reserved_06:
			case ParamType.Reserved_07:
			case ParamType.Reserved_08:
			case ParamType.Reserved_09:
			case ParamType.Reserved_10:
			case ParamType.Reserved_11:
			case ParamType.Reserved_12:
			case ParamType.Reserved_13:
			case ParamType.Reserved_14:
			case ParamType.Reserved_15:
			case ParamType.Reserved_16:
			case ParamType.Reserved_17:
			case ParamType.Reserved_18:
			case ParamType.Reserved_19:
			case ParamType.Reserved_20:
			case ParamType.Reserved_21:
			case ParamType.Reserved_22:
			case ParamType.Reserved_23:
			case ParamType.Reserved_24:
			case ParamType.Reserved_25:
			case ParamType.Reserved_26:
			case ParamType.Reserved_27:
			case ParamType.Reserved_28:
			case ParamType.Reserved_29:
			case ParamType.Reserved_30:
			case ParamType.Reserved_31:
				return Condition_Result.False;
				
			}// switch
			
			return Condition_Result.None;
		}

		// m_isChildAndで結合しながら条件チェック
		bool isClearConditionInside(GameController.GameScene sceneNext, ExecCase execCase)
		{
			Condition_Result eRet = isClearConditionOne(sceneNext, execCase);
			if(eRet == Condition_Result.True) {
				if(m_isChildAnd == false) {
					return true;
				}
			} else if(eRet == Condition_Result.False) {
				if(m_isChildAnd) {
					return false;
				}
			}
			
			bool bRet = m_isChildAnd;
			
			if(m_Child != null) {
				int Count = m_Child.Count;
				for(int i = 0; i < Count; i++) {
					Tag_Condition cond = m_Child[i] as Tag_Condition;
					if(cond != null) {
						if(cond.isClearCondition(sceneNext, execCase)) {
							if(m_eCondition == ConditionType.Count) {
								m_nConditionMatchCount++;
								if(m_nConditionMatchCount == m_nParam) {
									bRet = true;
									break;
								}
							} else {
								if(m_isChildAnd == false) { //"or"
									// 条件に合致した
									bRet = true;
									break;
								}
							}
						} else {
							if(m_isChildAnd) { //"and"
								// 一つでも条件を満たしていないと'false'
								bRet = false;
								break;
							}
						}
					}
				}
			}
			return bRet;
		}
		public bool IsExecCaseExist()
		{
			if(m_ConditionType == ParamType.ExecCase) {
				return true;
			}
			if(m_Child != null) {
				int Count = m_Child.Count;
				for(int i = 0; i < Count; i++) {
					Tag_Condition cond = m_Child[i] as Tag_Condition;
					if(cond != null && cond.IsExecCaseExist() == true) {
						return true;
					}
				}
			}
			return false;
		}
		
		public bool isClearCondition(GameController.GameScene sceneNext = GameController.GameScene.None, ExecCase execCase = ExecCase.None) {
			m_nConditionMatchCount = 0;
			// 強制設定
			if(m_eCondition == ConditionType.True) {
				return true;
			} else if(m_eCondition == ConditionType.False) {
				return false;
			}
			
			bool bTag = isClearConditionInside(sceneNext, execCase);
			if(m_isNot) {
				bTag = (bTag ? false : true);
			}
			
			return bTag;
		}
		
		public override ProcessData InitProcess() {
			ProcessData process_data = null;
			
			if(m_eType == TagType.WAIT) {
				switch(m_ConditionType) {
				case ParamType.None:
				case ParamType.Time: {
						m_fTime = 0;
						process_data = new ProcessData_WaitNone();
						// フェード作成
						KTUIFade fade = ScriptObjectMain.Instance.GetFade(false);
						if(fade == null) {
							fade = ScriptObjectMain.Instance.GetFade(true);
							fade.KeyFade();
							(process_data as ProcessData_WaitNone).fadeCreated = fade;
						}
						// タップタイミング初期化
						ScriptObjectMain.Instance.fadeTap = false;
						}
						break;
				case ParamType.Scene:
					GameController.Instance.sceneOnlyArrowed = m_eScene;
					break;
				case ParamType.PushButton:
					KTUIButton.szOnlyArrowedButton = m_szCondition;
					MouseManager_InputPlane.szOnlyArrowedButton = m_szCondition;
					if(ScriptController.Instance.IsWaitEnd() == false) {
						// WAIT_ENDなし
						ScriptController.Instance.SetWaitEnd(true);
					}
					break;
				case ParamType.Weapon:
					KTUIButton.szOnlyArrowedButton = "sysWaitWeapon_" + m_nParam.ToString();
					break;
				case ParamType.WaitEnd:
					ScriptController.Instance.SetWaitEnd(false);
					break;
				}
			}
			
			return process_data;
		}
		
		public override bool Process(ProcessData data) {
			if(m_eType == TagType.WAIT) {
				bool bClear = isClearCondition();
				
				switch(m_ConditionType) {
				case ParamType.Time:
					m_fTime += Time.deltaTime;
					break;
				}
				
				return bClear;
			}
			return true;
		}
		class ProcessData_WaitNone : ProcessData {
			public KTUIFade fadeCreated;
		}
		public override void FinishProcess(ProcessData data) {
			if(m_eType == TagType.WAIT) {
				switch(m_ConditionType) {
				case ParamType.None:
				case ParamType.Time: {
						if((data as ProcessData_WaitNone).fadeCreated != null) {
							ScriptObjectMain.Instance.DestroyFade();
						}
						}
						break;
				case ParamType.Scene:
					GameController.Instance.sceneOnlyArrowed = GameController.GameScene.None;
					break;
				case ParamType.PushButton:
				case ParamType.Weapon:
					KTUIButton.szOnlyArrowedButton = null;
					MouseManager_InputPlane.szOnlyArrowedButton = null;
					break;
				}
			}
		}
		
		public override Tag_Base Next(bool isChild = true) {
			if(m_eType == TagType.CONDITION) {
				// 次のタグを先読みしないようにFalse
				return base.Next(false);
			}
			return base.Next(isChild);
		}
	}
}
