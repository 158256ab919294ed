/*
 * Fills one dungeon's info panel with its energy cost, level, enemy race icons, first-clear marker
 * and rank. SetInfo stores the campaign-adjusted cost next to the base cost and keeps the detail.
 * UpdatePowerColor runs on every frame and uses these to recolour the cost as the player's energy
 * changes.
 */
using UnityEngine;

public class HomeDungeonSelectNew_Info : MonoBehaviour
{
    public Sprite[] spriteRank;
    public SpriteRenderer[] spriteRaceIcon;
    public GameObject usePower;
    public GameObject objLevel;
    public GameObject objLevelTitle;
    public SpriteRenderer srRank;
    public GameObject objFirstOnly;

    int nPower;
    int nOriginalPower;

    ConstDungeonDetail fixDungeonDetail;

    public void SetInfo( ConstDungeonDetail detail )
    {
        // nPower is the amount the player pays now; nOriginalPower is kept only so a discount can
        // be detected.
        nPower = LimitEventData.GetNeedEnergy_LimitCampaign( detail.nNeedEnergy, detail.id );
        nOriginalPower = detail.nNeedEnergy;

        usePower.ChangeText( nPower.ToString() );
        UpdatePowerColor();
        if ( detail.level > 0 )
        {
            int addLevel = 0;
            if ( IsCoopEvent() )
            {
                // During an active coop event the shown level includes a per-dungeon bonus,
                // coloured as a plus value when it is positive.
                addLevel = GameWorkData.Instance.dataCoopEvent.GetDungeonAddLevelByID( detail.id );
                if ( addLevel > 0 )
                {
                    objLevel.SetObjectColor( GameColor.PlusValue );
                }
            }
            objLevel.ChangeText( ( detail.level + addLevel ).ToString() );
        }
        else
        {
            objLevel.SetActive( false );
            objLevelTitle.SetActive( false );
        }

        // Icon slots past the end of nRaceList, or holding race 0, are cleared and hidden.
        for ( int i = 0; i < spriteRaceIcon.Length; i++ )
        {
            int nRaceNo = 0;
            if ( i < detail.nRaceList.Length )
            {
                nRaceNo = detail.nRaceList[i];
            }

            if ( nRaceNo > 0 )
            {
                spriteRaceIcon[i].sprite = SpriteCorrecter.GetEnemyRaceIcon( nRaceNo );
                spriteRaceIcon[i].gameObject.SetActive( true );
            }
            else
            {
                spriteRaceIcon[i].sprite = null;
                spriteRaceIcon[i].gameObject.SetActive( false );
            }
        }

        // Only dungeons with a first-time cost show the first-only marker, and only until they are
        // cleared.
        if ( 0 < detail.nFirstNeedEnergy )
        {
            bool bCleared = GameData.Instance.dungeonClearFlags.IsDungeonClear( detail.id );
            objFirstOnly.SetActive( !bCleared );
        }

        fixDungeonDetail = detail;
    }

    public void SetRank( BattleRank rank )
    {
        // The rank's enum value indexes spriteRank directly, so the array must follow BattleRank's
        // order.
        srRank.sprite = spriteRank[( int )rank ];
    }

    void Update()
    {
        UpdatePowerColor();
    }

    void UpdatePowerColor()
    {
        // Red wins when the cost exceeds current energy or the cap. Otherwise the cost is green
        // when discounted (for example, base 10 lowered to 5) or when it equals the first-time
        // cost, and white in every other case.
        if ( nPower > GameData.Instance.selfData.nEnergy || nPower > GameData.Instance.selfData.nEnergyLimit )
        {
            usePower.SetObjectColor( Color.red );

        }
        else if ( nPower < nOriginalPower || (fixDungeonDetail != null && 0 < fixDungeonDetail.nFirstNeedEnergy && nPower == fixDungeonDetail.nFirstNeedEnergy ) )
        {
            usePower.SetObjectColor( GameColor.PlusValue );
        }
        else
        {
            usePower.SetObjectColor( Color.white );
        }
    }

    bool IsCoopEvent()
    {
        if ( GameWorkData.Instance == null )
        {
            return false;
        }
        if ( GameWorkData.Instance.dataCoopEvent == null )
        {
            return false;
        }
        if ( GameWorkData.Instance.dataCoopEvent.isValid() )
        {
            return true;
        }
        return false;
    }
}
