/*
 * Builds a scrolling hex grid of stages for the selected dungeon and scrolls so the current target
 * is in view. OnStart walks rows upward from nYMin and places background hexes everywhere. On
 * non-negative even rows it also places the stage's dungeons in fixed columns, each with a button,
 * labels and effects that depend on clear and play state. SetScrollY clamps the parent's Y, and
 * drags and presses go back to rootScript.
 */
using UnityEngine;

public class HomeDungeonSelectNew_Viewport : CameraBase
{
    public HomeDungeonSelectNew rootScript;

    public int nHexWidth = 3;
    public int nYMin = -2;
    public int nYMax = 6;
    public float fSpace = 0.01f;
    public float fHexAspect = 0.85f;
    public float fHexOffsetX = 0.6f;

    /// <summary>
    /// Column for each detail index: the first dungeon goes in column -1, then 0, -2, 1 and 2, so a
    /// stage row holds at most five.
    /// </summary>
    int[] xIndexList = { -1, 0, -2, 1, 2 };

    public GameObject objStageTextPrefab;
    public GameObject objStageInfoPrefab;

    public Material materialWhiteAdd;

    public Sprite spriteHexBack;
    public Sprite spriteHexNormal;
    public Sprite spriteHexNormalSelected;
    public Sprite spriteHexBoss;
    public Sprite spriteHexBossSelected;
    public Sprite spriteHexBossOverlay;
    public Sprite spriteLineVertical;


    public GameObject objParent;
    public GameObject objCenterPos;
    public GameObject objTopPos;
    /// <summary>
    /// Y of the highest row that received a dungeon, used as a scroll limit; the local of the same
    /// name in OnStart is the grid origin instead.
    /// </summary>
    float fTopY;

    public ConstDungeonSub dungeonData
    {
        get
        {
            return rootScript.dungeonData;
        }
    }

    protected override void OnStart()
    {
        base.OnStart();

        if ( dungeonData != null )
        {
            bool bIsInfinityDungeon = dungeonData.isRaidDungeon;
            bool bIsRank_S_Dungeon = dungeonData.isForceEvent;

            float fOffsetX = objCenterPos.transform.localPosition.x;
            float fTopY = objCenterPos.transform.localPosition.y;//Y方向原点
            float fWidth = spriteHexBack.rect.width * 0.01f + fSpace;
            // Row pitch of a hex grid is the width times cos 30°, scaled by fHexAspect; a
            // 128-pixel sprite gives a width of 1.29 and a height of about 0.95.
            float fHeight = fWidth * Mathf.Cos( Mathf.PI / 6f ) * fHexAspect;
            // Stays 9999 when no hex is selectable, and SetScrollY then clamps that far scroll to
            // its limit.
            float fTopStage = 9999f;

            bool isHellMode = false;

            // isHellMode carries the previous row's result, so past nYMax the loop continues while
            // rows are odd or hold dungeons. With nYMax 6, if row 6 has dungeons, rows 7 and 8
            // follow, and the first even row without dungeons ends the loop.
            for ( int j = nYMin; isHellMode || ( j <= nYMax ); j++ )
            {
                isHellMode = false;

                ConstDungeonDetail []dungeonDetailList = null;
                // bIsEven is true for odd rows such as -1, 1 and 3; these rows have one hex fewer
                // and are shifted half a hex to the right.
                bool bIsEven = 0 != ( Mathf.Abs( j ) & 0x01 );

                if ( bIsEven )
                {
                    isHellMode = true;
                }


                int nStage = 0;

                // Only even rows from 0 up carry stages: row 0 is stage 0, row 2 is stage 1 and
                // row 4 is stage 2.
                if ( !bIsEven && 0 <= j )
                {
                    nStage = j / 2;
                    dungeonDetailList = dungeonData.GetDetailByStage( nStage );
                }

                float fPosY = fTopY + fHeight * j;

                for ( int i = -nHexWidth; i <= nHexWidth - ( bIsEven ? 1 : 0 ); i++ )
                {
                    string strName = string.Format( "Hex_{0}_{1}", i, j );
                    Sprite sprite = spriteHexBack;
                    Sprite overlay = null;
                    bool bIsPlay = false;
                    bool bIsSelected = false;
                    bool bIsClear = false;
                    bool bIsBoss = false;
                    ConstDungeonDetail detail = null; // 行のみ

                    if ( dungeonDetailList != null )
                    {
                        // 999 marks a column missing from xIndexList, so that column never indexes
                        // the detail list.
                        int nIndex = 999;

                        for ( int k = 0; k < xIndexList.Length; k++ )
                        {
                            if ( xIndexList[k] == i )
                            {
                                nIndex = k;
                                break;
                            }
                        }

                        if ( nIndex < dungeonDetailList.Length )
                        {
                            isHellMode = true;

                            strName = string.Format( "HexDg_{0}", dungeonDetailList[nIndex].id );

                            detail = dungeonDetailList[nIndex];
                            bIsClear = GameData.Instance.dungeonClearFlags.IsDungeonClear( detail.id );
                            bIsBoss = dungeonDetailList[nIndex].isBossExist;
                            bIsPlay = dungeonDetailList[nIndex].isPlayable( WorldType.Auto ) && dungeonDetailList[nIndex].subDungeon.isPlayable( WorldType.Auto, false );

                            // The target is a playable hex not yet cleared, or any playable hex in
                            // a raid dungeon. Because rows go upward, fTopStage ends at the
                            // highest such row.
                            if ( ( !bIsClear || bIsInfinityDungeon ) && bIsPlay )
                            {
                                if ( bIsBoss )
                                {
                                    sprite = spriteHexBossSelected;
                                    overlay = spriteHexBossOverlay;
                                }
                                else
                                {
                                    sprite = spriteHexNormalSelected;
                                }

                                bIsSelected = true;
                                fTopStage = fPosY;
                            }
                            else
                            {
                                if ( bIsBoss )
                                {
                                    sprite = spriteHexBoss;
                                    overlay = spriteHexBossOverlay;
                                }
                                else
                                {
                                    sprite = spriteHexNormal;
                                }
                            }

                            this.fTopY = fPosY;
                        }
                    }


                    // For example, column 1 on an odd row sits 1.5 widths from the centre, plus
                    // fHexOffsetX.
                    float fPosX = fOffsetX + fWidth * ( i + ( bIsEven ? 0.5f : 0f ) ) + fHexOffsetX;



                    // Hex
                    GameObject objHexParent = objParent.CreateChildObject( strName );
                    SpriteRenderer sr = objHexParent.AddSpriteRenderer();
                    sr.sprite = sprite;


                    if ( detail != null )
                    {
                        // Cleared hexes of a force-event dungeon get no button; unplayable hexes
                        // keep a button but make no press sound.
                        if ( !bIsRank_S_Dungeon || !bIsClear )
                        {
                            KTUIListButton kt = objHexParent.AddComponent<KTUIListButton>();
                            kt.listUI = gameObject;
                            kt.messageReciever = gameObject;
                            if ( !bIsPlay )
                            {
                                kt.se_ButtonDown = SE_ID.None;
                            }
                        }
                    }


                    // Info
                    if ( detail != null )
                    {
                        // Stage and info labels appear on playable hexes, and on every dungeon hex
                        // in raid or force-event dungeons.
                        if ( bIsPlay || bIsInfinityDungeon || bIsRank_S_Dungeon)
                        {
                            GameObject objStage = GameObject.Instantiate( objStageTextPrefab );
                            objStage.ToChildObject( objHexParent );
                            objStage.transform.localPosition = new Vector3( 0f, 0f,-1f );
                            HomeDungeonSelectNew_Stage script = objStage.GetComponent<HomeDungeonSelectNew_Stage>();
                            // Stage numbers are shown counting from 1.
                            script.SetStageNum( ( nStage + 1 ) );

                            if ( bIsSelected )
                            {
                                script.SetColor( GameColor.Dark );

                                // The pulse is a separate object under objParent, not a child of
                                // the hex. It uses an additive white copy of the sprite at depth
                                // 11, against the hex's 10. Its animeInterval keeps the default of
                                // 0, so it pulses once every second.
                                GameObject objAnime = objParent.CreateChildObject( strName + "Anime" );
                                SpriteRenderer srAnime = objAnime.AddSpriteRenderer();
                                srAnime.sprite = sprite;
                                Renderer rdAnime = srAnime.GetComponent<Renderer>();
                                rdAnime.sharedMaterial = materialWhiteAdd;
                                objAnime.transform.localPosition = new Vector3( fPosX, fPosY, 11f );
                                HomeDungeonSelectNew_NewAnime anime = objAnime.AddComponent<HomeDungeonSelectNew_NewAnime>();

                            }
                            else if ( bIsInfinityDungeon || bIsRank_S_Dungeon)
                            {
                                script.SetColor( Color.gray );
                            }

                            // In a raid dungeon, stages below the event's cleared-stage count show
                            // the cleared marker.
                            if (bIsInfinityDungeon && GameData.Instance.eventWorkData != null && nStage < GameData.Instance.eventWorkData.GetClearedStageNum())
                            {
                                script.objCleared.SetActive(true);;
                            }


                            GameObject objStageInfo = GameObject.Instantiate( objStageInfoPrefab );
                            objStageInfo.ToChildObject( objHexParent );
                            objStageInfo.transform.localPosition = new Vector3( 0f, 0f, -1f );
                            HomeDungeonSelectNew_Info info = objStageInfo.GetComponent<HomeDungeonSelectNew_Info>();
                            info.SetInfo( detail );
                            if ( bIsClear )
                            {
                                BattleRank rank = GameData.Instance.dungeonClearFlags.GetDungeonClearRank( detail.id );
                                info.SetRank( rank );
                                if (bIsRank_S_Dungeon)
                                {
                                    script.objCleared.SetActive( true );
                                }

                            }
                        }
                    }

                    objHexParent.transform.localPosition = new Vector3( fPosX, fPosY, 10f );

                    // 破線（ボスの場合）
                    if ( overlay != null )
                    {
                        // The boss overlay reuses the hex's name and is given a colour animation
                        // towards half-transparent white on a 3-second cycle.
                        GameObject overlayObj = objHexParent.CreateChildObject( strName );
                        SpriteRenderer srOver = overlayObj.AddSpriteRenderer();
                        srOver.sprite = overlay;
                        AnimationCos ac = overlayObj.AddComponent<AnimationCos>();
                        ac.isColorAnime = true;
                        ac.colorAnime = new Color( 1f, 1f, 1f, 0.5f );
                        ac.m_fCycle = 3f;

                        overlayObj.transform.localPosition = new Vector3( 0f, 0f, -1f );
                    }
                }


                // 列考慮
                if ( isHellMode && 0 < j && !bIsEven )
                {
                    // A vertical line is drawn one row pitch below each stage row above 0 that
                    // received a dungeon, over the odd row beneath it, and stretched 1.25 times
                    // vertically.
                    GameObject objLine = objParent.CreateChildObject( "Line" );
                    SpriteRenderer sr = objLine.AddSpriteRenderer();
                    sr.sprite = spriteLineVertical;

                    objLine.transform.localPosition = new Vector3( -1.28f + fHexOffsetX, ( fPosY - fHeight ), 20f );
                    objLine.transform.localScale = new Vector3( 1f, 1.25f, 1f );

                }


            }

            // Moves the parent down by the target row's Y so that row lands at zero in the
            // parent's space, subject to clamping.
            SetScrollY( -fTopStage );
        }
    }

    /// <summary>
    /// For example, with objTopPos at 3 and the top dungeon row at 8, fY is kept between -5 and 0:
    /// a request of -9999 becomes -5 and a request of 2 becomes 0. The zero check runs last, so it
    /// wins when the two limits cross.
    /// </summary>
    protected void SetScrollY( float fY )
    {
        float fMinY = objTopPos.transform.localPosition.y;

        if ( fY + fTopY < fMinY )
        {
            fY = fMinY - fTopY;
        }

        if ( fY > 0 )
        {
            fY = 0f;
        }

        {
            Vector3 pos = objParent.transform.localPosition;
            pos.y = fY;
            objParent.transform.localPosition = pos;
        }
    }

    #region Event
    /// <summary>
    /// Adds the drag's vertical movement to the current scroll, clamped the same way, then calls
    /// ResetMove on the device.
    /// </summary>
    public void OnSliding( MouseManager_EventParam p )
    {
        SetScrollY( objParent.transform.localPosition.y + p.vectDrag.y );

        p.device.ResetMove();
    }

    /// <summary>
    /// Hex buttons use this object as their message receiver, so their presses are forwarded to the
    /// root's OnPushButton.
    /// </summary>
    public void OnPushButton( string name )
    {
        rootScript.gameObject.SendMessage( "OnPushButton", name, SendMessageOptions.DontRequireReceiver );
    }

    #endregion
}
