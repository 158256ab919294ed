/*
 * Describes one 配下 job entry read from constant data: its name, type, icon, one action skill per
 * line, and per-grade tables of jobs it can change into, stat changes and passives. The grade
 * accessors map a Gacha grade to one of six tables. RW reads all the fields in a fixed stream
 * order, and the skill helpers resolve action IDs through ConstData.Instance.playerSkill.
 */
using UnityEngine;
using System;


// 配下データ
public class ConstJobData : ConstBaseData
{
    public const int MAX_GRADE = 6;        // 最大Grade
    public const int NUM_PASSIVE = 2;      // 配下固有Passive能力の数
    /// <summary>
    /// Each enable-job and change-param table holds three entries, filled at indices 0 to 2 in RW.
    /// </summary>
    public const int NUM_CHANGEJOB = 3;

    // 能力
    public enum EChangeParam
    {
        eHP,
        eAttack,
        eSpeed,
        NumChangeParam,
    }

    public ConstJobData()
    {
        // One action ID per PlayerLine, indexed by casting the line to int.
        actionID = new int[3];
        nEnableJobID1 = new int[NUM_CHANGEJOB];
        nEnableJobID2 = new int[NUM_CHANGEJOB];
        nEnableJobID3 = new int[NUM_CHANGEJOB];
        nEnableJobID4 = new int[NUM_CHANGEJOB];
        nEnableJobID5 = new int[NUM_CHANGEJOB];
        nResetJobID = 0;
        nChangeParam1 = new int[NUM_CHANGEJOB];
        nChangeParam2 = new int[NUM_CHANGEJOB];
        nChangeParam3 = new int[NUM_CHANGEJOB];
        nChangeParam4 = new int[NUM_CHANGEJOB];
        nChangeParam5 = new int[NUM_CHANGEJOB];
        nChangeParam6 = new int[NUM_CHANGEJOB];
        nChangeParam5NegativeFlag = new int[NUM_CHANGEJOB];
        nChangeParam6NegativeFlag = new int[NUM_CHANGEJOB];
        nChangeParam5Ex = new int[NUM_CHANGEJOB];
        nChangeParam6Ex = new int[NUM_CHANGEJOB];
        nMaxPassive1 = 0;
        nMaxPassive2 = 0;
        nMaxPassive3 = 0;
        nMaxPassive4 = 0;
        nMaxPassive5 = 0;
        nMaxPassive6 = 0;
        nPassive1 = new int[NUM_PASSIVE];
        nPassive2 = new int[NUM_PASSIVE];
        nPassive3 = new int[NUM_PASSIVE];
        nPassive4 = new int[NUM_PASSIVE];
        nPassive5 = new int[NUM_PASSIVE];
        nPassive6 = new int[NUM_PASSIVE];
    }

    public string name { get; set; }
    public int nType { get; set; }
    public int nIconID { get; set; }
    public int[] actionID { get; set; }
    public ConstPlayerSkill skill(PlayerLine line)
    {
        // An action ID of 0 means the line has no skill, and no lookup is made.
        if (actionID[(int)line] == 0)
        {
            return null;
        }
        return ConstData.Instance.playerSkill[actionID[(int)line]];
    }
    public string actionName(PlayerLine line)
    {
        ConstPlayerSkill psk = skill(line);
        // The name and explanation fall back to an empty string when the line has no skill.
        if (psk == null)
        {
            return String.Empty;
        }
        return psk.name;
    }
    public string actionExplain(PlayerLine line)
    {
        ConstPlayerSkill psk = skill(line);
        if (psk == null)
        {
            return String.Empty;
        }
        return psk.explain;
    }
    public string explain { get; set; }    // 説明
    public int[] nEnableJobID1 { get; set; }      // 変身可
    public int[] nEnableJobID2 { get; set; }      // 変身可
    public int[] nEnableJobID3 { get; set; }      // 変身可
    public int[] nEnableJobID4 { get; set; }      // 変身可
    public int[] nEnableJobID5 { get; set; }      // 変身可
    public int nResetJobID { get; set; }      // 解除時職業ID

    public int[] nChangeParam1 { get; set; }      // HP
    public int[] nChangeParam2 { get; set; }      // 攻撃
    public int[] nChangeParam3 { get; set; }      // 素早さ
    public int[] nChangeParam4 { get; set; }      // 防御
    public int[] nChangeParam5 { get; set; }      // 献身
    public int[] nChangeParam6 { get; set; }      // 反射
    public int[] nChangeParam5NegativeFlag { get; set; } // Flag 献身Grade4のみ　献身Grade5に対する影響
    public int[] nChangeParam6NegativeFlag { get; set; } // Flag 反射Grade4のみ　反射Grade5に対する影響
    public int[] nChangeParam5Ex { get; set; } // 献身EXParam
    public int[] nChangeParam6Ex { get; set; } // 反射EXParam
    public int nMaxPassive1 { get; set; }      // パッシブ準必要
    public int[] nPassive1 { get; set; }
    public int nMaxPassive2 { get; set; }      // パッシブ準必要
    public int[] nPassive2 { get; set; }
    public int nMaxPassive3 { get; set; }      // パッシブ準必要
    public int[] nPassive3 { get; set; }
    public int nMaxPassive4 { get; set; }      // パッシブ準必要
    public int[] nPassive4 { get; set; }
    public int nMaxPassive5 { get; set; }      // パッシブ準必要
    public int[] nPassive5 { get; set; }
    public int nMaxPassive6 { get; set; }      // パッシブ準必要
    public int[] nPassive6 { get; set; }
    /// <summary>
    /// LeaderPremium and unknown grades both get the first table here. GetChangeParam and
    /// GetPassive give LeaderPremium its own table and send only unknown grades to the first.
    /// </summary>
    public int[] GetEnableJob( int nGrade )
    {
        switch (nGrade)
        {
        case (int)Gacha.EGrade.Common:    return nEnableJobID1;
        case (int)Gacha.EGrade.MasterN:   return nEnableJobID2;
        case (int)Gacha.EGrade.Master:    return nEnableJobID3;
        case (int)Gacha.EGrade.LowLeader: return nEnableJobID4;
        case (int)Gacha.EGrade.Leader:    return nEnableJobID5;
        case (int)Gacha.EGrade.LeaderPremium: return nEnableJobID1;	// プレミアム使ってない
        default: return nEnableJobID1;
        }
    }
    public int[] GetChangeParam( int nGrade )
    {
        switch (nGrade)
        {
        case (int)Gacha.EGrade.Common:    return nChangeParam1;
        case (int)Gacha.EGrade.MasterN:   return nChangeParam2;
        case (int)Gacha.EGrade.Master:    return nChangeParam3;
        case (int)Gacha.EGrade.LowLeader: return nChangeParam4;
        // The top two grades return the signed Ex copies built in RW, so their values may be
        // negative; the lower grades return the raw values.
        case (int)Gacha.EGrade.Leader:    return nChangeParam5Ex; // 設定されている値をそのまま使用する＞マイナス値の時もあり
        case (int)Gacha.EGrade.LeaderPremium: return nChangeParam6Ex;
        default: return nChangeParam1;
        }
    }
    public int[] GetPassive( int nGrade )
    {
        switch (nGrade)
        {
        case (int)Gacha.EGrade.Common:    return nPassive1;
        case (int)Gacha.EGrade.MasterN:   return nPassive2;
        case (int)Gacha.EGrade.Master:    return nPassive3;
        case (int)Gacha.EGrade.LowLeader: return nPassive4;
        case (int)Gacha.EGrade.Leader:    return nPassive5;
        case (int)Gacha.EGrade.LeaderPremium: return nPassive6;
        default: return nPassive1;
        }
    }

    public ConstPlayerAction[] GetAction(int y, out ConstPlayerSkill.ActionAddInfo[] addInfo, BattlePlayerData[] playerData, BattleEnemyData[] enemyData, BattlePlayerData selfData)
    {
        ConstPlayerSkill psk = skill((PlayerLine)y);
        // With no skill on the line, both the result and addInfo are null, and the caller has to
        // handle a job that does nothing on that line.
        if (psk == null) // スキルが設定されていない
        {
            addInfo = null;
            return null; // ここではプレイヤーの行動させていない
        }
        ConstPlayerAction[] playerCmdListLocal = psk.GetAction(out addInfo, playerData, enemyData, selfData);
        return playerCmdListLocal;
    }

    /// <summary>
    /// The stream order differs from the table order: enable tables 1 to 3, reset ID, change params
    /// 1 to 4, passives 1 to 4, then enable tables 4 and 5, change params 5 and 6, passives 5 and
    /// 6, and last the negative flags. Each nMaxPassive value travels as a single byte, so only 0
    /// to 255 survive.
    /// </summary>
    protected override bool RW(DataRW data)
    {
        // ID
        id = (int)data.RW_MS((uint)id);
        // 名前
        name = data.RW(name);
        // タイプ
        nType = (int)data.RW_MS((uint)nType);
        // IconID
        nIconID = (int)data.RW_MS((uint)nIconID);
        // ActionID
        actionID[(int)PlayerLine.Back] = (int)data.RW_MS((uint)actionID[(int)PlayerLine.Back]);	// 左
        actionID[(int)PlayerLine.Middle] = (int)data.RW_MS((uint)actionID[(int)PlayerLine.Middle]);	// 上
        actionID[(int)PlayerLine.Front] = (int)data.RW_MS((uint)actionID[(int)PlayerLine.Front]);	// 右
        // 説明
        explain = data.RW( explain );
        // 召喚
        for (int j = 0; j < NUM_CHANGEJOB; j++) nEnableJobID1[j] = (int)data.RW_MS((uint)nEnableJobID1[j]);
        for (int j = 0; j < NUM_CHANGEJOB; j++) nEnableJobID2[j] = (int)data.RW_MS((uint)nEnableJobID2[j]);
        for (int j = 0; j < NUM_CHANGEJOB; j++) nEnableJobID3[j] = (int)data.RW_MS((uint)nEnableJobID3[j]);
        // 解除
        nResetJobID = (int)data.RW_MS((uint)nResetJobID);
        // 増加量
        for (int j = 0; j < NUM_CHANGEJOB; j++) nChangeParam1[j] = (int)data.RW_MS((uint)nChangeParam1[j]);
        for (int j = 0; j < NUM_CHANGEJOB; j++) nChangeParam2[j] = (int)data.RW_MS((uint)nChangeParam2[j]);
        for (int j = 0; j < NUM_CHANGEJOB; j++) nChangeParam3[j] = (int)data.RW_MS((uint)nChangeParam3[j]);
        for (int j = 0; j < NUM_CHANGEJOB; j++) nChangeParam4[j] = (int)data.RW_MS((uint)nChangeParam4[j]);
        // 配下パッシブ
        nMaxPassive1 = (int)data.RW((byte)nMaxPassive1);
        for (int j = 0; j < NUM_PASSIVE; j++) nPassive1[j] = (int)data.RW_MS((uint)nPassive1[j]);
        nMaxPassive2 = (int)data.RW((byte)nMaxPassive2);
        for (int j = 0; j < NUM_PASSIVE; j++) nPassive2[j] = (int)data.RW_MS((uint)nPassive2[j]);
        nMaxPassive3 = (int)data.RW((byte)nMaxPassive3);
        for (int j = 0; j < NUM_PASSIVE; j++) nPassive3[j] = (int)data.RW_MS((uint)nPassive3[j]);
        nMaxPassive4 = (int)data.RW((byte)nMaxPassive4);
        for (int j = 0; j < NUM_PASSIVE; j++) nPassive4[j] = (int)data.RW_MS((uint)nPassive4[j]);
        // 召喚
        for (int j = 0; j < NUM_CHANGEJOB; j++) nEnableJobID4[j] = (int)data.RW_MS((uint)nEnableJobID4[j]);
        for (int j = 0; j < NUM_CHANGEJOB; j++) nEnableJobID5[j] = (int)data.RW_MS((uint)nEnableJobID5[j]);
        // 増加量
        for (int j = 0; j < NUM_CHANGEJOB; j++)
        {
            nChangeParam5[j] = (int)data.RW_MS((uint)nChangeParam5[j]);
            // The Ex copy starts equal to the raw value and is negated later, once the flags have
            // been read.
            nChangeParam5Ex[j] = nChangeParam5[j];
        }
        for (int j = 0; j < NUM_CHANGEJOB; j++)
        {
            nChangeParam6[j] = (int)data.RW_MS((uint)nChangeParam6[j]);
            nChangeParam6Ex[j] = nChangeParam6[j];
        }
        // 配下パッシブ
        nMaxPassive5 = (int)data.RW((byte)nMaxPassive5);
        for (int j = 0; j < NUM_PASSIVE; j++) nPassive5[j] = (int)data.RW_MS((uint)nPassive5[j]);
        nMaxPassive6 = (int)data.RW((byte)nMaxPassive6);
        for (int j = 0; j < NUM_PASSIVE; j++) nPassive6[j] = (int)data.RW_MS((uint)nPassive6[j]);

        for (int j = 0; j < NUM_CHANGEJOB; j++)
        {
            nChangeParam5NegativeFlag[j] = (int)data.RW_MS((uint)nChangeParam5NegativeFlag[j]);
            // A flag of 1 negates the Ex copy while the raw param keeps its sign; for example,
            // param 30 with flag 1 gives Ex -30.
            if (nChangeParam5NegativeFlag[j] == 1) nChangeParam5Ex[j] *= -1;	// 1の時は-値
        }


        for (int j = 0; j < NUM_CHANGEJOB; j++)
        {
            nChangeParam6NegativeFlag[j] = (int)data.RW_MS((uint)nChangeParam6NegativeFlag[j]);
            if (nChangeParam6NegativeFlag[j] == 1) nChangeParam6Ex[j] *= -1;	// 1の時は-値
        }

        return true;
    }

    /// <summary>
    /// Null when the line has no skill, like skill().
    /// </summary>
    public ConstActionType actionType( PlayerLine line )
    {
        ConstPlayerSkill psk = skill(line);
        if( psk == null )
        {
            return null;
        }
        return psk.actionType;
    }

    /// <summary>
    /// 指定ランクのランク名を取得
    /// </summary>
    public string GetRankName( int nRank )
    {
        // Ranks 2 to 6 append a localized numeral. Any other rank, including 1, returns the bare
        // name.
        string rankName = name;
        switch (nRank)
        {
            case 2: rankName += "Ⅱ".Localize(); break;
            case 3: rankName += "Ⅲ".Localize(); break;
            case 4: rankName += "Ⅳ".Localize(); break;
            case 5: rankName += "Ⅴ".Localize(); break;
            case 6: rankName += "Ⅵ".Localize(); break;
        }
        return rankName;
    }

    /// <summary>
    /// 同じ系統の配下かチェック
    /// </summary>
    public static bool IsSameType(int nJob1, int nJob2)
    {
		ConstJobData data1 = ConstData.Instance.jobData[nJob1];
		ConstJobData data2 = ConstData.Instance.jobData[nJob2];
		// Two jobs count as the same line when both exist and share a reset job ID.
		return (data1 != null) && (data2 != null) && (data1.nResetJobID == data2.nResetJobID);
    }
}
