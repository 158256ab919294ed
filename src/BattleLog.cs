/*
 * Writes a readable battle record into a FileLog held in one static field, but only when
 * GameWorkData asks for the log to be sent. Open creates the log and Close drops it. Every writer
 * checks that field, so calls made while it is null do nothing. Higher-level writers format actors
 * through the private GetActor helpers and end in Write, WriteC, WriteFlush or LineSpace. RW
 * carries the log and the stage header count through saved data. Conditional methods are kept at a
 * call site only when OUTPUT_BATTLE_LOG is defined for the calling file.
 */
#define OUTPUT_BATTLE_LOG

using UnityEngine;

using System;
using System.IO;
///////////////////////////////////////////////////////////////////////////////////////////////////

////=========================================================================================
/// <summary>
/// 戦闘ログクラス
/// </summary>
////=========================================================================================
public class BattleLog
{





  /// <summary>
  /// ダンジョンのstage数 ステージヘッダを入れた回数
  /// </summary>
  public static int nStageHeaderCount;


  /// <summary>
  /// ダンジョンのstage数 ステージヘッダが入っていたら true
  /// </summary>
  public static bool bStageHeaderWritten;



  /// <summary>
  /// The current log, or null while logging is off or closed; every output helper below tests it
  /// before forwarding, so callers need no check of their own.
  /// </summary>
  private static FileLog fileLog;









//====================================================================================



  //-------------------------------------------------------
  // オープンとクローズ
  //-------------------------------------------------------
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void Open()
  {
    // Drops any earlier log reference before a new one is created, so a second Open does not keep
    // writing into the previous instance.
    Close();

    // When the game does not ask for the battle log, the log stays closed and all later writes are
    // skipped.
    if( GameWorkData.Instance.sendBattleLog == false )
      return;

    fileLog = FileLog.Create( null );

    // Only the written flag is reset here; nStageHeaderCount keeps its value until
    // WriteStageHeader or RW sets it.
    bStageHeaderWritten = false;
  }

  //----------------------------------------------------------------------------
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void Close()
  {
    if( fileLog != null )
    {
      // Closing only drops the reference, so text already collected can no longer be read through
      // GetMemoryLog.
      fileLog = null;
    }
  }

  //============================================
  public static bool IsOpen()
  {
    return ( fileLog != null );
  }

  // ログを取得
  public static string GetMemoryLog()
  {
    if( fileLog != null )
      return fileLog.szMemoryLog;

    return String.Empty;
  }

  // ログ圧縮
  public static string GetMemoryLog_Compressed()
  {
    // With the log closed, an empty string is what gets passed to FileLog.GetCompressedLog.
    return ( FileLog.GetCompressedLog( GetMemoryLog() ) );
  }

  //----------------------------------------------------------------------------
  public static void RW( DataRW data )
  {
    // Not Conditional, so save and load pass through here in every build. FileLog.RW may replace
    // the field, and the stage header count is stored after it, so that order must match between
    // writing and reading. bStageHeaderWritten is not part of the saved data.
    fileLog = FileLog.RW( fileLog, data );

    nStageHeaderCount = data.RW( nStageHeaderCount ); 
  }



  //-------------------------------------------------------
  // フォーマットを使った書き込み
  //-------------------------------------------------------
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteC( string format, params object[] param )
  {
    // WriteC, WriteFlush, Write and LineSpace are the only methods that send output to fileLog;
    // every higher-level writer funnels into them.
    if( fileLog != null )
      fileLog.WriteC( format, param );
  }


  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteFlush()
  {
    // Called before each attack or heal entry, so text from preceding WriteC calls is handed to
    // FileLog.WriteFlush before the new entry begins.
    if( fileLog != null )
      fileLog.WriteFlush();
  }

  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void Write( string format, params object[] param )
  {
    if( fileLog != null )
      fileLog.Write( format, param );
  }




  //-------------------------------
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void LineSpace( int nLine = 1 )
  {
    if( fileLog != null )
      fileLog.LineSpace( nLine );
  }



  //-------------------------------------------------------
  // 戦闘ログの書き込み
  //-------------------------------------------------------
  //==========================================
  // ステージ中の一回だけ呼ばれる
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteHeader()
  {
    // Header line with dungeon ID, stage name and turn limit, followed by one blank line.
    Write( "ダンジョン[{0}]:{1}:ターン制限 {2}",
      GameWorkData.Instance.stage.dungeonID,
      GameWorkData.Instance.GetDungeonStageName(),
      GameWorkData.Instance.stage.limitTurn );
    LineSpace(1);
  }

  //==========================================
  // ステージ開始前に呼ばれる
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteStageHeader()
  {
    // Blank lines surround the header. Assault events take the battle total from
    // assaultDungeonDetail.nBattleNum; other dungeons take it from dungeonDetail.battleNum.
    LineSpace(1);

    // 〜戦目、の表記はダンジョン上 1 origin なので
    // ステージの stage は 0 origin で記録されているため
    // 1加算して 1 origin に変換して表記する必要がある
    if( GameWorkData.Instance.stage.assaultEvent == true )
      Write( "----------{0}/{1}戦目----------",
        (GameWorkData.Instance.stage.stage + 1),
        GameWorkData.Instance.stage.assaultDungeonDetail.nBattleNum );
    else
      Write( "----------{0}/{1}戦目----------",
        (GameWorkData.Instance.stage.stage + 1),
        GameWorkData.Instance.stage.dungeonDetail.battleNum );
    // Stores the 0-based stage index, not the displayed number: for the first battle of five the
    // line reads 1/5 and nStageHeaderCount becomes 0.
    nStageHeaderCount = GameWorkData.Instance.stage.stage;
    // Marks that the current stage has a header; Open resets this flag.
    bStageHeaderWritten = true;
    LineSpace(1);
  }

  //==========================================
  static string GetActorPos( BattleActorData p )
  {
    if( p != null )
    {
      // Players are labelled by their position ID and enemies by row and horizontal slot; any
      // other actor type, or null, yields an empty string.
      if( p as BattlePlayerData != null )
      {
        return( ( p as BattlePlayerData).posID.ToString() );
      }
      else if( p as BattleEnemyData != null )
      {
        string szPos = string.Empty;
        BattleEnemyData eny = p as BattleEnemyData;
        switch( eny.nLine )
        {
        case EnemyLine.Front:   szPos += ("前列".Localize()); break;
        case EnemyLine.Middle:  szPos += ("中列".Localize()); break;
        case EnemyLine.Back:    szPos += ("後列".Localize()); break;
        }
        // Joins the localized row name to the horizontal index, e.g. a front-row enemy at horizon
        // 2 gives the front-row label followed by -2; a row value outside the three cases leaves
        // only -2.
        szPos = szPos + "-" + eny.nHorizon.ToString();

        return( szPos );
      }
    }

    return( string.Empty );
  }

  //==========================================
  static string GetActorName( BattleActorData p )
  {
    // Produces side, name and actor ID, e.g. a player actor with ID 3 becomes 武将[name(3)]; every
    // non-player actor is labelled 敵.
    return( p != null ? (
      string.Format( "{0}[{1}({2})]",
        ( p.actorID.isPlayer != false ? "武将" : "敵" ),
        p.GetName(),
        p.actorID.nActorID ) ) :
      string.Empty );
  }

  //==========================================
  static string GetActorBaseLog( BattleActorData p )
  {
    if( p != null )
    {
      string szClass = string.Empty;

      // The class text comes from the player's job or the enemy's race; other actor types keep an
      // empty class.
      if( p as BattlePlayerData != null )
      {
        szClass = (p as BattlePlayerData).playerData.job.name;
      }
      else if( p as BattleEnemyData != null )
      {
        szClass = (p as BattleEnemyData).race.name;
      }

      string sz =
        string.Format( "{0}[{1}]:LV {2}:HP {3}:攻 {4}:速 {5}",
          GetActorName(p),
          szClass,
          p.GetLevel(),
          p.GetMaxHP(),
          p.GetAttack(),
          p.GetSpeed() );

      // passive
      string szPassive = string.Empty;
      foreach( ConstPassiveSkill e in p.GetPassiveSkillList( true ) )
      {
        // Null entries and passives with an id of 0 or less are left out; when none remain, the 特性
        // section is omitted entirely.
        if( e != null && e.id > 0 )
          szPassive += string.Format( "[{0}]", e.name );
      }
      if( szPassive != string.Empty )
      {
        sz += ":特性" + szPassive;
      }

      return( sz );
    }

    return( string.Empty );
  }

  // HP情報
  //==========================================
  static string GetActorHPLog( BattleActorData p )
  {
    if( p != null )
    {
      string res =
        string.Format( "{0}:{1}:HP {2}/{3}",
          GetActorPos( p ),
          GetActorName( p ),
          p.GetHP(),
          p.GetMaxHP() );

      // 主人公なら武器情報を追加
      if( p as BattlePlayerData != null )
      {
        BattlePlayerData bp = p as BattlePlayerData;
        if( bp.weapon != null )
        {
          // Weapon gauge as the current setup value and an integer percentage of the weapon's
          // wait, e.g. 30 against a wait of 120 gives WP 30(25%); the division truncates.
          res += string.Format( ":WP {0}({1}%)",
            bp.nWeaponWaitSetup,
            (bp.nWeaponWaitSetup * 100) / bp.weapon.GetWait() );
        }
      }

      return( res );
    }

    return( string.Empty );
  }

  //==========================================
  static void WritePlayer1( string szPos, BattlePlayerData p )
  {
    if( p != null )
    {
      // One line per player: position label and base stats, then the weapon with its
      // customizations, both equipped sub weapons and the enlighten level, each section only when
      // present.
      string sz = szPos + ":" + GetActorBaseLog( p );

      if( p.weapon != null )
      {
        sz += string.Format( ":兵器[{0}]", p.weapon.name );

        for( int n=0; n<p.weapon.anCustomizeID.Length; n++ )
        {
          int nCustomize = p.weapon.anCustomizeID[ n ];
          // Customization slots of 0 or less are empty; the others are looked up by ID in
          // weaponCustomizeData to get their names.
          if( nCustomize > 0 )
          {
            sz += string.Format( "+[{0}]",
              ConstData.Instance.weaponCustomizeData[ nCustomize ].name );
          }
        }
      }

      if( p.playerData.equipedSWeapon1 != null )
        sz += string.Format( ":装備[{0}]LV{1}", p.playerData.equipedSWeapon1.name, p.playerData.equipedSWeapon1.nLevel );
      if( p.playerData.equipedSWeapon2 != null )
        sz += string.Format( ":装備[{0}]LV{1}", p.playerData.equipedSWeapon2.name, p.playerData.equipedSWeapon2.nLevel );

      if( p.playerData.nEnlighten > 0 )
        sz += string.Format( ":開眼{0}", p.playerData.nEnlighten );

      Write( sz );
    }
  }

  // プレイヤー
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WritePlayer()
  {
    // Active party members are labelled by position and reserve members by the localized 待機 label;
    // null slots in either list are skipped, and the reserve list may be absent.
    foreach( BattlePlayerData e in BattleData.Instance.playerData )
    {
      if( e != null )
      {
        WritePlayer1(e.posID.ToString(), e);
      }
    }

    if( BattleData.Instance.subPlayerData != null )
    {
      foreach( BattlePlayerData e in BattleData.Instance.subPlayerData )
      {
        if( e != null )
        {
          WritePlayer1("待機".Localize(), e);
        }
      }
    }
  }

  // 敵情報
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteEnemy()
  {
    // Each non-null enemy produces one line of position plus base stats, whether it is alive or
    // not.
    foreach( BattleEnemyData e in BattleData.Instance.enemyData )
    {
      if( e != null )
      {
        string sz =
          GetActorPos(e) + ":" +
          GetActorBaseLog(e);
        Write( sz );
      }
    }
  }

  // ターン開始前 書き込み
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteTurnBefore()
  {
    LineSpace(1);
    // nowTurn is 0-based, so the first turn prints as 1; the format text is localized before the
    // number is inserted.
    Write( "{0}ターン目".Localize(), GameWorkData.Instance.stage.nowTurn + 1 );

    // 敵のHP
    foreach( BattleEnemyData e in BattleData.Instance.enemyData )
    {
      // Only living actors are listed: enemies first, then a ------ separator, then players.
      if( e != null && e.isLiving == true )
      {
        Write( GetActorHPLog( e ) );
      }
    }
    Write("------");
    // 味方のHP
    foreach( BattlePlayerData p in BattleData.Instance.playerData )
    {
      if( p != null && p.isLiving == true )
      {
        Write( GetActorHPLog( p ) );
      }
    }
    LineSpace(1);
  }

  // 強制移動
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteForceMove( PlayerMoveDataOne moveData )
  {
    Write( "強制移動:{0}", moveData.ToString() );
  }

  // 陣形変更
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteFormationChange( BattlePlayerData p )
  {
    // Logs the move from the player's previous position to its current one.
    WriteFormationChange( p, p.posIDPrev, p.posID );
  }

  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteFormationChange( BattlePlayerData p, PlayerPosID posPrev, PlayerPosID posNew )
  {
    // Dead actors, and moves that end where they started, produce no line.
    if( p.isLiving && posPrev != posNew )
    {
      Write( "{0}:陣形変更:{1}⇒{2}",
        GetActorName( p ),
        posPrev.ToString(),
        posNew.ToString() );
    }
  }

  // 先攻順決定
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteActionOrder( ActorID actorID, int nSpeed )
  {
    WriteC( "速{0}", nSpeed );
  }

  // 行動開始
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteActionStart( BattleActorData p )
  {
    WriteC( ":{0}", GetActorName(p) );
  }

  // 攻撃
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteAttackTo( BattleActorData p )
  {
    // Flushes first so each attack entry starts after any pending WriteC text; WriteHealTo follows
    // the same order.
    WriteFlush();
    WriteC( "{0}に攻撃", GetActorName(p) );
  }

  // 回復
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteHealTo( BattleActorData p )
  {
    WriteFlush();
    WriteC( "{0}を回復", GetActorName(p) );
  }

  // テンション
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteCharge( BattleActorData p, int nCharge )
  {
    Write( "{0}はテンションが{1}上がった",
      GetActorName(p),
      nCharge );
  }

  // ダメージ
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteDamage( BattleActorData p, int nDamage )
  {
    // Zero or negative damage writes nothing.
    if( nDamage > 0 )
        WriteC( ":{0}は{1}のダメージを受けた (残HP {2})",
          GetActorName(p),
          nDamage,
          p.GetHP() );
  }

  // 回復
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteHeal( BattleActorData p, int nHeal )
  {
    // Positive values log a heal. Negative values log the heal as damage taken and print the
    // number as is, e.g. -40. Zero writes nothing.
    if( nHeal > 0 )
        WriteC( ":{0}は体力が{1}回復した (残HP {2})",
          GetActorName(p),
          nHeal,
          p.GetHP() );
    else if( nHeal < 0 )
        WriteC( ":{0}は{1}の回復をダメージとして受けた (残HP {2})",
          GetActorName(p),
          nHeal,
          p.GetHP() );
  }

  // 復活
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteResurrect( BattleActorData p )
  {
    Write( "{0}は復活した (残HP {1})",
      GetActorName(p),
      p.GetHP() );
  }

  // 召喚（敵の）
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteSummon( BattleActorData p )
  {
    Write( "{0}:LV{1} を呼び出した",
      GetActorName(p),
      p.GetLevel() );
  }

  // 変身
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteChange( BattleActorData p )
  {
    Write( "{0}に変身した (残HP {1})",
      GetActorName(p),
      p.GetHP() );
  }

  // 召喚（主人公の）
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteSummonPlayer( BattlePlayerData p )
  {
    if( p != null )
    {
      Write( "{0}に{1}LV{2} を召喚した",
        p.posID.ToString(),
        GetActorName(p),
        p.GetLevel() );
    }
  }

  // 主人公を戦闘救済 または 戦闘復活
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteResurrectPlayer( BattlePlayerData p, PlayerPosID posID )
  {
    if( p != null )
    {
      // InvalidPos means the player was revived into the reserve; that format only uses {1}, so
      // the position argument is passed but not printed.
      if( posID != PlayerPosID.InvalidPos )
        Write( "{0}に{1} を復活した",
          posID.ToString(),
          GetActorName(p) );
      else
        Write( "予備戦力に{1} を復活した",
          posID.ToString(),
          GetActorName(p) );
    }
  }

  // 特殊効果追加
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void AddSpecialEffect( BattleActorData p, ConstSpecialEffectSub e )
  {
    // Names the applied sub-effect by the ToString text of its effect type.
    WriteC( ":{0}は{1}を受けた",
      GetActorName( p ),
      e.effect.ToString() );
  }

  // 特殊効果ターン数減算
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteRemoveEffect( BattleActorData p, SpecialEffectType effect, int nTurn )
  {
    WriteC( ":{0}の効果が{1}ターン減った",
      effect.ToString(),
      nTurn );
  }

  // スキルマス破壊
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteDestroySkill( PlayerPosID pos )
  {
    Write( "{0}のスキルマスを破壊した", pos.ToString() );
  }

  // 敵の分離
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteSchizogenesis( BattleEnemyData p, BattleEnemyData e )
  {
    // Logs the HP of both the splitting enemy and the newly appeared enemy.
    Write( "{0}は分裂(HP:{1})。{2}が出現(HP:{3})",
      GetActorName(p),
      p.GetHP(),
      GetActorName(e),
      e.GetHP() );
  }

  // 陣形コンボが効果を発生させた
  public static void WriteFormationCombo( FormationCombo e, int nPower )
  {
    // This method and WriteParalysis carry no Conditional attribute, so calls to them are kept in
    // every build; output still depends on the log being open.
    Write( "陣形コンボが発動 {0}:{1}", e.ToString(), nPower );
  }

  // 麻痺
  public static void WriteParalysis( BattleActorData p )
  {
    Write( "{0}は麻痺した",
      GetActorName( p ) );
  }

  // 武器ゲージ増加
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteAddWeaponWait( BattleActorData p, int nAdd )
  {
    // Only players with a weapon have a gauge; the third value printed is the current
    // nWeaponWaitSetup, not the increment.
    if( p as BattlePlayerData != null )
    {
      BattlePlayerData bp = p as BattlePlayerData;
      if( bp.weapon != null )
      {
        Write( "{0}の武器ゲージが{1}増えた({2})",
          GetActorName( p ),
          nAdd,
          bp.nWeaponWaitSetup );
      }
    }
  }

  // 全滅
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteGameOver()
  {
    // The blank line comes before the marker here, while WriteContinue puts its blank line after.
    LineSpace(1);
    Write( "GameOver" );
  }

  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteContinue()
  {
    Write( "Continue" );
    LineSpace(1);
  }

  // ステージクリア
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteStageClear()
  {
    // Blank lines on both sides set the marker apart from the next stage header or the Finish
    // line.
    LineSpace(1);
    Write( "---------StageClear--------" );
    LineSpace(1);
  }

  // ダンジョンクリア
  //==========================================
  [System.Diagnostics.Conditional( "OUTPUT_BATTLE_LOG" )]
  public static void WriteBattleClear()
  {
    // ゲームオーバー、ステージクリアの後に記録されるので LineSpace(1) 入れなくてもいい
    Write( "-----------Finish----------" );
  }



}	// BattleLog
