/*
 * Plays back the claimed reward from GameData.Instance.emergencyReportRewardReportData. OnStart
 * fills up to four rows for positive currency and ticket amounts and attaches slide animations.
 * OnUpdate then steps a state machine: StartAnime waits for the opening animation, StartAnimeWait
 * and RewardAnime wait fixed times, DropAnime adds one dropped consumable or player at a time, and
 * State.Num enables Cancel. Status popups for new drops and effects for rare players hold the next
 * drop through m_bWait and statusAnimation. Button_Shortcut jumps to the end, and Cancel sends
 * OnStartButtonNext to objMessageReciever.
 */
using UnityEngine;
using System.Collections.Generic;

public class EmergencyReportRewardReceive : ExMonoBehaviour
{
	public GameObject objMessageReciever { get; set; }

	/// <summary>
	/// Indexed by display slot (0 for RewardMarker1 and so on), not by E_REWARD_KIND. OnStart fills
	/// a slot only for a reward with a positive amount.
	/// </summary>
	public GameObject[] aObjRewardMarker = new GameObject[(int)E_REWARD_KIND.Num];
	public GameObject[] aObjRewardName = new GameObject[(int)E_REWARD_KIND.Num];
	public GameObject[] aObjRewardParam = new GameObject[(int)E_REWARD_KIND.Num];
	public GameObject[] aObjReward = new GameObject[(int)E_REWARD_KIND.Num];			// アニメーション制御用

	//! 報酬の種類
	enum E_REWARD_KIND
	{
		Credit = 0,
		EmployTicket,
		PreciosStones,
		SearchTicket,

		Num,
	};

	//! メインプロセス
	enum State
	{
		Wait = -1,
		None = 0,
		StartAnime,         //!< 初期アニメーション
		StartAnimeWait,
		RewardAnime,		//!< 報酬アニメーション
		DropAnime,

		/// <summary>
		/// Num also serves as the finished state, which OnUpdate's default branch handles.
		/// </summary>
		Num,
	};

	/// <summary>
	/// In seconds: the pause after the opening effect, the slide length of each row, and the extra
	/// delay added per row.
	/// </summary>
	const float fStartWait = 0.4f;
	const float fRewardAnimeLength = 0.4f;
	const float fRewardAnimeDelay = 0.2f;
	State m_eState = State.StartAnime;
	float m_fTime = 0.0f;						//!< 時間に関して
	/// <summary>
	/// Combined drop index: consumables come first at 0 to nItemCount - 1, then players at
	/// nItemCount plus their own index.
	/// </summary>
	int m_nAnimeCount = 0;						// ドロップアイテムのアニメカウント
	/// <summary>
	/// Set while a status popup for a new drop is open; cleared by OnPlayerStatusExit or
	/// OnItemStatusExit.
	/// </summary>
	bool m_bWait = false;						//!< アイテム入手のポップポアップが開いているときは待つ
	/// <summary>
	/// Lets the first drop open as soon as DropAnime starts, without waiting for the timer.
	/// </summary>
	bool m_bFirstDrop = true;					// 最初のドロップ（最初だけ特別扱い）

	/// <summary>
	/// Holds the shown row count plus one, because OnStart stores nNum after its loop.
	/// </summary>
	int m_nEnableRewardNum = 0;					//!< 報酬が送られているやつの個数

	public GameObject objShortcutButton;
	public GameObject objStartButton;

	public GameObject objRewardPremiumMarker;

	public GameObject playerDropListItem;		// ドロップしたプレイヤーのアイテム
	public KTUIListBox playerDropListUI;
	public GameObject consumableDropListItem;	// ドロップしたアイテムのアイテム
	public KTUIListBox itemDropListUI;
	private GameObject[] aObjPlayer;
	private GameObject[] aObjConsumables;

	public GameObject PrefabEffect = null;	// 開けたときの光のエフェクト
	private GameObject objectEffect = null;

	public GameObject PrefabOpenEffect = null;		//!< 最後のアイテムを出した時のエフェクト
	private GameObject objectOpenEffect = null;

	/// <summary>
	/// Records that AnimationShow was seen, so its later removal also counts as the opening
	/// animation ending.
	/// </summary>
	bool m_bStartAnime = false;

	public AudioClip SE_ClearBonus = null;
	public AudioClip SE_ClearBonusOpenWindow = null;
	public AudioClip SE_Open = null;

	public GameObject PrefabGacyaStar3Effect = null;
	public GameObject PrefabGacyaStar4Effect = null;
	public AudioClip seRare3 = null;
	public AudioClip seRare4 = null;

	/// <summary>
	/// Status of the current rarity effect. The next drop waits for it to finish, and only one
	/// effect is tracked at a time.
	/// </summary>
	AnimationStatus statusAnimation;		// ドロップ用アニメーションステータス

	protected override void OnAwake()
	{
		base.OnAwake();
		Hook_HelpMessage();
	}

	protected override void OnStart()
	{
		base.OnStart();

		//	生成部屋
		aObjPlayer = new GameObject[GameData.Instance.emergencyReportRewardReportData.nPlayerCount];
		aObjConsumables = new GameObject[GameData.Instance.emergencyReportRewardReportData.nItemCount];

		m_eState = State.StartAnime;
		m_nAnimeCount = 0;

		// 報酬
		SpriteCorrecter.SpriteID[] achID = { SpriteCorrecter.SpriteID.Icon_Credit, SpriteCorrecter.SpriteID.Icon_EmployTicket, SpriteCorrecter.SpriteID.Icon_Stone, SpriteCorrecter.SpriteID.Icon_SearchTicket, };
		string[] aStrName = { "クレジット".Localize(), "勾玉".Localize(), "貴石".Localize(), "名将紹介状".Localize(), };
		int[] anRewardNum = new int[4];
		int nCredit = GameData.Instance.emergencyReportRewardReportData.nCredit;
		int nPremiumBonus = GameData.Instance.selfData.nPremiumCreditBonus;
		if (nPremiumBonus > 0)
		{
			// Shown when a premium credit bonus exists; the credit amount itself is displayed as
			// received.
			gameObject.FindFromNameInChildWithCache("RewardPremiumMarker", ref objRewardPremiumMarker);
			objRewardPremiumMarker.SetActive(true);
		}
		anRewardNum[(int)E_REWARD_KIND.Credit] = nCredit;
		anRewardNum[(int)E_REWARD_KIND.EmployTicket] = GameData.Instance.emergencyReportRewardReportData.nEmployTicket;
		anRewardNum[(int)E_REWARD_KIND.PreciosStones] = GameData.Instance.emergencyReportRewardReportData.nPreciosStones;
		anRewardNum[(int)E_REWARD_KIND.SearchTicket] = GameData.Instance.emergencyReportRewardReportData.nSearchTicket;

		// nNum is the 1-based display slot, so shown rows stay packed at the top. Example: if only
		// credit and precious stones are positive, they fill slots 1 and 2 with slide delays of
		// 0.6 and 0.8 seconds, nNum ends at 3, and slots 3 and 4 are hidden.
		int nNum = 1;
		for (int lp = 0; lp < (int)E_REWARD_KIND.Num; ++lp)
		{
			if (anRewardNum[lp] > 0)
			{
				// みーつけた
				gameObject.FindFromNameInChildWithCache("RewardMarker" + nNum, ref aObjRewardMarker[nNum - 1]).SetActive(true);
				SpriteRenderer pSprite = aObjRewardMarker[nNum - 1].GetComponent<Renderer>() as SpriteRenderer;
				pSprite.sprite = SpriteCorrecter.GetSprite(achID[lp]);

				gameObject.FindFromNameInChildWithCache("RewardName" + nNum, ref aObjRewardName[nNum - 1]);
				aObjRewardName[nNum - 1].ChangeText(aStrName[lp]);
				aObjRewardName[nNum - 1].SetActive(true);

				gameObject.FindFromNameInChildWithCache("RewardParam" + nNum, ref aObjRewardParam[nNum - 1]);
				// N0 adds group separators and drops decimals.
				aObjRewardParam[nNum - 1].ChangeText("+" + anRewardNum[lp].ToString("N0"));

				aObjRewardParam[nNum - 1].SetActive(true);

				gameObject.FindFromNameInChildWithCache("Reward" + nNum, ref aObjReward[nNum - 1]);

				AddAnimation(aObjReward[nNum - 1], fStartWait + fRewardAnimeDelay * nNum);

				++nNum;
			}
		}
		m_nEnableRewardNum = nNum;
		// ここから先は非表示
		for (; nNum <= 4; ++nNum)
		{
			gameObject.FindFromNameInChildWithCache("RewardMarker" + nNum, ref aObjRewardMarker[nNum - 1]).SetActive(false);
			gameObject.FindFromNameInChildWithCache("RewardName" + nNum, ref aObjRewardName[nNum - 1]).SetActive(false);
			gameObject.FindFromNameInChildWithCache("RewardParam" + nNum, ref aObjRewardParam[nNum - 1]).SetActive(false);
		}

		// Cancel stays disabled until the state machine reaches its end.
		gameObject.FindFromNameInChildWithCache("Cancel", ref objStartButton);
		KTUIButton pButton = objStartButton.GetComponent<KTUIButton>();
		pButton.SetButtonDisableOnly();

		SoundManager.Instance.PlaySE(SE_ClearBonusOpenWindow, 1.0f, false, 0.0f);
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		switch (m_eState)
		{
			case State.StartAnime:
				// If no AnimationShow is ever seen, this state never advances.
				AnimationShow pkAnimeNow = gameObject.GetComponent<AnimationShow>();
				if (pkAnimeNow != null == true)
				{
					m_bStartAnime = true;
					// アニメ〜しょんの終了待ち
					if (pkAnimeNow.GetStatus().isFinish == true)
					{
						ShowEffect();
					}
				}
				else
				{
					if (m_bStartAnime == true)
					{
						ShowEffect();
					}
				}
				break;

			case State.StartAnimeWait:
				m_fTime += GameMath.DeltaTime();
				if (m_fTime >= fStartWait)
				{
					m_eState = State.RewardAnime;
					m_fTime = 0.0f;
				}
				break;

			case State.RewardAnime:
				// Waits fStartWait plus one delay step per unit of m_nEnableRewardNum; with 3 that
				// is 0.4 + 0.6 = 1.0 seconds.
				if (m_fTime < fStartWait + fRewardAnimeDelay * m_nEnableRewardNum)
				{
					m_fTime += GameMath.DeltaTime();
				}
				else
				{
					m_eState = State.DropAnime;
					m_fTime = 0.0f;
				}
				break;

			case State.DropAnime:
				// Skips entries whose ID is 0 and returns nTotalCount when none remain.
				m_nAnimeCount = GetDropNextIndex(m_nAnimeCount);
				if (m_nAnimeCount < GameData.Instance.emergencyReportRewardReportData.nTotalCount)
				{
					m_fTime += GameMath.DeltaTime();
					// 最初のものは条件に関係なく表示
					if( m_bFirstDrop || ((m_fTime >= fRewardAnimeLength) && (statusAnimation == null || statusAnimation != null && statusAnimation.isFinish) && !m_bWait ))
					{
						m_bFirstDrop = false;
						// Cleared so the drop just opened may start a new rarity effect.
						statusAnimation = null;

						m_fTime = 0.0f;
						OpenDropItem(m_nAnimeCount);
						++m_nAnimeCount;
					}
				}
				// 報酬完全に説明が終わっていること（ステータス表示しているのでボタンのクリアして表示しなおすだけで良い）
				else if( !m_bWait )
				{
					m_fTime = 0.0f;
					m_eState = State.Num;
				}
				break;

			// Runs every frame once finished: hides the shortcut and enables Cancel.
			default:
				// ショートカット消しとく
				gameObject.FindFromNameInChildWithCache("Button_Shortcut", ref objShortcutButton);
				objShortcutButton.SetActive( false );

				// ボタンを活性化して戻るに
				gameObject.FindFromNameInChildWithCache("Cancel", ref objStartButton);
				KTUIButton pButton = objStartButton.GetComponent< KTUIButton >();
				pButton.enable = true;
				break;
		}
	}

	void ShowEffect()
	{
		// Light effect placed above this screen. Setting StartAnimeWait below makes this run only
		// once.
		objectEffect = Instantiate(PrefabEffect) as GameObject;
		objectEffect.transform.parent = transform;
		objectEffect.transform.localPosition = new Vector3(0.0f, 5.0f, 1.0f);
		objectEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
		objectEffect.SetLayerChildAll(gameObject, 0);
		SoundManager.Instance.PlaySE(SE_ClearBonus, 1.0f, false, 0.0f);
		m_eState = State.StartAnimeWait;
		m_fTime += GameMath.DeltaTime();
		m_fTime = 0.0f;
	}

	/// <summary>
	/// Adds a slide lasting fRewardAnimeLength seconds over an x offset of 6.4, starting after
	/// fTime seconds.
	/// </summary>
	AnimationSlide AddAnimation(GameObject obj, float fTime)
	{
		AnimationSlide pAnime = obj.AddComponent<AnimationSlide>();
		pAnime.animeDelay = fTime;
		pAnime.animeLength = fRewardAnimeLength;
		pAnime.posAnime = new Vector2(6.4f, 0.0f);
		pAnime.se_Slide = SE_ID.Global_Scroll;
		pAnime.UpdateProcess();

		return pAnime;
	}

	/// <summary>
	/// Forces a running slide to its end state. Does nothing if the object has no slide or the
	/// slide has already ended.
	/// </summary>
	void FinishAnimation(GameObject obj)
	{
		AnimationSlide pAnime = obj.GetComponent<AnimationSlide>();

		if (pAnime != null && pAnime.isFinish == false)
			pAnime.FinishAnime();
	}

	/// <summary>
	/// Used by the shortcut to finish the reward row slides at once.
	/// </summary>
	void SetAnimationEnd()
	{
		for (int lp = 0; lp < m_nEnableRewardNum && lp < aObjReward.Length; ++ lp)
		{
			gameObject.FindFromNameInChildWithCache("Reward" + lp, ref aObjReward[lp]);
			if (aObjReward[lp] != null)
				FinishAnimation(aObjReward[lp]);
		}
	}


	/* アイテムのドロップ */
	// 次にドロップするもの（消耗品、アイテム、の順に並ぶ）
	int GetDropNextIndex(int nOpenIndex)
	{
		int nConsumables = GameData.Instance.emergencyReportRewardReportData.nItemCount;
		int nPlayerNum = GameData.Instance.emergencyReportRewardReportData.nPlayerCount;

		int lp;
		if (nOpenIndex < nConsumables)
		{
			for (lp = nOpenIndex; lp < nConsumables; ++lp)
			{
				uint ID = GameData.Instance.emergencyReportRewardReportData.aunItemUniqueID[lp];
				if (ID > 0)
				{
					return lp;
				}
			}
			// 見つからない
			for (lp = 0; lp < nPlayerNum; ++lp)
			{
				uint ID = GameData.Instance.emergencyReportRewardReportData.aunPlayerUniqueID[lp];
				if (ID > 0)
				{
					return nConsumables + lp;
				}
			}
		}
		else
		{
			for (lp = nOpenIndex - nConsumables; lp < nPlayerNum; ++lp)
			{
				uint ID = GameData.Instance.emergencyReportRewardReportData.aunPlayerUniqueID[lp];
				if (ID > 0)
				{
					return nConsumables + lp;
				}
			}
		}

		return GameData.Instance.emergencyReportRewardReportData.nTotalCount;
	}

	/// <summary>
	/// Walks both lists in the same combined index order as GetDropNextIndex and opens only the
	/// entry at nOpenIndex; an index whose ID is 0 opens nothing. isSkip, used by the shortcut,
	/// turns off scrolling, status popups and rarity effects.
	/// </summary>
	void OpenDropItem(int nOpenIndex, bool isSkip = false)
	{
		int nTotal = 0;
		int nMax = 0;
		// アイテム列挙（オープン順はアイテム、マンの順です。）
		int nPlayerNum = GameData.Instance.emergencyReportRewardReportData.nPlayerCount;
		int nConsumables = GameData.Instance.emergencyReportRewardReportData.nItemCount;
		for (int lp = 0; lp < nConsumables; ++lp)
		{
			uint ID = GameData.Instance.emergencyReportRewardReportData.aunItemUniqueID[lp];
			if (ID > 0)
			{
				if (lp == nOpenIndex)
				{
					// 消耗品
					GameObject pclonObj = Instantiate(
						consumableDropListItem,
						new Vector3(-10000, 0, 0),
						Quaternion.identity
						) as GameObject;
					// ShowStatus finds frames and matches button names by this 1-based name.
					pclonObj.name = "ConsumableFrame_SS" + (lp + 1);
					KTUIListBox.ReplaceButtonWithListButton(pclonObj, gameObject);
					ConsumableFrame_SS pFrame = pclonObj.GetComponent<ConsumableFrame_SS>();
					ConsumableData consumableData = ConsumableDataArrayExtension.GetConsumableItem(GameData.Instance.consumableData, (int)ID);
					pFrame.consumableData = consumableData;
					pFrame.SetNew(GameData.Instance.emergencyReportRewardReportData.aisItemNew[lp]);
					pFrame.SetNum(GameData.Instance.emergencyReportRewardReportData.anItemNum[lp]);

					// リストに追加（左に出てるので、見えないほどです）
					itemDropListUI.AddListItem(pclonObj);
					// スクロールさせとく。
					if (isSkip == false)
					{
						itemDropListUI.ScrollToEnd();
					}
					GameObjectExtension.Open2(pclonObj, SE_ID.None);
					SoundManager.Instance.PlaySE(SE_Open, 1.0f, false, 0.0f);
					// The light effect plays only when the list has placed the frame within 10
					// units of x = 0.
					if (pclonObj.transform.position.x < 10.0f && pclonObj.transform.position.x > -10.0f)
					{
						// 光エフェクト読み込み
						objectEffect = Instantiate(PrefabOpenEffect) as GameObject;
						objectEffect.transform.parent = pclonObj.transform;
						objectEffect.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
						objectEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
						objectEffect.SetLayerChildAll(gameObject, 0);
					}
					aObjConsumables[lp] = pclonObj;

					// ここでステータスを開かせるかしないか
					if (isSkip == false && GameData.Instance.emergencyReportRewardReportData.aisItemNew[lp])
					{
						KTUIRoot.ItemStatusConstData(consumableData.consumable, gameObject, false);
						m_bWait = true;
					}
				}
				++nTotal;
			}
		}

		for (int lp = 0; lp < nPlayerNum; ++lp)
		{
			uint ID = GameData.Instance.emergencyReportRewardReportData.aunPlayerUniqueID[lp];
			if (ID > 0)
			{
				if (lp + nConsumables == nOpenIndex)
				{
					// ドロッププレイヤー
					GameObject pclonObj = Instantiate(
						playerDropListItem,
						new Vector3(-10000, 0, 0),
						Quaternion.identity
						) as GameObject;
					pclonObj.name = "PlayerFrameSN" + (lp + 1);
					KTUIListBox.ReplaceButtonWithListButton(pclonObj, gameObject);
					PlayerFrameSN pFrame = pclonObj.GetComponent<PlayerFrameSN>();
					PlayerData playerData = PlayerDataArrayExtension.GetPlayerFromUniqueID(GameData.Instance.playerData, ID);
					pFrame.SetBattleDropItemParts(true);
					pFrame.playerData = playerData;
					bool isNew = GameData.Instance.emergencyReportRewardReportData.aisPlayerNew[lp];
					pFrame.SetNew(isNew);
					pFrame.objSelectedText.SetActive(false);
					pFrame.objSelected.SetActive(false);
					pFrame.objDisableText.SetActive(false);
					pFrame.objDisabler.SetActive(false);

					// リストに追加（左に出てるので、見えないほどです）
					playerDropListUI.AddListItem(pclonObj);
					// スクロールさせとく。
					if (isSkip == false)
					{
						playerDropListUI.ScrollToEnd();
					}
					GameObjectExtension.Open2(pclonObj, SE_ID.None);
					SoundManager.Instance.PlaySE(SE_Open, 1.0f, false, 0.0f);
					if (pclonObj.transform.position.x < 10.0f && pclonObj.transform.position.x > -10.0f)
					{
						// 光エフェクト読み込み
						objectEffect = Instantiate(PrefabOpenEffect) as GameObject;
						objectEffect.transform.parent = pclonObj.transform;
						objectEffect.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
						objectEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
						objectEffect.SetLayerChildAll(gameObject, 0);
					}
					aObjPlayer[lp] = pclonObj;
					if (isSkip == false)
					{
						Transform pParent = transform;
						// A new player's rarity effect is parented under the status popup;
						// otherwise it goes under this screen.
						if (isNew)
						{
							// 新規入手者のみ
							PlayerStatus pStatus = KTUIRoot.PlayerStatus(
								playerData,
								false,
								false,
								0,
								gameObject,
								true,
								false);

							pParent = pStatus.transform;
							m_bWait = true;
						}
						// Rarity 3 and 4 players start an effect only when none is tracked. Its
						// status then holds the next drop until it finishes or a status popup
						// closes. The rarity 4 effect can also be ended by a click.
						if (playerData.nRare == 3 && statusAnimation == null)
						{
							GameObject obj3D = Instantiate(PrefabGacyaStar3Effect) as GameObject;
							obj3D.transform.parent = pParent;
							obj3D.transform.localPosition = new Vector3(0, 0, 1.0f);
							obj3D.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
							EffectSpriteStudio pEffect = obj3D.AddComponent<EffectSpriteStudio>();
							pEffect.nLoopCount = 1;
							pEffect.nSortingLayerOffset = 100;
							SetSortingLayer pLayer = obj3D.AddComponent<SetSortingLayer>();
							pLayer.OrderInLayer = 100;

							SoundManager.Instance.PlaySE(seRare3, 1, false, 0.0f);
							statusAnimation = pEffect.GetStatus();
						}
						else if (playerData.nRare == 4 && statusAnimation == null)
						{
							GameObject obj4D = Instantiate(PrefabGacyaStar4Effect) as GameObject;
							obj4D.transform.parent = pParent;
							obj4D.transform.localPosition = new Vector3(0, 0, 1.0f);
							obj4D.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
							EffectSpriteStudio pEffect = obj4D.AddComponent<EffectSpriteStudio>();
							pEffect.nLoopCount = 1;
							pEffect.nSortingLayerOffset = 100;
							pEffect.EnableClickEnd();
							SetSortingLayer pLayer = obj4D.AddComponent<SetSortingLayer>();
							pLayer.OrderInLayer = 100;

							SoundManager.Instance.PlaySE(seRare4, 1, false, 0.0f);
							statusAnimation = pEffect.GetStatus();
						}
					}
				}
				++nTotal;
			}
		}
	}

	/// <summary>
	/// Opens every remaining index without popups. Indices whose ID is 0 open nothing, so no
	/// skipping is needed here.
	/// </summary>
	void SetDropEnd()
	{
		for (int lp = m_nAnimeCount; lp < GameData.Instance.emergencyReportRewardReportData.nTotalCount; ++lp)
			OpenDropItem(lp, true);
	}


	/// <summary>
	/// Clears the wait and marks any rarity effect finished, so DropAnime moves on.
	/// </summary>
	public void OnPlayerStatusExit()
	{
		m_bWait = false;
		if( statusAnimation != null )
		{
			statusAnimation.isFinish = true;
		}
	}

	public void OnItemStatusExit()
	{
		m_bWait = false;
		if (statusAnimation != null)
		{
			statusAnimation.isFinish = true;
		}
	}

	/// <summary>
	/// Runs for every button name but opens a status list only when name matches a dropped frame.
	/// It passes all shown players or consumables so the popup can page through them.
	/// </summary>
	void ShowStatus(string name)
	{
		// 一覧表示
		int lp = 0;
		// プレイヤー
		PlayerData actPlayerData = null;
		List<PlayerData> appPlayerData = new List<PlayerData>();
		for (lp = 0; lp < GameData.Instance.emergencyReportRewardReportData.nPlayerCount; ++lp)
		{
			gameObject.FindFromNameInChildWithCache("PlayerFrameSN" + (lp + 1), ref aObjPlayer[lp]);
			if (aObjPlayer[lp] != null)
			{
				PlayerFrameSN pPlayerFrame = aObjPlayer[lp].GetComponent<PlayerFrameSN>();
				if (pPlayerFrame.playerData != null)
				{
					appPlayerData.Add(pPlayerFrame.playerData);

					// 表示するやつ
					if (name == string.Format("PlayerFrameSN{0}", (lp + 1)))
					{
						actPlayerData = pPlayerFrame.playerData;
					}
				}
			}
		}
		if (actPlayerData != null)
		{
			KTUIRoot.PlayerStatusList(
				appPlayerData.ToArray(),
				actPlayerData,
				false,
				true,
				0,
				null,
				-1,
				false,
				false);
		}
		appPlayerData.Clear();

		// 消耗品
		List<ConsumableData> apConsumableData = new List<ConsumableData>();
		ConsumableData actConsumableData = null;
		for (lp = 0; lp < GameData.Instance.emergencyReportRewardReportData.nItemCount; ++lp)
		{
			gameObject.FindFromNameInChildWithCache("ConsumableFrame_SS" + (lp + 1), ref aObjConsumables[lp]);
			if (aObjConsumables[lp] != null)
			{
				ConsumableFrame_SS pConsumableItemFrame = aObjConsumables[lp].GetComponent<ConsumableFrame_SS>();
				if (pConsumableItemFrame.consumableData != null)
				{
					apConsumableData.Add(pConsumableItemFrame.consumableData);

					// 表示するやつ
					if (name == string.Format("ConsumableFrame_SS{0}", (lp + 1)))
					{
						actConsumableData = pConsumableItemFrame.consumableData;
					}
				}
			}
		}
		if (actConsumableData != null)
		{
			KTUIRoot.ItemStatusList(
				apConsumableData.ToArray(),
				actConsumableData,
				null);
		}
	}

	// 閉じるボタン
	public void OnPushButton(string name)
	{
		// Status lookup runs first for every button; Cancel and Button_Shortcut match no frame
		// name, so no list opens for them.
		ShowStatus(name);

		if (name == "Cancel")
		{
			// With EmergencyReportEnd as receiver, this closes this screen and then that one.
			objMessageReciever.SendMessage("OnStartButtonNext");
		}
		else if (name == "Button_Shortcut")
		{
			// Finishes the row slides, opens all remaining drops without popups or effects, and
			// jumps to the end state, whose branch then enables Cancel.
			SetAnimationEnd();
			SetDropEnd();
			m_eState = State.Num;
			// ショートカットボタンは消しとく
			gameObject.FindFromNameInChildWithCache("Button_Shortcut", ref objShortcutButton);
			objShortcutButton.SetActive(false);
		}
	}

	public void OnPushButtonLong(string name)
	{
		ShowStatus(name);
	}


	//! ヘルプメッセージを取得する
	public override string GetHelpMessage()
	{
		return (
			"今回の緊急報告による報酬です。".Localize()
			);
	}
}
