/*
 * Holds up to four skill tile positions on a 3-by-3 position grid and derives formation combos
 * from them. Create fills the tiles either from a one-time preset list in GameWorkData's special
 * rule, or by random placement whose count depends on the dungeon, a consumable and player
 * passives. ContinueSkillPos repeats Create until the grid is full or a pass adds nothing. Only
 * the first nPos entries of pos are live, and Clear, isSkillPos and Combo read only those.
 * RWInside saves and restores both fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// BattleSkillPos クラス
/// スキルマスの配置情報、その他、戦闘中情報
/// </summary>
////////////////////////////////////////////////////////////////////////////////
public class BattleSkillPos : SavedBaseData
{
  /// <summary>
  /// Capacity of pos; placement in Create is limited so that nPos stays within it.
  /// </summary>
  public const int nMaxSkillPos = 4;
  /// <summary>
  /// Default number of tiles placed when the dungeon does not set its own count.
  /// </summary>
  public const int nCreateSkillPos = 2;

  public BattleSkillPos()
  {
    // Entries at index nPos and above are leftovers that lookups ignore.
    pos = new PlayerPosID[nMaxSkillPos];
    nPos = 0;
  }

  public PlayerPosID[] pos { get; set; }
  public int nPos    { get; set; }

  // 複製を作る
  // 戦闘解析用戦闘ロジック実行データを作成するときに使用
  public BattleSkillPos Duplicate()
  {
    BattleSkillPos res = new BattleSkillPos();

    res.nPos = nPos;

    // All four slots are copied, unused ones included, so the copy matches the original slot for
    // slot.
    for( int n=0; n<nMaxSkillPos; n++ )
    {
      res.pos[n] = pos[n];
    }

    return res;
  }



  //--------------------------------------------
  // 保存データ関連

  //======================================
  protected override SavedBaseData RWInside( DataRW data, object param )
  {
    // Read or written in this order; nPos travels as an unsigned value and is cast back.
    pos = data.RW_S( pos );
    nPos = (int)data.RW_MS( (uint)nPos );

    return this;
  }



  //スキルマス配置情報初期化関数
  //======================================
  public void Create( BattlePlayerData[] playerData = null )
  {
    // When the special rule turns off normal placement, only the rule's preset positions are used:
    // valid ones are added up to capacity, then the list is set to null so it is consumed once.
    if( GameWorkData.Instance.specialRule.isSkill == false )
    {
      int n;
      if( GameWorkData.Instance.specialRule.skillPos != null )
      {
        for( n=0; n<GameWorkData.Instance.specialRule.skillPos.Length; n++ )
        {
          if( GameWorkData.Instance.specialRule.skillPos[n] != PlayerPosID.InvalidPos &&
            nPos < nMaxSkillPos )
          {
            pos[ nPos ] = GameWorkData.Instance.specialRule.skillPos[n];
            nPos++;
          }
        }

        GameWorkData.Instance.specialRule.skillPos = null;
      }

      return;
    }

    // The preset list is cleared on this path too, so a later Create never reuses it.
    GameWorkData.Instance.specialRule.skillPos = null;

    // 最初からあるスキルマス数
    int nSkillPosDefault = nCreateSkillPos;

    // ダンジョンの初期スキルマス数
    if( GameWorkData.Instance.stage.assaultEvent == false &&
        nSkillPosDefault != GameWorkData.Instance.stage.dungeonDetail.nSkillPosNum )
    {
      // Non-assault dungeons may override the default of two.
      nSkillPosDefault = GameWorkData.Instance.stage.dungeonDetail.nSkillPosNum;
    }


    // 初期配置スキルマス増減
    // 消耗品
    int nAdd = 0;
    // nAdd is counted in hundredths of a tile: a consumable whose effect kind is 6 and the summed
    // SkillPosUp passive of the given players both add to it.
    if( GameData.Instance.battleResultData.nConsumable > 0 &&
      ConstData.Instance.consumablesData[ GameData.Instance.battleResultData.nConsumable ].nEffectKind == 6)
      nAdd += ConstData.Instance.consumablesData[ GameData.Instance.battleResultData.nConsumable ].nEffectValue;

    // 主人公パッシブ
    if( playerData != null )
    {
      nAdd += ConstPassiveSkill.GetTotalEffect(
        BattleActorDataExtension.GetPassiveEffectList( playerData, PassiveSkillEffectID.SkillPosUp, null ) );
    }

    // スキルマス初期配置数
    nSkillPosDefault += nAdd / 100;

    // The remainder becomes a percent chance of one more tile, e.g. nAdd 150 adds one tile from
    // the hundreds, then one more when btlRand(100) returns below 50.
    nAdd %= 100;
    if( GameMath.btlRand(100) < nAdd )
      nSkillPosDefault++;



    // nMaxSkillPos より多い初期値を指定されたら、
    // nMaxSkillPos以下に直す
    if( (nSkillPosDefault + nPos) > nMaxSkillPos )
    {
      // Clamps so that existing plus new tiles stay at four or fewer, e.g. with three already
      // placed at most one is added.
      nSkillPosDefault = (nMaxSkillPos - nPos);
    }


    // 過去のスキルマスを保持していて他で配置されていない場所に
    // スキルマスを設置する
    if( nSkillPosDefault > 0 )
    {
      while( nSkillPosDefault-- > 0 )
      {
        // Draws a random grid cell; an occupied cell undoes the decrement, so the loop retries
        // until the requested number of new cells is placed.
        PlayerPosID p = new PlayerPosID( GameMath.btlRand(3), GameMath.btlRand(3) );
        if( isSkillPos(p) == true )
          nSkillPosDefault++;
        else
        {
          pos[nPos] = p;
          nPos++;
        }
      }
    }
  }

  //============================================
  // 汎用スキル等で使われる場合に使用
  public void Clear( PlayerPosID p )
  {
    for( int n = 0; n < nPos; n++ )
    {
      if( pos[n] == p )
      {
        // Swap-remove: the last live entry fills the gap, so order is not kept and only the first
        // match goes, e.g. clearing A from [A,B,C] leaves [C,B].
        pos[n] = pos[ --nPos ];
        break;
      }
    }
  }

  //============================================
  // 復活時に使われる
  public void ContinueSkillPos()
  {
    while( nPos < nMaxSkillPos )
    {
      int nPrev = nPos;
      // Called without players, so passive bonuses do not apply here. The loop stops when the grid
      // is full or a pass adds no tile, as happens once the preset list has been consumed.
      Create();
      if( nPos == nPrev )
        break;
    }
  }

  // スキルマス判定
  //======================================
  public bool isSkillPos( PlayerPosID p )
  {
    for( int n=0; n<nPos; n++ )
    {
      if( pos[n] == p )
        return true;
    }

    return false;
  }

  // リセット
  //======================================
  public void Reset()
  {
    // Only the count is reset; old entries stay in the array but are no longer live.
    nPos = 0;
  }



  public bool DebugOnOff( PlayerPosID p )
  {

    return( false );
  }

  // 陣形コンボ判定
  public FormationCombo Combo
  {
    get
    {
      // Combos need at least three tiles.
      if( nPos < 3 )
        return FormationCombo.None;

      int[] anX = new int[3];
      int[] anY = new int[3];

      List<PlayerPosID> aCircle = new List<PlayerPosID>{
          PlayerPosID.FrontMiddle, PlayerPosID.BackMiddle,
          PlayerPosID.MiddleLeft, PlayerPosID.MiddleRight
        };

      List<PlayerPosID> aSquare = new List<PlayerPosID>{
          PlayerPosID.FrontLeft, PlayerPosID.FrontRight, PlayerPosID.BackLeft, PlayerPosID.BackRight
        };

      List<PlayerPosID> aSlantingLeft = new List<PlayerPosID>{
          PlayerPosID.FrontLeft, PlayerPosID.BackRight, PlayerPosID.MiddleMiddle
        };
      List<PlayerPosID> aSlantingRight = new List<PlayerPosID>{
          PlayerPosID.FrontRight, PlayerPosID.BackLeft, PlayerPosID.MiddleMiddle
        };


      for( int n=0; n<nPos; n++ )
      {
        // Counts tiles per x and per y coordinate and crosses each tile off every pattern list it
        // belongs to; a list that ends empty means its whole shape is covered.
        anX[pos[n].x]++;
        anY[pos[n].y]++;

        if( aCircle.Contains( pos[n] ) )
          aCircle.Remove( pos[n] );

        if( aSquare.Contains( pos[n] ) )
          aSquare.Remove( pos[n] );

        if( aSlantingLeft.Contains( pos[n] ) )
          aSlantingLeft.Remove( pos[n] );

        if( aSlantingRight.Contains( pos[n] ) )
          aSlantingRight.Remove( pos[n] );
      }

      // Checks run in priority order: three sharing one x is Column, then three sharing one y is
      // Row, then Circle, Square, and either diagonal for Slanting; the first match wins.
      for( int n=0; n<3; n++ )
      {
        if( anX[n] == 3 )
          return( FormationCombo.Column );
      }

      for( int n=0; n<3; n++ )
      {
        if( anY[n] == 3 )
          return( FormationCombo.Row );
      }

      if( aCircle.Count == 0 )
        return( FormationCombo.Circle );

      if( aSquare.Count == 0 )
        return( FormationCombo.Square );

      if( aSlantingLeft.Count == 0 || aSlantingRight.Count == 0 )
        return( FormationCombo.Slanting );


      return( FormationCombo.None );
    }
  }

}
