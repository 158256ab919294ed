/*
 * Drives the waiting screen for an expedition that is under way. It shows the dungeon name, the
 * special-dungeon rule, the discovery chance, the stone cost and a countdown. OnStart reads the
 * running expedition and its difficulty's time limit, adds a Formation button, then calls Refresh
 * before ParamSet so that ParamSet sees the correct OK-button state when it picks the title text.
 * OnUpdate calls Refresh every frame; when the countdown runs out, Refresh swaps the buttons and
 * calls ParamSet again. Button presses are forwarded to messageReciever through SendMessage,
 * except the rule dialog and the Formation jump, which are handled here.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class HomeExpeditionWait : KTUIWindowBase
{
    public GameObject   objRoot;
    public GameObject   messageReciever;
    public GameObject   objName;
    public GameObject   objType;
    public GameObject   objChance;
    public GameObject   objTime;
    public GameObject   objUseStoneButton;
    public GameObject   objUseStoneText;
    public GameObject   objCancelButton;
    public GameObject   objOKButton;
    public KTUIButton[] aBottomButtons;
    /// <summary>
    /// Count of entries in aBottomButtons already handed out by AddBottomButton; it only ever
    /// grows.
    /// </summary>
    int nBottomButtons;

    ExpeditionDataOne   cSelectedExpedition     = null;
    /// <summary>
    /// Total length of the expedition in seconds. It stays 0 when there is no valid difficulty, so
    /// Refresh then treats the expedition as finished once a second has passed since the start
    /// time.
    /// </summary>
    int nTotalSeconds                           = 0;

    /// <summary>
    /// Cached rule explanation text, filled on the first DetailRule call that finds a reserved rule
    /// and reused after that.
    /// </summary>
    string rule = string.Empty;

    protected override void OnAwake()
    {
        base.OnAwake();
        Hook_HelpMessage();
    }
    protected override void OnStart()
    {
        base.OnStart();
        // Sets shared work data before anything reads it: the screen is marked as an expedition
        // formation, and any friend chosen for a battle is cleared.
        GameWorkData.Instance.isExpeditionFormation  = true;
        GameWorkData.Instance.battleFriendData       = null;
        cSelectedExpedition = GameWorkData.Instance.expedition.OnExpeditionData();
        nTotalSeconds = 0;
        objName .SetObjectColor(GameColor.PlusValue);
        int nDifficultyID = GameWorkData.Instance.expedition.GetDifficultyID();
        if( nDifficultyID > 0 )
        {
            // Difficulty IDs of 0 or below are skipped above, so only positive IDs are looked up.
            ConstExpeditionDifficulty cDifficulty    = ConstData.Instance.expeditionDifficulty[nDifficultyID];
            if( cDifficulty != null )
            {
                // 時間制限を秒へ変換
                nTotalSeconds   = cDifficulty.nTimeLimit * 60 * 60;
            }
        }
        // Takes the first free slot in aBottomButtons; OnPushButton handles a press whose name is
        // "Formation".
        AddBottomButton("Formation", "編成".Localize());
        // Refresh has to run before ParamSet because ParamSet reads objOKButton.activeSelf, which
        // Refresh sets.
        Refresh();
        ParamSet();
    }
    protected override void OnUpdate()
    {
        base.OnUpdate();
        Refresh();
    }

    public IEnumerator DetailRule()
    {
        // Looks up the rule text only when nothing is cached yet and a reserved rule ID is set.
        // Otherwise the cached text, or the empty string, is shown.
        if (rule == string.Empty && cSelectedExpedition != null  && cSelectedExpedition != null && cSelectedExpedition.nReservedSpecialDungeonRule > 0)
        {
            ConstExpeditionSpecialDungeonRule conExSpecDunRule = ConstData.Instance.expeditionSpecialDungeonRule[cSelectedExpedition.nReservedSpecialDungeonRule];
            if (conExSpecDunRule != null)
            {
                rule = conExSpecDunRule.Explanation;
            }
        }

        KTUIYesNo.Blocked msg = new KTUIYesNo.Blocked();

        // Waits until the blocking message dialog holding the rule text has finished.
        yield return StartCoroutine(msg.Message((string.Format(rule)), null, false));
    }

    // ボタンが押された時
    public void OnPushButton(string name)
    {
        // Every branch except the last two only forwards a message name to messageReciever; if no
        // receiver exists, nothing happens because of DontRequireReceiver.
        if(name == "Back")         // 戻る
        {
            messageReciever.SendMessage("OnCancelExpedition", SendMessageOptions.DontRequireReceiver);
        }
        else if(name == "UseStoneButton")  // 貴石使用
        {
            messageReciever.SendMessage("OnUseStoneExpeditionToServer", SendMessageOptions.DontRequireReceiver);
        }
        else if(name == "CancelButton")    // 遠征中止
        {
            messageReciever.SendMessage("OnCancelExpeditionToServer", SendMessageOptions.DontRequireReceiver);
        }
        else if(name == "OKButton")        // 遠征完了
        {
            messageReciever.SendMessage("OnEndExpeditionToServer", SendMessageOptions.DontRequireReceiver);
        }
        else if(name == "Button_Detail_Rule")  //Detail Rule
        {
            // Runs as a coroutine so the dialog can wait for the player without blocking this
            // handler.
            StartCoroutine(DetailRule());
        }
        else if (name == "Formation")
        {
            // Marks that the formation screen is opened for viewing from the expedition, then asks
            // the game controller to switch to it.
            GameWorkData.Instance.bExpeditionViewFormation = true;
            GameController.Instance.SceneReply_SetupCorps_Formation();
        }
    }

    // 遠征情報をセット
    public void ParamSet()
    {
        string szName = string.Empty;
        // 難易度データ
        ConstExpeditionDifficulty cDifficulty    = null;
        // ダンジョンデータ
        ConstExpeditionDungeon cDungeon    = null;
        int nDifficultyID = GameWorkData.Instance.expedition.GetDifficultyID();
        if( nDifficultyID > 0 )
        {
            cDifficulty    = ConstData.Instance.expeditionDifficulty[nDifficultyID];
            if( cDifficulty != null )
            {
                cDungeon    = ConstData.Instance.expeditionDungeon[cDifficulty.nExpeditionDungeonID];
                if( cDungeon != null )
                {
                    // 地名 + 遠征中
                    if( objOKButton.activeSelf == true )
                    {
                        szName    = string.Format("{0}へ遠征完了！".Localize(), cDungeon.name);
                    }
                    else
                    {
                        szName    = string.Format("{0}へ遠征中".Localize(), cDungeon.name);
                    }
                }
            }
        }
        // The name is left empty if the difficulty or dungeon lookup fails.
        objName.ChangeText(szName);

        string szType    = string.Empty;
        // 今回の遠征時保存しておいた特殊ダンジョン条件で確認する
        if (cSelectedExpedition != null && cSelectedExpedition.nReservedSpecialDungeonRule > 0)
        {
            ConstExpeditionSpecialDungeonRule conExpedRule = ConstData.Instance.expeditionSpecialDungeonRule[cSelectedExpedition.nReservedSpecialDungeonRule];
            if (conExpedRule != null)
            {
                szType = conExpedRule.name;
            }
        }
        // Shows the special-dungeon rule that was saved when this expedition started, not the
        // current setting.
        objType.ChangeText( szType );

        // 発見率
        if(cDifficulty != null)
        {
            // 指示書の効果
            int nInstructionDiscoveryRateUp1 = 0;
            int nInstructionDiscoveryRateUp2 = 0;
            int nEventInstructionDiscoveryRateUp = 0;

            // 成功回数
            int nCount1 = 0;
            int nCount2 = 0;
            int nEventCount = 0;
            {
                // The expedition data for this dungeon supplies the base rate, the three
                // instruction IDs and the category used to find an event modifier.
                ExpeditionDataOne data = GameWorkData.Instance.expedition.GetData(cDifficulty.nExpeditionDungeonID);
                ExpeditionModifierOne modifier = GameWorkData.Instance.expedition.GetModifierByCategory(data.nCategory);
                int nSelectFormation = GameWorkData.Instance.expedition.nSelectedFormation;
                // Counts how many members of the selected formation meet each of the three
                // instructions; empty slots (null player) are skipped.
                for(int nCnt=0; nCnt<GameData.Instance.formationData[nSelectFormation].formation.Length; nCnt++)
                {
                    PlayerData player = GameData.Instance.formationData[nSelectFormation].formation[nCnt].player;
                    if( player != null )
                    {
                        // 条件1
                        if( player.isMatchExpeditionInstruction( data.nInstructionID1 ) == true )
                        {
                            nCount1++;
                        }
                        // 条件2
                        if( player.isMatchExpeditionInstruction( data.nInstructionID2 ) == true )
                        {
                            nCount2++;
                        }

                        // 条件3
                        if( player.isMatchExpeditionInstruction( data.nEventPowerInstruction ) == true )
                        {
                            nEventCount++;
                        }
                    }
                }

                // 条件1
                if( data.nInstructionID1 > 0 )
                {
                    ConstExpeditionInstruction conInstruct002    = ConstData.Instance.expeditionInstruction[data.nInstructionID1];
                    if( conInstruct002 != null )
                    {
                        nInstructionDiscoveryRateUp1 = conInstruct002.nSpecialDungeonDiscoveryRateUp;
                    }
                }

                // 条件2
                if( data.nInstructionID2 > 0 )
                {
                    ConstExpeditionInstruction conInstruct002    = ConstData.Instance.expeditionInstruction[data.nInstructionID2];
                    if( conInstruct002 != null )
                    {
                        nInstructionDiscoveryRateUp2 = conInstruct002.nSpecialDungeonDiscoveryRateUp;
                    }
                }

                // 条件3
                if( data.nEventPowerInstruction > 0 )
                {
                    ConstExpeditionInstruction conInstruct    = ConstData.Instance.expeditionInstruction[data.nEventPowerInstruction];
                    if( conInstruct != null )
                    {
                        nEventInstructionDiscoveryRateUp = conInstruct.nSpecialDungeonDiscoveryRateUp;
                    }
                }

                // イベントモディファイヤ
                int nEventDiscoveryRateUp = 0;

                if (modifier != null)
                {
                    nEventDiscoveryRateUp = modifier.nSpecialDungeonRate;
                }

                // Each instruction bonus is multiplied by the number of matching members, then the
                // base rate, event modifier and extra instruction bonus are added. Example: bonus
                // 5 with 2 matches, plus base 20 and modifier 10, gives 5*2+20+10 = 40.
                int    nValue    = (nInstructionDiscoveryRateUp1 * nCount1) + (nInstructionDiscoveryRateUp2 * nCount2) + (nEventInstructionDiscoveryRateUp * nEventCount) + data.nDiscoveryRate + nEventDiscoveryRateUp + data.nAdditionalInstructionDiscovery;
                // Capped at 100 so the display never goes past 100%.
                nValue    = Mathf.Min(100, nValue);
                objChance.ChangeText(string.Format("{0}%", nValue));

                // Green when the chance reached the cap or an event modifier is adding to it;
                // yellow otherwise.
                if (nValue >= 100 || nEventDiscoveryRateUp > 0)
                {
                    objChance.SetObjectColor(GameColor.PlusValue);      // 100%以上になると緑にして変化分かるように
                }
                else
                {
                    objChance.SetObjectColor(GameColor.YellowNum);      // 100%以下は黄色
                }
            }
        }
        else
        {
            // Without a difficulty no rate can be worked out, so the chance shows 0%.
            objChance.ChangeText("0%".Localize());
        }

        // 完了まで
        objUseStoneText .ChangeText(GameWorkData.Instance.expedition.GetStoneCost().ToString());
    }

    // 定期更新
    public void Refresh()
    {
        // 残り時間を算出
        int nTime    = nTotalSeconds - (int)(System.DateTime.Now - GameWorkData.Instance.expedition.GetStartTime()).TotalSeconds;
        if( nTime >= 0 )
        {
            // Splits the seconds into two-digit fields. Example: 3725 gives 1 hour, 2 minutes and
            // 5 seconds, shown as "01:02:05".
            int nHour   = nTime / (60*60);
            int nMinute = (nTime % (60*60)) / 60;
            int nSecond = nTime % 60;
            objTime.ChangeText(string.Format("{0}{1}:{2}{3}:{4}{5}", nHour / 10, nHour % 10, nMinute / 10, nMinute % 10, nSecond / 10, nSecond % 10));

            // While time remains, the stone and cancel buttons are offered and the OK button is
            // hidden.
            objUseStoneButton   .SetActive(true);
            objCancelButton     .SetActive(true);
            objOKButton         .SetActive(false);
        }
        else
        {
            // Once time has run out the clock is held at all zeros, only the OK button is shown,
            // and ParamSet runs every frame to update the title and chance.
            objTime.ChangeText(string.Format("{0}{1}:{2}{3}:{4}{5}", 0, 0, 0, 0, 0, 0));

            objUseStoneButton   .SetActive(false);
            objCancelButton     .SetActive(false);
            objOKButton         .SetActive(true);
            ParamSet();
        }
    }

    public override string GetHelpMessage()
    {
        string description = string.Empty;

        // Follows the button state set by Refresh, so the help text changes when the expedition
        // completes.
        if (objOKButton.activeSelf)
        {
            description = "遠征完了しました！".Localize();
        }
        else
        {
            description = "貴石を使用することで、今すぐ完了させることができます。".Localize();
        }

        return description;
    }

    // 下部ボタンを追加.
    private KTUIButton AddBottomButton(string name, string text)
    {
        KTUIButton button = null;
        // Returns null when every slot is used or the next slot is empty; the counter only
        // advances when a button is actually set up.
        if (nBottomButtons < aBottomButtons.Length)
        {
            button = aBottomButtons[nBottomButtons];
            if (button != null)
            {
                button.SetButtonText(text);
                // The GameObject is renamed to the given name, which is how the press is
                // identified in OnPushButton.
                button.gameObject.name = name;
                button.gameObject.SetActive(true);
                ++nBottomButtons;
            }
        }
        return button;
    }

}
