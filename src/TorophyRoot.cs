using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
#if PLATFORM_SONYMOBILE
using Sony.NP;
#endif

/// <summary>
/// 報道画面オブジェクト
/// </summary>
public class TorophyRoot : ExMonoBehaviour
{
    // 見えてる要素
    public GameObject objMissionTitle;
    public GameObject objMissionInfo;

    // SNS投稿ボタンのスクリプト
    public KTUIButton buttonBack;
    public AnimationSlide animeLast;

    public AnimationSlide animeLast_NoSNS;

    // SNS用画像作成に利用するよ
    public TorophyTVStill animeTV;

    // 説明ウィンドウの親
    public GameObject objWindow;
    public GameObject objTitleBack_SNS;

    // 外部から変更されちゃう可能性があるので
    private AnimationSlide m_cAnimeLast;

    // 報道情報が表示しているか
    private Boolean isOpenInfo = false;

    public GameObject twitterWindow; //Twitterウィンドウのプレハブをつなげる。
    public GameObject fbWindow; //Facebookウィンドウのプレハブをつなげる。

    public GameObject objTwitterYesNoLogout;    //ログアウト済みのテーブル

    private GameObject twitterInstance; //Twitterウィンドウのインスタンス

    public GameObject prefabReward;   // 報酬表示UIプレハブ
    private GameObject objReward;     // 報酬表示UIしんたん

    //-----------------------------------------
    /// <summary>
    /// 報道情報管理
    /// </summary>
    public TorophyData torophyData { get; set; }


    //-----------------------------------------
    /// <summary>
    /// 画像読み込みスクリプト
    /// </summary>
    public ResourceManager<TorophyResourceData, TorophyResourceData>.ResourceReadAsync reader { get; set; }


    //-----------------------------------------
    /// <summary>
    /// 活動記録からの起動かどうか
    /// </summary>
    public Boolean scrapBook { get; set; }

    //-----------------------------------------
    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

        this.Hook_HelpMessage();

        // 最初は戻れないﾖ
        buttonBack.disable = true;
        // アニメーションは初期化
        m_cAnimeLast = animeLast;
    }

    protected override void OnStart()
    {
        base.OnStart();

        // 報道情報が設定されていれば
        if (this.torophyData != null )
        {
            // データ読み込み
            if (TorophyReader.Instance != null)
            {
                this.reader = TorophyReader.Instance.Get(this.torophyData.nStillID);
            }

            // アップデート情報読み込み
            ConstRewardOneShotTorophy torophy = torophyData.torophy;
            if (torophy != null)
            {
                objMissionInfo.ChangeText(torophy.explain);
                objMissionTitle.ChangeText(torophy.name);
            }
        }

        if( this.scrapBook )
        {
            // 活動記録からのモードならすぐ戻れるようにする
            this.buttonBack.enable = true;
            this.buttonBack.messageReciever = this.gameObject;

            //すぐ消えられるように
            AnimationSlide[] anmeSlides = this.gameObject.GetComponentsInChildren<AnimationSlide>();
            if (anmeSlides != null)
            {
                for (Int32 i = 0; i < anmeSlides.Length; i++)
                {
                    anmeSlides[i].FinishAnime();
                }
            }
        }

        Prime31.TwitterAndroid.init("TWITTER_CONSUMER_KEY", "TWITTER_CONSUMER_SECRET", "twitterplugin");        // Twitter認証
        Prime31.TwitterManager.loginSucceededEvent += OnLoginSuccess;      // ログインイベント
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // 先行投稿モード以外で戻れる条件
        if (!this.scrapBook)
        {
            if (isBackEnable())
            {
                buttonBack.enable = true;
            }
            else
            {
                buttonBack.disable = true;
            }
        }
    }
    /** スキップ可能かどうかを返す */
    private Boolean isBackEnable()
    {
        return (m_cAnimeLast.isFinish && this.animeTV.isFinish && !this.isOpenInfo);
    }



    /**
    * 報道画面ボタン
    */
    public IEnumerator OnPushButton(String name)
    {
        // 活動記録からの起動だったら閉じる
        if (this.scrapBook)
        {
            if (name == "Back" || name == "Window" || name == "Cancel")
            {
                GameObjectExtension.Close(this.gameObject);
            }
        }
        else
        {
            // キャンセルボタン
            if (name == "Cancel")
            {
                if (isBackEnable())
                {
                    this.isOpenInfo = true;

                    if (this.prefabReward != null &&
                        torophyData.torophy.nExtraRewardID > 0 &&
                        ConstData.Instance.rewardOneShotDungeon[this.torophyData.torophy.nExtraRewardID] != null)
                    {
                        this.objReward = GameObject.Instantiate(this.prefabReward) as GameObject;

                        BattleReport_ClearBonus bonus = objReward.GetComponent<BattleReport_ClearBonus>();
                        bonus.m_eMode = BattleReport_ClearBonus.Mode.Trophy;
                        bonus.objMessageReciever = base.gameObject;
                        bonus.torophyData = torophyData;

                        GameObjectExtension.Open(objReward);
                    }
                    else if (this.torophyData.torophy.nStone > 0)
                    {
                        //貴元上げ
                        String szMessage = string.Format("報道による報酬として\n貴石が{0}個届きました。".Localize(), this.torophyData.torophy.nStone);
                        KTUIRoot.Message(szMessage, base.gameObject, "OnInfoClose");
                    }
                    else
                    {
                        GameController.Instance.SceneReply_Torophy_End();
                    }
                }
            }
        }

        // Twitterボタンの処理
        if (name == "Button_SNS_Twitter")
        {
            KTUIYesNo.Blocked yesNo = new KTUIYesNo.Blocked();

            if (Prime31.TwitterAndroid.isLoggedIn())
            {
                GameObject objSNS = GameObject.Instantiate(objTwitterYesNoLogout) as GameObject;
                TwitterYesNoLogout twitterYesNo = objSNS.GetComponent<TwitterYesNoLogout>();
                twitterYesNo.mode = TwitterYesNoLogout.TweetMode.Trophy;
                twitterYesNo.resultReciever = yesNo;
                while (!yesNo.isSelect)
                {
                    yield return null;
                }
            }
            else
            {
                yield return StartCoroutine(yesNo.YesNo("報道をTwitterに投稿します\nよろしいですか？\n\n※投稿は「報道履歴」から\n いつでも行うことができます".Localize()));
            }


            if (!yesNo.isYes)
            {
                yield break;
            }

            if (Prime31.TwitterAndroid.isLoggedIn())
            {
                OpenTwitterComposer();
            }
            else
            {
                Prime31.TwitterAndroid.showLoginDialog();
            }
        }
    }

    public void OnLoginSuccess(string name)
    {
        OpenTwitterComposer();
    }

    public void OpenTwitterComposer()
    {
        // 既に開いている場合は開かない
        if (this.twitterInstance == null)
        {
            twitterInstance = Instantiate(twitterWindow);
            TwitterWindow com = twitterInstance.GetComponent<TwitterWindow>();
            com.torophyData = this.torophyData;
            com.texture = this.animeTV.texture;
        }
    }

    public void OnInfoClose()
    {
        GameController.Instance.SceneReply_Torophy_End();
    }

    public void OnStartButtonNext()
    {
        if (this.objReward)
        {
            GameObjectExtension.Close(this.objReward);
        }

        GameController.Instance.SceneReply_Torophy_End();
    }

    public override string GetHelpMessage()
    {
        return String.Empty;
    }

    protected override void OnDestroyCalled()
    {
        Prime31.TwitterManager.loginSucceededEvent -= OnLoginSuccess;
        base.OnDestroyCalled();

    }

}
