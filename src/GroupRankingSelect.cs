/*
 * Supplies a group ranking list to the selection dialog base and fills each row from it.
 * GroupRankingSelect reads entries from the ranking manager held by rootScript, copying in the
 * daily bonus and marking the player's own group before handing them on. GroupRankingSelectItem
 * then turns one entry into a rank image or number, score, face, bonus and own-group highlight.
 */
using UnityEngine;

public class  GroupRankingSelect : SelectDlgBase <GroupRankingSelectItem, GroupRankingDataOne>
{
    #region member variable
    public  RankingRoot    rootScript = null;
    #endregion
    
    #region SelectDlgBase protected function
    /// <summary>
    /// The row count is the size of ranking_list; with no ranking manager the list is empty.
    /// </summary>
    protected override int    GetItemNum( )
    {
        if ( rootScript.groupRankingManager != null )
        {
            return ( rootScript.groupRankingManager.ranking_list.Count );
        }
        return ( 0 );
    }
    
    /// <summary>
    /// nID is used as a key into ranking_list, so an absent key or a missing manager yields null.
    /// The returned entry is the object stored in the list, so the bonus and own-group flag written
    /// here stay on it for later calls.
    /// </summary>
    protected override GroupRankingDataOne GetItemData( int nID )
    {
        if ( rootScript.groupRankingManager != null && rootScript.groupRankingManager.ranking_list.ContainsKey ( nID ) )
        {
            GroupRankingDataOne data = rootScript.groupRankingManager.ranking_list [ nID ];
            // While the ranking is still running, the daily manager's bonus for the same group id
            // replaces the stored one; once isFinishRanking is true the stored bonus is kept.
            if ( !rootScript.isFinishRanking && rootScript.dailyGroupRankingManager != null && rootScript.dailyGroupRankingManager.GetGroup ( data.id ) != null )
            {
                data.ranking_bonus = rootScript.dailyGroupRankingManager.GetGroup ( data.id ).ranking_bonus;
            }
            
            if ( rootScript.groupRankingManager.player_group_id == data.id )
            {
                data.is_own_group = true;
            }
            
            return ( data );
        }
        return ( null );
    }

    #endregion
}

public class GroupRankingSelectItem : SelectDlgItemBase <GroupRankingDataOne>
{
    #region UIObject
    public GameObject   objPlateParent = null ;
    public GameObject   objFrameSelf = null ;
    public GameObject   objName = null ;
    public GameObject   objScore = null ;
    public GameObject   objRank = null ;
    public GameObject   objRank_Title = null ;
    public GameObject[] objRank_Image = null ;
    public GameObject   objBonus = null ;
    public PlayerFrameSN faceScript = null ;
    public GameObject   objLine = null ;
    public GameObject   objBonusParent = null ;
    #endregion
    
    #region SelectDlgItemBase public function
    protected override void OnChangeItemData ( )
    {
        objName.ChangeText ( itemData.name );
        objScore.ChangeText ( string.Format ( "{0}pt".Localize(), itemData.score.ToString("N0") ) );
        // Ranks from 1 up to the number of rank images use an image; with three images, rank 2
        // turns on objRank_Image[1]. Rank 0, negative ranks and ranks above the image count are
        // shown as text instead.
        if ( itemData.rank > 0 && itemData.rank <= objRank_Image.Length )
        {
            objRank_Image [ itemData.rank - 1 ].SetActive ( true );
        }
        else
        {
            objRank.ChangeText ( itemData.rank.ToString ( ) );
            objRank.SetActive ( true );
        }
        
        // A face is shown only for a positive image_id, and the PlayerData built for it carries
        // just that id.
        if ( itemData.image_id > 0 )
        {
            faceScript.SetFace ( true );
            faceScript.SetRare ( true );
            faceScript.isNotInList = true;
            faceScript.isFriend    = true;
            PlayerData pData = new PlayerData ();
            pData.id               = itemData.image_id;
            faceScript.playerData  = pData;
        }

        // A bonus of 12 shows as +12% in yellow; zero or less hides the whole bonus area.
        if ( itemData.ranking_bonus > 0 )
        {
            objBonus.SetObjectColor ( GameColor.YellowNum );
            objBonus.ChangeText ( "+" + itemData.ranking_bonus + "%" );
        }
        else
        {
            objBonusParent.SetActive ( false );
        }

        // The player's own group gets a frame size of 1 on the name, score and rank title fonts,
        // and objFrameSelf is shown only for that row.
        if ( itemData.is_own_group )
        {
            objName.GetComponent <KTUIDrawFont> ().fFrameSize = 1f;
            objScore.GetComponent <KTUIDrawFont> ().fFrameSize = 1f;
            objRank_Title.GetComponent <KTUIDrawFont> ().fFrameSize = 1f;
        }
            
        objFrameSelf.SetActive ( itemData.is_own_group );
    }
    #endregion
}
