/*
 * Plays one rank-match session's result screen as a state machine advanced in OnUpdate. The score
 * counts up, the finishing position appears, then the rank marker, and on a rank change the old
 * emblem shrinks away as the new one grows in. The reward and team panels open last. InitData
 * reads the player's own group entry once to set the emblem sprites, animation endpoints and
 * reward filter, and OnUpdate retries it until it completes. Tapping the window jumps to the final
 * layout, and cancel either does the same or, once finished, closes the screen.
 */
using System;
using UnityEngine;

public class RankMatchSessionResult : ExMonoBehaviour
{
	//=========================================================================
	// 型
	//=========================================================================
	private enum State {
		Wait = -1,		// 決定待ち
		None = 0,
		OpenPt,			// 開く
		Pt,				// スコア表示
		Ranking,		// ランキング表示
		OpenRank,		// 開く
		Result,			// 昇格/降格
		Rank,			// ランク変化
		OpenRewards,	// 開く
		OpenTeam,       // 開く
		End,			// 終了
	}
	private State		eState = State.None;
    private float m_fTime = 0.0f;
	/// <summary>
	/// Animation of the element currently opening; the states treat null as finished.
	/// </summary>
	private AnimationBase opening;
	private int nCurrScore;
	private int nScore;
	private int nBeforeRank;
	private int nAfterRank;
	private RankMatchOpponentData.eSessionResult result;
	private int nRanking;
	/// <summary>
	/// Start and target Y positions and scales of the old and new rank emblems, set by InitData and
	/// interpolated in the Rank state.
	/// </summary>
	private float fRankY;
	private float fRankTargetY;
	private float fRankScale;
	private float fResultY;
	private float fResultTargetY;
	private float fResultScale;
	private float fResultTargetScale;
	private SpriteRenderer spRank;
	private SpriteRenderer spResultRank;
	/// <summary>
	/// Keep, up or down marker, chosen from the result in InitData.
	/// </summary>
	private GameObject rankResultMarker;

    //=========================================================================
	// 外部参照
	//=========================================================================
	public RankMatchSessionData		rSession			{	get; set;	}
    protected RankMatchData rEventData
	{
		get
		{
			// Yields the shared event only while it is valid, otherwise null.
			return GameWorkData.Instance.rankMatchEvent.isValid() ? GameWorkData.Instance.rankMatchEvent : null;
		}
	}

	//=========================================================================
	// 初期化
	//=========================================================================
	protected override void OnAwake()
	{
		base.OnAwake();

		Hook_HelpMessage();

		this.eState = State.None;
		m_fTime = 0.0f;
		// Starts the window's own opening animation, which the None state waits for.
		opening = gameObject.Open(SE_ID.Default);
		if (eInitState != InitState.Done)
		{
			InitData();
		}
	}

	/// <summary>
	/// InitData proceeds only from None, so the data is set up at most once.
	/// </summary>
	private enum InitState {
		None = 0,
		Init,
		Done,
	}
	private InitState		eInitState	= InitState.None;
	private void InitData()
	{
		if (eInitState != InitState.None)
		{
			return;
		}
		eInitState = InitState.Init;
		// Finds the player's own entry. Without it, score and ranks stay 0 and the emblem sprites
		// and marker are not assigned.
		RankMatchOpponentData me = Array.Find(rEventData.rDisplayGroupData.arOpponentData, x => x.bIsSelf);
		if (me != null)
		{
			this.nScore = me.nScore;
			this.nBeforeRank = me.nEntryRank;
			this.nAfterRank = this.nBeforeRank;
			this.result = me.eResult;

			// The new rank is one above or below the entry rank, e.g. entry 4 with RankUp gives 5;
			// any other result keeps it.
			switch (result)
			{
			case RankMatchOpponentData.eSessionResult.RankUp:
				this.nAfterRank++;
				break;
			case RankMatchOpponentData.eSessionResult.RankDown:
				this.nAfterRank--;
				break;
			}

			switch (result)
			{
			case RankMatchOpponentData.eSessionResult.None:
				rankResultMarker = objRankKeepMarker;
				break;
			case RankMatchOpponentData.eSessionResult.RankUp:
				rankResultMarker = objRankUpMarker;
				break;
			case RankMatchOpponentData.eSessionResult.RankDown:
				rankResultMarker = objRankDownMarker;
				break;
			}
			
			// The new emblem's layout position and scale are its targets. On a rank change it
			// starts almost flat at scale 0.001, 0.3 units above for promotion or below for
			// demotion, while the old emblem's target lies 0.3 units the other way.
			fResultTargetScale = objResultRank.transform.localScale.y;
			fResultTargetY = objResultRank.transform.localPosition.y;
			
			if (result != RankMatchOpponentData.eSessionResult.None)
			{
				fResultScale = 0.001f;
				
				fRankScale = objRank.transform.localScale.y;
				switch (result)
				{
				case RankMatchOpponentData.eSessionResult.RankUp:
					fResultY = objResultRank.transform.localPosition.y + 0.3f;
					fRankY = objRank.transform.localPosition.y;
					fRankTargetY = objRank.transform.localPosition.y - 0.3f;
					break;
				case RankMatchOpponentData.eSessionResult.RankDown:
					fResultY = objResultRank.transform.localPosition.y - 0.3f;
					fRankY = objRank.transform.localPosition.y;
					fRankTargetY = objRank.transform.localPosition.y + 0.3f;
					break;
				}
			}
			
			spRank = objRank.GetComponent<Renderer>() as SpriteRenderer;
			spRank.sprite = SpriteCorrecter.GetRankMatchRankSprite(nBeforeRank);
			spResultRank = objResultRank.GetComponent<Renderer>() as SpriteRenderer;
			spResultRank.sprite = SpriteCorrecter.GetRankMatchRankSprite(nAfterRank);
		}
		
		this.nRanking = rEventData.rDisplayGroupData.GetRanking(int.Parse(NetConf.UserID));
		
		// The reward list is filtered to the player's finishing position; the -1 set otherwise
		// makes that list empty.
		if (nScore > 0)
		{
			objRewardGroup.GetComponent<RankMatchGroupRewardSelect>().nRanking = nRanking;
		}
		else
		{
			// 倒してない場合は認めない
			objRewardGroup.GetComponent<RankMatchGroupRewardSelect>().nRanking = -1;
		}
		eInitState = InitState.Done;
	}
	[SerializeField] public GameObject		objTitle;
	[SerializeField] public GameObject		objScoreGroup;
	[SerializeField] public GameObject		objScore;
	[SerializeField] public GameObject		objRanking;
	[SerializeField] public GameObject		objRankingTitle;
	[SerializeField] public GameObject[]	objRankingImage;
	[SerializeField] public GameObject		objRankGroup;
	[SerializeField] public GameObject		objRank;
	[SerializeField] public GameObject		objResultRank;
	[SerializeField] public GameObject		objRankUpMarker;
	[SerializeField] public GameObject		objRankDownMarker;
	[SerializeField] public GameObject		objRankKeepMarker;
	[SerializeField] public GameObject		objRewardGroup;
	[SerializeField] public GameObject		objTeamGroup;

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (rSession != null)
		{
			this.objTitle.ChangeText(string.Format(StringExtension.Localize("第{0}戦 作戦結果"), rSession.nDisplayID));
		}

		// Until initialisation is done, each frame retries it and skips the sequence.
		if (eInitState != InitState.Done)
		{
			InitData();
			return;
		}
		
		float fVal = 0.0f;
		switch (this.eState)
		{
		default:
			break;

		case State.None:
			if (opening == null || opening.GetStatus().isFinish)
			{
				objScoreGroup.SetActive(true);
				opening = objScoreGroup.Open(SE_ID.Default);
				this.eState = State.OpenPt;
				nCurrScore = 0;
				SoundManager.Instance.PlaySE(SE_ID.Battle_ExpGauge);
			}
			break;
			
		case State.OpenPt:
			if (opening == null || opening.GetStatus().isFinish)
			{
				this.eState = State.Pt;
				this.m_fTime = 0;
			}
			break;
			
		case State.Pt:
			m_fTime += GameMath.DeltaTime();
			// The score counts up linearly over 1.5 seconds, e.g. 1000 points at 0.6 s shows 400.
			// A score of 0 or less jumps straight to its final value.
			if (nScore > 0 && m_fTime < 1.5f)
			{
				fVal = m_fTime / 1.5f;
				if (fVal > 1.0f)
				{
					fVal = 1.0f;
				}
				float fScore = (float)nScore * fVal;
				nCurrScore = (int)fScore;
			}
			else
			{
				nCurrScore = nScore;
				this.m_fTime = 0;
				this.eState = State.Ranking;
			}
			break;
			
		case State.Ranking:
			{
				// Shows either the finishing-position image or the text label, and waits for its
				// opening animation.
				GameObject obj = OpenRanking();
				if (obj != null)
				{
					opening = obj.Open2(SE_ID.Battle_Grade);
				}
				this.eState = State.OpenRank;
			}
			break;
			
		case State.OpenRank:
			if (opening == null || opening.GetStatus().isFinish)
			{
				objRankGroup.SetActive(true);
				opening = objRankGroup.Open(SE_ID.Default);
				this.eState = State.Result;
				m_fTime = 0;
			}
			break;
			
		case State.Result:
			if (opening == null || opening.GetStatus().isFinish)
			{
				rankResultMarker.SetActive(true);
				rankResultMarker.Open(SE_ID.Default);
				// A rank change plays its sound and places the new emblem at its start values
				// before the Rank animation; otherwise the reward panel opens directly.
				if (result != RankMatchOpponentData.eSessionResult.None)
				{

					switch (result)
					{
					case RankMatchOpponentData.eSessionResult.RankUp:
						SoundManager.Instance.PlaySE(SE_ID.Success);
						break;
					case RankMatchOpponentData.eSessionResult.RankDown:
						SoundManager.Instance.PlaySE(SE_ID.Failure);
						break;
					}

					objResultRank.SetActive(true);
					objResultRank.transform.localPosition = new Vector3(objResultRank.transform.localPosition.x, fResultY, objResultRank.transform.localPosition.z);
					objResultRank.transform.localScale = new Vector3(objResultRank.transform.localScale.x, fResultScale, objResultRank.transform.localScale.z);
					this.m_fTime = 0;
					this.eState = State.Rank;
				}
				else
				{
					objRewardGroup.SetActive(true);
					opening = objRewardGroup.Open(SE_ID.Default);
					this.eState = State.OpenRewards;
				}
			}
			break;
			
		case State.Rank:
			m_fTime += GameMath.DeltaTime();
			// Over 0.7 seconds the old emblem slides to its target and flattens to zero height
			// while the new one slides and grows to its layout values; at 0.35 s both are halfway.
			fVal = m_fTime / 0.7f;
			if (fVal > 1.0f)
			{
				fVal = 1.0f;
			}
			objRank.transform.localPosition = new Vector3(objRank.transform.localPosition.x, fRankY + (fRankTargetY - fRankY) * fVal, objRank.transform.localPosition.z);
			objRank.transform.localScale = new Vector3(objRank.transform.localScale.x, fRankScale - fRankScale * fVal, objRank.transform.localScale.z);
			objResultRank.transform.localPosition = new Vector3(objResultRank.transform.localPosition.x, fResultY + (fResultTargetY - fResultY) * fVal, objResultRank.transform.localPosition.z);
			objResultRank.transform.localScale = new Vector3(objResultRank.transform.localScale.x, fResultScale + (fResultTargetScale - fResultScale) * fVal, objResultRank.transform.localScale.z);
			if (fVal >= 1.0f)
			{
				objRank.SetActive(false);
				
				objRewardGroup.SetActive(true);
				opening = objRewardGroup.Open(SE_ID.Default);
				this.eState = State.OpenRewards;
			}
			break;
			
		case State.OpenRewards:
			if (opening == null || opening.GetStatus().isFinish) {
				objTeamGroup.SetActive(true);
				opening = objTeamGroup.Open(SE_ID.Default);
				this.eState = State.OpenTeam;
			}
			break;

		case State.OpenTeam:
			// The team panel's animation is not waited for; the sequence ends at once.
			this.eState = State.End;
			break;
		}
		
		objScore.ChangeText(nCurrScore.ToString());
	}

	/// <summary>
	/// Cancel closes the screen only once the sequence is at End; before that it skips, as a tap on
	/// the window does.
	/// </summary>
	public void OnPushButton(string name)
	{
		switch (name)
		{
		case "Window":
			SkipAll();
			break;
		case "Cancel":
			if (this.eState == State.End)
			{
				gameObject.Close(null);
			}
			else
			{
				SkipAll();
			}
			break;
		}
	}

    public override string GetHelpMessage()
    {
        return string.Format(StringExtension.Localize("第{0}戦の作戦結果です。"), rSession.nDisplayID);
    }
	
	/// <summary>
	/// Positions from 1 to the image count show the matching image at index position minus 1 and
	/// hide the text. Any other position, including 0 or less, hides every image and shows text
	/// from GetRankString, with the title shown only when that call reports the bottom. Returns the
	/// object to animate.
	/// </summary>
	private GameObject OpenRanking()
	{
		GameObject retObj = null;
		if (nRanking > 0 && nRanking <= objRankingImage.Length)
		{
			for (int i = 0; i < objRankingImage.Length; i++)
			{
				if (objRankingImage[i] == null)
				{
					continue;
				}
				if (i == (nRanking - 1))
				{
					objRankingImage[i].SetActive(true);
					retObj = objRankingImage[i];
				}
				else
				{
					objRankingImage[i].SetActive(false);
				}
			}
			objRankingTitle.SetActive(true);
			objRanking.SetActive(false);
		}
		else
		{
			for (int i = 0; i < objRankingImage.Length; i++)
			{
				if (objRankingImage[i] == null)
				{
					continue;
				}
				objRankingImage[i].SetActive(false);
			}
			
			bool bIsBottom = false;
			string strRank = RankingData.GetRankString(nRanking, rEventData.nLastRanking, false, out bIsBottom);
			
			objRanking.ChangeText(strRank);
			objRankingTitle.SetActive(bIsBottom);
			
			objRanking.SetActive(true);
			retObj = objRanking;
		}
		return retObj;
	}


	/// <summary>
	/// Jumps to the final layout without animations: full score, ranking, marker, new emblem at its
	/// target position and scale, and the reward and team panels. The marker's open animation runs
	/// only when it has no AnimationShow component.
	/// </summary>
	private void SkipAll()
	{
		if (this.eState != State.End)
		{
			objScoreGroup.SetActive(true);
			nCurrScore = nScore;
			OpenRanking();
			objRankGroup.SetActive(true);
			this.rankResultMarker.SetActive(true);
			if (this.rankResultMarker.GetComponent<AnimationShow>() == null)
			{
				this.rankResultMarker.Open(SE_ID.Default);
			}
			objRank.SetActive(false);
			objResultRank.SetActive(true);
			objResultRank.transform.localPosition = new Vector3(objResultRank.transform.localPosition.x, fResultTargetY, objResultRank.transform.localPosition.z);
			objResultRank.transform.localScale = new Vector3(objResultRank.transform.localScale.x, fResultTargetScale, objResultRank.transform.localScale.z);
			objRewardGroup.SetActive(true);
            objTeamGroup.SetActive(true);
			
			this.eState = State.End;
		}
	}
}
