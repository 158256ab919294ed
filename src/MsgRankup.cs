/*
 * Shows the rank-up message. OnStart slides in the title, the old→new rank line and a header. It
 * then adds one row for each limit whose value in the level table grew between the previous and
 * current rank, staggers all of them by fRewardAnimeDelay, and hides unused text slots. OnUpdate
 * steps through the states: it waits for AnimationShow to finish or disappear, pauses fStartWait,
 * times the reward slides, then hides the shortcut button. The shortcut button finishes every
 * slide at once and jumps to the last state; "Window" notifies objMessageReciever.
 */
using UnityEngine;

public class MsgRankup  : ExMonoBehaviour
{
	public GameObject objMessageReciever
	{
		set ;get ;
	}

	/// <summary>
	/// State.Num also serves as the final state, handled by the default branch.
	/// </summary>
	private enum State {
		Wait = -1 ,
		None,
		StartAnime,
		StartAnimeWait,
		RewardAnime,
		Num,
		
	}
	private State m_eState;
	private float m_fTime;
	private int m_nEnableRewardNum;
	private bool m_bStartAnime;
	
	private enum E_REWARD_KIND{
		EnergyMax,
		CostMax,
		FriendMax,
		
		Num,
	};

	private const float fStartWait = 0.4f;
	private const float fRewardAnimeLength = 0.4f;
	private const float fRewardAnimeDelay = 0.2f;
	
	public GameObject objShortcutButton;
	
	#region ExMonoBehaviour Functions.
	protected override void OnStart()
	{
		base.OnStart();
		
		m_eState = State.StartAnime;

		string [] sName  = new string[(int)E_REWARD_KIND.Num]{
			"霊力上限 +{0}".Localize(),
			"コスト上限 +{0}".Localize(),
			"友人上限 +{0}".Localize(),
			};

		// 「ランク昇格！」
		{
			GameObject obj = this.gameObject.FindFromNameInChild("Text1");
			AddAnimation( obj , fStartWait );
		}

		int nRankPrev = GameWorkData.Instance.battleReportWork.nSelfLevel;
		int nRankAfter = GameData.Instance.selfData.nLevel;

		// 「ランク 01→02」
		{
			GameObject obj = this.gameObject.FindFromNameInChild("Text2");
			obj.ChangeText(System.String.Format("ランク {0} → {1}".Localize(),nRankPrev,nRankAfter));
			AddAnimation( obj , fStartWait + (fRewardAnimeDelay*1.0f));
		}

		// 「解放された項目」
		{
			GameObject obj = this.gameObject.FindFromNameInChild("Text3");
			AddAnimation( obj , fStartWait + (fRewardAnimeDelay*2.0f));
		}

		int [] nParam = new int[(int)E_REWARD_KIND.Num];
		// Each gain is the level-table difference between the two ranks. If nMaxPower is 100 at
		// the old rank and 105 at the new one, the row reads +5. Rows for gains of zero or less
		// are not shown.
		nParam[(int)E_REWARD_KIND.EnergyMax] = ConstData.Instance.selfLevelData[nRankAfter].nMaxPower - ConstData.Instance.selfLevelData[nRankPrev].nMaxPower;
		nParam[(int)E_REWARD_KIND.CostMax] = ConstData.Instance.selfLevelData[nRankAfter].nMaxCost - ConstData.Instance.selfLevelData[nRankPrev].nMaxCost;
		nParam[(int)E_REWARD_KIND.FriendMax] = ConstData.Instance.selfLevelData[nRankAfter].nMaxFriend - ConstData.Instance.selfLevelData[nRankPrev].nMaxFriend;
		
		// Reward rows use Text4 onward, with delays following the three header texts. The first
		// reward row gets 0.4 + 0.2×3 = 1.0 s.
		int nCnt = 1;
		
		for( int i = 0; i < (int)E_REWARD_KIND.Num; i++ ){
			if( nParam[i] > 0 ){
				GameObject obj = this.gameObject.FindFromNameInChild("Text" + (3+nCnt));
				obj.ChangeText(System.String.Format(sName[i],nParam[i].ToString("N0")));
				obj.SetActive(true);
				AddAnimation( obj , fStartWait + (fRewardAnimeDelay*(2+nCnt))  );
				nCnt ++;
			}
		}

		// 不要な要素を消す。
		m_nEnableRewardNum = 3 + nCnt;
		
		// Hides the unused reward slots up to Text6. With one reward (nCnt 2) it hides Text5 and
		// Text6; with none it hides Text4 to Text6.
		for( int i = nCnt; i <= (int)E_REWARD_KIND.Num; i++ ){
			GameObject obj = this.gameObject.FindFromNameInChild("Text" + (3 + i));
			obj.SetActive( false );
		}
	}
	#endregion

	// MonoBehaviour Functions.
	protected override void OnUpdate(){
		base.OnUpdate();
		
		switch( m_eState ){
		case State.StartAnime:
			AnimationShow tAnimeFromAnimationShow = this.gameObject.GetComponent<AnimationShow>();
			if( tAnimeFromAnimationShow != null ){
				m_bStartAnime = true;
				if( tAnimeFromAnimationShow.GetStatus().isFinish ){
					m_eState = State.StartAnimeWait;
					m_fTime += GameMath.DeltaTime();
					m_fTime = 0.0f;
				}
			} else {
				// If AnimationShow was never seen, m_bStartAnime stays false and the state does
				// not advance here.
				if( m_bStartAnime ){
					m_eState = State.StartAnimeWait;
					m_fTime += GameMath.DeltaTime();
					m_fTime = 0.0f;
				}

			}
			break;
		case State.StartAnimeWait:
			m_fTime += GameMath.DeltaTime();
			if( m_fTime >= fStartWait ){
				m_eState = State.RewardAnime;
				m_fTime = 0.0f;
			}
			break;
		case State.RewardAnime:
			// Runs for fStartWait + 0.2 × m_nEnableRewardNum seconds. With the value 5 that is 1.4
			// s.
			if( m_fTime < fStartWait + (fRewardAnimeDelay * m_nEnableRewardNum) ){
				m_fTime += GameMath.DeltaTime();
			} else {
				m_eState = State.Num;
				m_fTime = 0.0f;
			}
			break;
		default:
			{
				// Runs every frame once the state is Num, None or Wait, keeping the shortcut
				// hidden; the lookup is cached in objShortcutButton.
				this.gameObject.FindFromNameInChildWithCache("Button_Shortcut", ref objShortcutButton);
				objShortcutButton.SetActive(false);
			}
			break;
		}
	}
	
	/// <summary>
	/// アニメーション追加
	/// </summary>
	/// <param name="obj">OBJ.</param>
	/// <param name="fTime">流す時間.</param>
	AnimationSlide AddAnimation( GameObject obj , float fTime )
	{
		// エフェクトの追加
		AnimationSlide anime = obj.AddComponent<AnimationSlide>();

		anime.animeDelay = fTime;
		// Each slide lasts fStartWait seconds over a horizontal distance of 6.4 units (640 ×
		// 0.01).
		anime.animeLength = fStartWait;
		anime.posAnime = new Vector2(640.0f*0.01f,0.0f);
		anime.se_Slide = SE_ID.Global_Scroll;
		anime.UpdateProcess();
		return anime;
	}

	void FinishAnimation( GameObject obj  )
	{
		AnimationSlide anime = obj.GetComponent<AnimationSlide>();
		if( anime != null ){
			// Only slides still running are forced to their end.
			if( !anime.isFinish ){
				anime.FinishAnime();
				return;
			}
		}
	}

	void SetAnimationEnd()
	{
		// Walks Text0 up to Text(m_nEnableRewardNum-1) and skips names that are not found.
		for( int i = 0; i < m_nEnableRewardNum; i++ ){
			GameObject obj = this.gameObject.FindFromNameInChild("Text" + (i));
			if( obj != null ){
				FinishAnimation(obj);
			}
		}
	}
	
	//---------
	//UIファンクション
	public void OnPushButton( string name )
	{
		if( name == "Button_Shortcut" ){
			SetAnimationEnd();
			m_eState = State.Num;
			this.gameObject.FindFromNameInChildWithCache("Button_Shortcut", ref objShortcutButton);
			objShortcutButton.SetActive(false);
		}else if( name == "Window" ){
			objMessageReciever.SendMessage( "OnRankupMessageExit" );
		}
	}

}
