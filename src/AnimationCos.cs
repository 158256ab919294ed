/*
 * AnimationCos writes a Cos01-shaped offset, scale and optional color over the period m_fCycle.
 * When isSynchroTime is set, it takes its time from a static shared list, so every instance whose
 * cycle matches within 0.001 shares phase and loop count. A shared timer advances only on the
 * first GetTime of a frame. The first AnimationCos LateUpdate after an OnUpdate clears the static
 * flag and calls ResetProcess on all timers for the next frame. With m_nSyncCount above 1, each
 * wrap of the time sends OnAnimationCosLoop with the loop index modulo m_nSyncCount to the
 * object's components.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationCos : AnimationCombineChild 
{
	//----- params -----

	//----- field -----
	
	public float					m_pow = 0;
	
	public bool						isColorAnime = false;
	
	private float					m_fTime = 0;
	public float					m_fCycle = 1.0f;

	private KTUISynchroTime	synchroTime = null;			//同期の時間

	private float					m_fPrevTime = 0.0f;
	public int						m_nSyncCount = 0;
	public float					m_fSyncCountTime = 0;
	
	private int						m_iNowLoopIndex = 0;
	
	public Vector2					posAnime = new Vector2 (0, 0);
	public Vector2					scaleAnime = Vector2.zero;
	public Color					colorAnime = Color.white;

	//個別に同期を外したい場合はこれを false にしてあげると同期しなくなります
	public bool						isSynchroTime = true;

	//同期のリストはこれ一個で大丈夫みたいだから static にしてるよ
	public static KTUISynchroTimeList	syncroTimeList = new KTUISynchroTimeList();
	private bool						m_bFirstUpdate = true;
	//同期の時間の更新をリセットするために必要なフックで必ず消すべきタイミングで使ってください
	private static bool	isSyncroTimeResetProcess = false;

	//----- method -----
	protected override void OnStart()
	{
		base.OnStart();
		m_bFirstUpdate = true;
	}
	
	protected override void OnUpdate () 
	{
		base.OnUpdate ();

		if( isSynchroTime == true )
		{
			// Keeps the current timer while its length still matches m_fCycle. A changed cycle
			// picks or creates another timer.
			synchroTime	= syncroTimeList.Get( m_fCycle, synchroTime );
			m_fTime	= synchroTime.GetTime();
			m_iNowLoopIndex = synchroTime.GetLoopIndex();
		}
		else
		{
			synchroTime	= null;			//同期を外す処理
			m_fTime += Time.deltaTime;
			if( m_fTime >= m_fCycle ){ m_iNowLoopIndex++; }
			m_fTime %= m_fCycle;
		}

		if (m_nSyncCount > 1) 
		{
			// A wrap shows up as time going backwards. The first update after OnStart or
			// ResetFirstUpdateFlag also sends, so receivers show the current index at once.
			if ((m_fTime < m_fPrevTime) || (m_bFirstUpdate) ) 
			{
				m_bFirstUpdate = false;
				int index = 0;
				if( m_fCycle > 0 ){
					index = GetNowCount();
				}
				// DontRequireReceiver lets objects with no listener ignore the message.
				gameObject.SendMessage ("OnAnimationCosLoop", index, SendMessageOptions.DontRequireReceiver);
			}
		}
		m_fPrevTime = m_fTime;
		
		float fAlpha = GameMath.Cos01(m_fTime / m_fCycle);
		if( m_pow != 0 )
		{
			// A nonzero m_pow reshapes the curve. For example, Cos01 0.5 with m_pow 2 gives 1 -
			// 0.25 = 0.75.
			fAlpha = 1.0f - Mathf.Pow(Mathf.Abs(fAlpha),m_pow);
		}
		
		position = new Vector3 (fAlpha * posAnime.x, fAlpha * posAnime.y, 0);
		scale = new Vector3 (1.0f + fAlpha * scaleAnime.x, 1.0f + fAlpha * scaleAnime.y, 1);
		
		if( isColorAnime == true ) { color = Color.Lerp( Color.white, colorAnime, fAlpha ); }

		isSyncroTimeResetProcess	= false;
	}

	//ポリモーフィズム的な処理でループしてる時にわのアニメカウントを得るために使います
	public int GetNowCount()
	{
		// Example: loop index 7 with m_nSyncCount 3 returns 1.
		return	m_iNowLoopIndex % m_nSyncCount;
	}
	
	private void LateUpdate()
	{
		if( isSyncroTimeResetProcess == false )
		{
			// 適度に再設定してください
			syncroTimeList.ResetProcess();
			isSyncroTimeResetProcess = true;
		}
	}

	//外から呼ばないとリセットされないと思ったので、一応準備
	public void ResetFirstUpdateFlag()
	{
		m_bFirstUpdate = true;
	}
}

//アニメーションの時間管理です
public class KTUISynchroTimeList
{
	public bool					isGlobalTime	= true;

	private List<KTUISynchroTime>	list	= new List<KTUISynchroTime>();

	public KTUISynchroTimeList()
	{
		this.isGlobalTime	= true;
		this.isPause		= false;
	}
	public KTUISynchroTimeList(bool globalTime)
	{
		this.isGlobalTime	= globalTime;
		this.isPause		= false;
	}

	public bool	isPause
	{
		get;
		private set;
	}
	
	// リストから目標の時間を掴んでくるよ
	public KTUISynchroTime Get( float t, KTUISynchroTime nowUsing = null )
	{
		// 前使っていた奴が今回も使えるなら使う
		if( nowUsing != null && nowUsing.isHit(t) == true )
		{	// 再利用の処理
			return nowUsing;
		}

		// リストから目的の時間を探し出す
		foreach( KTUISynchroTime synachroTime in list )
		{
			if( synachroTime.isHit( t ) )
			{
				return synachroTime;
			}
		}

		// ないので作る
		KTUISynchroTime	ret	= new KTUISynchroTime(t);
		ret.isGlobalTime	= isGlobalTime;
		ret.Pause(isPause);
		list.Add( ret );

		// 返す
		return ret;
	}

	// リストの再設定
	public void ResetProcess()
	{
		foreach( KTUISynchroTime synachroTime in list )
		{
			synachroTime.ResetProcess();
		}
	}
	
	/// <summary>
	/// The pause state is applied to existing timers and stored for timers created later.
	/// </summary>
	public void Pause( bool _isPause )
	{
		isPause	= _isPause;
		foreach( KTUISynchroTime synachroTime in list )
		{
			synachroTime.Pause( isPause );
		}
	}
}

// 同期すべき時間の構造体兼管理クラスだよ
public class KTUISynchroTime
{
	// タイマーの周期です
	public float		timeLength;
	
	// 動く目のタイマーだよ
	private float		fTime;
	
	// 更新したかね
	private bool		isProcess;
	
	// 一時停止かね
	private bool		isPause;

	// 一周っか？
	private bool		isTurn;
	
	// ループカウントです（いまなんかい回ってるかってことです)
	private int			iLoopIndex	= 0;

	// 時間のソースです
	// true で global を使い、falseでローカルタイムを使います
	public bool			isGlobalTime	= true;
	
	public KTUISynchroTime( float f )
	{
		this.timeLength	= f;
	}

		//同期してる時間をくれます
	public float GetTime()
	{
		if( isProcess == false )
		{
			// Lengths at or below 0.0001 never advance, so fTime stays where it is.
			if( timeLength > 0.0001f )
			{	// ループさせる処理です0以下だとループが無限ループを起こすので
				if( isGlobalTime )
				{
					fTime += Time.deltaTime;
				}
				else
				{
					fTime += GameMath.DeltaTime();
				}
				if ( fTime >= timeLength )
				{	// こっからが新しい時間だよ
					isTurn	= true;
					// The modulo keeps the overshoot. With length 1 and fTime 1.02, the time
					// becomes 0.02 and the loop index goes up by one.
					fTime %= timeLength;
					AddLoopIndex();
				}
			}
			isProcess	= true;
		}
		return fTime;
	}

	// 一周したら true
	public bool IsTurn()
	{
		// Calls GetTime first, so the turn flag reflects this frame's advance.
		GetTime();
		return isTurn;
	}

	public void ResetProcess()
	{
		// A paused timer stays marked as processed, so GetTime returns the same time until
		// unpaused.
		isProcess	= isPause ? true : false;
		isTurn		= false;
	}

	// 一時停止機能
	public void Pause( bool _isPause )
	{
		isPause	= _isPause;
	}

	// このインスタンスが目標の時間をターゲットにしているかどうか
	public bool isHit( float t )
	{
		// Matches within 0.001 either side. A target of 1.0 hits lengths strictly between 0.999
		// and 1.001.
		return t - 0.001f < timeLength && timeLength < t + 0.001f;
	}

	// ループカウントの加算です
	private void AddLoopIndex()
	{
		iLoopIndex++;
		if( iLoopIndex < 0 ){ iLoopIndex = 0; }
		// The counter returns to 0 once it passes one billion.
		if( iLoopIndex > 1000000000 ){ iLoopIndex = 0; }
	}

	// 最終的にゲット
	public int	GetLoopIndex()
	{
		return	iLoopIndex;
	}
}
