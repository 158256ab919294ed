/*
 * Runs the event battle report screen as a per-frame state machine. OnStart fills four score rows
 * from GameData's ranking result and queues staggered slide-ins. OnUpdate then waits for the
 * window's show animation, runs a fixed wait and the row timing, and opens the drop rewards one at
 * a time. Each drop can open a status pane or a rarity effect, and the next drop waits on m_bWait
 * and statusAnimation, which the status exit callbacks release. The shortcut finishes everything
 * at once, and State.Num keeps the detail and next buttons enabled.
 */
using UnityEngine;

public class BattleReport_Event : ExMonoBehaviour
{
    /// <summary>
    /// All three timings are in seconds and are compared against m_fTime, which grows by
    /// GameMath.DeltaTime each frame.
    /// </summary>
    float fStartWait = 0.4f;            //最初の演出の開始の遅れ
    float fRewardAnimeLength = 0.4f;    //報酬の演出の速度
    float fRewardAnimeDelay = 0.2f;      //報酬の演出を行う遅れ

    /// <summary>
    /// Row order of the four score lines. The value plus one is the 1-based suffix of the
    /// RewardName, RewardParam and Evaluation child objects, and Num is the row count.
    /// </summary>
    enum E_REWARD_KIND
    {
        NowPoint = 0,   //今回の取得ポイント
        TotalPoint,     //累計ポイント
        NeedPoint,      //必要なポイント
        Ranking,        //ランキング
        Num
    }

    /// <summary>
    /// Flow in OnUpdate is StartAnime, StartAnimeWait, RewardAnime, DropAnime, then Num. Num and
    /// any state without its own case fall into the default branch. No code here assigns Wait or
    /// None, though None is the field's value before OnStart runs.
    /// </summary>
    enum State
    {
        Wait = -1,
        None = 0,
        StartAnime,
        StartAnimeWait,
        RewardAnime,
        DropAnime,
        Num
    }

    State       m_eState;                     //流れを管理
    float       m_fTime;                      //デモの際に利用
    /// <summary>
    /// Rank among valid drop rewards (id &gt; 0) of the next one to open, not an array index;
    /// SetDropEnd resumes from it.
    /// </summary>
    int         m_nAnimeCount;                //落下の演出にかかるアニメのカウント
    /// <summary>
    /// True while a status pane opened by OpenDropItem is up. It blocks the next drop and the move
    /// to State.Num until OnPlayerStatusExit or OnItemStatusExit clears it.
    /// </summary>
    bool        m_bWait;                      //ステータスの表示中のウエイト
    /// <summary>
    /// Set by OnStart to one past the last 1-based row index, so 5 with four rows. RewardAnime's
    /// wait and SetAnimationEnd's loop both use it.
    /// </summary>
    int         m_nEnableRewardNum;           //表示している報酬の数
    bool        m_bFirstDrop = true;          //宝箱ドロップの最初だけウエイトを入れない

    /// <summary>
    /// OnStart's rank branch and RankingEventMode read aObjRewardName[3] directly without a lookup,
    /// so that slot must already be set when OnStart runs.
    /// </summary>
    public GameObject[] aObjRewardName = new GameObject[4];     //報酬の名前
    public GameObject[] aObjRewardParam = new GameObject[4];    //報酬の数字
    public GameObject[] aObjEvaluation = new GameObject[4];    //報酬
    /// <summary>
    /// One slot per drop position, looked up by the names BattleReward_SS1 onward. Slot n-1 shows
    /// the reward of rank n-1 among valid rewards.
    /// </summary>
    public GameObject[] aObjBattleRewardSS = new GameObject[8]; //ドロップアイテム
    public GameObject objShortcutButton;    //ショートカットボタン
    public GameObject objDetailButton;      //詳細ボタン
    public GameObject objStartButton;         //次へボタン

    GameObject objectEffect;            //表示スキル
    // スキル予測演出用.
    public GameObject PrefabEffect;         //効果用

    /// <summary>
    /// Holds only the most recent open effect; earlier ones stay parented under this object.
    /// </summary>
    GameObject objectOpenEffect;         //宝箱を開けた際のエフェクト用.
    // Prefab関連.
    public GameObject PrefabOpenEffect;     //開けた時のエフェクト

    bool m_bStartAnime;                             //演出なしの場合は表示できないので処理を普通に通すように

    /// <summary>
    /// メッセージを受け取るオブジェクト
    /// </summary>
    public GameObject objMessageReciever
    {
        get;
        set;
    }

    /// <summary>
    ///  スキル確率演出効果音.
    /// </summary>
    public AudioClip SE_ClearBonus = null;
    /// <summary>
    /// 宝箱ドロップ効果音.
    /// </summary>
    public AudioClip SE_ClearBonusOpenWindow = null;
    public AudioClip SE_Open = null;

    /// <summary>
    /// イベント評価リスト(プレファブ).
    /// </summary>
    public GameObject objectBattleReport_EventEvaluationList = null;
    /// <summary>
    /// イベント評価リスト.
    /// </summary>
    private GameObject objBattleReport_EventEvaluationListUI = null;

    public GameObject PrefabGacyaStar3Effect = null;            // ガチャの星3排出演出.
    public GameObject PrefabGacyaStar4Effect = null;            // ガチャの星4排出演出.

    public AudioClip seRare3 = null;
    public AudioClip seRare4 = null;

    /// <summary>
    /// ステータスのアニメーション参照確認用.
    /// </summary>
    AnimationStatus statusAnimation = null;

    public GameObject objEventBonus;    //ランキング報酬の場合の表示を別で取得しておく
    public GameObject objEvaluation_Text1;    //上の行の名前
    public GameObject objEvaluation_Text2;    //下の行の名前



    protected override void OnAwake()
    {
        base.OnAwake();
    }

    // Use this for initialization
    protected override void OnStart()
    {
        base.OnStart();
        m_eState = State.StartAnime;   //表示開始
        m_nAnimeCount = 0;

        //現在の表示がイベントの報酬結果か、ランキングの報酬かで
        if (GameData.Instance.battleReportData.rankingResult.nKind == (int)BattleReportData.RankingResult.E_RANKING_RESULT_KIND.COOP)
        {
            // Coop and group results only relabel rows. The numbers below are filled the same way
            // for every kind, and other kinds keep their existing labels.
            CoopEventMode();
        }
        else if (GameData.Instance.battleReportData.rankingResult.nKind == (int)BattleReportData.RankingResult.E_RANKING_RESULT_KIND.GROUP)
        {
            // Runs before the row loop, so a matching rankMatchEvent below can still replace this
            // rank label with the overall-rank one.
            RankingEventMode();
        }

        // Order must match E_REWARD_KIND, since the loop reads nStatus[i] by that enum's value.
        int[] nStatus = new int[] {
            (int)GameData.Instance.battleReportData.rankingResult.score,   //結果:と今回の獲得
            (int)GameData.Instance.battleReportData.rankingResult.scoreTotal,  //獲得数累計
            (int)GameData.Instance.battleReportData.rankingResult.scoreRest,   //次の報酬まで
            (int)GameData.Instance.battleReportData.rankingResult.rank //順位
        };

        // 1-based child suffix running alongside i, so row i uses RewardParam(i+1) and
        // Evaluation(i+1).
        int nRewardIndex = 1;
        for (int i = 0; i < (int)E_REWARD_KIND.Num; i++)
        {
            // Row i's value object. Whichever branch formats it, it is activated at the end of the
            // pass.
            GameObject itemparam = GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, string.Format("RewardParam{0}", (nRewardIndex)), ref aObjRewardParam[nRewardIndex - 1]);
            if (i == (int)E_REWARD_KIND.NeedPoint)
            {
                // Zero or negative remaining points show a placeholder instead of a number.
                if (nStatus[i] <= 0)
                {
                    itemparam.ChangeText("----".Localize());
                }
                else
                {
                    itemparam.ChangeText(nStatus[i].ToString("N0"));
                }
            }
            else if (i == (int)E_REWARD_KIND.Ranking)
            {
                // Rank codes: -1 means still being tallied, and other values at or below 0 show
                // the placeholder. Values of 99999999 and above show the out-of-range label, and
                // anything else prints as a number, e.g. 1234 becomes 1,234 under a
                // comma-separator culture.
                if (nStatus[i] == -1)
                {
                    itemparam.ChangeText("集計中".Localize());
                }
                else if (nStatus[i] <= 0)
                {
                    itemparam.ChangeText("----".Localize());
                }
                else if (nStatus[i] >= 99999999)
                {
                    itemparam.ChangeText("圏外".Localize());
                }
                else
                {
                    itemparam.ChangeText(nStatus[i].ToString("N0"));
                }
                
                // If the stored rank-match entry has this same rank and this run's total score,
                // the row label switches to the overall-rank text. A null rankMatchEvent skips the
                // check.
                if (GameWorkData.Instance.rankMatchEvent != null
                    && GameWorkData.Instance.rankMatchEvent.nRanking == nStatus[i]
                    && GameWorkData.Instance.rankMatchEvent.nScore == (int)GameData.Instance.battleReportData.rankingResult.scoreTotal)
                {
                    aObjRewardName[nRewardIndex - 1].ChangeText("総合順位".Localize());

                }
            }
            else if(i == (int)E_REWARD_KIND.NowPoint && objEventBonus != null && GameData.Instance.battleReportData.rankingResult.bonusValue > 0)
            {
                // Only the NowPoint row gets the bonus styling, and only when objEventBonus is
                // assigned and bonusValue is positive. For example, bonusValue 20 colors the
                // number yellow and shows +20%UP.
                itemparam.ChangeText(nStatus[i].ToString("N0"));
                GameObjectExtension.SetObjectColor(itemparam, GameColor.YellowNum);
                objEventBonus.SetActive(true);
                objEventBonus.ChangeText(string.Format("+{0}%UP", GameData.Instance.battleReportData.rankingResult.bonusValue));
            }
            else
            {
                itemparam.ChangeText(nStatus[i].ToString("N0"));
            }

            itemparam.SetActive(true);
            // Each row's Evaluation container slides in after fStartWait + fRewardAnimeDelay ×
            // row, e.g. row 3 at 0.4 + 0.6 = 1.0 s.
            GameObject item = GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, string.Format("Evaluation{0}", (nRewardIndex)), ref aObjEvaluation[nRewardIndex - 1]);
            AddAnimation(item, fStartWait + (fRewardAnimeDelay * (nRewardIndex)));
            nRewardIndex++;
        }
        // The loop leaves nRewardIndex at Num + 1.
        m_nEnableRewardNum = nRewardIndex;

        // Hides the name and value objects of any row past the last filled one. With all four rows
        // filled nRewardIndex starts at 5, so this loop does not run.
        for (; nRewardIndex <= (int)E_REWARD_KIND.Num; nRewardIndex++)
        {
            GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, string.Format("RewardName{0}", (nRewardIndex)), ref aObjRewardName[nRewardIndex - 1]).SetActive(false);
            GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, string.Format("RewardParam{0}", (nRewardIndex)), ref aObjRewardParam[nRewardIndex - 1]).SetActive(false);
        }

        GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "Button_Detail", ref objDetailButton);
        var scriptDetail = objDetailButton.GetComponent<KTUIButton>();
        // The detail and next buttons stay disabled during the show; OnUpdate's default branch
        // enables them once the state reaches Num.
        scriptDetail.SetButtonDisableOnly();

        GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "Cancel", ref objStartButton);
        var scriptStart = objStartButton.GetComponent<KTUIButton>();
        scriptStart.SetButtonDisableOnly();

        SoundManager.Instance.PlaySE(SE_ClearBonusOpenWindow);
    }

    // Update is called once per frame
    protected override void OnUpdate()
    {
        base.OnUpdate();

        switch (m_eState)
        {
            // Waits for the AnimationShow component on this object to report finish. m_bStartAnime
            // remembers that the component was seen, so if it is gone on a later frame ShowEffect
            // still runs and the flow moves on.
            case State.StartAnime:
                // 常に出現アニメの終了を監視.
                // アニメのスクリプトを取得
                AnimationShow anime = base.gameObject.GetComponent<AnimationShow>();

                // Show中だったら
                if (anime != null)
                {
                    //StartAnimeから移動した時にコンポーネントがないので捕まえている場合は表示できているので進める
                    m_bStartAnime = true;
                    // Showが終了したら
                    if (anime.GetStatus().isFinish == true)
                    {
                        //宝箱演出を表示
                        ShowEffect();
                    }
                }
                else if (m_bStartAnime == true)
                {
                    ShowEffect();
                }
                break;
            case State.StartAnimeWait:
                // Counts up from the zero ShowEffect left, so this stage lasts fStartWait, 0.4 s
                // with the defaults.
                m_fTime += GameMath.DeltaTime();
                // 最初のウエイトが終了したら、報酬アニメーションへ.
                if (m_fTime >= fStartWait)
                {
                    // 報酬アニメーション
                    m_eState = State.RewardAnime;
                    m_fTime = 0f;
                }
                break;
            // Waits fStartWait + fRewardAnimeDelay × m_nEnableRewardNum after entering this state:
            // with four rows, 0.4 + 0.2 × 5 = 1.4 s. The time comes from this state's own clock,
            // not from the slide components.
            case State.RewardAnime:
                // 報酬のアニメーション初期が終了したら
                if (m_fTime < fStartWait + (fRewardAnimeDelay * m_nEnableRewardNum))
                {
                    m_fTime += GameMath.DeltaTime();
                }
                else
                {
                    // ボタン表示を消すアニメ
                    m_eState = State.DropAnime;
                    m_fTime = 0f;
                }
                break;
            case State.DropAnime:
                // Keeps m_nAnimeCount if a valid reward with that rank exists; otherwise it
                // becomes MAX_EVENT_BATTLE_REWARD.
                m_nAnimeCount = GetDropNextIndex(m_nAnimeCount);//0-8の注意
                //0-8の時のみ
                if ((m_nAnimeCount < 8))
                {
                    //最初のアニメは２枚目とかあるので時間で処理
                    m_fTime += GameMath.DeltaTime();

                    //最初のアニメが終了していてかつ演出が終了していたら残っている次の宝箱演出を開始
                    bool bNextAnime = ((m_fTime >= fRewardAnimeLength) && ((statusAnimation == null)
                        || (statusAnimation != null && statusAnimation.isFinish)) && (!m_bWait));
                    //最初だけはウエイトなしで表示開始
                    if(m_bFirstDrop || bNextAnime)
                    {
                        // The first drop opens at once. Each later one needs fRewardAnimeLength
                        // elapsed since the previous open, any tracked rarity effect finished, and
                        // no status pane open. While a pane is up, m_fTime keeps growing but
                        // nothing opens until an exit callback clears m_bWait.
                        m_bFirstDrop = false;
                        //終了したのでNull
                        statusAnimation = null;

                        //演出開始
                        m_fTime = 0f;
                        // statusAnimation was cleared just before, which lets OpenDropItem start a
                        // new rarity effect, since it only does so while statusAnimation is null.
                        OpenDropItem(m_nAnimeCount);
                        //インデックスを次に
                        m_nAnimeCount++;
                    }
                }
                else if (m_bWait == false)
                {
                    // Reached once no valid reward remains, but only after the last status pane is
                    // closed.
                    m_fTime = 0f;

                    // ボタンの操作を可能に.
                    m_eState = State.Num;
                }
                break;
            // Runs every frame while the state has no case of its own, such as Num. Each time it
            // hides the shortcut button and enables the detail and next buttons.
            default:
                // ショートカットボタンが残っている場合は消しておく
                GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "Button_Shortcut", ref objShortcutButton);
                objShortcutButton.SetActive(false);

                //勢力内ランキングのボタンも押せるように
                GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "Button_Detail", ref objDetailButton);
                var scriptDetail = objDetailButton.GetComponent<KTUIButton>();
                scriptDetail.enable = true;

                //QTEを終了してイベント結果に戻った時の時のために.
                //次へボタン
                GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "Cancel", ref objStartButton);
                var scriptStart = objStartButton.GetComponent<KTUIButton>();
                scriptStart.enable = true;
                break;
        }
    }

    /// <summary>
    /// Spawns the effect prefab under this object at local (0, 5, 1) with 0.01 scale and plays
    /// SE_ClearBonus. It then starts StartAnimeWait with m_fTime at zero; OnUpdate calls it once
    /// the show animation is done.
    /// </summary>
    void ShowEffect()
    {
        // SkillUp演出.
        objectEffect = Instantiate(PrefabEffect) as GameObject;
        objectEffect.transform.parent = this.transform;
        objectEffect.transform.localPosition = new Vector3(0f, 5f, 1f);
        objectEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);

        // レイヤーをここで再設定する.
        // OnCreateItemだと、ウェイトかかるので、ここで.
        objectEffect.SetLayerChildAll(base.gameObject);

        SoundManager.Instance.PlaySE(SE_ClearBonus);

        // 最初のウエイトへ.
        m_eState = State.StartAnimeWait;
        m_fTime += GameMath.DeltaTime();
        m_fTime = 0f;
    }

    /// <summary>
    /// Adds a slide component to obj that starts after fTime seconds, lasts fRewardAnimeLength,
    /// offsets by (6.4, 0) and plays the scroll sound. UpdateProcess is called once right away, and
    /// the returned component is unused by OnStart.
    /// </summary>
    AnimationSlide AddAnimation(GameObject obj, float fTime)
    {
        AnimationSlide anime = obj.AddComponent<AnimationSlide>();
        anime.animeDelay = fTime;
        anime.animeLength = fRewardAnimeLength;
        anime.posAnime = new Vector2(6.4f, 0);
        anime.se_Slide = SE_ID.Global_Scroll;
        anime.UpdateProcess();

        return anime;
    }

    /// <summary>
    /// Forces a pending AnimationSlide on obj to its end. Objects with no slide, or one already
    /// finished, are left alone, so a second call changes nothing.
    /// </summary>
    void FinishAnimation(GameObject obj)
    {
        AnimationSlide anime = obj.GetComponent<AnimationSlide>();
        if ((anime != null)
            && (anime.isFinish == false))
        {
            anime.FinishAnime();
        }
    }

    /// <summary>
    /// Shortcut path: for indexes below m_nEnableRewardNum that fit in aObjEvaluation, looks up the
    /// Evaluation child by name and finishes its slide, skipping any lookup that yields null.
    /// </summary>
    void SetAnimationEnd()
    {
        for (int i = 0; i < m_nEnableRewardNum; i++)
        {
            if (i < aObjEvaluation.Length)
            {
                GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, string.Format("Evaluation{0}", i), ref aObjEvaluation[i]);
                if (aObjEvaluation[i] != null)
                {
                    FinishAnimation(aObjEvaluation[i]);
                }
            }
        }
    }

    /// <summary>
    /// Returns nOpenIndex if at least nOpenIndex + 1 rewards with id &gt; 0 exist. Otherwise it
    /// returns MAX_EVENT_BATTLE_REWARD.
    /// </summary>
    int GetDropNextIndex(int nOpenIndex)
    {
        // kOpenDrop counts only rewards with id > 0, so the result is a rank among valid rewards.
        // With ids [5, 0, 7], nOpenIndex 1 matches at i = 2 and returns 1, while nOpenIndex 2
        // finds no third valid reward and returns the maximum. A null battleReward array always
        // gives the maximum.
        int kOpenDrop = 0;
        //アイテムの数だけ
        for (int i = 0; i < GameDefine.MAX_EVENT_BATTLE_REWARD; i++)
        {
            if (GameData.Instance.battleReportData.rankingResult.battleReward != null
                && (i < GameData.Instance.battleReportData.rankingResult.battleReward.Length)
                && (GameData.Instance.battleReportData.rankingResult.battleReward[i].id > 0))
            {
                //アイテムのインデックスと現在のカウントが同じならそのインデックスを返す
                if (kOpenDrop == nOpenIndex)
                {
                    return kOpenDrop;
                }

                //現在のカウントを上げる
                kOpenDrop++;
            }
        }
        //最大値
        return GameDefine.MAX_EVENT_BATTLE_REWARD;
    }

    /// <summary>
    /// Scans battleReward the same way as GetDropNextIndex and opens only the reward whose rank
    /// among id &gt; 0 entries equals nOpenIndex. That reward gets slot BattleReward_SS(rank+1),
    /// the open sound and an open effect at its grid position. Unless isSkip, a new reward also
    /// opens its status pane, and a Rare or HighRare player gets a star effect. A rank with no
    /// matching reward does nothing.
    /// </summary>
    void OpenDropItem(int nOpenIndex, bool isSkip = false)
    {
        // Eight open-effect positions in two rows of four, indexed by rank: ranks 0-3 sit at y =
        // -1.25 and 4-7 at y = -2.25, with x stepping by 1.2 from -1.8. For example, rank 5 sits
        // at (-0.6, -2.25).
        Vector3[] kPosition = new Vector3[8]{   new Vector3(-1.8f, -1.25f, 1f),
                                                new Vector3(-0.6f, -1.25f, 1f),
                                                new Vector3(0.6f, -1.25f, 1f),
                                                new Vector3(1.8f, -1.25f, 1f),
                                                new Vector3(-1.8f, -2.25f, 1f),
                                                new Vector3(-0.6f, -2.25f, 1f),
                                                new Vector3(0.6f, -2.25f, 1f),
                                                new Vector3(1.8f, -2.25f, 1f)};

        //アイテムの数だけ
        int kOpenDrop = 0;
        // kOpenDrop and kdropCount rise together, so the slot index and the position index both
        // equal the reward's rank.
        int kdropCount = 0;
        for (int i = 0; i < GameDefine.MAX_EVENT_BATTLE_REWARD; i++)
        {
            var item = GameData.Instance.battleReportData.rankingResult.battleReward;
            if (item != null
                && (i < item.Length)
                && (item[i].id > 0))
            {
                //アイテムのインデックスと現在のカウントが同じならアイテムを表示
                if (kdropCount == nOpenIndex)
                {
                    //表示するアイテムを取得
                    GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "BattleReward_SS" + (kOpenDrop + 1), ref aObjBattleRewardSS[kOpenDrop]);
                    aObjBattleRewardSS[kOpenDrop].SetActive(true);
                    var battleRewardss = aObjBattleRewardSS[kOpenDrop].GetComponent<BattleReward_SS>();
                    // The slot's OnChangeItemData builds its icon, NEW badge and count from this
                    // reward data.
                    battleRewardss.rewardData = GameData.Instance.battleReportData.rankingResult.battleReward[i];

                    // アニメーションのパターンを選択.
                    GameObjectExtension.Open2(aObjBattleRewardSS[kOpenDrop], SE_ID.None);

                    // 宝箱ドロップ効果音　
                    SoundManager.Instance.PlaySE(SE_Open);

                    // 開封エフェクト.
                    objectOpenEffect = Instantiate(PrefabOpenEffect) as GameObject;
                    objectOpenEffect.transform.parent = this.transform;
                    objectOpenEffect.transform.localPosition = kPosition[kdropCount];
                    objectOpenEffect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
                    // レイヤーをここで再設定する.
                    // OnCreateItemだと、ウェイトかかるので、ここで.
                    objectOpenEffect.SetLayerChildAll(base.gameObject);

                    // ステータスペインの表示. アイテム入手.
                    if (!isSkip && battleRewardss.rewardData != null)
                    {
                        // Status panes open only for rewards flagged new (newFlag > 0) with a
                        // positive id. Each one sets m_bWait, so DropAnime holds until the pane's
                        // exit callback runs.
                        if (battleRewardss.rewardData.kind == (int)GiftData.E_GIFT_TYPE.WEAPON)
                        {
                            int kObj = battleRewardss.rewardData.id;
                            if (kObj > 0)
                            {
                                //新規のみ表示
                                if (battleRewardss.rewardData.newFlag > 0)
                                {
                                    KTUIRoot.ItemStatusConstData(ConstData.Instance.weaponData[kObj], base.gameObject);
                                    m_bWait = true;
                                }
                            }
                        }
                        else if (battleRewardss.rewardData.kind == (int)GiftData.E_GIFT_TYPE.PLAYER)
                        {
                            // trans starts as this screen, so a rarity effect for a non-new player
                            // attaches here; for a new player it moves onto the player status
                            // pane.
                            Transform trans = this.transform;

                            int kObj = battleRewardss.rewardData.id;
                            if (kObj > 0)
                            {
                                if (battleRewardss.rewardData.newFlag > 0)
                                {
                                    var objectPlayerStatus = KTUIRoot.PlayerStatus(ConstData.Instance.playerData[kObj], false, true, 0, base.gameObject,true);
                                    trans = objectPlayerStatus.transform;
                                    m_bWait = true;
                                }

                                //三段階目以上なら、レアリティ演出.
                                if ((ConstData.Instance.playerData[kObj].nRare == (int)PlayerRarity.Rare)
                                    && (statusAnimation == null))
                                {
                                    // スキル確率演出効果.
                                    GameObject objRare3Effect = Instantiate(PrefabGacyaStar3Effect) as GameObject;
                                    // 親子をつける.
                                    objRare3Effect.transform.parent = trans;
                                    objRare3Effect.transform.localPosition = new Vector3(0f, 0f, 1f);
                                    objRare3Effect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);

                                    // エフェクトのスクリプト.
                                    EffectSpriteStudio effect = objRare3Effect.AddComponent<EffectSpriteStudio>();
                                    // ループ回数.
                                    effect.nLoopCount = 1;
                                    // ソーティングレイヤー.
                                    effect.nSortingLayerOffset = 100;

                                    // 階層.
                                    SetSortingLayer setSortingLayer = objRare3Effect.AddComponent<SetSortingLayer>();
                                    // 階層を設定.
                                    setSortingLayer.OrderInLayer = 100;

                                    // statusAnimation now holds this effect's status, so DropAnime
                                    // waits until it reports finished or a status exit callback
                                    // marks it finished.
                                    SoundManager.Instance.PlaySE(seRare3);

                                    // ステータスのアニメーション参照.
                                    statusAnimation = effect.GetStatus();
                                }
                                else if ((ConstData.Instance.playerData[kObj].nRare == (int)PlayerRarity.HighRare)
                                    && (statusAnimation == null))
                                {
                                    // スキル確率演出効果.
                                    GameObject objRare4Effect = Instantiate(PrefabGacyaStar4Effect) as GameObject;
                                    // 親子をつける.
                                    objRare4Effect.transform.parent = trans;
                                    objRare4Effect.transform.localPosition = new Vector3(0f, 0f, 1f);
                                    objRare4Effect.transform.localScale = new Vector3(0.01f, 0.01f, 1f);

                                    EffectSpriteStudio effect = objRare4Effect.AddComponent<EffectSpriteStudio>();
                                    // ループ回数.
                                    effect.nLoopCount = 1;
                                    // ソーティングレイヤー.
                                    effect.nSortingLayerOffset = 100;
                                    // クリック終了.
                                    effect.EnableClickEnd();

                                    // 階層.
                                    SetSortingLayer setSortingLayer = objRare4Effect.AddComponent<SetSortingLayer>();
                                    // 階層を設定.
                                    setSortingLayer.OrderInLayer = 100;

                                    // Unlike the Rare branch, this effect also gets
                                    // EnableClickEnd; both use one loop, a sorting offset of 100
                                    // and an order of 100.
                                    SoundManager.Instance.PlaySE(seRare4);

                                    // ステータスのアニメーション参照.
                                    statusAnimation = effect.GetStatus();
                                }
                            }
                        }
                        else if (battleRewardss.rewardData.kind == (int)GiftData.E_GIFT_TYPE.CONSUMABLE)
                        {
                            int kObj = battleRewardss.rewardData.id;
                            // Here newFlag is checked before the id, the reverse of the other
                            // kinds; the outcome is the same.
                            if (battleRewardss.rewardData.newFlag > 0)//新規で表示を設定されていたら
                            {
                                if (kObj > 0)
                                {
                                    KTUIRoot.ItemStatusConstData(ConstData.Instance.consumablesData[kObj], base.gameObject, false);
                                    m_bWait = true;
                                }
                            }
                        }
                        else if (battleRewardss.rewardData.kind == (int)GiftData.E_GIFT_TYPE.SENGOKU)
                        {
                            int kObj = battleRewardss.rewardData.id;
                            if (kObj > 0)
                            {
                                //新規のみ表示
                                if (battleRewardss.rewardData.newFlag > 0)
                                {
                                    KTUIRoot.ItemStatusConstData(ConstData.Instance.sengokuEquipData[kObj], base.gameObject);
                                    m_bWait = true;
                                }
                            }
                        }
                        else if (battleRewardss.rewardData.kind == (int)GiftData.E_GIFT_TYPE.WARGOD)
                        {
                            int kObj = battleRewardss.rewardData.id;
                            if (kObj > 0)
                            {
                                //新規のみ表示
                                if (battleRewardss.rewardData.newFlag > 0)
                                {
                                    WarGodStatus status = null;
                                    // Owned war god data from GameData is used first, falling back
                                    // to the ConstData entry when Get returns null, and the pane
                                    // is then opened explicitly.
                                    if (GameData.Instance.warGodData.Get(kObj) != null)
                                    {
                                        status = KTUIRoot.WarGodStatus(GameData.Instance.warGodData.Get(kObj), false, base.gameObject, false, false);
                                    }
                                    else
                                    {
                                        status = KTUIRoot.WarGodStatus(ConstData.Instance.warGodData[kObj], false, base.gameObject, false);
                                    }
                                    GameObjectExtension.Open(status.gameObject);
                                    m_bWait = true;
                                }
                            }
                        }
                    }
                }
                //現在のカウントを上げる
                kOpenDrop++;
                // Only valid rewards advance the rank counters.
                kdropCount++;
            }
        }//アイテムの数だけ
    }

    /// <summary>
    /// Opens every remaining reward from rank m_nAnimeCount on, with no panes or rarity effects.
    /// Ranks past the last valid reward match nothing and do nothing.
    /// </summary>
    void SetDropEnd()
    {
        for (int i = m_nAnimeCount; i < GameDefine.MAX_EVENT_BATTLE_REWARD; i++)
        {
            OpenDropItem(i, true);
        }
    }

    /// <summary>
    /// Exit callback for a status pane: releases DropAnime's wait and marks any tracked rarity
    /// effect finished, so the next drop can open.
    /// </summary>
    public void OnPlayerStatusExit()
    {
        m_bWait = false;
        if (statusAnimation != null)
        {
            statusAnimation.isFinish = true;
        }
    }
    /// <summary>
    /// Same effect as OnPlayerStatusExit, for item status panes.
    /// </summary>
    public void OnItemStatusExit()
    {
        m_bWait = false;
        if (statusAnimation != null)
        {
            statusAnimation.isFinish = true;
        }
    }

    /// <summary>
    /// イベント評価リストUI生成.
    /// </summary>
    /// <returns>対象リストのオブジェクト.</returns>
    GameObject CreateBattleReport_EventEvaluationListUI()
    {
        // 対象リストの読み込みと階層の設定.
        GameObject obj = Instantiate(
            objectBattleReport_EventEvaluationList) as GameObject;
        obj.transform.parent =
            gameObject.transform;

        // 対象リストのメインスクリプトの取得.
        BattleReport_EventEvaluationListMain main =
            obj.GetComponent<BattleReport_EventEvaluationListMain>();

        // 対象リストのメインスクリプトに引数を渡す.
        main.methodCanceled = "OnCancelEvaluationList";
        // The list gets this object and the method name OnCancelEvaluationList to call on cancel.
        // That method closes the list and clears the stored reference, so Button_Detail can create
        // it again.
        main.objectReciever =
            gameObject;

        main.multiSelect = false;

        main.SetMode_View();

        GameObjectExtension.Open(obj);

        // 対象リストのオブジェクトを返却.
        return obj;
    }

    /// <summary>
    /// ステータス表示制御.
    /// </summary>
    /// <param name="name"></param>
    void ShowStatus(string name)
    {
        // Only the names BattleReward_SS1 to BattleReward_SS(MAX) match; for those, the slot's
        // reward data opens the matching status pane. Unlike OpenDropItem, this ignores newFlag,
        // does not set m_bWait and starts no rarity effect. Every kind except war god is opened
        // without this object as owner.
        for (int i = 0; i < GameDefine.MAX_EVENT_BATTLE_REWARD; i++)
        {
            if (name == string.Format("BattleReward_SS{0}", (i + 1)))
            {
                GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "BattleReward_SS" + ((i + 1)), ref aObjBattleRewardSS[i]);
                var itemRewardss = aObjBattleRewardSS[i].GetComponent<BattleReward_SS>();

                if (itemRewardss.rewardData != null)
                {
                    if (itemRewardss.rewardData.kind == (int)GiftData.E_GIFT_TYPE.WEAPON)
                    {
                        int kObj = itemRewardss.rewardData.id;
                        if (kObj > 0)
                        {
                            KTUIRoot.ItemStatusConstData(ConstData.Instance.weaponData[kObj]);
                        }
                    }
                    else if (itemRewardss.rewardData.kind == (int)GiftData.E_GIFT_TYPE.PLAYER)
                    {
                        int kObj = itemRewardss.rewardData.id;
                        if (kObj > 0)
                        {
                            KTUIRoot.PlayerStatus(ConstData.Instance.playerData[kObj], false, true, 0, null, true);
                        }
                    }
                    else if (itemRewardss.rewardData.kind == (int)GiftData.E_GIFT_TYPE.CONSUMABLE)
                    {
                        int kObj = itemRewardss.rewardData.id;
                        if (kObj > 0)
                        {
                            KTUIRoot.ItemStatusConstData(ConstData.Instance.consumablesData[kObj], null, false);
                        }
                    }
                    else if (itemRewardss.rewardData.kind == (int)GiftData.E_GIFT_TYPE.SENGOKU)
                    {
                        int kObj = itemRewardss.rewardData.id;
                        if (kObj > 0)
                        {
                            KTUIRoot.ItemStatusConstData(ConstData.Instance.sengokuEquipData[kObj]);
                        }
                    }
                    else if (itemRewardss.rewardData.kind == (int)GiftData.E_GIFT_TYPE.WARGOD)
                    {
                        int kObj = itemRewardss.rewardData.id;
                        if (kObj > 0)
                        {
                            WarGodStatus status = null;
                            if (GameData.Instance.warGodData.Get(kObj) != null)
                            {
                                status = KTUIRoot.WarGodStatus(GameData.Instance.warGodData.Get(kObj), false, base.gameObject, false, false);
                            }
                            else
                            {
                                status = KTUIRoot.WarGodStatus(ConstData.Instance.warGodData[kObj], false, base.gameObject, false);
                            }
                            GameObjectExtension.Open(status.gameObject);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Every pressed name first goes through ShowStatus, so pressing a reward slot opens its
    /// details even though it matches none of the branches below.
    /// </summary>
    public void OnPushButton(string name)
    {
        ShowStatus(name);

        if (name == "Button_Detail")
        {
            // イベント評価リスト表示(未生成の場合のみ生成する).
            if (objBattleReport_EventEvaluationListUI == null)
            {
                objBattleReport_EventEvaluationListUI =
                    CreateBattleReport_EventEvaluationListUI();
            }
        }
        else if (name == "Cancel")
        {
            // objMessageReciever must be assigned before Cancel is pressed; Unity's SendMessage
            // calls OnStartButtonNext on that object's components.
            objMessageReciever.SendMessage("OnStartButtonNext");
        }
        else if (name == "Button_Shortcut")
        {
            // アニメーションの強制終了.
            SetAnimationEnd();
            // Finishes the row slides and opens all remaining drops silently, then jumps to Num. A
            // status pane already open still holds m_bWait, but the default branch does not check
            // it.
            SetDropEnd();

            // ボタンの操作を可能に.
            m_eState = State.Num;

            // ショートカットボタンを削除.
            GameObjectExtension.FindFromNameInChildWithCache(base.gameObject, "Button_Shortcut", ref objShortcutButton);
            objShortcutButton.SetActive(false);
        }
    }

    /// <summary>
    /// Long presses only show reward details and trigger none of the button actions.
    /// </summary>
    public void OnPushButtonLong(string name)
    {
        ShowStatus(name);
    }


    /// <summary>
    /// イベント評価リストキャンセル時通知.
    /// </summary>
    public void OnCancelEvaluationList()
    {
        // イベント評価リスト表示をしている場合.
        if (objBattleReport_EventEvaluationListUI != null)
        {
            // イベント評価リストをキャンセルする.
            GameObjectExtension.Close(objBattleReport_EventEvaluationListUI);
            objBattleReport_EventEvaluationListUI = null;
        }
    }

    /// <summary>
    /// 協力イベントの表示変更
    /// </summary>
    public void CoopEventMode()
    {
        // Only relabels the two row names for coop results; objEvaluation_Text1 and
        // objEvaluation_Text2 must be assigned.
        objEvaluation_Text1.ChangeText("永楽銭獲得".Localize());
        objEvaluation_Text2.ChangeText("獲得数累計".Localize());
    }

    /// <summary>
    /// イベントの勢力ランキング表示変更
    /// </summary>
    public void RankingEventMode()
    {
        // Index 3 is the Ranking row's name; unlike the other labels, this text is not passed
        // through Localize.
        aObjRewardName[3].ChangeText("勢力内順位");
    }

}
