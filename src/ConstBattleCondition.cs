/*
 * Evaluates one data-driven battle condition made of a target selector (which actors, or which
 * number, to examine) and a condition test (what must hold), each with two integer parameters,
 * loaded and saved through RW. The isConditionTrue overloads decide the result in one of three
 * ways. Logical targets recurse into other entries of ConstData.Instance.battleCondition by index.
 * Value targets read a single number from GameWorkData or BattleData. Actor targets build
 * candidates with GetTargetCadidateList, filter them one by one through IsMeetCondition inside
 * GetMeetTargetList (which can also sort and cap them for ranking tests), and let IsMeetTarget
 * turn the filtered count into the answer for that target kind. The out overload also returns the
 * matched actors.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//-----------------------------------------------------------------
// 条件：
//-----------------------------------------------------------------
public class ConstBattleCondition : ConstBaseData
{
    //-----------------------------------------------------------------
    // 条件(補助)
    //-----------------------------------------------------------------
    public enum Target
    {
        /// <summary>
        /// RW writes and reads these values as unsigned numbers, so each member's position is its
        /// stored code. Inserting a member above an existing one shifts every later code and
        /// changes the meaning of saved data. Only None, ConditionOr and ConditionAnd have explicit
        /// values; Self is 3 and each following member adds one.
        /// </summary>
        None = 0,                       // なし
        /// <summary>
        /// targetParam1 and targetParam2 are indexes into ConstData.Instance.battleCondition. Both
        /// referenced entries are always evaluated. When a list is requested, their matched actors
        /// are merged.
        /// </summary>
        ConditionOr = 1,                // 条件 OR {param1, param2}
        /// <summary>
        /// Also indexes two entries, but the second is skipped once the first is false. Only the
        /// first entry's matched actors are passed on.
        /// </summary>
        ConditionAnd = 2,               // 条件 AND {param1, param2}
        Self,                           // 自身
        EnemyAll,                       // 敵全体
        /// <summary>
        /// EnemyNumGreater and EnemyNumLess take every slot of the enemy array as candidates and
        /// compare how many meet the condition with targetParam1. The Player counterparts do the
        /// same on the player array.
        /// </summary>
        EnemyNumGreater,                // player1 >= 敵num
        EnemyNumLess,                   // player1 <= 敵num
        /// <summary>
        /// Candidates are valid enemies whose id equals targetParam1. The string loader fills
        /// targetParam1 from the fourth parameter slot for this target.
        /// </summary>
        EnemyID,                        // enemy1.ID == enemy より後で
        PlayerAll,                      // プレイヤー全体
        PlayerNumGreater,               // player1 >= プレイヤーnum
        PlayerNumLess,                  // player1 <= プレイヤーnum
        /// <summary>
        /// BattleTurn, DungeonTurn, DungeonTurnRemain, DungeonType, WorldType, RandomValue,
        /// SkillPos, the two formation combo kinds and DungeonEvent produce one number instead of
        /// actors. They pair with EqualValue, GreaterValue, LessValue or MultipleValue. An actor
        /// condition finds no candidates for them and returns false.
        /// </summary>
        BattleTurn,                     // バトルターン
        DungeonTurn,                    // ダンジョンターン
        DungeonTurnRemain,              // 残りターン
        /// <summary>
        /// targetParam1 indexes one entry whose result is inverted. The list passed on is that
        /// inner entry's matched list, not its complement.
        /// </summary>
        ConditionNot,                   // NOT 条件
        EnemyBossNumGreater,            // player1 >= ボスの数
        EnemyNotSelfNumGreater,         // player1 >= 敵の数（自分以外）
        EnemyNotSelfNumLess,            // player1 <= 敵の数（自分以外）
        DungeonType,                    // ダンジョンのタイプ
        PlayerAll_Living,               // 生存してるプレイヤー全体
        EnemyAll_Living,                // 生存してる敵全体
        /// <summary>
        /// The targetActor argument is the only candidate. When that argument is null, evaluation
        /// returns true without testing the condition.
        /// </summary>
        Target,                         // 外から指定
        PlayerID,                       // player1.ID == player より後で
        /// <summary>
        /// Evaluates the entry at targetParam1, re-filters its matched actors with this entry's own
        /// condition, and succeeds when at least targetParam2 remain. The Less form needs between
        /// one and targetParam2. The NotMyself forms drop selfData from the inner list before
        /// filtering.
        /// </summary>
        ConditionNumGreater,            // Numで生産された前の条件 >= param1
        ConditionNumLess,               // Numで生産された前の条件 <= param1
        WorldType,                      // 世界の種類(メイン、サブ)
        /// <summary>
        /// A number from 0 to 99. A randVal argument in that range is used as is; otherwise a fresh
        /// draw is made.
        /// </summary>
        RandomValue,                    // ランダム値
        SkillPos,                       // スキル配置
        HaveFormationCombo,             // 編成陣形コンボの種類
        UseFormationCombo,              // 発動中の陣形コンボの種類
        ConditionNumGreaterNotMyself,   // Numで生産された前の条件(複数自身を除く) >= param1
        ConditionNumLessNotMyself,      // Numで生産された前の条件(複数自身を除く) <= param1
        DungeonEvent,                   // 進行中のイベント
        /// <summary>
        /// Reserved members have no case in any switch here. A Reserved target supplies neither
        /// candidates nor a value (value stays 0), and a Reserved condition ends at false once the
        /// target step is done.
        /// </summary>
        Reserved_00,
        Reserved_01,
        Reserved_02,
        Reserved_03,
        Reserved_04,
        Reserved_05,
        Reserved_06,
        Reserved_07,
        Reserved_08,
        Reserved_09,
        Reserved_10,
        Reserved_11,
        Reserved_12,
        Reserved_13,
        Reserved_14,
        Reserved_15,
        Reserved_16,
        Reserved_17,
        Reserved_18,
        Reserved_19,
        Reserved_20,
        Reserved_21,
        Reserved_22,
        Reserved_23,
        Reserved_24,
        Reserved_25,
        Reserved_26,
        Reserved_27,
        Reserved_28,
        Reserved_29,
        Reserved_30,
        Reserved_31,
        Reserved_32,
        Reserved_33,
        Reserved_34,
        Reserved_35,
        Reserved_36,
        Reserved_37,
        Reserved_38,
        Reserved_39,
        Reserved_40,
        Reserved_41,
        Reserved_42,
        Reserved_43,
        Reserved_44,
        Reserved_45,
        Reserved_46,
        Reserved_47,
        Reserved_48,
        Reserved_49,
        Reserved_50,
        Reserved_51,
        Reserved_52,
        Reserved_53,
        Reserved_54,
        Reserved_55,
        Reserved_56,
        Reserved_57,
        Reserved_58,
        Reserved_59,
        Reserved_60,
        Reserved_61,
        Reserved_62,
        Reserved_63,
        Reserved_64,
        Reserved_65,
        Reserved_66,
        Reserved_67,
        Reserved_68,
        Reserved_69,
        Reserved_70,
        Reserved_71,
        Reserved_72,
        Reserved_73,
        Reserved_74,
        Reserved_75,
        Reserved_76,
        Reserved_77,
        Reserved_78,
        Reserved_79,
        Reserved_80,
        Reserved_81,
        Reserved_82,
        Reserved_83,
        Reserved_84,
        Reserved_85,
        Reserved_86,
        Reserved_87,
        Reserved_88,
        Reserved_89,
        Reserved_90,
        Reserved_91,
        Reserved_92,
        Reserved_93,
        Reserved_94,
        Reserved_95,
        Reserved_96,
        Reserved_97,
        Reserved_98,
        Reserved_99,
    };

    //-----------------------------------------------------------------
    // 条件(本体)
    //-----------------------------------------------------------------
    public enum Condition
    {
        /// <summary>
        /// Stored by RW as its position number, like Target. The per-actor tests run in
        /// IsMeetCondition. EqualValue, GreaterValue, LessValue and MultipleValue instead test the
        /// number produced by a value target.
        /// </summary>
        None = 0,                   // なし
        FrontLine,                  // 自身は前列にいる
        MiddleLine,                 // 自身は中列にいる
        BackLine,                   // 自身は後列にいる
        /// <summary>
        /// The four HP% conditions compare current HP with conditionParam1 percent of max HP by
        /// integer cross-multiplication. The ...Num forms further down compare raw HP points.
        /// </summary>
        GreaterEqualHP,             // 対象のHPが パラメータ1以上
        LessHP,                     // 対象のHPが　パラメータ1未満
        Dead,                       // 対象が死んでいる
        Living,                     // 対象が生存している
        /// <summary>
        /// conditionParam1 0 tests effect categories, with conditionParam2 choosing positive,
        /// negative or any. Any other conditionParam1 names one SpecialEffectType.
        /// </summary>
        Status,                     // 対象が特定状態である
        EqualValue,                 // 「値」が パラメータ1と等しい
        GreaterValue,               // 「値」が パラメータ1以上
        LessValue,                  // 「値」が　パラメータ1以下
        MultipleValue,              // 「値」が　パラメータ1の倍数かつ、「値」÷パラメータ1の剰余がパラメータ2
        GreaterLevel,               // 対象のレベルが パラメータ1以上
        LessLevel,                  // 対象のレベルが　パラメータ1以下
        MultipleLevel,              // 対象のレベルが　パラメータ1の倍数かつ、「レベル」÷パラメータ1の剰余がパラメータ2
        ExistFriendAtFront,         // 自身の前列に生存している味方が居る
        ExistFriendAtBack,          // 自身の後列に生存している味方が居る
        ExistFriendAtRight,         // 自身の右に生存している味方が居る
        ExistFriendAtLeft,          // 自身の左に生存している味方が居る
        Race,                       // 種族がパラメータ1と等しい
        Boss,                       // ボスである
        EquipWeapon,                // 武器を装備している
        NotMove,                    // 移動しなかった
        GreaterHP,                  // 対象のHPが パラメータ1より大きい
        LessEqualHP,                // 対象のHPが　パラメータ1以下
        Critical,                   // クリティカルが発生している時
        SummonFriendAtFront,        // 自身の前列に味方の居る、死亡時の味方召喚スキルが発動可能である
        SummonFriendAtBack,         // 自身の後列に味方の居る、死亡時の味方召喚スキルが発動可能である
        SummonFriendAtRight,        // 自身の右に味方の居る、死亡時の味方召喚スキルが発動可能である
        SummonFriendAtLeft,         // 自身の左に味方の居る、死亡時の味方召喚スキルが発動可能である
        /// <summary>
        /// Matches enemies by enemyData.nImageID rather than by id. A negative conditionParam2
        /// accepts any color.
        /// </summary>
        IsStillAndColor,            // エネミーのIDがパラメータ1と等しく且つ、色がパラメータ2と等しい時
        EquipSengokuWeapon,         // 戦国武器を装備している
        EquipSengokuArmor,          // 戦国防具を装備している
        HasPassive,                 // 指定したパッシブを持つ
        /// <summary>
        /// A conditionParam1 above 11 encodes a rank range as tens and units digits; 11 or below
        /// names a single rank. IsTopHPPercent and IsBottomHPPercent rank HP ratios instead of raw
        /// HP.
        /// </summary>
        IsTopHPNum,                 // ターゲットの中で、HPが(param1 ~ param2)％上位である
        IsBottomHPNum,              // ターゲットの中で、HPが(param1 ~ param2)％下位である
        IsTopHPPercent,             // ターゲットの中で、HP％が(param1 ~ param2)％上位である
        IsBottomHPPercent,          // ターゲットの中で、HP％が(param1 ~ param2)％下位である
        KilledEnemyThisTurn,        // 今ターン敵を倒した
        GreaterEqualHPNum,          // 対象のHPが パラメータ1以上
        GreaterHPNum,               // 対象のHPが パラメータ1より大きい
        LessHPNum,                  // 対象のHPが　パラメータ1未満
        LessEqualHPNum,             // 対象のHPが　パラメータ1以下
        /// <summary>
        /// conditionParam1 is a 1-based index into the useActionFlag array of the actor's parent,
        /// or of the actor itself when it has no parent.
        /// </summary>
        UseActionNum,               // 指定した番号のアクションを使用すること（N回目のバトルスキル）ができる
        GreaterEqualWeaponGauge,    // 武器ゲージがパラメータ1以上
        GreaterWeaponGauge,         // 武器ゲージがパラメータ1より大きい
        LessWeaponGauge,            // 武器ゲージが　パラメータ1より小さい
        LessEqualWeaponGauge,       // 武器ゲージが　パラメータ1以下
        /// <summary>
        /// conditionParam1 selects HP (0), attack (1) or speed (2). The comparison is against the
        /// acting unit's parent or itself.
        /// </summary>
        ParameterGreaterThanSelf,   // ターゲットのパラメータが使用者より大きい
        ParameterLessThanSelf,      // ターゲットのパラメータが使用者より小さい
        DoesNotHavePassive,         // 指定したパッシブを持たない
        IsTopAttack,                // ターゲットのパラメータ(攻撃力)　が上位から (param2) 番目
        IsBottomAttack,             // ターゲットのパラメータ(攻撃力)　が下位から (param2) 番目
        IsTopSpeed,                 // ターゲットのパラメータ(素早さ)　が上位から (param2) 番目
        IsBottomSpeed,              // ターゲットのパラメータ(素早さ)　が下位から (param2) 番目
        /// <summary>
        /// Any nonzero conditionParam1 tests isFemale, not only 1.
        /// </summary>
        Sex,                        // 性別：param1 = 0 男 / param1 = 1 女
        /// <summary>
        /// Compared with playerData.nStartingJob, so only players can match.
        /// </summary>
        Job,                        // 職業：param1 と 職業id が一致する場合
        LeftColumn,                 // 指定したユニットが左列
        MiddleColumn,               // 指定したユニットが中列
        RightColumn,                // 指定したユニットが右列
        IsCharge,                   // チャージ中
        Reserved_00,
        Reserved_01,
        Reserved_02,
        Reserved_03,
        Reserved_04,
        Reserved_05,
        Reserved_06,
        Reserved_07,
        Reserved_08,
        Reserved_09,
        Reserved_10,
        Reserved_11,
        Reserved_12,
        Reserved_13,
        Reserved_14,
        Reserved_15,
        Reserved_16,
        Reserved_17,
        Reserved_18,
        Reserved_19,
        Reserved_20,
        Reserved_21,
        Reserved_22,
        Reserved_23,
        Reserved_24,
        Reserved_25,
        Reserved_26,
        Reserved_27,
        Reserved_28,
        Reserved_29,
        Reserved_30,
        Reserved_31,
        Reserved_32,
        Reserved_33,
        Reserved_34,
        Reserved_35,
        Reserved_36,
        Reserved_37,
        Reserved_38,
        Reserved_39,
        Reserved_40,
        Reserved_41,
        Reserved_42,
        Reserved_43,
        Reserved_44,
        Reserved_45,
        Reserved_46,
        Reserved_47,
        Reserved_48,
        Reserved_49,
        Reserved_50,
        Reserved_51,
        Reserved_52,
        Reserved_53,
        Reserved_54,
        Reserved_55,
        Reserved_56,
        Reserved_57,
        Reserved_58,
        Reserved_59,
        Reserved_60,
        Reserved_61,
        Reserved_62,
        Reserved_63,
        Reserved_64,
        Reserved_65,
        Reserved_66,
        Reserved_67,
        Reserved_68,
        Reserved_69,
        Reserved_70,
        Reserved_71,
        Reserved_72,
        Reserved_73,
        Reserved_74,
        Reserved_75,
        Reserved_76,
        Reserved_77,
        Reserved_78,
        Reserved_79,
        Reserved_80,
        Reserved_81,
        Reserved_82,
        Reserved_83,
        Reserved_84,
        Reserved_85,
        Reserved_86,
        Reserved_87,
        Reserved_88,
        Reserved_89,
        Reserved_90,
        Reserved_91,
        Reserved_92,
        Reserved_93,
        Reserved_94,
        Reserved_95,
        Reserved_96,
        Reserved_97,
        Reserved_98,
        Reserved_99,
    };

    // 条件
    public Target   target { get; set; }
    /// <summary>
    /// Picks the test applied to each candidate, or to the target's value for the value conditions.
    /// </summary>
    public Condition condition { get; set; }
    /// <summary>
    /// Meaning depends on target. It is the entry index for the logical and ConditionNum targets,
    /// the count threshold for the Enemy/Player count targets, and the id for EnemyID and PlayerID.
    /// </summary>
    public int targetParam1 { get; set; }
    /// <summary>
    /// Second entry index for ConditionOr and ConditionAnd. Required match count for the
    /// ConditionNum targets.
    /// </summary>
    public int targetParam2 { get; set; }
    /// <summary>
    /// Threshold, percent, id, rank code or selector, depending on condition.
    /// </summary>
    public int conditionParam1 { get; set; }
    /// <summary>
    /// Second condition operand, such as the remainder for MultipleValue/MultipleLevel, the
    /// category for Status, the color for IsStillAndColor, or the cap for ranking conditions.
    /// </summary>
    public int conditionParam2 { get; set; }

    /// <summary>
    /// A fresh entry has target None, so isConditionTrue returns true for it (provided isValid
    /// passes) without reading the condition. None of its parameters are used.
    /// </summary>
    public ConstBattleCondition()
    {
        target = Target.None;
        condition = Condition.None;
        targetParam1 = 0;
        targetParam2 = 0;
        conditionParam1 = 0;
        conditionParam2 = 0;
    }
    
    /// <summary>
    /// Equal when the other object is a ConstBattleCondition with the same target, condition and
    /// four parameters. id is not compared, and any other type, or null, gives false.
    /// </summary>
    public override bool CompareData( ConstBaseData data )
    {
        ConstBattleCondition c = data as ConstBattleCondition;

        if( c != null )
        {
            return
                target == c.target &&
                condition == c.condition &&
                targetParam1 == c.targetParam1 &&
                targetParam2 == c.targetParam2 &&
                conditionParam1 == c.conditionParam1 &&
                conditionParam2 == c.conditionParam2;
        }

        return false;
    }

    /// <summary>
    /// Moves id, target and condition, then the parameters in one of two layouts. When reading the
    /// string form, six generic slots are consumed and each kind copies only the slots it uses. Any
    /// other read or write moves the four parameter fields directly. Always returns true.
    /// </summary>
    protected override bool RW( DataRW data )
    {
        id = (int)data.RW_MS( (uint)id );
        target = (Target)data.RW_MS( (uint)target );
        condition = (Condition)data.RW_MS( (uint)condition );

        if( data.isRead && data.isString == true )
        {
            // All six slots are read even when a kind uses none of them. Each record therefore
            // takes the same number of values.
            int param1 = (int)data.RW_MS( 0 );
            int param2 = (int)data.RW_MS( 0 );
            int param3 = (int)data.RW_MS( 0 );
            int param4 = (int)data.RW_MS( 0 );
            int param5 = (int)data.RW_MS( 0 );
            int param6 = (int)data.RW_MS( 0 );

            // Logical and some value targets take slots 1 and 2. ConditionNot takes slot 1. The
            // ConditionNum kinds take slot 1 as the inner index and slot 3 as the count. Count
            // targets and PlayerID take slot 3, and EnemyID takes slot 4. Unlisted targets leave
            // both target fields unchanged.
            switch( target )
            {
            case Target.ConditionOr:
            case Target.ConditionAnd:
            case Target.RandomValue:
            case Target.SkillPos:
            case Target.HaveFormationCombo:
            case Target.UseFormationCombo:
                targetParam1 = param1;
                targetParam2 = param2;
                break;
            case Target.ConditionNot:
                targetParam1 = param1;
                break;
            case Target.ConditionNumGreater:
            case Target.ConditionNumLess:
            case Target.ConditionNumGreaterNotMyself:
            case Target.ConditionNumLessNotMyself:
                targetParam1 = param1;
                targetParam2 = param3;
                break;
            case Target.EnemyNumGreater:
            case Target.EnemyNumLess:
            case Target.PlayerNumGreater:
            case Target.PlayerNumLess:
            case Target.EnemyBossNumGreater:
            case Target.EnemyNotSelfNumGreater:
            case Target.EnemyNotSelfNumLess:
            case Target.PlayerID:
                targetParam1 = param3;
                break;
            case Target.EnemyID:
                targetParam1 = param4;
                break;
            }
            // Condition parameters come from slots 5 and 6 only. Conditions not listed here, such
            // as FrontLine or Boss, keep the conditionParam values already in the object, which
            // are 0 for a newly constructed one.
            switch( condition )
            {
            case Condition.GreaterEqualHP:
            case Condition.LessHP:
            case Condition.EqualValue:
            case Condition.GreaterValue:
            case Condition.LessValue:
            case Condition.GreaterLevel:
            case Condition.LessLevel:
            case Condition.Race:
            case Condition.GreaterHP:
            case Condition.LessEqualHP:
            case Condition.HasPassive:
            case Condition.GreaterEqualHPNum:
            case Condition.GreaterHPNum:
            case Condition.LessHPNum:
            case Condition.LessEqualHPNum:
            case Condition.UseActionNum:
            case Condition.GreaterEqualWeaponGauge:
            case Condition.GreaterWeaponGauge:
            case Condition.LessWeaponGauge:
            case Condition.LessEqualWeaponGauge:
            case Condition.ParameterGreaterThanSelf:
            case Condition.ParameterLessThanSelf:
            case Condition.DoesNotHavePassive:
            case Condition.Sex:
            case Condition.Job:
                conditionParam1 = param5;
                break;
            case Condition.Status:
            case Condition.MultipleValue:
            case Condition.MultipleLevel:
            case Condition.IsStillAndColor:
            case Condition.IsTopHPNum:
            case Condition.IsBottomHPNum:
            case Condition.IsTopHPPercent:
            case Condition.IsBottomHPPercent:
            case Condition.IsTopAttack:
            case Condition.IsBottomAttack:
            case Condition.IsTopSpeed:
            case Condition.IsBottomSpeed:
                conditionParam1 = param5;
                conditionParam2 = param6;
                break;
            }
        }
        else
        {
            // Order is targetParam1, targetParam2, conditionParam1, conditionParam2, cast through
            // uint. Reader and writer must keep this sequence.
            targetParam1 = (int)data.RW_MS( (uint)targetParam1 );
            targetParam2 = (int)data.RW_MS( (uint)targetParam2 );
            conditionParam1 = (int)data.RW_MS( (uint)conditionParam1 );
            conditionParam2 = (int)data.RW_MS( (uint)conditionParam2 );
        }

        return true;
    }

    //------------------------------------------------------------------------
    // 比較対象リストを作る
    //------------------------------------------------------------------------
    BattleActorData[] GetTargetCadidateList( BattlePlayerData[] playerData, BattleEnemyData[] enemyData, BattleActorData selfData, BattleActorData targetActor )
    {
        // Returns the actors to test, or null when the target kind has none. isConditionTrueInside
        // passes parentData here as selfData. The filtered cases count matches first, then
        // allocate an exact-size array and fill it in a second identical pass, so each filter test
        // appears twice and both copies must change together.
        BattleActorData[] retList = null;
        int cnt = 0;
        int i;

        switch( target )
        {
        //-------------------------------------------------------------
        // 自身
        //-------------------------------------------------------------
        case Target.Self:
            // Self resolves to the parent when there is one, so a child unit is judged through its
            // parent.
            if( selfData != null )
            {
                if( selfData.GetParent() != null )
                {
                    retList = new BattleActorData[1];
                    retList[ 0 ] = selfData.GetParent();
                }
                else
                {
                    retList = new BattleActorData[1];
                    retList[ 0 ] = selfData;
                }
            }
            else
            {
                // OR, AND条件で、未生成のキャラクターだったとき用
                retList = new BattleActorData[ 0 ];
            }
            break;
        //-------------------------------------------------------------
        // ターゲット
        //-------------------------------------------------------------
        case Target.Target:
            // A null targetActor leaves retList null. isConditionTrueInside has already returned
            // true for Target with no actor, so that path is not reached from there.
            if( targetActor != null )
            {
                retList = new BattleActorData[1];
                retList[ 0 ] = targetActor;
            }
            break;
        //-------------------------------------------------------------
        // 敵全体
        //-------------------------------------------------------------
        case Target.EnemyAll:
        case Target.EnemyNumGreater:
        case Target.EnemyNumLess:
            // The raw array is returned with any null or invalid slots. IsMeetCondition rejects
            // those, and EnemyAll needs every slot to match. With three slots and one null, at
            // most two can match, and 2 against 3 fails.
            retList = enemyData;   // 生死に関わらず、対象となるキャラが“味方”または“敵”データ全体の配列
            break;
        //-------------------------------------------------------------
        // 敵ボス数
        //-------------------------------------------------------------
        case Target.EnemyBossNumGreater:
            // Only valid enemies flagged isBoss count. With no boss the list stays null, and the
            // condition fails whatever targetParam1 is, even 0.
            if( enemyData != null )
            {
                for( i = 0; i < enemyData.Length; i++ )
                {
                    if( enemyData[ i ] != null && enemyData[ i ].isValid() && enemyData[ i ].isBoss == true )
                    {
                        cnt++;
                    }
                }
                if( cnt > 0 )
                {
                    retList = new BattleActorData[ cnt ];

                    cnt = 0;
                    for( i = 0; i < enemyData.Length; i++ )
                    {
                        if( enemyData[ i ] != null && enemyData[ i ].isValid() && enemyData[ i ].isBoss == true )
                        {
                            retList[ cnt++ ] = enemyData[ i ];
                        }
                    }
                }
            }
            break;
        //-------------------------------------------------------------
        // 敵の数（自分以外）
        //-------------------------------------------------------------
        case Target.EnemyNotSelfNumGreater:
        case Target.EnemyNotSelfNumLess:
            if( enemyData != null )
            {
                for( i = 0; i < enemyData.Length; i++ )
                {
                    if( enemyData[ i ] != null && enemyData[ i ].isValid() )
                    {
                        // selfData here is the parentData given by the caller. Comparing with its
                        // GetParentOrSelf excludes the acting unit's top-level actor. A null
                        // selfData excludes nobody.
                        if( selfData == null || enemyData[ i ] != selfData.GetParentOrSelf() )
                        {
                            cnt++;
                        }
                    }
                }
                if( cnt > 0 )
                {
                    retList = new BattleActorData[ cnt ];

                    cnt = 0;
                    for( i = 0; i < enemyData.Length; i++ )
                    {
                        if( enemyData[ i ] != null && enemyData[ i ].isValid() )
                        {
                            if( selfData == null || enemyData[ i ] != selfData.GetParentOrSelf() )
                            {
                                retList[ cnt++ ] = enemyData[ i ];
                            }
                        }
                    }
                }
            }
            break;
        //-------------------------------------------------------------
        // 指定したEnemyIDを持つターゲット
        //-------------------------------------------------------------
        case Target.EnemyID:
            if( enemyData != null )
            {
                for( i = 0; i < enemyData.Length; i++ )
                {
                    if( enemyData[ i ] != null && enemyData[ i ].isValid() && enemyData[ i ].id == targetParam1 )
                    {
                        cnt++;
                    }
                }
                if( cnt > 0 )
                {
                    retList = new BattleActorData[ cnt ];

                    cnt = 0;
                    for( i = 0; i < enemyData.Length; i++ )
                    {
                        if( enemyData[ i ] != null && enemyData[ i ].isValid() && enemyData[ i ].id == targetParam1 )
                        {
                            retList[ cnt++ ] = enemyData[ i ];
                        }
                    }
                }
            }
            break;
        //-------------------------------------------------------------
        // 指定したPlayerNoを持つターゲット
        //-------------------------------------------------------------
        case Target.PlayerID:
            if( playerData != null )
            {
                for( i = 0; i < playerData.Length; i++ )
                {
                    // Players are matched on playerData.id, not on a field of the battle actor
                    // itself.
                    if( playerData[ i ] != null && playerData[ i ].isValid() && playerData[ i ].playerData.id == targetParam1 )
                    {
                        cnt++;
                    }
                }
                if( cnt > 0 )
                {
                    retList = new BattleActorData[ cnt ];

                    cnt = 0;
                    for( i = 0; i < playerData.Length; i++ )
                    {
                        if( playerData[ i ] != null && playerData[ i ].isValid() && playerData[ i ].playerData.id == targetParam1 )
                        {
                            retList[ cnt++ ] = playerData[ i ];
                        }
                    }
                }
            }
            break;
        //-------------------------------------------------------------
        // プレイヤー全体
        //-------------------------------------------------------------
        case Target.PlayerAll:
        case Target.PlayerNumGreater:
        case Target.PlayerNumLess:
            retList = playerData;  // 生死に関わらず、対象となるキャラが“味方”または“敵”データ全体の配列
            break;
        //-------------------------------------------------------------
        // 敵全体(生存)
        //-------------------------------------------------------------
        case Target.EnemyAll_Living:
            // FilterLiving returns null when no enemy is valid and alive, which makes the
            // condition fail before any per-actor test.
            retList = FilterLiving( enemyData );
            break;
        //-------------------------------------------------------------
        // プレイヤー全体(生存)
        //-------------------------------------------------------------
        case Target.PlayerAll_Living:
            retList = FilterLiving( playerData );
            break;
        }

        return retList;
    }

    //------------------------------------------------------------------------
    // 配列を生存に絞って返す
    //------------------------------------------------------------------------
    BattleActorData[] FilterLiving( BattleActorData[] src )
    {
        // Returns a new array of the valid, living entries of src in their original order. Returns
        // null when src is null or none qualify, never an empty array.
        if( src != null )
        { 
            int cnt = 0;
            for( int i = 0; i < src.Length; i++ )
            {
                if( src[i] != null && src[i].isValid() && src[i].isLiving == true )
                {
                    cnt++;
                }
            }
            if( cnt > 0 )
            {
                BattleActorData[] dst = new BattleActorData[ cnt ];

                cnt = 0;
                for( int i = 0; i < src.Length; i++ )
                {
                    if( src[i] != null && src[i].isValid() && src[i].isLiving == true )
                    {
                        dst[ cnt++ ] = src[i];
                    }
                }

                return dst;
            }
        }

        return null;
    }

    //------------------------------------------------------------------------
    // 条件を満たしているかどうかを判定します。
    //------------------------------------------------------------------------
    public bool isConditionTrue( BattlePlayerData[] playerData, BattleEnemyData[] enemyData, BattleActorData selfData, BattleActorData parentData, BattleActorData targetActor, int randVal=-1 )
    {
        BattleActorData[] targetList;

        // Discards the matched list. isNeedTargetList false skips the OR merge and the fallback
        // list for a missing targetActor.
        return isConditionTrueInside( playerData, enemyData, selfData, parentData, targetActor, out targetList, false, randVal );
    }
    public bool isConditionTrue( BattlePlayerData[] playerData, BattleEnemyData[] enemyData, BattleActorData selfData, BattleActorData parentData, BattleActorData targetActor, out BattleActorData[] targetList, int randVal=-1 )
    {
        // Same evaluation, but the matched actors come back in targetList. The list can be null
        // even when the result is true, for example with target None or condition None.
        return isConditionTrueInside( playerData, enemyData, selfData, parentData, targetActor, out targetList, true, randVal );
    }

    private bool isConditionTrueInside( BattlePlayerData[] playerData, BattleEnemyData[] enemyData, BattleActorData selfData, BattleActorData parentData, BattleActorData targetActor, out BattleActorData[] targetList, bool isNeedTargetList, int randVal=-1 )
    {
        // targetList starts null and is set only by branches that have actors to report. Early
        // returns such as invalid data or target None leave it null.
        targetList = null;

        // 無効なデータなら満たしていないと判定
        if( isValid() == false )
        {
            // isValid comes from the base data class. An entry it rejects always evaluates to
            // false, even inside OR and AND.
            return false;
        }

        // 対象が指定されていない場合は、条件式を無視して常にTRUEを返す（サヨナラ対応）
        if( targetActor == null && target == Target.Target )
        {
            // With no target actor, the fallback list is the player array when selfData is a
            // player and the enemy array otherwise.
            if( isNeedTargetList == true )
            {
                if( selfData is BattlePlayerData )
                {
                    targetList = playerData;
                }
                else 
                {
                    targetList = enemyData;
                }
            }
            return true;
        }

        // Only value targets write this. Actor targets leave it at 0, so a value condition paired
        // with an actor target compares 0.
        int value = 0;

        // 対象算出
        bool targetResult = false;
        BattleActorData[] targetListA = null;
        BattleActorData[] targetListB = null;
        switch( target )
        {
        //-------------------------------------------------------------
        // 条件なし
        //-------------------------------------------------------------
        case Target.None:
            return true;
        //-------------------------------------------------------------
        // 条件 OR
        //-------------------------------------------------------------
        case Target.ConditionOr:
            // Both entries get the same arguments. The non-short-circuit | evaluates the second
            // entry even when the first is already true, so its work, such as a RandomValue draw,
            // always happens.
            targetResult = ConstData.Instance.battleCondition[ targetParam1 ].isConditionTrueInside( playerData, enemyData, selfData, parentData, targetActor, out targetListA, isNeedTargetList, randVal );
            targetResult = targetResult | ConstData.Instance.battleCondition[ targetParam2 ].isConditionTrueInside( playerData, enemyData, selfData, parentData, targetActor, out targetListB, isNeedTargetList, randVal );

            if( isNeedTargetList == true )
            {
                // Merged only when a list is requested. Otherwise OR reports no list even if both
                // inner entries found actors.
                targetList = BattleActorData.MargeActor( targetListA, targetListB );
            }
            return targetResult;
        //-------------------------------------------------------------
        // 条件 AND
        //-------------------------------------------------------------
        case Target.ConditionAnd:
            targetResult = ConstData.Instance.battleCondition[ targetParam1 ].isConditionTrueInside( playerData, enemyData, selfData, parentData, targetActor, out targetListA, isNeedTargetList, randVal );
            // && skips the second entry when the first is false, so the second entry's work
            // happens only when the first passes. The reported list is the first entry's alone.
            targetResult = targetResult && ConstData.Instance.battleCondition[ targetParam2 ].isConditionTrueInside( playerData, enemyData, selfData, parentData, targetActor, out targetListB, isNeedTargetList, randVal );
            
            targetList = targetListA;
            return targetResult;
        //-------------------------------------------------------------
        // 条件 NOT
        //-------------------------------------------------------------
        case Target.ConditionNot:
            targetResult = !ConstData.Instance.battleCondition[ targetParam1 ].isConditionTrueInside( playerData, enemyData, selfData, parentData, targetActor, out targetListA, isNeedTargetList, randVal );

            targetList = targetListA;
            return targetResult;
        //-------------------------------------------------------------
        // 条件 NumGreater
        //-------------------------------------------------------------
        case Target.ConditionNumGreater:
        case Target.ConditionNumLess:
            // The inner entry must pass first. Its matched actors then become the candidates for
            // this entry's own condition, where the condition switch uses targetList instead of
            // calling GetTargetCadidateList.
            targetResult = ConstData.Instance.battleCondition[ targetParam1 ].isConditionTrueInside( playerData, enemyData, selfData, parentData, targetActor, out targetListA, isNeedTargetList, randVal );
            if( targetResult == false )
            {
                return false;
            }

            targetList = targetListA;
            break;
        //-------------------------------------------------------------
        // 条件 NumGreater(自分以外)
        //-------------------------------------------------------------
        case Target.ConditionNumGreaterNotMyself:
        case Target.ConditionNumLessNotMyself:
            targetResult = ConstData.Instance.battleCondition[ targetParam1 ].isConditionTrueInside( playerData, enemyData, selfData, parentData, targetActor, out targetListA, isNeedTargetList, randVal );
            if( targetResult == false )
            {
                return false;
            }

            // selfData itself, not its parent, goes into a one-element list. The list returned by
            // RemoveActor for the inner result and that list becomes the candidates.
            targetListB = new BattleActorData[ 1 ];
            targetListB[ 0 ] = selfData;
            targetList = BattleActorData.RemoveActor( targetListA, targetListB );
            break;
        //-------------------------------------------------------------
        // ワールド(メイン or サブ)
        //-------------------------------------------------------------
        case Target.WorldType:
            // 0 for a Normal world and 1 for any other world type.
            value = GameWorkData.Instance.stage.eWorldType == WorldType.Normal ? 0 : 1;
            break;
        //-------------------------------------------------------------
        // バトルターン
        //-------------------------------------------------------------
        case Target.BattleTurn:
            value = BattleData.Instance.thisBattleTurn;
            break;
        //-------------------------------------------------------------
        // ランダム値
        //-------------------------------------------------------------
        case Target.RandomValue:
            // randVal -1 (the default) or anything above 99 causes a draw with
            // GameMath.btlRandNoLog(100). A caller-supplied 0 to 99 is used unchanged.
            value = (( randVal < 0 || randVal > 99 )? GameMath.btlRandNoLog( 100 ) : randVal );
            if( BattleLog.IsOpen() == true )
            {
                System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
                System.Diagnostics.StackFrame[] frame = st.GetFrames();
                List<string> funcNameList = new List<string>();

                foreach(System.Diagnostics.StackFrame f in frame)
                {
                    funcNameList.Add(f.GetMethod().Name);
                }

                funcNameList.Add(value.ToString());
            }
            break;
        //-------------------------------------------------------------
        // ダンジョンターン
        //-------------------------------------------------------------
        case Target.DungeonTurn:
            value = GameWorkData.Instance.stage.nowTurn;
            break;
        // スキル配置
        case Target.SkillPos:
            value = BattleData.Instance.battleSkillPos.nPos;
            break;
        // 編成陣形コンボ
        case Target.HaveFormationCombo:
            // Combo is cast to byte before widening to int, so the value always falls in 0 to 255.
            value = (byte)BattleData.Instance.battleSkillPos.Combo;
            break;
        // 発動中の陣形コンボ
        case Target.UseFormationCombo:
            value = BattleData.Instance.nFormationComboKind;
            break;
        //-------------------------------------------------------------
        // ダンジョンの種類(通常、エキストラ、ラスト)
        //-------------------------------------------------------------
        case Target.DungeonType:
            // 0 when there is no dungeonSub or its type is neither Extra nor Last, 1 for Last, 2
            // for Extra.
            value = 0;
            if( GameWorkData.Instance.stage.dungeonSub != null )
            {
                if( GameWorkData.Instance.stage.dungeonSub.type == DungeonType.Extra )
                {
                    value = 2;
                }
                else if( GameWorkData.Instance.stage.dungeonSub.type == DungeonType.Last )
                {
                    value = 1;
                }
            }
            break;
        //-------------------------------------------------------------
        // ダンジョンターン残り
        //-------------------------------------------------------------
        case Target.DungeonTurnRemain:
            // Turns left in a limited dungeon. For example, limitTurn 10 and nowTurn 7 give 3, and
            // LessValue with conditionParam1 3 passes. Without a limit the value is -1.
            if( GameWorkData.Instance.stage.limitTurn > 0 )
            {
                value = GameWorkData.Instance.stage.limitTurn - GameWorkData.Instance.stage.nowTurn;
            }
            else
            {
                value = -1;
            }
            break;

        case Target.DungeonEvent:
            value = GameWorkData.Instance.stage.eventID;
            break;
        }

        // 状態算出
        BattleActorData[] retList = null;
        // Condition None accepts at once for every target that reaches here, including value
        // targets and ConditionNum targets whose inner entry passed.
        switch( condition )
        {
        //-------------------------------------------------------------
        // 条件なし
        //-------------------------------------------------------------
        case Condition.None:
            return true;
        //-------------------------------------------------------------
        // 前列
        //-------------------------------------------------------------
        case Condition.FrontLine:
        //-------------------------------------------------------------
        // 中列
        //-------------------------------------------------------------
        case Condition.MiddleLine:
        //-------------------------------------------------------------
        // 後列
        //-------------------------------------------------------------
        case Condition.BackLine:
        //-------------------------------------------------------------
        // HP％参照
        //-------------------------------------------------------------
        case Condition.GreaterEqualHP:
        case Condition.LessHP:
        case Condition.GreaterHP:
        case Condition.LessEqualHP:
        //-------------------------------------------------------------
        // HP数参照
        //-------------------------------------------------------------
        case Condition.GreaterHPNum:
        case Condition.GreaterEqualHPNum:
        case Condition.LessHPNum:
        case Condition.LessEqualHPNum:
        //-------------------------------------------------------------
        // 死んでいる
        //-------------------------------------------------------------
        case Condition.Dead:
        //-------------------------------------------------------------
        // 生きている
        //-------------------------------------------------------------
        case Condition.Living:
        //-------------------------------------------------------------
        // 特定状態である
        //-------------------------------------------------------------
        case Condition.Status:
        //-------------------------------------------------------------
        // レベルがparam1以上
        //-------------------------------------------------------------
        case Condition.GreaterLevel:
        //-------------------------------------------------------------
        // レベルがparam1以下
        //-------------------------------------------------------------
        case Condition.LessLevel:
        //-------------------------------------------------------------
        // レベルがparam1の倍数 かつ 剰余がparam2と一致する
        //-------------------------------------------------------------
        case Condition.MultipleLevel:
        //-------------------------------------------------------------
        // 自身の前列に味方が居る
        //-------------------------------------------------------------
        case Condition.ExistFriendAtFront:
        //-------------------------------------------------------------
        // 自身の後列に味方が居る
        //-------------------------------------------------------------
        case Condition.ExistFriendAtBack:
        //-------------------------------------------------------------
        // 自身の右に味方が居る
        //-------------------------------------------------------------
        case Condition.ExistFriendAtRight:
        //-------------------------------------------------------------
        // 自身の左に味方が居る
        //-------------------------------------------------------------
        case Condition.ExistFriendAtLeft:
        //-------------------------------------------------------------
        // 種族がparam1と等しい
        //-------------------------------------------------------------
        case Condition.Race:
        //-------------------------------------------------------------
        // ボスである
        //-------------------------------------------------------------
        case Condition.Boss:
        //-------------------------------------------------------------
        // 武器を装備している
        //-------------------------------------------------------------
        case Condition.EquipWeapon:
        //-------------------------------------------------------------
        // 移動しなかった
        //-------------------------------------------------------------
        case Condition.NotMove:
        //-------------------------------------------------------------
        // クリティカルが発生している
        //-------------------------------------------------------------
        case Condition.Critical:
        //-------------------------------------------------------------
        // 自身の前列に死亡時の召喚スキルが発動可能な味方が居る
        //-------------------------------------------------------------
        case Condition.SummonFriendAtFront:
        //-------------------------------------------------------------
        // 自身の後列に死亡時の召喚スキルが発動可能な味方が居る
        //-------------------------------------------------------------
        case Condition.SummonFriendAtBack:
        //-------------------------------------------------------------
        // 自身の右に死亡時の召喚スキルが発動可能な味方が居る
        //-------------------------------------------------------------
        case Condition.SummonFriendAtRight:
        //-------------------------------------------------------------
        // 自身の左に死亡時の召喚スキルが発動可能な味方が居る
        //-------------------------------------------------------------
        case Condition.SummonFriendAtLeft:
        //-------------------------------------------------------------
        // エネミーのIDがパラメータ1と等しく且つ、色がパラメータ2と等しい時
        //-------------------------------------------------------------
        case Condition.IsStillAndColor:
        //-------------------------------------------------------------
        // 戦国武器を装備している
        //-------------------------------------------------------------
        case Condition.EquipSengokuWeapon:
        //-------------------------------------------------------------
        // 戦国防具を装備している
        //-------------------------------------------------------------
        case Condition.EquipSengokuArmor:
        //-------------------------------------------------------------
        // ターゲットが指定したパッシブスキルを持っている
        //-------------------------------------------------------------
        case Condition.HasPassive:
        case Condition.DoesNotHavePassive:
        //-------------------------------------------------------------
        // N番目までのキャラクター
        //-------------------------------------------------------------
        case Condition.IsTopHPNum:
        case Condition.IsBottomHPNum:
        case Condition.IsTopHPPercent:
        case Condition.IsBottomHPPercent:
        //-------------------------------------------------------------
        // 今ターン敵を倒した
        //-------------------------------------------------------------
        case Condition.KilledEnemyThisTurn:
        //-------------------------------------------------------------
        // アクションxを使用することができる
        //-------------------------------------------------------------
        case Condition.UseActionNum:
        //-------------------------------------------------------------
        // 武器ゲージが指定した値と比較して大きい/等しい/より大きい/より小さい/等しい/より小さい
        //-------------------------------------------------------------
        case Condition.GreaterEqualWeaponGauge:
        case Condition.GreaterWeaponGauge:
        case Condition.LessWeaponGauge:
        case Condition.LessEqualWeaponGauge:
        //-------------------------------------------------------------
        // ターゲットのパラメータが使用者より大きい/より小さい
        //-------------------------------------------------------------
        case Condition.ParameterGreaterThanSelf:
        case Condition.ParameterLessThanSelf:
        //-------------------------------------------------------------
        // ターゲットのパラメータがN番目まで
        //-------------------------------------------------------------
        case Condition.IsTopAttack:
        case Condition.IsBottomAttack:
        case Condition.IsTopSpeed:
        case Condition.IsBottomSpeed:
        //-------------------------------------------------------------
        // 性別(0:男 1:女)
        //-------------------------------------------------------------
        case Condition.Sex:
        //-------------------------------------------------------------
        // 職業(param1:職業)
        //-------------------------------------------------------------
        case Condition.Job:
        //-------------------------------------------------------------
        // ユニットの列
        //-------------------------------------------------------------
        case Condition.LeftColumn:      // 左列
        case Condition.MiddleColumn:    // 中列
        case Condition.RightColumn:     // 右列
        //-------------------------------------------------------------
        // チャージ中
        //-------------------------------------------------------------
        case Condition.IsCharge:
            // All per-actor conditions share this path. A null candidate list fails at once.
            // Otherwise GetMeetTargetList keeps the candidates that pass, using the acting unit's
            // parent or itself as reference, and stores them in targetList. IsMeetTarget then
            // turns their count into the answer.
            switch( target )
            {
            case Target.ConditionNumGreater:
            case Target.ConditionNumLess:
            case Target.ConditionNumGreaterNotMyself:
            case Target.ConditionNumLessNotMyself:
                // For the ConditionNum kinds, targetList already holds the inner entry's matches,
                // minus selfData for the NotMyself forms.
                retList = targetList;
                break;
            default :
                // Candidates are built around parentData rather than selfData, so Self means the
                // parent side when one is given.
                retList = GetTargetCadidateList( playerData, enemyData, parentData, targetActor );
                break;
            }
            if( retList == null )
            {
                return false;
            }
            else
            {
                targetList = GetMeetTargetList( retList, playerData, enemyData, ( selfData == null ) ? null : selfData.GetParentOrSelf() );

                return IsMeetTarget( targetList, retList );
            }

        //-------------------------------------------------------------
        // 「値」が パラメータ1と等しい
        //-------------------------------------------------------------
        case Condition.EqualValue:
            // Negative values are allowed here, unlike the other value tests. DungeonTurnRemain's
            // -1 can be matched with conditionParam1 -1.
            return ( value == conditionParam1 );

        //-------------------------------------------------------------
        // 「値」が パラメータ1以上
        //-------------------------------------------------------------
        case Condition.GreaterValue:
            // Negative values fail, so an unlimited dungeon's -1 never passes GreaterValue or
            // LessValue. Example: BattleTurn 5 with conditionParam1 3 passes.
            return ( value >= 0 && value >= conditionParam1 );

        //-------------------------------------------------------------
        // 「値」が　パラメータ1以下
        //-------------------------------------------------------------
        case Condition.LessValue:
            return ( value >= 0 && value <= conditionParam1 );

        //-------------------------------------------------------------
        // 「値」が　パラメータ1の倍数かつ、「値」÷パラメータ1の剰余がパラメータ2
        //-------------------------------------------------------------
        case Condition.MultipleValue:
            // conditionParam1 must be positive, which keeps the modulo away from zero. Example:
            // value 7, conditionParam1 3, conditionParam2 1 gives 7 % 3 = 1 and passes. Exact
            // multiples of 3 need conditionParam2 0.
            return ( value >= 0 && conditionParam1 > 0 && ( value % conditionParam1 ) == conditionParam2 );

        }

        // Reached by conditions with no case above, such as Reserved ones.
        return false;
    }

    //------------------------------------------------------------------------
    // 条件に合致するターゲットかどうかを判定
    //------------------------------------------------------------------------
    bool IsMeetTarget( BattleActorData[] targetList, BattleActorData[] candidate )
    {
        // cnt is the array length. GetMeetTargetList sizes that array by its first match count,
        // even when a ranking cap leaves later slots unfilled.
        int cnt = ( targetList != null )? targetList.Length : 0;

        switch( target )
        {
        //-------------------------------------------------------------
        // 自身
        case Target.Self:
        // ターゲット
        case Target.Target:
        // 指定した敵
        case Target.EnemyID:
        // 指定したプレイヤー
        case Target.PlayerID:
            // One match is enough here. GetMeetTargetList returns null, not an empty array, when
            // nothing matched.
            return ( targetList != null );

        //-------------------------------------------------------------
        // 敵全体
        case Target.EnemyAll:
        // プレイヤー全体
        case Target.PlayerAll:
            // Every candidate slot must match. cnt is compared with the full candidate length,
            // null or dead slots included. An empty candidate array passes, since a null result
            // counts as 0 and equals length 0.
            return ( cnt == ( candidate != null ? candidate.Length : 0 ) );

        //-------------------------------------------------------------
        // 敵参照(以上)
        case Target.EnemyNumGreater:
            // With targetParam1 0 the Greater forms pass as soon as a candidate list exists, even
            // with no matches.
            return ( cnt >= targetParam1 );
        // プレイヤー参照(以上)
        case Target.PlayerNumGreater:
            return ( cnt >= targetParam1 );

        //-------------------------------------------------------------
        // 敵参照(以下)
        case Target.EnemyNumLess:
            // The Less forms accept zero matches. With targetParam1 1, none or one match passes.
            return ( cnt <= targetParam1 );
        // プレイヤー参照(以下)
        case Target.PlayerNumLess:
            return ( cnt <= targetParam1 );

        //-------------------------------------------------------------
        // 敵ボス参照(以上)
        case Target.EnemyBossNumGreater:
            return ( cnt >= targetParam1 );

        //-------------------------------------------------------------
        // 敵参照(自分以外)
        case Target.EnemyNotSelfNumGreater:
            return ( cnt >= targetParam1 );
        case Target.EnemyNotSelfNumLess:
            return ( cnt <= targetParam1 );

        //-------------------------------------------------------------
        // 条件(以上)
        case Target.ConditionNumGreater:
            // The ConditionNum kinds read the count from targetParam2, since targetParam1 holds
            // the inner entry index.
            return ( cnt >= targetParam2 );
        case Target.ConditionNumGreaterNotMyself:
            return ( cnt >= targetParam2 );

        //-------------------------------------------------------------
        // 条件(以下)
        case Target.ConditionNumLess:
            // Unlike the plain Less forms, zero matches fail. With targetParam2 2, one or two
            // matches pass.
            return ( cnt > 0 && cnt <= targetParam2 );
        case Target.ConditionNumLessNotMyself:
            return ( cnt > 0 && cnt <= targetParam2 );
        }

        return false;
    }

    //------------------------------------------------------------------------
    // 並び替え用に比較を行います。
    //------------------------------------------------------------------------
    static private int CompareByHP_ASC( BattleActorData a, BattleActorData b )
    {
        // Comparers for List.Sort. The ASC forms put the smallest value first and the DESC forms
        // the largest. Integer subtraction gives the sign directly.
        return ( a.GetHP() - b.GetHP() );
    }
    static private int CompareByHP_DESC( BattleActorData a, BattleActorData b )
    {
        return ( b.GetHP() - a.GetHP() );
    }
    static private int CompareByHPPercent_ASC( BattleActorData a, BattleActorData b )
    {
        // Ratios are subtracted and scaled by 1,000,000 before flooring to an int sign. For
        // example, 0.75 against 0.5 gives 250000.
        return Mathf.FloorToInt( ( (float)a.GetHP() / (float)a.GetMaxHP() - (float)b.GetHP() / (float)b.GetMaxHP() ) * 1000000 );
    }
    static private int CompareByHPPercent_DESC( BattleActorData a, BattleActorData b )
    {
        return Mathf.FloorToInt( ( (float)b.GetHP() / (float)b.GetMaxHP() - (float)a.GetHP() / (float)a.GetMaxHP() ) * 1000000 );
    }

    static private int CompareByAttack_ASC( BattleActorData a, BattleActorData b )
    {
        return ( a.GetAttack( false ) - b.GetAttack( false ) );
    }
    static private int CompareByAttack_DESC( BattleActorData a, BattleActorData b )
    {
        return ( b.GetAttack( false ) - a.GetAttack( false ) );
    }

    static private int CompareBySpeed_ASC( BattleActorData a, BattleActorData b )
    {
        return ( a.GetSpeed() - b.GetSpeed() );
    }
    static private int CompareBySpeed_DESC( BattleActorData a, BattleActorData b )
    {
        return ( b.GetSpeed() - a.GetSpeed() );
    }

    //------------------------------------------------------------------------
    // 候補から、条件を満たすものを抽出する
    //------------------------------------------------------------------------
    BattleActorData[] GetMeetTargetList( BattleActorData[] candidate, BattlePlayerData[] playerData, BattleEnemyData[] enemyData, BattleActorData selfData )
    {
        // Returns the candidates that pass IsMeetCondition as an array, or null when candidate is
        // null or nothing passes.
        if( candidate == null )
        {
            return null;
        }
        
        int cnt = 0;
        int i;
        
        List<BattleActorData> meetList = new List<BattleActorData>();
        for( i = 0; i < candidate.Length; i++ )
        {
            if( IsMeetCondition( candidate[ i ], playerData, enemyData, selfData ) == true )
            {
                meetList.Add( candidate[ i ] );
                cnt++;
            }
        }

        // 10000 means no limit. A cap applies only to ranking conditions when conditionParam1 uses
        // the range form (above 11), conditionParam2 is positive, and more actors matched than
        // conditionParam2. The matches are then sorted best-first for that ranking and only
        // conditionParam2 are kept. Example: five matches, conditionParam2 2, IsTopSpeed keeps the
        // two fastest.
        int extractNum = 10000;
        if( conditionParam1 > 11 && conditionParam2 > 0 && cnt > conditionParam2 )
        {
            if( condition == Condition.IsTopHPNum )
            {
                extractNum = conditionParam2;
                meetList.Sort( (x,y) => { return CompareByHP_DESC(x, y); } );
            }
            else if( condition == Condition.IsBottomHPNum )
            {
                extractNum = conditionParam2;
                meetList.Sort( (x,y) => { return CompareByHP_ASC(x, y); } );
            }
            else if( condition == Condition.IsTopHPPercent )
            {
                extractNum = conditionParam2;
                meetList.Sort( (x,y) => { return CompareByHPPercent_DESC(x, y); } );
            }
            else if( condition == Condition.IsBottomHPPercent )
            {
                extractNum = conditionParam2;
                meetList.Sort( (x,y) => { return CompareByHPPercent_ASC(x, y); } );
            }
            else if( condition == Condition.IsTopAttack )
            {
                extractNum = conditionParam2;
                meetList.Sort( (x,y) => { return CompareByAttack_DESC(x, y); } );
            }
            else if( condition == Condition.IsBottomAttack )
            {
                extractNum = conditionParam2;
                meetList.Sort( (x,y) => { return CompareByAttack_ASC(x, y); } );
            }
            else if( condition == Condition.IsTopSpeed )
            {
                extractNum = conditionParam2;
                meetList.Sort( (x,y) => { return CompareBySpeed_DESC(x, y); } );
            }
            else if( condition == Condition.IsBottomSpeed )
            {
                extractNum = conditionParam2;
                meetList.Sort( (x,y) => { return CompareBySpeed_ASC(x, y); } );
            }
        }

        if( cnt > 0 )
        {
            // The array is sized by the first count. When the cap stops the loop early, the
            // remaining slots stay null and the length still equals the first count.
            BattleActorData[] retList = new BattleActorData[ cnt ];

            cnt = 0;
            for( i = 0; i < meetList.Count; i++ )
            {
                // Each kept actor is tested a second time, in sorted order, before it is copied.
                if( IsMeetCondition( meetList[ i ], playerData, enemyData, selfData ) == true )
                {
                    retList[ cnt++ ] = meetList[ i ];
                }

                // Checked after each actor, so at most extractNum slots are filled.
                if( cnt >= extractNum ) { break; }
            }

            return retList;
        }

        return null;
    }

    //------------------------------------------------------------------------
    // キャラクターが条件を満たしているかどうかを判定します。
    //------------------------------------------------------------------------
    bool IsMeetCondition( BattleActorData actor, BattlePlayerData[] playerData, BattleEnemyData[] enemyData, BattleActorData selfData )
    {
        // Answers for one actor, and null or invalid actors never match. Cases that break instead
        // of returning, such as enemies in player-only tests, end at false.
        if( actor == null || actor.isValid() == false )
        {
            return false;
        }

        switch( condition )
        {
        //-------------------------------------------------------------
        // 前列
        //-------------------------------------------------------------
        case Condition.FrontLine:
            // Dead actors are never on a line. Players read posID.line and enemies nLine; any
            // other actor type falls to false.
            if( actor.isLiving == true )
            {
                if( actor is BattlePlayerData )
                {
                    PlayerPosID lancerPos = ( actor as BattlePlayerData ).posID;
                    return ( lancerPos.line == PlayerLine.Front );
                }
                else if( actor is BattleEnemyData )
                {
                    return ( ( actor as BattleEnemyData ).nLine == EnemyLine.Front );
                }
            }
            break;
        //-------------------------------------------------------------
        // 中列
        //-------------------------------------------------------------
        case Condition.MiddleLine:
            if( actor.isLiving == true )
            {
                if( actor is BattlePlayerData )
                {
                    PlayerPosID lancerPos = ( actor as BattlePlayerData ).posID;
                    return ( lancerPos.line == PlayerLine.Middle );
                }
                else if( actor is BattleEnemyData )
                {
                    return ( ( actor as BattleEnemyData ).nLine == EnemyLine.Middle );
                }
            }
            break;
        //-------------------------------------------------------------
        // 後列
        //-------------------------------------------------------------
        case Condition.BackLine:
            if( actor.isLiving == true )
            {
                if( actor is BattlePlayerData )
                {
                    PlayerPosID lancerPos = ( actor as BattlePlayerData ).posID;
                    return ( lancerPos.line == PlayerLine.Back );
                }
                else if( actor is BattleEnemyData )
                {
                    return ( ( actor as BattleEnemyData ).nLine == EnemyLine.Back );
                }
            }
            break;
        //-------------------------------------------------------------
        // HP判定(より大きい)
        //-------------------------------------------------------------
        case Condition.GreaterHP:
            // Percent test without division: HP*100 against MaxHP*conditionParam1. Example: 30 of
            // 120 HP with conditionParam1 25 gives 3000 against 3000. GreaterEqualHP and
            // LessEqualHP pass; GreaterHP and LessHP fail.
            return ( actor.isLiving && ( actor.GetHP() * 100 > actor.GetMaxHP() * conditionParam1 ) );

        //-------------------------------------------------------------
        // HP判定(以上)
        //-------------------------------------------------------------
        case Condition.GreaterEqualHP:
            return ( actor.isLiving && ( actor.GetHP() * 100 >= actor.GetMaxHP() * conditionParam1 ) );

        //-------------------------------------------------------------
        // HP判定(より小さい)
        //-------------------------------------------------------------
        case Condition.LessHP:
            return ( actor.isLiving && ( actor.GetHP() * 100 < actor.GetMaxHP() * conditionParam1 ) );

        //-------------------------------------------------------------
        // HP判定(以下)
        //-------------------------------------------------------------
        case Condition.LessEqualHP:
            return ( actor.isLiving && ( actor.GetHP() * 100 <= actor.GetMaxHP() * conditionParam1 ) );

        //-------------------------------------------------------------
        // HP数判定(より大きい)
        //-------------------------------------------------------------
        case Condition.GreaterHPNum:
            // Raw HP points against conditionParam1, still only for living actors.
            return ( actor.isLiving && actor.GetHP() > conditionParam1 );

        //-------------------------------------------------------------
        // HP数判定(以上)
        //-------------------------------------------------------------
        case Condition.GreaterEqualHPNum:
            return ( actor.isLiving && actor.GetHP() >= conditionParam1 );

        //-------------------------------------------------------------
        // HP数判定(より小さい)
        //-------------------------------------------------------------
        case Condition.LessHPNum:
            return ( actor.isLiving && actor.GetHP() < conditionParam1 );

        //-------------------------------------------------------------
        // HP数判定(以下)
        //-------------------------------------------------------------
        case Condition.LessEqualHPNum:
            return ( actor.isLiving && actor.GetHP() <= conditionParam1 );

        //-------------------------------------------------------------
        // 死んでいる
        //-------------------------------------------------------------
        case Condition.Dead:
            // Dead and Living read the flags directly, with no HP comparison.
            return actor.isDead;

        //-------------------------------------------------------------
        // 生きている
        //-------------------------------------------------------------
        case Condition.Living:
            return actor.isLiving;

        //-------------------------------------------------------------
        // 特定状態である
        //-------------------------------------------------------------
        case Condition.Status:
            // 生きているか
            if( actor.isLiving == false )
            {
                return false;
            }

            // 状態異常のステータスを判定
            if( conditionParam1 == 0 )
            {
                // 味方or敵状態の判定
                switch( conditionParam2 )
                {
                // conditionParam2 1 means any positive effect, 2 any negative effect, and any
                // other value any effect at all.
                case 1:
                    return actor.isExistSpecialEffectPlusAny();
                case 2:
                    return actor.isExistSpecialEffectMinusAny();
                default:
                    return actor.isExistSpecialEffectAny();
                }
            }
            else
            {
                // A nonzero conditionParam1 is cast to SpecialEffectType and passed through
                // SpecialEffectType_Extension.Conv before the lookup.
                return actor.isExistSpecialEffect( SpecialEffectType_Extension.Conv( (SpecialEffectType)conditionParam1 ) );
            }

        //-------------------------------------------------------------
        // レベルがparam1以上
        //-------------------------------------------------------------
        case Condition.GreaterLevel:
            // Living actors only. Dead actors fail even if their level qualifies.
            return ( actor.isLiving && actor.GetLevel() >= conditionParam1 );

        //-------------------------------------------------------------
        // レベルがparam1以下
        //-------------------------------------------------------------
        case Condition.LessLevel:
            return ( actor.isLiving && actor.GetLevel() <= conditionParam1 );

        //-------------------------------------------------------------
        // レベルがparam1の倍数 かつ 剰余がparam2と一致する
        //-------------------------------------------------------------
        case Condition.MultipleLevel:
            // Example: level 15, conditionParam1 5, conditionParam2 0 passes; level 16 needs
            // conditionParam2 1. conditionParam1 0 or less fails.
            return ( actor.isLiving && ( conditionParam1 > 0 && ( actor.GetLevel() % conditionParam1 ) == conditionParam2 ) );

        //-------------------------------------------------------------
        // 自身の前列に味方が居る
        //-------------------------------------------------------------
        case Condition.ExistFriendAtFront:
            if( actor is BattlePlayerData )
            {
                // Front is y + 1, back y - 1, right x + 1, left x - 1. The neighbour must be
                // living and not isSpy; a null lookup fails. Enemy actors break to false.
                return isLivingFriendPlayer( BattlePlayerDataExtension.GetPlayerFromPos( playerData, ( actor as BattlePlayerData ).posID.x, ( actor as BattlePlayerData ).posID.y + 1, true ) );
            }
            break;
        //-------------------------------------------------------------
        // 自身の後列に味方が居る
        //-------------------------------------------------------------
        case Condition.ExistFriendAtBack:
            if( actor is BattlePlayerData )
            {
                return isLivingFriendPlayer( BattlePlayerDataExtension.GetPlayerFromPos( playerData, ( actor as BattlePlayerData ).posID.x, ( actor as BattlePlayerData ).posID.y - 1, true ) );
            }
            break;
        //-------------------------------------------------------------
        // 自身の右に味方が居る
        //-------------------------------------------------------------
        case Condition.ExistFriendAtRight:
            if( actor is BattlePlayerData )
            {
                return isLivingFriendPlayer( BattlePlayerDataExtension.GetPlayerFromPos( playerData, ( actor as BattlePlayerData ).posID.x + 1, ( actor as BattlePlayerData ).posID.y, true ) );
            }
            break;
        //-------------------------------------------------------------
        // 自身の左に味方が居る
        //-------------------------------------------------------------
        case Condition.ExistFriendAtLeft:
            if( actor is BattlePlayerData )
            {
                return isLivingFriendPlayer( BattlePlayerDataExtension.GetPlayerFromPos( playerData, ( actor as BattlePlayerData ).posID.x - 1, ( actor as BattlePlayerData ).posID.y, true ) );
            }
            break;
        //-------------------------------------------------------------
        // 自身の前列に味方が居る、死亡時の味方召喚スキルが発動可能である
        //-------------------------------------------------------------
        case Condition.SummonFriendAtFront:
            if( actor is BattlePlayerData )
            {
                PlayerPosID pos = ( actor as BattlePlayerData ).posID;
                // This lookup passes false as the last argument, unlike ExistFriend. isSummonable
                // accepts a null neighbour, so the y < 2 bound is what rejects a position beyond
                // coordinate 2. The other three directions bound x or y to 0..2 the same way.
                return ( pos.y < 2 && isSummonable( BattlePlayerDataExtension.GetPlayerFromPos( playerData, ( actor as BattlePlayerData ).posID.x, ( actor as BattlePlayerData ).posID.y + 1, false ) ) );
            }
            break;
        //-------------------------------------------------------------
        // 自身の後列に味方が居る、死亡時の味方召喚スキルが発動可能である
        //-------------------------------------------------------------
        case Condition.SummonFriendAtBack:
            if( actor is BattlePlayerData )
            {
                PlayerPosID pos = ( actor as BattlePlayerData ).posID;
                return ( pos.y > 0 && isSummonable( BattlePlayerDataExtension.GetPlayerFromPos( playerData, ( actor as BattlePlayerData ).posID.x, ( actor as BattlePlayerData ).posID.y - 1, false ) ) );
            }
            break;
        //-------------------------------------------------------------
        // 自身の右に味方が居る、死亡時の味方召喚スキルが発動可能である
        //-------------------------------------------------------------
        case Condition.SummonFriendAtRight:
            if( actor is BattlePlayerData )
            {
                PlayerPosID pos = ( actor as BattlePlayerData ).posID;
                return ( pos.x < 2 && isSummonable( BattlePlayerDataExtension.GetPlayerFromPos( playerData, ( actor as BattlePlayerData ).posID.x + 1, ( actor as BattlePlayerData ).posID.y, false ) ) );
            }
            break;
        //-------------------------------------------------------------
        // 自身の左に味方が居る、死亡時の味方召喚スキルが発動可能である
        //-------------------------------------------------------------
        case Condition.SummonFriendAtLeft:
            if( actor is BattlePlayerData )
            {
                PlayerPosID pos = ( actor as BattlePlayerData ).posID;
                return ( pos.x > 0 && isSummonable( BattlePlayerDataExtension.GetPlayerFromPos( playerData, ( actor as BattlePlayerData ).posID.x - 1, ( actor as BattlePlayerData ).posID.y, false ) ) );
            }
            break;
        //-------------------------------------------------------------
        // ボスである
        //-------------------------------------------------------------
        case Condition.Boss:
            // Only enemies carry isBoss; players always fail.
            return ( ( actor is BattleEnemyData ) && ( actor as BattleEnemyData ).isBoss );

        //-------------------------------------------------------------
        // 種族がparam1と等しい
        //-------------------------------------------------------------
        case Condition.Race:
            // No living check, so dead actors of the race still match.
            return ( actor.GetRaceID() == conditionParam1 );

        //-------------------------------------------------------------
        // 武器を装備している
        //-------------------------------------------------------------
        case Condition.EquipWeapon:
            if( actor is BattlePlayerData )
            {
                // Both the weapon holder and its inner weapon must be present. Enemies fall to
                // false.
                return ( ( actor as BattlePlayerData ).weapon != null && ( actor as BattlePlayerData ).weapon.weapon != null );
            }
            break;
        //-------------------------------------------------------------
        // 移動しなかった
        //-------------------------------------------------------------
        case Condition.NotMove:
            if( actor is BattlePlayerData )
            {
                // No living check: a dead player whose position equals posIDPrev still passes.
                return ( ( actor as BattlePlayerData ).posID == ( actor as BattlePlayerData ).posIDPrev );
            }
            break;
        //-------------------------------------------------------------
        // クリティカルが発生している
        //-------------------------------------------------------------
        case Condition.Critical:
            return actor.isCritical;

        //-------------------------------------------------------------
        // エネミーのIDがパラメータ1と等しく且つ、色がパラメータ2と等しい時
        //-------------------------------------------------------------
        case Condition.IsStillAndColor:
            if( actor is BattleEnemyData )
            {
                BattleEnemyData target = actor as BattleEnemyData;
                // Enemies only. A negative conditionParam2 skips the color check.
                return ( target.enemyData.nImageID == conditionParam1 && ( conditionParam2 < 0 || target.enemyData.nColorID == conditionParam2 ) );
            }
            break;
        //-------------------------------------------------------------
        // プレイヤー戦国武器装備
        //-------------------------------------------------------------
        case Condition.EquipSengokuWeapon:
            if( actor is BattlePlayerData )
            {
                // Slot 1 is tested for weapons and slot 2 for armor. Each needs both the slot and
                // its sengokuEquip to be set.
                return ( ( actor as BattlePlayerData ).playerData.equipedSWeapon1 != null && ( actor as BattlePlayerData ).playerData.equipedSWeapon1.sengokuEquip != null );
            }
            break;
        //-------------------------------------------------------------
        // プレイヤー戦国防具装備
        //-------------------------------------------------------------
        case Condition.EquipSengokuArmor:
            if( actor is BattlePlayerData )
            {
                return ( ( actor as BattlePlayerData ).playerData.equipedSWeapon2 != null && ( actor as BattlePlayerData ).playerData.equipedSWeapon2.sengokuEquip != null );
            }
            break;
        //-------------------------------------------------------------
        // ターゲットが指定したパッシブスキルを持っている
        //-------------------------------------------------------------
        case Condition.HasPassive:
            {
                // GetPassiveSkillList(true) is scanned for an id equal to conditionParam1,
                // skipping null entries. There is no living check.
                foreach( ConstPassiveSkill v in actor.GetPassiveSkillList( true ) )
                {
                    if( v != null && v.id == conditionParam1)
                    {
                        return true;
                    }
                }
            }
            break;
        case Condition.DoesNotHavePassive:
            {
                // Mirror of HasPassive: true unless a matching id is found, so an actor with an
                // empty list passes.
                foreach( ConstPassiveSkill v in actor.GetPassiveSkillList( true ) )
                {
                    if( v != null && v.id == conditionParam1)
                    {
                        return false;
                    }
                }
            }
            return true;
        //-------------------------------------------------------------
        // 対象N番目まで条件
        //-------------------------------------------------------------
        case Condition.IsTopHPNum:
        case Condition.IsBottomHPNum:
        case Condition.IsTopAttack:
        case Condition.IsBottomAttack:
        case Condition.IsTopSpeed:
        case Condition.IsBottomSpeed:
            {
                // Ranks the actor's HP, attack or speed among its own side. Dead actors fail. The
                // pool holds every non-null side entry with HP above 0, whether or not it was a
                // candidate.
                if( actor.isDead )
                {
                    return false;
                }

                List < int > ckList = new List<int>();
                if( actor is BattleEnemyData )
                {
                    // Enemy speed uses GetBattleSpeed() with no arguments. Player speed passes
                    // playerData to GetBattleSpeed.
                    foreach( BattleEnemyData v in enemyData )
                    {
                        if( v != null && v.GetHP() > 0 )
                        {
                            switch( condition )
                            {
                                case Condition.IsTopHPNum:
                                case Condition.IsBottomHPNum:
                                    ckList.Add( v.GetHP( ) );
                                    break;
                                case Condition.IsTopAttack:
                                case Condition.IsBottomAttack:
                                    ckList.Add( v.GetAttack( false ) );
                                    break;
                                case Condition.IsTopSpeed:
                                case Condition.IsBottomSpeed:
                                    ckList.Add( v.GetBattleSpeed() );
                                    break;
                            }
                        }
                    }
                }
                if( actor is BattlePlayerData )
                {
                    foreach( BattlePlayerData v in playerData )
                    {
                        if( v != null && v.GetHP() > 0 )
                        {
                            switch( condition )
                            {
                                case Condition.IsTopHPNum:
                                case Condition.IsBottomHPNum:
                                    ckList.Add( v.GetHP( ) );
                                    break;
                                case Condition.IsTopAttack:
                                case Condition.IsBottomAttack:
                                    ckList.Add( v.GetAttack( false ) );
                                    break;
                                case Condition.IsTopSpeed:
                                case Condition.IsBottomSpeed:
                                    ckList.Add( v.GetBattleSpeed( playerData ) );
                                    break;
                            }
                        }
                    }
                }

                // An empty pool fails before any index is read.
                if( ckList.Count == 0 )
                {
                    return false;
                }
                else
                {
                    //0の場合はParamTopから何%であるか比較する。
                    //それ以上の場合は上からN体目とみなす
                    //1、上位n体だったらtrue
                    //2、下位n体だったらtrue
                    //3、上位(param1～param2)%だったらtrue
                    //4、下位(param1～param2)%だったらtrue
                    if( condition == Condition.IsTopHPNum || condition == Condition.IsTopAttack || condition == Condition.IsTopSpeed )
                    {
                        // Top sorts descending so index 0 is the highest. Bottom sorts ascending
                        // so index 0 is the lowest.
                        ckList.Sort( (x,y) => { return y.CompareTo(x); } );
                    }
                    else
                    {
                        ckList.Sort( (x,y) => { return x.CompareTo(y); } );
                    }

                    // The actor's own value, computed the same way as the pool entries so ties
                    // compare equal.
                    int nP1 = 0;       // 比較する自身の値
                    switch( condition )
                    {
                    case Condition.IsTopHPNum:
                    case Condition.IsBottomHPNum:
                        nP1 = actor.GetHP();
                        break;
                    case Condition.IsTopAttack:
                    case Condition.IsBottomAttack:
                        nP1 = actor.GetAttack(false);
                        break;
                    case Condition.IsTopSpeed:
                    case Condition.IsBottomSpeed:
                        if( actor is BattlePlayerData )
                            nP1 = ( actor as BattlePlayerData ).GetBattleSpeed( playerData );
                        else
                            nP1 = ( actor as BattleEnemyData ).GetBattleSpeed();
                        break;
                    }

                    //体数指定
                    if( conditionParam1 > 11 )
                    {
                        // Two-digit form: the tens digit is the first rank and the units digit the
                        // last, both 1-based. Example: conditionParam1 13 for IsTopAttack passes
                        // when the actor's attack lies between the 1st and 3rd highest, ties
                        // included.
                        int n1 = conditionParam1 / 10;
                        int n2 = conditionParam1 % 10;
                        //体数が多かった場合は1番目を対象とする
                        if( n2 > ckList.Count )
                        {
                            // When the last rank exceeds the pool, the range slides down to end at
                            // the last entry, keeping its width but not going below rank 1.
                            // Example: 35 with a pool of 3 gives n1 = max(1, 3 - 2) = 1 and n2 =
                            // 3.
                            n1 = System.Math.Max( 1, n1 - ( n2 - ckList.Count ) );
                            n2 = ckList.Count;
                        }

                        if( condition == Condition.IsTopHPNum || condition == Condition.IsTopAttack || condition == Condition.IsTopSpeed )
                        {
                            // Top needs the actor's value to be at most the n1-th and at least the
                            // n2-th value. Bottom reverses both inequalities.
                            return ( ckList[ n1 - 1 ] >= nP1 && nP1 >= ckList[ n2 - 1 ] );
                        }
                        else
                        {
                            return ( ckList[ n1 - 1 ] <= nP1 && nP1 <= ckList[ n2 - 1 ] );
                        }
                    }
                    //％指定
                    else
                    {
                        //ダウン状態等、存在しない（item＝0）対象は処理から除外
                        if( conditionParam1 > ckList.Count )
                        {
                            // A rank beyond the pool size compares with the last entry, so the
                            // lowest (or highest for Bottom) value matches.
                            return ckList[ ckList.Count - 1 ] == nP1;
                        }
                        else
                        {
                            // Single-rank form: the actor matches when its value equals the value
                            // at rank conditionParam1. Example: pool 50, 40, 30 for IsTopHPNum
                            // with conditionParam1 2 matches an actor at 40 HP.
                            return ckList[ conditionParam1 - 1 ] == nP1;
                        }
                    }
                }

            }
        case Condition.IsTopHPPercent:
        case Condition.IsBottomHPPercent:
            {
                // Same scheme on HP ratios. Pool entries with zero max HP are left out, so no
                // ratio divides by zero.
                if( actor.isDead )
                {
                    return false;
                }

                List < float > ckList = new List<float>();
                if( actor is BattleEnemyData )
                {
                    foreach( BattleEnemyData v in enemyData )
                    {
                        if( v != null && v.GetHP() > 0 && v.GetMaxHP() > 0 )
                        {
                            ckList.Add( (float)v.GetHP() / (float)v.GetMaxHP() );
                        }
                    }
                }
                if( actor is BattlePlayerData )
                {
                    foreach( BattlePlayerData v in playerData )
                    {
                        if( v != null && v.GetHP() > 0 && v.GetMaxHP() > 0 )
                        {
                            ckList.Add( (float)v.GetHP() / (float)v.GetMaxHP() );
                        }
                    }
                }

                if( ckList.Count == 0 )
                {
                    return false;
                }
                else
                {
                    //0の場合はParamTopから何%であるか比較する。
                    //それ以上の場合は上からN体目とみなす
                    //1、上位n体だったらtrue
                    //2、下位n体だったらtrue
                    //3、上位(param1～param2)%だったらtrue
                    //4、下位(param1～param2)%だったらtrue
                    if( condition == Condition.IsTopHPPercent )
                    {
                        ckList.Sort( (x,y) => { return y.CompareTo(x); } );
                    }
                    else
                    {
                        ckList.Sort( (x,y) => { return x.CompareTo(y); } );
                    }

                    //体数指定
                    if( conditionParam1 > 11 )
                    {
                        int n1 = conditionParam1 / 10;
                        int n2 = conditionParam1 % 10;
                        //体数が多かった場合は1番目を対象とする
                        if( n2 > ckList.Count )
                        {
                            n1 = System.Math.Max( 1, n1 - ( n2 - ckList.Count ) );
                            n2 = ckList.Count;
                        }
                        // The actor's own ratio, compared with the range endpoints exactly as in
                        // the integer version.
                        float nP1 = ( (float)actor.GetHP()) / ( (float)actor.GetMaxHP() );

                        if( condition == Condition.IsTopHPPercent )
                        {
                            return ( ckList[ n1 - 1 ] >= nP1 && nP1 >= ckList[ n2 - 1 ] );
                        }
                        else
                        {
                            return ( ckList[ n1 - 1 ] <= nP1 && nP1 <= ckList[ n2 - 1 ] );
                        }
                    }
                    //％指定
                    else
                    {
                        //ダウン状態等、存在しない（item＝0）対象は処理から除外
                        if( conditionParam1 > ckList.Count )
                        {
                            // Beyond the pool, both ratios are rounded to three decimals and must
                            // then be equal. float.Epsilon is far smaller than any nonzero gap.
                            return Math.Abs( Math.Round( ckList[ ckList.Count - 1 ], 3 ) - Math.Round( ( (float)actor.GetHP() ) / ( (float)actor.GetMaxHP() ), 3 ) ) <= float.Epsilon;
                        }
                        else
                        {
                            float nP1 = ( (float)actor.GetHP() ) / ( (float)actor.GetMaxHP() );
                            // Exact float equality is tried first. Failing that, ratios that agree
                            // to three decimals count as equal; for example, 0.3333 and 0.33329
                            // both round to 0.333.
                            if( ckList[ conditionParam1 - 1 ] == nP1 )
                            {
                                return true;
                            }
                            else
                            {
                                if( Math.Abs( Math.Round( ckList[ conditionParam1 - 1 ], 3 ) - Math.Round( ( (float)actor.GetHP() ) / ( (float)actor.GetMaxHP() ), 3 ) ) <= float.Epsilon )
                                {
                                    return true;
                                }
                            }
                            return false;
                        }
                    }
                }
            }
        //-------------------------------------------------------------
        // 今ターン敵を倒した
        //-------------------------------------------------------------
        case Condition.KilledEnemyThisTurn:
            // Either the actor's own flag or its parent's flag passes, so a child unit shares its
            // parent's kill.
            return ( actor.killedEnemyThisTurn == true || actor.GetParentOrSelf().killedEnemyThisTurn == true );
        //-------------------------------------------------------------
        // アクションxを使用することができる
        //-------------------------------------------------------------
        case Condition.UseActionNum:
            {
                BattleActorData parentActorData = actor.GetParentOrSelf();
                // Example: conditionParam1 2 reads useActionFlag[1]. A null array, 0, a negative
                // value or an index past the array's length fails.
                return parentActorData.useActionFlag != null && conditionParam1 > 0 && conditionParam1 <= parentActorData.useActionFlag.Length && parentActorData.useActionFlag[ conditionParam1 - 1 ];
            }
        //-------------------------------------------------------------
        // 武器ゲージがparam1より大きい
        //-------------------------------------------------------------
        case Condition.GreaterWeaponGauge:
            if( actor.isLiving == true && actor is BattlePlayerData )
            {
                BattlePlayerData playerActor = actor as BattlePlayerData;
                // Living players with an equipped weapon only. Example: gauge 100 with
                // conditionParam1 100 passes GreaterEqual and fails Greater.
                return ( playerActor.weapon != null && playerActor.weapon.weapon != null && ( playerActor.nWeaponWaitSetupPercent > conditionParam1 ) );
            }
            break;
        //-------------------------------------------------------------
        // 武器ゲージがparam1以上
        //-------------------------------------------------------------
        case Condition.GreaterEqualWeaponGauge:
            if( actor.isLiving == true && actor is BattlePlayerData )
            {
                BattlePlayerData playerActor = actor as BattlePlayerData;
                return ( playerActor.weapon != null && playerActor.weapon.weapon != null && playerActor.nWeaponWaitSetupPercent >= conditionParam1);
            }
            break;
        //-------------------------------------------------------------
        // 武器ゲージがparam1より小さい
        //-------------------------------------------------------------
        case Condition.LessWeaponGauge:
            if( actor.isLiving == true && actor is BattlePlayerData )
            {
                BattlePlayerData playerActor = actor as BattlePlayerData;
                return ( playerActor.weapon != null && playerActor.weapon.weapon != null && playerActor.nWeaponWaitSetupPercent < conditionParam1 );
            }
            break;
        //-------------------------------------------------------------
        // 武器ゲージが　パラメータ1以下
        //-------------------------------------------------------------
        case Condition.LessEqualWeaponGauge:
            if( actor.isLiving == true && actor is BattlePlayerData )
            {
                BattlePlayerData playerActor = actor as BattlePlayerData;
                return ( playerActor.weapon != null && playerActor.weapon.weapon != null && playerActor.nWeaponWaitSetupPercent <= conditionParam1 );
            }
            break;
        //-------------------------------------------------------------
        // ターゲットのパラメータが使用者より大きい
        //-------------------------------------------------------------
        case Condition.ParameterGreaterThanSelf:
        //-------------------------------------------------------------
        // ターゲットのパラメータが使用者より小さい
        //-------------------------------------------------------------
        case Condition.ParameterLessThanSelf:
            {
                // selfData here is the acting unit's parent or itself, passed in through
                // GetMeetTargetList. A dead actor or a missing reference fails.
                if( actor.isDead || selfData == null )
                {
                    return false;
                }

                int lancerParam = 0;
                int selfParam = 0;
                // Selector values other than 0, 1 and 2 leave both parameters at 0. Both
                // conditions then fail, since 0 is neither greater nor less than 0.
                switch( conditionParam1 )
                {
                case 0:    // HP
                    lancerParam = actor.GetHP();
                    selfParam = selfData.GetHP();
                    break;
                case 1:    // 攻撃力
                    lancerParam = actor.GetAttack( false );
                    selfParam = selfData.GetAttack( false );
                    break;
                case 2:    // 素早さ
                    // Speed is read per side: players through GetBattleSpeed(playerData),
                    // everything else as an enemy.
                    if( actor is BattlePlayerData )
                        lancerParam = ( actor as BattlePlayerData ).GetBattleSpeed( playerData );
                    else
                        lancerParam = ( actor as BattleEnemyData ).GetBattleSpeed();

                    if( selfData is BattlePlayerData )
                        selfParam = ( selfData as BattlePlayerData ).GetBattleSpeed( playerData );
                    else
                        selfParam = ( selfData as BattleEnemyData ).GetBattleSpeed();
                    break;
                }


                if( condition == Condition.ParameterGreaterThanSelf )
                {
                    return ( lancerParam > selfParam );
                }
                else
                {
                    return ( lancerParam < selfParam );
                }
            }
        //-------------------------------------------------------------
        // 性別(0:男 1:女)
        //-------------------------------------------------------------
        case Condition.Sex:
            if( actor.isLiving == true && actor is BattlePlayerData )
            {
                // conditionParam1 0 tests isMale and anything else tests isFemale. Enemies and
                // dead players fall to false.
                if( conditionParam1 == 0 )
                {
                    return ( ( actor as BattlePlayerData ).playerData.isMale );
                }
                else
                {
                    return ( ( actor as BattlePlayerData ).playerData.isFemale );
                }
            }
            break;
        //-------------------------------------------------------------
        // 職業(param1:職業)
        //-------------------------------------------------------------
        case Condition.Job:
            // Living players only. The comparison is against the starting job, not the current
            // one.
            return ( actor.isLiving == true && actor is BattlePlayerData && conditionParam1 == ( actor as BattlePlayerData ).playerData.nStartingJob );

        //-------------------------------------------------------------
        // 左列
        //-------------------------------------------------------------
        case Condition.LeftColumn:
            // Column tests apply only to living players. Enemies fall to false.
            if( actor.isLiving == true && actor is BattlePlayerData )
            {
                PlayerPosID posID = ( actor as BattlePlayerData ).posID;
                return ( posID.column == PlayerColumn.Left );
            }
            break;
        //-------------------------------------------------------------
        // 中列
        //-------------------------------------------------------------
        case Condition.MiddleColumn:
            if( actor.isLiving == true && actor is BattlePlayerData )
            {
                PlayerPosID posID = ( actor as BattlePlayerData ).posID;
                return ( posID.column == PlayerColumn.Middle );
            }
            break;
        //-------------------------------------------------------------
        // 右列
        //-------------------------------------------------------------
        case Condition.RightColumn:
            if( actor.isLiving == true && actor is BattlePlayerData )
            {
                PlayerPosID posID = ( actor as BattlePlayerData ).posID;
                return ( posID.column == PlayerColumn.Right );
            }
            break;

        //-------------------------------------------------------------
        // チャージ中か
        //-------------------------------------------------------------
        case Condition.IsCharge:
            // Living actors whose GetCharge is above 0.
            return actor.isLiving && actor.GetCharge() > 0;
        }

        // Reached by conditions with no case here and by cases that break out.
        return false;
    }

    //------------------------------------------------------------------------
    // 味方が生存しているか
    //------------------------------------------------------------------------
    bool isLivingFriendPlayer( BattlePlayerData playerData )
    {
        // A null player (no one at that position) fails. An occupant counts only when living and
        // not isSpy.
        if( playerData == null )
        {
            return false;
        }

        return ( ( playerData.isLiving == true && playerData.isSpy == false ) == true );
    }

    //------------------------------------------------------------------------
    // 指定位置のプレイヤーが死亡時召喚可能な状態かどうか
    //------------------------------------------------------------------------
    bool isSummonable( BattlePlayerData playerData )
    {
        // An empty position counts as summonable. An occupant qualifies only when not living and
        // flagged isDeadTurnStart.
        if( playerData == null )
        {
            return true;
        }

        return ( playerData.isLiving == false && playerData.isDeadTurnStart == true );
    }
}
