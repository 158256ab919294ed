/*
 * Plays a SpriteStudio battle effect and drives battle-side effects from text commands carried by
 * that effect. OnInit starts an asynchronous load of the effect by m_nEffectID, and
 * OnStartAnimation instantiates it paused behind a ReadySync, with this object as its action
 * receiver. When OnEffectSpriteStudioInit receives the effect's user data, each SE command found
 * there is preloaded, and OnAnimation calls CheckSE every frame, releasing the pause only once all
 * those sounds have loaded. Later action strings are parsed by GetActionCommand and dispatched in
 * OnEffectSpriteStudioAction. A child part named dummy_enemy, when present, drives the enemy's
 * colour and transform.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


////////////////////////////////////////////////////////////////////////////////
//! @brief		戦闘演出：asb用基礎クラス
////////////////////////////////////////////////////////////////////////////////
public class AnimationBattleBase_SS : AnimationBattleBase
{
	////////////////////////////////////////////////////////////////
	//	const定数宣言
	////////////////////////////////////////////////////////////////
	public enum ActionType
	{
		/// <summary>
		/// None doubles as the "not a command" result in GetActionCommand, so it must never be used
		/// as a real command.
		/// </summary>
		None		= 0,
		Setup,
		SE,
		Shake,
		Flash,
		Explosion,
		Player,
		BGM,
		Still,
		Speedup,
		Finish,
	}

	/// <summary>
	/// One parsed command: its type plus the comma-separated arguments that followed the colon, or
	/// null when there was no colon.
	/// </summary>
	class ActionData
	{
		public ActionType action;
		private string[] values;

		public ActionData( ActionType _action, string[] _values )
		{
			action = _action;
			values = _values;
		}

		/// <summary>
		/// Out-of-range indexes and a null argument array both return the default instead of
		/// throwing, so commands may omit trailing arguments.
		/// </summary>
		public string GetValueString( int nIndex, string szDefaultValue = "" )
		{
			if ( values == null || nIndex < 0 || nIndex >= values.Length )	return szDefaultValue;
			return values[ nIndex ];
		}
		/// <summary>
		/// Anything int.Parse rejects, including decimals such as "1.5", yields the default.
		/// </summary>
		public int GetValueInt( int nIndex, int nDefaultValue = 0 )
		{
			if ( values == null || nIndex < 0 || nIndex >= values.Length )	return nDefaultValue;
			int nValue = nDefaultValue;
			try
			{
				nValue = int.Parse( values[ nIndex ] );
			}
			catch (Exception)
			{
				return nDefaultValue;
			}
			return nValue;
		}
		/// <summary>
		/// Arguments are integers scaled by fUnit, so "150" becomes 1.5 with the default 0.01.
		/// int.MaxValue marks a missing or unparsable value, which means the literal "2147483647"
		/// also falls back to the default.
		/// </summary>
		public float GetValueFloat( int nIndex, float fDefaultValue = 0.0f, float fUnit = 0.01f )
		{
			int nValue = GetValueInt( nIndex, int.MaxValue );
			if ( nValue == int.MaxValue )	return fDefaultValue;
			return (float)nValue * fUnit;
		}
	}

	/// <summary>
	/// A sound effect named by the effect's user data, either already held by SoundManager or still
	/// being read asynchronously.
	/// </summary>
	class SEData
	{
		public string name;
		public AudioClip resource;
		private ResourceManager<AudioClip, AudioClip>.ResourceReadAsync reader;
		//---------------------------------------------------
		public SEData( string _name )
		{
			name = _name;
			AudioClip resource = SoundManager.Instance.SearchSEFromName( name );
			// Only when the clip isn't already loaded is an asynchronous read started; resource
			// stays null until Check sees it finish.
			if ( resource == null )	reader = SEReader.Instance.Get( name );
			else					this.resource = resource;
		}
		/// <summary>
		/// Returns true once the clip is available; the finished reader's resource is copied once
		/// and the reader dropped, so later calls return true at once.
		/// </summary>
		public bool Check()
		{
			if ( reader != null )
			{
				if ( reader.isFinish )
				{
					resource = reader.resource;
					reader = null;
					return true;
				}
				return false;
			}
			return true;
		}
	};


	////////////////////////////////////////////////////////////////
	//	変数宣言
	////////////////////////////////////////////////////////////////
	public		int m_nEffectID;

	public		Vector3 m_cEffectPos = new Vector3( 0.0f, 0.0f, 0.0f );
	private		bool	m_isAbsoluteZ;
	private		float	__fAbsoluteZ;
	/// <summary>
	/// Assigning this property is what switches on the Z override in OnStartAnimation; without an
	/// assignment the effect keeps the Z from m_cEffectPos.
	/// </summary>
	public		float	m_fAbsoluteZ
	{
		get { return __fAbsoluteZ; }
		set { __fAbsoluteZ = value; m_isAbsoluteZ = true; }
	}

	/// <summary>
	/// Copied onto the effect at start and again every frame while the effect runs, so changes made
	/// during playback still reach it.
	/// </summary>
	public		bool	m_isAutoLoopFinish;

	private ResourceManager<GameObject, GameObject>.ResourceReadAsync	reader = null;

	private EffectSpriteStudio			effectScript = null;
	private AnimationStatus				effectSS_Status = null;

	private bool						isSSInit = false;
	/// <summary>
	/// Holds the effect paused until CheckSE sees every preloaded SE ready; it is set to null after
	/// the unpause so that happens only once.
	/// </summary>
	private EffectSpriteStudio.ReadySync	syncSS = null;
	List<SEData>						seList = new List<SEData>();
	/// <summary>
	/// When false, OnFinish hides every child renderer of this object.
	/// </summary>
	protected bool		isNotErase = true;

	// 演出
	private bool		isFlash = false;
	/// <summary>
	/// Flash start time, rise duration and fall duration in seconds, set by a Flash command.
	/// </summary>
	private float		fFlashS = 0.0f;
	private float		fFlashU = 0.0f;
	private float		fFlashD = 0.0f;

	// エネミー制御
	private Library_SpriteStudio.PartsBase enemyControll = null;


	////////////////////////////////////////////////////////////////
	//	初期化
	////////////////////////////////////////////////////////////////
	protected override void OnInit()
	{
		// The second argument is passed as true; IsInitFinish polls this reader until it
		// completes.
		this.reader = SpriteEffectReader.Instance.GetFromDirectID( this.m_nEffectID, true );
	}
	protected override bool IsInitFinish()
	{
		return this.reader.isFinish;
	}


	////////////////////////////////////////////////////////////////
	//	ループ再生ステイト？
	//	リザルトゲージ制御のため
	////////////////////////////////////////////////////////////////
	public bool IsLoop()
	{
		// Reports true when the effect has finished or is looping, and false when no effect was
		// created.
		if ( effectScript != null && effectSS_Status != null )
		{
			if ( effectSS_Status.isFinish )
			{
				return true;
			}
			if ( effectScript.isLooping )	return true;
		}
		return false;
	}


	////////////////////////////////////////////////////////////////
	//	開始
	////////////////////////////////////////////////////////////////
	protected override void OnStartAnimation()
	{
		// A failed or empty load leaves effectScript null, and the later methods treat that as
		// "nothing to play".
		if ( this.reader.resource != null )
		{
			this.syncSS = new EffectSpriteStudio.ReadySync();
			// Paused before creation so the effect cannot advance before its sound effects are
			// loaded.
			this.syncSS.Pause( true );
			this.effectScript = this.CreateSpriteStudioEffect( this.reader.resource, this.gameObject, this.m_cEffectPos );
			if ( this.m_isAbsoluteZ )
			{
				Vector3 pos = this.effectScript.transform.position;
				pos.z = this.m_fAbsoluteZ;
				this.effectScript.transform.position = pos;
			}
			// The effect's init and action callbacks are delivered to this object's
			// OnEffectSpriteStudioInit and OnEffectSpriteStudioAction.
			this.effectScript.actionReciever = gameObject;
			this.effectScript.SetReadySync( this.syncSS );
			this.effectScript.layerOffsetZRate = 10.0f;
			this.effectSS_Status = this.effectScript.GetStatus();
			this.effectScript.m_isAutoLoopFinish = this.m_isAutoLoopFinish;
		}
		else
		{
			this.effectSS_Status = null;
		}
	}
	/// <summary>
	/// Start is held back until the effect's renderer is enabled, unless the effect already
	/// finished; with no effect the animation starts at once.
	/// </summary>
	protected override bool IsStartAnimation()
	{
		if ( this.effectScript != null )
		{
			if ( this.effectSS_Status != null && this.effectSS_Status.isFinish )	return true;

			return this.effectScript.isEnableRenderer;
		}
		return true;
	}
	protected override void OnAnimation()
	{
		if ( this.IsFinishWaitAnime() )
		{
			this.FinishAnimation();	// アニメーション終了
			return;
		}

		if ( this.effectScript != null && !this.effectSS_Status.isFinish )
		{
			this.effectScript.m_isAutoLoopFinish = m_isAutoLoopFinish;
		}

		// Its return value is ignored; the call matters only for releasing the ReadySync pause
		// once all sounds are ready.
		CheckSE();	// SEをチェック

		// エネミー制御
		if ( this.enemyControll != null )
		{
			// 色
			EffectSpriteStudioParts_Base.ParentAnimationData spriteData = EffectSpriteStudioParts_Base.GetAnimationData( effectScript, enemyControll );
			// A hidden dummy part fades the enemy to alpha 0 but keeps its colour.
			if ( spriteData != null )
			{
				Color color = spriteData.color;
				if ( spriteData.isHide )	color.a = 0.0f;
				this.animationData.color = color;
			}
			// 位置
			this.animationData.position = this.enemyControll.transform.localPosition;
			// 反転
			this.animationData.scale = this.enemyControll.transform.localScale;
			// 回転
			this.animationData.rotation = this.enemyControll.transform.localEulerAngles;
		}

		// フラッシュ演出
		if ( this.isFlash )
		{
			// Alpha rises linearly over fFlashU, then falls over fFlashD. Example "Flash:20,50"
			// gives 0.2 s up and 0.5 s down: at 0.1 s alpha is 0.5, at 0.45 s it is 1 - 0.25 / 0.5
			// = 0.5, and from 0.7 s the flash ends with alpha 0.
			float alpha = 0.0f;
			float time = this.fTime - this.fFlashS;
			if ( time < this.fFlashU )				alpha = time / this.fFlashU;
			else if ( time < this.fFlashU + this.fFlashD )	alpha = 1.0f - (time - this.fFlashU) / this.fFlashD;
			else									this.isFlash = false;
			BattleMain.Instance.enemyFadeAdd.SetAlpha( alpha );
		}
	}
	// 終了
	protected override void OnFinish()
	{
		// Clears any image override set by a Still command so the enemy returns to its normal
		// image.
		if ( this.enemyPieceScript != null )
		{
			this.enemyPieceScript.imageTypeOverride = EnemyImageType.None;
			if ( !this.isNotErase )		this.gameObject.EnableRendererChildAll( false );
		}
	}


	////////////////////////////////////////////////////////////////
	//	SpriteStudioエフェクト初期化
	////////////////////////////////////////////////////////////////
	public void OnEffectSpriteStudioInit(EffectSpriteStudio script)
	{
		// ユーザーデータの取得
		foreach ( string szCommandSet in this.effectScript.GetUserDataTextList() )
		{
			// Only SE commands are acted on here, so their clips can load before the effect is
			// unpaused; all other commands wait for action callbacks.
			if ( szCommandSet != null && szCommandSet != string.Empty )
			{
				// ユーザーデータ
				foreach ( ActionData cAction in this.GetActionCommand( szCommandSet ) )
				{
					switch (cAction.action)
					{
					case ActionType.SE:				this.AddSE( cAction.GetValueString( 0, string.Empty ) );		break;
					}
				}
			}
		}
		if ( this.enemyPieceScript != null )
		{
			// The enemy-following part is searched for only when an enemy piece is attached.
			GameObject enemy = script.gameObject.FindFromNameInChild( "dummy_enemy" );
			if ( enemy != null )	this.enemyControll = enemy.GetComponent<Library_SpriteStudio.PartsBase>();
		}
		// Until this is set, CheckSE does nothing and the effect stays paused.
		this.isSSInit = true;
	}


	////////////////////////////////////////////////////////////////
	//	SpriteStudioエフェクトアクション
	////////////////////////////////////////////////////////////////
	public void OnEffectSpriteStudioAction(string action)
	{
		foreach ( ActionData cAction in this.GetActionCommand( action ) )
		{
			switch ( cAction.action )
			{
			case ActionType.Setup:
				{
					string szCmd = cAction.GetValueString( 0, string.Empty );
					// Case-insensitive match against "NotErase"; any other Setup argument is
					// ignored.
					if ( String.Compare( szCmd, "NotErase", true ) == 0 )
					{
						this.isNotErase = true;
					}
				}
				break;
			case ActionType.SE:
				// The clip comes from the SE preloaded from user data; a name not listed there
				// yields null.
				SoundManager.Instance.PlaySE( this.GetSE( cAction.GetValueString( 0, string.Empty ) ), 1.0f, false );
				break;
			case ActionType.Shake:
				// Value 0 is scaled by 0.01 like the float getter, value 1 the same way;
				// "Shake:50,30" passes 0.5 and 0.3.
				BattleMain.Instance.enemySet.Shake( (float)cAction.GetValueInt( 0 ) * 0.01f, cAction.GetValueFloat( 1 ) );
				break;
			case ActionType.Flash:
				this.isFlash = true;
				this.fFlashS = this.fTime;
				this.fFlashU = (float)cAction.GetValueFloat( 0 );
				this.fFlashD = (float)cAction.GetValueFloat( 1, 1.0f );
				break;
			case ActionType.Explosion:
				{
					// Values 0 and 1 are the centre position with 0.5 defaults, values 2 and 3
					// scale a random offset around that centre, and values 4 and 5 default to 1.0.
					CreateSpriteStudioEffectFromEnemy( BattleMain.Instance.objectBossDestroy,
													   cAction.GetValueFloat( 0, 0.5f ) + (GameMath.randF() - 0.5f) * cAction.GetValueFloat( 2 ),
													   cAction.GetValueFloat( 1, 0.5f ) + (GameMath.randF() - 0.5f) * cAction.GetValueFloat( 3 ),
													   cAction.GetValueFloat( 4, 1.0f ),
													   cAction.GetValueFloat( 5, 1.0f ) );
				}
				break;
			case ActionType.Player:
				{
					// Only a case-insensitive "off" hides the player; a missing argument counts as
					// "on".
					bool isShow = String.Compare( cAction.GetValueString( 0, "on" ), "off", true ) != 0;
					this.ShowPlayer( isShow );
				}
				break;
			case ActionType.BGM:
				// A nonzero second value routes to the temporary BGM slot keyed "AnimeBattle",
				// where a negative id stops it; otherwise id 0 stops the main BGM and any other id
				// plays that pack.
				if ( cAction.GetValueInt( 1, 0 ) != 0 )
				{
					if ( cAction.GetValueInt( 0, 0 ) < 0 )	SoundManager.Instance.StopTempBGM( "AnimeBattle" );
					else									SoundManager.Instance.PlayTempBGM( "AnimeBattle", (BGM_PACK_ID)((int)cAction.GetValueInt( 0 ) - 0) );
				}
				else if ( cAction.GetValueInt( 0, 0 ) == 0 )	SoundManager.Instance.StopBGM( 1.0f );
				else											SoundManager.Instance.PlayBGM( (BGM_PACK_ID)((int)cAction.GetValueInt( 0 )), float.MinValue );
				break;
			case ActionType.Still:
				{
					if ( this.enemyPieceScript != null )
					{
						// Unknown names fall back to EnemyImageType.Normal; boss-death animations
						// set the dead image, all others the override that OnFinish clears.
						EnemyImageType image = cAction.GetValueString( 0, string.Empty ).ToEnumValue( EnemyImageType.Normal );
						if ( this is AnimationBossDead )	this.enemyPieceScript.deadImageType		= image;
						else								this.enemyPieceScript.imageTypeOverride	= image;
					}
				}
				break;
			case ActionType.Speedup:
				{
					bool isEnable = String.Compare( cAction.GetValueString( 0, "on" ), "off", true ) != 0;
					this.EnableSpeedup( isEnable );
				}
				break;
			// Stops the temporary BGM before marking the status finished.
			case ActionType.Finish:
				SoundManager.Instance.StopTempBGM( "AnimeBattle" );
				this.GetStatus().isFinish = true;
				break;
			}
		}
	}


	////////////////////////////////////////////////////////////////
	//	自動コマンド文解析
	////////////////////////////////////////////////////////////////
	private IEnumerable GetActionCommand(string action)
	{
		// Newlines and semicolons both separate commands, and each command is "Name:v1,v2". For
		// example "SE:hit\nShake:50,20" yields SE with ["hit"] and Shake with ["50","20"].
		string[] actions = action.Replace( "\n", ";" ).Replace( "\r", ";" ).Split(';');
		foreach ( string now in actions )
		{
			int nFind = now.IndexOf(':');
			string cmd = string.Empty;
			string[] values = null;
			// A colon at position 0 does not split, so the whole text is taken as the name.
			if ( nFind > 0 )
			{
				cmd = now.Substring( 0, nFind );
				values = now.Substring( nFind + 1 ).SplitCsv( ',' );
			}
			else
			{
				cmd = now;
			}
			ActionType eCmd = cmd.ToEnumValue( ActionType.None );
			// Names resolving to None, including empty pieces between separators, produce nothing.
			if ( eCmd != ActionType.None )	yield return new ActionData( eCmd, values );
		}
	}


	////////////////////////////////////////////////////////////////
	//	SEチェック
	////////////////////////////////////////////////////////////////
	private bool CheckSE()
	{
		if ( this.isSSInit )
		{
			foreach ( SEData now in this.seList )
			{
				// Stops at the first clip still loading, leaving the effect paused until a later
				// frame.
				if ( !now.Check() )	return false;
			}
			if ( this.syncSS != null )
			{
				this.syncSS.Pause( false );
				this.syncSS = null;
			}
		}
		return true;
	}
	// SE情報追加
	private void AddSE(string se)
	{
		this.seList.Add( new SEData( se ) );
	}
	// SE取得
	private AudioClip GetSE(string se)
	{
		foreach ( SEData now in this.seList )
		{
			if ( String.Compare( now.name, se, true ) == 0 )	return now.resource;
		}
		return null;
	}
}
