/*
 * Script command tags, each a Tag_Base subclass that fills its fields from script parameters and
 * then acts on shared singletons: talk and info messages, scene changes, battle rules, enemies and
 * party members, jumps and if branches, effects, named integer variables and object shaking. RW is
 * handed one ParamType at a time and returns true only for the parameters that tag understands,
 * moving the matching field through DataRW and the small DataConv subclasses that turn names into
 * numbers. InitProcess then applies the effect, mostly on GameWorkData.Instance.specialRule,
 * ScriptObjectMain.Instance and ScriptController.Instance, and may return a ProcessData subclass.
 * Process returns false while its tag is still busy, which the message, effect and shake tags
 * decide from their own state or by casting that ProcessData back, and the Next overrides choose
 * which tag follows.
 */
using UnityEngine;
using System;

namespace ScriptData
{
	//----------------------------------------------------------------
	/// テキスト
	public class Tag_Message : Tag_Base
	{
		/// <summary>
		/// The on/off value from the unnamed parameter is acted on only when m_isOnOffSetup records
		/// that the parameter was given, so the default true never reaches RegistTalkWindow by
		/// itself.
		/// </summary>
		public bool m_isOn;
		public bool m_isOnOffSetup;
		public string m_szName;
		public string m_szMessage;
		public string m_szFrom;
		/// <summary>
		/// Face number for TALK tags; the default -1 means no face is placed, because InitProcess
		/// registers a face only for m_nID &gt;= 0.
		/// </summary>
		public int m_nID;
		public bool m_isMessageSet;
		public bool m_isHide;
		public ScriptTalkWin.TalkFaceLocate m_eFaceLocate;
		/// <summary>
		/// Set by either Pos or PosID; when m_ePosID is not None, InitProcess replaces m_cPos with
		/// a fixed vector.
		/// </summary>
		public bool	m_isPosSet;
		public Vector2	m_cPos;
		public PosID	m_ePosID;
		/// <summary>
		/// Name of an anchor object, looked up only for INFO tags.
		/// </summary>
		public string	m_szObjPos;

		public Tag_Message() : base()
		{
			m_isOn = true;
			m_isOnOffSetup = false;
			m_isHide = false;
			m_szName = string.Empty;
			m_nID = -1;
			m_szFrom = string.Empty;
			m_eFaceLocate = ScriptTalkWin.TalkFaceLocate.None;
			m_szMessage = string.Empty;
			m_isMessageSet = false;
			m_isPosSet = false;
			m_cPos = new Vector2(0.5f,0.5f);
			m_ePosID = PosID.None;
			m_szObjPos = string.Empty;
		}

		public class PosIDConv : DataRW.DataConv
		{
			public PosIDConv() : base(){}
			/// <summary>
			/// Unknown names fall back to PosID.None, which leaves m_cPos as read.
			/// </summary>
			public override int ConvNumber(string t)
			{
				return (int)OtherExtension.ToEnumValue<PosID>( t,PosID.None,false);
			}
		}
		public enum PosID
		{
			None = 0,
			Event,
			Battle_Upper,
			Battle_Top,
			Battle_Lower,
		};

		public override bool RW(DataRW data,ParamType type)
		{
			switch( type )
			{
			case ParamType.NoName:
				m_isOn = data.RW( m_isOn,new OnOffConv() );
				m_isOnOffSetup = true;
				return true;
			case ParamType.ID:
			case ParamType.From:
				// ID and From share one case: TALK tags keep a face number in m_nID, every other
				// tag type keeps the text in m_szFrom.
				if( m_eType == TagType.TALK )
				{
					// Text scripts give the ID as a string parsed by ConvID; binary reads start
					// from 0 and writes emit the current m_nID.
					if( (data.isRead == true) && (data.isString == true) )
					{
						string	szText = data.RW(string.Empty);
						m_nID = ConvID( szText );
					}
					else
					{
						if( data.isRead == true )
						{
							m_nID = data.RW_MSU(0);
						}
						else
						{
							m_nID = data.RW_MSU(m_nID);
						}
					}
				}
				else
				{
					m_szFrom = data.RW( m_szFrom);
				}
				return true;
			case ParamType.Name:
				m_szName = data.RW( m_szName );
				if( (data.isRead == true) && (data.isString == true) )
				{
					m_szName = ConvName(m_szName);
				}
				return true;
			case ParamType.Message:
				// A literal backslash-n in the script becomes a real line break, so "A\\nB" shows
				// as two lines.
				m_szMessage = data.RW( m_szMessage ).Replace("\\n","\n");
				m_isMessageSet = true;
				return true;
			case ParamType.Hide:
				// Hide reuses m_szFrom as the name of the info message to remove, and InitProcess
				// then returns before showing anything.
				m_szFrom = data.RW( m_szFrom);
				m_isHide = true;
				return true;
			case ParamType.Pos:
				m_cPos = RWVector2( data,m_cPos);
				m_isPosSet = true;
				return true;
			case ParamType.PosID:
				m_ePosID = (PosID)(int)data.RW_MS( (uint)m_ePosID,new PosIDConv() );
				m_isPosSet = true;
				return true;
			case ParamType.Locate:
				// FaceLocateConv returns -1 for unrecognised names, and that value is cast into
				// TalkFaceLocate unchanged.
				m_eFaceLocate = (ScriptTalkWin.TalkFaceLocate)data.RW_MS( (int)m_eFaceLocate,new FaceLocateConv() );
				return true;
			case ParamType.ObjPos:
				m_szObjPos = data.RW( m_szObjPos);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Replaces every "[NAME]" with the player's name from GameData; InitProcess calls it after
		/// the hide check, so hidden tags skip the replacement.
		/// </summary>
		public void ConvertMessage()
		{
			// ちょいけったい[NAME]の置き換え処理実装
			string szName = GameData.Instance.selfData.name;
			m_szMessage = m_szMessage.Replace("[NAME]",szName);
		}

		// 配置を決めるID変換
		public override ProcessData InitProcess()
		{
			// A fixed slot overrides any Pos value, e.g. PosID Battle_Top gives (0, 2.8); a Pos
			// given without PosID stays as read.
			if( (m_isPosSet == true) && (m_ePosID != PosID.None) )
			{
				switch( m_ePosID )
				{
				case PosID.Event:
					m_cPos = new Vector2(0.0f,-3.14f);
					break;
				case PosID.Battle_Upper:
					m_cPos = new Vector2(0.0f,0.8f);
					break;
				case PosID.Battle_Top:
					m_cPos = new Vector2(0.0f,2.8f);
					break;
				case PosID.Battle_Lower:
					m_cPos = new Vector2(0.0f,-2.4f);
					break;
				}
			}

			// 非表示
			if( m_isHide == true )
			{
				// For INFO the named ScriptInfoMessage is destroyed; a hidden TALK tag does
				// nothing here, and its Process and FinishProcess skip it through their m_isHide
				// checks.
				if( m_eType == TagType.INFO )
				{
					ScriptObjectMain.Instance.DestroyFromName<ScriptInfoMessage>( m_szFrom );
				}
				return null;
			}

			// 置き換え
			ConvertMessage();
			if( m_eType == TagType.TALK )
			{
				int nFaceID = m_nID;
				// 9998 is swapped for ScriptController's battle actor face ID, while faceRegist
				// still tests the raw m_nID, so 9998 counts as a face to register.
				if( nFaceID == 9998 )	// BattelActor専用
				{
					nFaceID = ScriptController.Instance.nBattleActor_FaceID;
				}
				bool	faceRegist = (m_nID >= 0) ? true : false;;
				bool	isSameFace = false;
				// The NoCreate lookup lets the face comparison run without creating a window; with
				// no window isSameFace stays false and SetFace is used.
				ScriptTalkWin scriptTalkWin = ScriptObjectMain.Instance.GetTalkWindowNoCreate();
				if( scriptTalkWin != null )
				{
					// 顔一致チェック
					if( (m_eFaceLocate == ScriptTalkWin.TalkFaceLocate.None) || (m_eFaceLocate == ScriptTalkWin.TalkFaceLocate.Right) )
					{
						// Only for None or Right: when the new face and the face already at that
						// locate share the same nonzero type from ConstData, e.g. both type 3, the
						// face is changed in place instead of set anew.
						int faceType1 = GetFaceType( nFaceID );
						if( faceType1 != 0 )
						{
							int prevFaceID = scriptTalkWin.GetFace( m_eFaceLocate );
							int faceType2 = GetFaceType( prevFaceID );
							isSameFace = (faceType1 == faceType2) ? true : false;
						}
					}
				}

				ProcessData_Talk	cData = new ProcessData_Talk();
				// The window is kept in the ProcessData so Process can poll isFinish and
				// FinishProcess can close it; if it is null nothing is applied, but cData is still
				// returned.
				cData.scriptTalkWin = ScriptObjectMain.Instance.GetTalkWindow();
				if( cData.scriptTalkWin != null )
				{
					ScriptTalkWin.TalkFaceLocate	faceLocate = m_eFaceLocate;
					if( m_isOnOffSetup == true )
					{
						ScriptObjectMain.Instance.RegistTalkWindow( m_isOn );
					}
					if( m_isPosSet == true )
					{
						cData.scriptTalkWin.SetPos( m_cPos );
					}
					if( faceRegist == true )
					{
						if( isSameFace == true )
						{
							cData.scriptTalkWin.ChangeFace( faceLocate,nFaceID );
						}
						else
						{
							string szFaceName = m_szName;
							if( m_szName == "BattleActor" )
							{
								szFaceName = ScriptController.Instance.szBattleActor_Name;
							}
							// SetFace returns the locate it actually used, and SetMessage takes
							// that value so the text attaches to the face just placed; the name
							// "BattleActor" is replaced by ScriptController's battle actor name
							// first.
							faceLocate = cData.scriptTalkWin.SetFace( faceLocate,nFaceID,szFaceName,false );
						}
					}
					if( m_isMessageSet == true )
					{
						cData.scriptTalkWin.SetMessage( faceLocate,m_szMessage );
					}
				}
				return cData;
			}
			else if( m_eType == TagType.INFO )
			{
				// objPos stays null when no anchor name is given; otherwise the name is passed
				// through GetScriptSelectPlayerString before GetObjectPos resolves it. Info
				// messages return null, so nothing waits on them.
				GameObject	objPos = null;
				if( m_szObjPos != string.Empty )
				{
					string	szPathData = ScriptController.Instance.GetScriptSelectPlayerString( m_szObjPos );
					ScriptObjectMain.Instance.GetObjectPos( szPathData,out objPos );
				}
				ScriptObjectMain.Instance.CreateInfoMessage( m_szFrom,m_cPos,m_szMessage,objPos );
			}
			return null;
		}

		// 進行処理
		public override bool Process(ProcessData data)
		{
			// メッセージが入っていないときは何もしない
			if( (m_isHide == false) && (m_eType == TagType.TALK) && (m_szMessage != string.Empty) )
			{
				ProcessData_Talk	cData = (data as ProcessData_Talk);
				if( (cData != null) && (cData.scriptTalkWin.isFinish == false) )
				{
					return false;
				}
			}
			return true;
		}
		// 終了処理
		public override void FinishProcess(ProcessData data)
		{
			if( (m_isHide == false) && (m_eType == TagType.TALK) )
			{
				ProcessData_Talk	cData = (data as ProcessData_Talk);
				if( cData != null )
				{
					// An explicit off tears down only the window's inside via
					// DestroyTalkWindowInside; otherwise the whole window is destroyed. Nothing
					// happens unless the data is a ProcessData_Talk.
					if( (m_isOnOffSetup == true) && (m_isOn == false) )
					{
						ScriptObjectMain.Instance.DestroyTalkWindowInside();
					}
					else
					{
						ScriptObjectMain.Instance.DestroyTalkWindow();
					}
				}
			}
		}

		/// <summary>
		/// Carries the talk window from InitProcess to Process and FinishProcess.
		/// </summary>
		public class ProcessData_Talk : ProcessData
		{
			public	ScriptTalkWin	scriptTalkWin;
		}

		//TalkIconの種類を取得
		private int GetFaceType( int nID )
		{
			// Linear scan of ConstData's facialExpressionFaceID, skipping null entries and taking
			// the first entry whose nFaceID matches; 0 means no match, and the caller treats 0 as
			// "no type" and skips the sameness check.
			int nType = 0;
			for(int i=0; i<ConstData.Instance.facialExpressionFaceID.Length; i++)
			{
				if( (ConstData.Instance.facialExpressionFaceID[i] != null) && (nID == ConstData.Instance.facialExpressionFaceID[i].nFaceID) )
				{
					nType = ConstData.Instance.facialExpressionFaceID[i].nFaceType;
					break;
				}
			}
			return nType;
		}

		// ID変換
		private int ConvID( string szID )
		{
			// Any parse failure is logged and yields 0, so "12" gives 12 while "abc" gives 0 with
			// an error.
			int	nDispID = 0;
			try
			{
				nDispID = int.Parse(szID);
			}
			catch(Exception)
			{
				Debug.LogError("Script Talk Invalid ID '"+szID+"'" );
			}				
			return nDispID;
		}
		// Name変換
		private string ConvName( string szName )
		{
			return szName;
		}
		private struct ConvList
		{
			public string	id;
			public int		faceID;
			public string	dispName;
			public ConvList( string _id,int _faceID,string _dispName )
			{
				id = _id;
				faceID = _faceID;
				dispName = _dispName;
			}
		}

		public class FaceLocateConv : DataRW.DataConv
		{
			public FaceLocateConv() : base(){}
			public override int ConvNumber(string t)
			{
				// Case-insensitive match, so "left" and "LEFT" both give Left; any other text
				// gives -1.
				if( string.Compare(t,"Left",true) == 0 )
				{
					return (int)ScriptTalkWin.TalkFaceLocate.Left;
				}
				if( string.Compare(t,"Right",true) == 0 )
				{
					return (int)ScriptTalkWin.TalkFaceLocate.Right;
				}
				if( string.Compare(t,"Both",true) == 0 )
				{
					return (int)ScriptTalkWin.TalkFaceLocate.Both;
				}
				return -1;
			}
		}
	}

	//----------------------------------------------------------------
	/// シーン切り替え
	public class Tag_ChangeScene : Tag_Base
	{
		/// <summary>
		/// Target scene, read from the unnamed parameter through SceneConv.
		/// </summary>
		public GameController.GameScene	m_eScene;
		public int	m_nID;

		/// <summary>
		/// Fade-out and fade-in times in hundredths of a second; the flags tell InitProcess whether
		/// to use them or its defaults.
		/// </summary>
		public int	m_nTimeOut;
		public bool	m_isTimeOutSet;
		public int	m_nTimeIn;
		public bool m_isTimeInSet;

		public Tag_ChangeScene() : base()
		{
			m_eScene = GameController.GameScene.None;
			m_nID = 0;
			m_nTimeOut = 0;
			m_nTimeIn = 0;
			m_isTimeOutSet = false;
			m_isTimeInSet = false;
		}

		public override bool RW(DataRW data,ParamType type)
		{
			switch( type )
			{
			case ParamType.NoName:
				m_eScene = (GameController.GameScene)(int)data.RW_MS( (uint)m_eScene,new SceneConv() );
				return true;
			case ParamType.ID:
				m_nID = data.RW_MSU( m_nID );
				return true;
			case ParamType.Time:
				m_nTimeOut = (int)data.RW_MS( (uint)m_nTimeOut );
				m_isTimeOutSet = true;
				return true;
			case ParamType.Time2:
				m_nTimeIn = (int)data.RW_MS( (uint)m_nTimeIn );
				m_isTimeInSet = true;
				return true;
			}
			return false;
		}

		// 初期処理
		public override ProcessData InitProcess()
		{
			// Defaults are 0.35 s out and 0.15 s in; a script Time of 20 becomes 20 * 0.01 = 0.2
			// s.
			const float ChangeScereenTimeOut = 0.35f;
			const float ChangeScereenTimeIn = 0.15f;

			float	fTimeOut = ChangeScereenTimeOut;
			float	fTimeIn = ChangeScereenTimeIn;
			if( m_isTimeOutSet == true )
			{
				fTimeOut = m_nTimeOut * 0.01f;
			}
			if( m_isTimeInSet == true )
			{
				fTimeIn = m_nTimeIn * 0.01f;
			}
			// 指定IDに飛ぶ
			ScriptController.Instance.ChangeScene( m_eScene,m_nID,0,fTimeOut,fTimeIn );
			return null;
		}

		// 進行処理
		public override bool Process(ProcessData data)
		{
			// シーンの切り替え中は進行させない
			if( GameController.Instance.isChangingScene == true )
			{
				return false;
			}
			return true;
		}
	}

	//----------------------------------------------------------------
	/// チュートリアルバトル
	public class Tag_TutorialBattle : Tag_Base
	{
		public Tag_TutorialBattle() : base()
		{
		}
		
		public override bool RW(DataRW data,ParamType type)
		{
			// Takes no parameters, so every type is reported as unhandled.
			return false;
		}
		
		// 初期処理
		public override ProcessData InitProcess()
		{
			// Switches the special rule into tutorial mode; this tag never clears the flag.
			GameWorkData.Instance.specialRule.isTutorial = true;
			return null;
		}
	}

	//----------------------------------------------------------------
	/// バトル設定変更
	public class Tag_BattleSetup : Tag_Base
	{
		/// <summary>
		/// Holds the ParamType of the last RW call, so each tag applies one setting; with several
		/// parameters only the last one acts in InitProcess.
		/// </summary>
		public ParamType		m_ConditionType;
		public bool				m_isOn;
		public BattleMain.State	m_eBattlePhase;
		public string			m_szParam;
		public int				m_nParam1;
		public int				m_nParam2;
		public PlayerPosID		m_sPos;

		public Tag_BattleSetup() : base()
		{
			m_ConditionType = ParamType.None;
			m_isOn = false;
			m_szParam = string.Empty;
			m_nParam1 = 0;
			m_nParam2 = 0;
			m_sPos = PlayerPosID.InvalidPos;
			m_eBattlePhase = BattleMain.State.None;
		}

		public override bool RW(DataRW data,ParamType type)
		{
			// Assigned before the switch, so even a type RW rejects becomes the condition.
			m_ConditionType = type;
			switch( type )
			{
			case ParamType.Skill:
			case ParamType.EnemyAttack:
			case ParamType.Time:
			case ParamType.Weapon:
			case ParamType.Undead:
				// These five types only toggle a flag, each mapped to its own specialRule field in
				// InitProcess.
				m_isOn = data.RW( m_isOn,new OnOffConv() );
				return true;

			case ParamType.WaitChangePhase:
				m_isOn = data.RW( m_isOn,new OnOffConv() );
				// The phase read here is used as the index into specialRule.isWaitChangePhase.
				m_eBattlePhase = (BattleMain.State)(int)data.RW_MS( (uint)m_eBattlePhase,new BattlePhaseConv() );
				return true;

			case ParamType.Line:
				// Line and Dungeon both store their value in m_nParam1; since m_ConditionType
				// keeps only the last type, they cannot clash within one tag.
				m_nParam1 = (int)data.RW_MS( (uint)m_nParam1,new LineFixConv() );
				return true;

			case ParamType.SkillPos:
				m_sPos = (PlayerPosID)data.RW_MS( (byte)m_sPos,new PlayerPosConv() );
				return true;

			case ParamType.Command:
				m_szParam = data.RW(m_szParam);
				return true;

			case ParamType.Dungeon:
				m_nParam1 = (int)data.RW_MS( (uint)m_nParam1 );
				return true;
			}
			return false;
		}

		/// <summary>
		/// The unsuffixed names are aliases of the R or D member, so "FrontLine" parses as
		/// FrontLineR and fixes direction 1, and "LeftColumn" parses as LeftColumnD with direction
		/// -1.
		/// </summary>
		public enum	LineFix
		{
			None = 0,
			FrontLineL,
			FrontLineR,
			FrontLine = FrontLineR,
			MiddleLineL,
			MiddleLineR,
			MiddleLine = MiddleLineR,
			BackLineL,
			BackLineR,
			BackLine = BackLineR,
			LeftColumnU,
			LeftColumnD,
			LeftColumn = LeftColumnD,
			MiddleColumnU,
			MiddleColumnD,
			MiddleColumn = MiddleColumnD,
			RightColumnU,
			RightColumnD,
			RightColumn = RightColumnD,
		};

		public class LineFixConv : DataRW.DataConv
		{
			public LineFixConv() : base(){}
			private static LineFix StringLineFix( string text )
			{
				LineFix operation;
				try
				{
					// Enum.Parse here is case-sensitive; unknown text is logged and becomes None,
					// which InitProcess treats as clearing both fixes.
					operation = (LineFix)Enum.Parse( typeof( LineFix ),text );
				}
				catch ( Exception e ) 
				{
					Debug.LogError( string.Format( "String2Operation ({0})\n{1} Exception caught." ,text,e.ToString()));
					return LineFix.None;
				}
				return operation;
			}
			public override int ConvNumber(string t)
			{
				return (int)StringLineFix(t);
			}
		}

		// 初期処理
		public override ProcessData InitProcess()
		{
			switch( m_ConditionType )
			{
			case ParamType.Skill:
				GameWorkData.Instance.specialRule.isSkill = m_isOn;
				break;
			case ParamType.EnemyAttack:
				GameWorkData.Instance.specialRule.isEnemyAttack = m_isOn;
				break;
			case ParamType.Time:
				GameWorkData.Instance.specialRule.isTimeLimit = m_isOn;
				break;
			case ParamType.WaitChangePhase:
				GameWorkData.Instance.specialRule.isWaitChangePhase[(int)m_eBattlePhase] = m_isOn;
				break;
			case ParamType.Weapon:
				GameWorkData.Instance.specialRule.isWeapon = m_isOn;
				break;
			case ParamType.Undead:
				GameWorkData.Instance.specialRule.isUndead= m_isOn;
				break;
			case ParamType.Line:
				// Line cases set only the line fix and its direction (L -1, R 1); column cases set
				// only the column fix (U 1, D -1), leaving the other axis unchanged. None or any
				// other value resets both to Invalid.
				switch( (LineFix)m_nParam1 )
				{
				case LineFix.FrontLineL:
					GameWorkData.Instance.specialRule.playerLineFix		= PlayerLine.Front;
					GameWorkData.Instance.specialRule.playerLineFixDir	= -1;
					break;
				case LineFix.FrontLineR:
					GameWorkData.Instance.specialRule.playerLineFix		= PlayerLine.Front;
					GameWorkData.Instance.specialRule.playerLineFixDir	= 1;
					break;
				case LineFix.MiddleLineL:
					GameWorkData.Instance.specialRule.playerLineFix		= PlayerLine.Middle;
					GameWorkData.Instance.specialRule.playerLineFixDir	= -1;
					break;
				case LineFix.MiddleLineR:
					GameWorkData.Instance.specialRule.playerLineFix		= PlayerLine.Middle;
					GameWorkData.Instance.specialRule.playerLineFixDir	= 1;
					break;
				case LineFix.BackLineL:
					GameWorkData.Instance.specialRule.playerLineFix		= PlayerLine.Back;
					GameWorkData.Instance.specialRule.playerLineFixDir	= -1;
					break;
				case LineFix.BackLineR:
					GameWorkData.Instance.specialRule.playerLineFix		= PlayerLine.Back;
					GameWorkData.Instance.specialRule.playerLineFixDir	= 1;
					break;

				case LineFix.LeftColumnU:
					GameWorkData.Instance.specialRule.playerColumnFix		= PlayerColumn.Left;
					GameWorkData.Instance.specialRule.playerColumnFixDir	= 1;
					break;
				case LineFix.LeftColumnD:
					GameWorkData.Instance.specialRule.playerColumnFix		= PlayerColumn.Left;
					GameWorkData.Instance.specialRule.playerColumnFixDir	= -1;
					break;
				case LineFix.MiddleColumnU:
					GameWorkData.Instance.specialRule.playerColumnFix		= PlayerColumn.Middle;
					GameWorkData.Instance.specialRule.playerColumnFixDir	= 1;
					break;
				case LineFix.MiddleColumnD:
					GameWorkData.Instance.specialRule.playerColumnFix		= PlayerColumn.Middle;
					GameWorkData.Instance.specialRule.playerColumnFixDir	= -1;
					break;
				case LineFix.RightColumnU:
					GameWorkData.Instance.specialRule.playerColumnFix		= PlayerColumn.Right;
					GameWorkData.Instance.specialRule.playerColumnFixDir	= 1;
					break;
				case LineFix.RightColumnD:
					GameWorkData.Instance.specialRule.playerColumnFix		= PlayerColumn.Right;
					GameWorkData.Instance.specialRule.playerColumnFixDir	= -1;
					break;

				default:
					GameWorkData.Instance.specialRule.playerLineFix = PlayerLine.Invalid;
					GameWorkData.Instance.specialRule.playerColumnFix = PlayerColumn.Invalid;
					break;
					
				}
				break;
			case ParamType.SkillPos:
				GameWorkData.Instance.specialRule.AddSkillPos( m_sPos );
				break;

			case ParamType.Command:
				// Commands are dropped silently when no battle is running.
				if( BattleMain.Instance != null )
				{
					BattleMain.Instance.TutorialCommand( m_szParam );
				}
				break;

			case ParamType.Dungeon:
				GameWorkData.Instance.specialRule.AddSpecialDungeon( m_nParam1 );
				break;

			case ParamType.Arrow:
				break;
			case ParamType.Circle:
				break;
			case ParamType.Follow:
				break;
			case ParamType.Damage:
				break;
			}
			return null;
		}
	}

	//----------------------------------------------------------------
	/// 敵追加
	public class Tag_Enemy : Tag_Base
	{
		public int	m_nID;
		public int	m_nLevel;
		public int	m_nHP;
		public int	m_nLine;


		public Tag_Enemy() : base()
		{
			m_nID = 0;
			m_nLevel = 1;
			m_nHP = 100;
			m_nLine = 0;
		}

		public override bool RW(DataRW data,ParamType type)
		{
			switch( type )
			{
			case ParamType.ID:
				m_nID = (int)data.RW_MS( (uint)m_nID );
				return true;
			case ParamType.Level:
				m_nLevel = (int)data.RW_MS( (uint)m_nLevel );
				return true;
			case ParamType.Hp:
				m_nHP = (int)data.RW_MS( (uint)m_nHP );
				return true;
			case ParamType.Line:
				// EnemyLineConv gives -1 for unknown names.
				m_nLine = (int)data.RW_MS( (uint)m_nLine,new EnemyLineConv() );
				return true;
			}
			return false;
		}

		public class EnemyLineConv : DataRW.DataConv
		{
			public EnemyLineConv() : base(){}
			public override int ConvNumber(string t)
			{
				if( string.Compare(t,"Front",true) == 0 )
				{
					return (int)EnemyLine.Front;
				}
				if( string.Compare(t,"Middle",true) == 0 )
				{
					return (int)EnemyLine.Middle;
				}
				if( string.Compare(t,"Back",true) == 0 )
				{
					return (int)EnemyLine.Back;
				}
				return -1;
			}
		}

		// 初期処理
		public override ProcessData InitProcess()
		{
			EnemyLine	line = EnemyLine.Invalid;
			// Only 0, 1 and 2 map to Front, Middle and Back; any other value, including -1, passes
			// EnemyLine.Invalid to AddEnemy.
			switch( m_nLine )
			{
			case 0:
				line = EnemyLine.Front;
				break;
			case 1:
				line = EnemyLine.Middle;
				break;
			case 2:
				line = EnemyLine.Back;
				break;
			}
			GameWorkData.Instance.specialRule.AddEnemy( m_nID,m_nLevel,m_nHP,line );
			return null;
		}
	}
	//----------------------------------------------------------------
	/// パーティメンバー追加
	public class Tag_Member : Tag_Base
	{
		public int	m_nID;
		public int	m_nLevel;
		public int	m_nHP;
		public PlayerPosID	m_sPos;
		public int	m_nWeapon;

		public Tag_Member() : base()
		{
			m_nID = 0;
			m_nLevel = 1;
			m_nHP = 100;
			m_sPos = PlayerPosID.InvalidPos;
			m_nWeapon = 0;
		}

		public override bool RW(DataRW data,ParamType type)
		{
			// Level and Hp are handled by the first switch, ID, Pos and Weapon by the second; any
			// other type falls through to false.
			switch( type )
			{
			case ParamType.Level:
				m_nLevel = (int)data.RW_MS( (uint)m_nLevel );
				return true;
			case ParamType.Hp:
				m_nHP = (int)data.RW_MS( (uint)m_nHP );
				return true;
			}
			switch( type )
			{
			case ParamType.ID:
				m_nID = (int)data.RW_MS( (uint)m_nID );
				return true;
			case ParamType.Pos:
				// Position is moved as a byte through PlayerPosConv; if no Pos is given, AddMember
				// receives InvalidPos.
				m_sPos = (PlayerPosID)data.RW_MS( (byte)m_sPos,new PlayerPosConv() );
				return true;
			case ParamType.Weapon:
				m_nWeapon = (int)data.RW_MS( (uint)m_nWeapon );
				return true;
			}
			return false;
		}

		// 初期処理
		public override ProcessData InitProcess()
		{
			GameWorkData.Instance.specialRule.AddMember( m_nID,m_nLevel,m_nHP,m_sPos,m_nWeapon );
			return null;
		}
	}

	//----------------------------------------------------------------
	/// ラベルへ移動
	public class Tag_Goto : Tag_Base
	{
		public string		m_szLabel;

		public Tag_Goto() : base()
		{
			m_szLabel = string.Empty;
		}

		public override bool RW(DataRW data,ParamType type)
		{
			switch( type )
			{
			case ParamType.NoName:
				m_szLabel = data.RW( m_szLabel );
				return true;
			}
			return false;
		}

		// 次のものを取得
		public override Tag_Base Next(bool isChild = true)
		{
			// ラベルを検索
			Tag_Base	label = ScriptController.Instance.FindLabel( m_szLabel );
			if( label != null )
			{
				return label;
			}
			return base.Next(isChild);
		}
	}

	//----------------------------------------------------------------
	/// IF処理用
	public class Tag_IfProcess : Tag_Base
	{
		/// <summary>
		/// Which branch this node stands for: its children run when the parent condition's result
		/// equals this value.
		/// </summary>
		public bool m_isTrue;

		public Tag_IfProcess( bool isTrue ) : base()
		{
			m_isTrue = isTrue;
		}

		public override bool RW(DataRW data,ParamType type)
		{
			return false;
		}

		public override Tag_Base Next(bool isChild = true)
		{
			// Children are entered only when the parent is a Tag_Condition whose isClearCondition,
			// tested with no scene and no exec case, matches m_isTrue; e.g. a false node under a
			// failed condition runs its children. Any other parent skips them.
			if( m_Parent != null )
			{
				Tag_Condition	cond = (m_Parent as Tag_Condition);
				if( cond != null )
				{
					if( m_isTrue == cond.isClearCondition(GameController.GameScene.None,Tag_Condition.ExecCase.None) )
					{
						return base.Next(true);
					}
				}
			}
			// 一致しないので蹴る
			return base.Next(false);
		}
	}


	//----------------------------------------------------------------
	/// エフェクト
	public class Tag_Effect : Tag_Base
	{
		/// <summary>
		/// Cleared by Hide, which also reads the name of the effect to destroy.
		/// </summary>
		public bool m_isShow;
		public int m_nID;
		public string m_szName;
		public Vector2	m_cPos;
		public bool		m_isPos;
		public string	m_szObjPos;
		public int m_nRotation;
		public int m_nDelay;

		public Tag_Effect() : base()
		{
			m_isShow = true;
			m_nID = -1;
			// The default name is shared by creating and destroying, so a nameless Hide removes a
			// nameless effect.
			m_szName = "ScriptEffect";
			m_cPos = new Vector2(0.5f,0.5f);
			m_isPos = false;
			m_szObjPos = string.Empty;
			m_nRotation = 0;
			m_nDelay = 0;
		}

		public override bool RW(DataRW data,ParamType type)
		{
			switch( type )
			{
			case ParamType.ID:
				m_nID = (int)data.RW_MS( (uint)m_nID );
				return true;
			case ParamType.Name:
				m_szName = data.RW(m_szName);
				return true;
			case ParamType.Pos:
				m_cPos = RWVector2( data,m_cPos);
				m_isPos = true;
				return true;
			case ParamType.ObjPos:
				m_szObjPos = data.RW(m_szObjPos);
				return true;
			case ParamType.Dir:
				// スプライトもアニメーションも回転が存在しないやん！！！
				m_nRotation = data.RW_MS(m_nRotation);
				return true;

			case ParamType.Hide:
				m_isShow = false;
				m_szName = data.RW(m_szName);
				return true;
			case ParamType.Time:
				m_nDelay = (int)data.RW_MS( (uint)m_nDelay );
				return true;
			}
			return false;
		}

		// 初期化
		public override ProcessData InitProcess()
		{
			if( m_isShow == true )
			{
				// 座標切り替え
				if( m_szObjPos != string.Empty )
				{
					// With an anchor, m_cPos becomes an offset from the object's position,
					// starting from zero when no Pos was given; e.g. Pos (1,0) on an object at
					// (2,3) gives (3,3).
					if( m_isPos == false )
					{
						m_cPos = Vector2.zero;
					}
					GameObject	objPos;
					m_cPos += ScriptObjectMain.Instance.GetObjectPos( m_szObjPos,out objPos );
				}
				// m_nDelay is in hundredths of a second, so 50 becomes 0.5 s; the result of
				// CreateEffect becomes this tag's ProcessData.
				return ScriptObjectMain.Instance.CreateEffect( m_szName,m_nID,m_cPos,m_nRotation,m_nDelay * 0.01f );
			}
			else
			{
				// 消す
				ScriptObjectMain.Instance.DestroyFromName<EffectSpriteStudio>( m_szName );
			}
			return null;
		}

		// 進行処理
		public override bool Process(ProcessData data)
		{
			// Waits only when the data is a ProcessData_WaitProcess, returning its isDone; null or
			// other data finishes at once.
			if( data != null )
			{
				ProcessData_WaitProcess scriptData = (data as ProcessData_WaitProcess);
				if( scriptData != null )
				{
					return scriptData.isDone;
				}
			}
			return true;
		}
	}
	//----------------------------------------------------------------
	/// Param
	public class Tag_Param : Tag_Base
	{
		public enum Operation
		{
			None = 0,
			Set,		// 代入
			CountUp,	// カウントアップ
			Add,		// 足し
			Sub,		// 引き
			Mul,		// かけ
			Div,		// わり
		}

		public class OperationConv : DataRW.DataConv
		{
			public OperationConv() : base(){}
			private static Operation String2Operation( string text )
			{
				Operation operation;
				try
				{
					// Case-sensitive parse; unknown text is logged and becomes None, which
					// InitProcess leaves as a no-op.
					operation = (Operation)Enum.Parse( typeof( Operation ),text );
				}
				catch ( Exception e ) 
				{
					Debug.LogError( string.Format( "String2Operation ({0})\n{1} Exception caught." ,text,e.ToString()));
					return Operation.None;
				}
				return operation;
			}
			public override int ConvNumber(string t)
			{
				return (int)String2Operation( t );
			}
		}


		public string m_szName;
		public Operation m_eOperation;
		public int	m_nParam;

		public Tag_Param() : base()
		{
			m_szName = "NoName";
			m_eOperation = Operation.None;
			m_nParam = 0;
		}

		public override bool RW(DataRW data,ParamType type)
		{
			switch( type )
			{
			case ParamType.NoName:
				// The unnamed parameter carries three values in order: variable name, operation
				// and operand.
				m_szName = data.RW(m_szName);
				m_eOperation = (Operation)(int)data.RW_MS( (uint)m_eOperation,new OperationConv() );
				m_nParam = data.RW_MS(m_nParam);
				return true;
			}
			return false;
		}
		
		// 初期処理
		public override ProcessData InitProcess()
		{
			ScriptController.ScriptParam	param = ScriptController.Instance.GetScriptParam( m_szName );
			// A name not used before starts at 0 (GetScriptParam creates it).
			if( param != null )
			{
				// Only Set, Add, Sub, Mul and Div change the value; any other operation leaves it
				// as it was.
				switch( m_eOperation )
				{
				case Operation.Set:
					param.nValue = m_nParam;
					break;
				case Operation.Add:
					param.nValue += m_nParam;
					break;
				case Operation.Sub:
					param.nValue -= m_nParam;
					break;
				case Operation.Mul:
					param.nValue *= m_nParam;
					break;
				case Operation.Div:
					param.nValue /= m_nParam;
					break;
				}
			}
			return null;
		}
	}

	//----------------------------------------------------------------
	/// シェイク
	public class Tag_Shake : Tag_Base
	{
		public string	m_szName;
		public bool		m_isOn;
		/// <summary>
		/// Directions in degrees, default 0 to 360, converted to radians in InitProcess.
		/// </summary>
		public int		m_nDir1;
		public int		m_nDir2;
		/// <summary>
		/// Power in hundredths, so the default 30 becomes 0.3.
		/// </summary>
		public int		m_nPower;
		public int		m_nTime;

		/// <summary>
		/// Seconds elapsed since the shake started, summed from Time.deltaTime in Process.
		/// </summary>
		private float	m_fTime;

		public Tag_Shake() : base()
		{
			m_szName = string.Empty;
			m_isOn = true;
			m_nDir1 = 0;
			m_nDir2 = 360;
			m_nPower = 30;
			m_nTime = 0;	// 0の場合無限に実行される
			m_fTime = 0.0f;
		}

		// Param読み込み
		public override bool RW(DataRW data,ParamType type)
		{
			switch( type )
			{
			case ParamType.NoName:
				m_isOn = data.RW( m_isOn,new OnOffConv() );
				return true;
			case ParamType.Name:
				m_szName = data.RW( m_szName );
				return true;
			case ParamType.Dir:
				m_nDir1 = data.RW_MS( m_nDir1 );
				// Dir reads two values in a row, the start and end direction.
				m_nDir2 = data.RW_MS( m_nDir2 );
				return true;
			case ParamType.Power:
				m_nPower = data.RW( m_nPower );
				return true;
			case ParamType.Time:
				m_nTime = (int)data.RW_MS( (uint)m_nTime );
				return true;
			}
			return false;
		}

		// シェイクを止める
		private void StopShake( )
		{
			// Looks the object up by name and removes its AnimationShake component if it has one.
			GameObject	obj = GameObject.Find( m_szName );
			if( obj != null )
			{
				AnimationShake animation = obj.GetComponent<AnimationShake>();
				if( animation != null )
				{
					UnityEngine.Object.Destroy(animation);
				}
			}
		}

		// 初期処理
		public override ProcessData InitProcess()
		{
			if( m_isOn == true )
			{
				// シェイクの開始
				GameObject	obj = GameObject.Find( m_szName );
				if( obj != null )
				{
					// すでにゲームオブジェクトには貼付けているので1つに限られてしまう
					AnimationShake	animation = obj.AddComponent<AnimationShake>();
					animation.m_fDir1 = m_nDir1 * Mathf.Deg2Rad;
					animation.m_fDir2 = m_nDir2 * Mathf.Deg2Rad;
					animation.m_fPower = m_nPower * 0.01f;
				}
				else
				{
					// Without a target object, zero time makes Process end the tag on its first
					// call.
					m_nTime = 0;	// 即時終了
				}
			}
			else
			{
				// シェイクを止める
				StopShake();
			}
			return null;
		}

		// 進行処理
		public override bool Process(ProcessData data)
		{
			if( m_isOn == true )
			{
				// 止める
				if( m_nTime <= 0 )
				{
					// 止まるのを待たずに終了?
					return true;
				}
				m_fTime += Time.deltaTime;
				// The limit is in hundredths, so 150 stops the shake after 1.5 s; an off tag ends
				// immediately, since InitProcess already stopped it.
				if( m_fTime >= (m_nTime * 0.01f ) )
				{
					StopShake();
					return true;
				}
				return false;
			}
			return true;
		}
	}
}
