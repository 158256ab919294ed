/*
 * Holds one search banner outline as public fields for rates, costs, flags and a start/end time
 * window kept as strings. A small SearchOpenData record pairs an ID with a banner ID. GetTermTime
 * is the only logic: it converts the two time strings to DateTime values only when both are
 * present. GameCompareFlag reads these types: it searches freeSearchInfo for a start-week-only
 * entry whose nResourceKind equals NONE, and turns each SearchOpenData into a Search result keyed
 * by its nBannerID.
 */
using System;

/// <summary>
///  探索情報Outline系
/// </summary>
public class SearchInfoOutlineData
{
    public int nID = 0;                            // ID
    public string strName = string.Empty;       // 名称(共通
    /// <summary>
    /// Defaults to -1 rather than 0, so an unset banner is distinguishable from banner ID 0.
    /// </summary>
    public int nBannerID = -1;                    // 個別バナーID
    public int nKind = 0;                         // 探索種別(使わない)
    public int nExEventID = 0;                    // 超英雄イベント名(未使用)
    public int nProbSR = 0;                       // SR率(共通)
    public int nProbHR = 0;                       // HR率(共通)
    public int nProbR = 0;                        // R率(共通)
    public int nProbC = 0;                        // C率(共通)
    public int nProbUpID = 0;                     // キャラ出現率アップID
    public int nUpProbSR = 0;                     // SR率(個別
    public int nUpProbHR = 0;                     // HR率(個別
    public int nUpProbR = 0;                      // R率(個別
    public int nEventPackNum = 0;                 // 10連挑戦中で当たる確定数
    public bool bEventPackTicket = false;         // 10連挑戦チケット使用可否
    public int nEventPackNeedNum = 0;             // 10連挑戦に必要な最低所持石数
    public int nDayOneFlg = 0;                    // 初回探索
    /// <summary>
    /// Has no initializer and stays null until assigned, unlike most other fields.
    /// </summary>
    public int[] nPopupPlayerID;                  // 出現演出用(フルスクリーンレアリティのキャラID  5人分
    public int nStoneNum = 0;                     // 必要石数
    public int nStoneNum10 = 0;                   // 必要石数(10回分
    public int nTicketNum = 0;                    // 必要チケット数
    public int nTicketNum10 = 0;                  // 必要チケット数(10回分
    public int nItemKind = 0;                    // 必要アイテム種別
    public int nItemNum = 0;                     // 必要アイテム数
    public int nItemNum10 = 0;                   // 必要アイテム数（10連）
    public int nPowerPopRareKind = 0;             // パワーを分ける演出レア度
    public int nPowerPopKind = 0;                 // _務逃ケる演出種別
    public bool bMaxRareBonusProb = false;        // レアボーナス最大増(比率逆転)フラグ(06/08)
    public int nMaxRareBonusProb = 0;             // レアボーナス最大増(比率逆転の比率値)(06/08)
    public bool bHalfResource10 = false;          // 一定以下のキャラが出た時にリソースを返す探索用フラグ
    public bool bSpecialSetGacha = false;         // 特殊セットガチャ用フラグ(06/29)
    public int nLastGachaInspectID = 0;           // 高ラリティ以上兄出現保証 (0 == 無効)
    public int nRareUpSaveID = 0;                 // 排出率アップ天井カウンタ (0 == 無効)
    public int nStoneHalfSaveID = 0;              // 石消費半減天井カウンタ   (0 == 無効)
    public int nNewsInfoID = 0;                   // お知らせページに表示する告知ID(06/29)
    public int nEventSortID = 0;                  // 探索一覧での表示順(06/30)
    public int nCampaignFlag = 0;                 // 連動キャンペーンID：ALLクライ
    public string tmStart = string.Empty;         // 開始時刻
    public string tmEnd = string.Empty;           // 終了時刻
    public bool bStartWeekOnly = false;           // 開始週だけ？
    public int nDayCount = 0;                      // 期間日数system_date使用可
    public bool bOnceDailyOnly = false;             // 1日1回のみガチャ引ける
    public bool bCanSearch = false;                 // 探索可能フラグ
    public int nRemainTime = 0;                   // 残り時間
    /// <summary>
    /// Has no initializer, so it starts at 0, which is E_RESOURCE_KIND.STONE, not NONE.
    /// </summary>
    public int nResourceKind;                    // リソース種別
    public bool bAdditionItem = false;
    public bool bAdditionItem10 = false;
    /// <summary> 有償石のみで探索できるかどうか？ </summary>
    public bool bPaidStoneOnly = false;

    /// <summary>
    /// STONE and ITEM take 0 and 1 implicitly, and NONE is set to 2 explicitly. The fields store
    /// these values as plain ints.
    /// </summary>
    public enum E_RESOURCE_KIND : int
    {
        STONE,          // 石で探索
        ITEM,			// アイテムで探索
        NONE = 2,		// 無料
    }

    /// <summary>
    /// Starts at 1 rather than 0.
    /// </summary>
    public int n10Bonus = 1;

    /// <summary> 
    ///  開始と終了時間を取得する
    /// </summary>
    public bool GetTermTime(ref DateTime dateStartTime, ref DateTime dateEndTime)
    {
        // Both strings must be non-empty. Otherwise it returns false and leaves the caller's two
        // values untouched.
        if (tmStart.Length > 0 && tmEnd.Length > 0)
        {
            //  時間のセット
            dateStartTime = GameFuncs.DateTimeParse(tmStart);
            // Both values come from the same parser, so each string must be in a form
            // GameFuncs.DateTimeParse accepts.
            dateEndTime = GameFuncs.DateTimeParse(tmEnd);
            return true;
        }
        return false;
    }
}

/// <summary>
///  探索情報開放データ
/// </summary>
public class SearchOpenData
{
    public int nID = 0;                            // ID
    /// <summary>
    /// Has the same -1 default as the outline's nBannerID. GameCompareFlag passes this value as the
    /// id of each Search result.
    /// </summary>
    public int nBannerID = -1;                    // バナーID
}
