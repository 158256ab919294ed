/*
 * Fills one ranking row from its RankingListData: name, score, level, leader face and rank. Ranks
 * from 1 up to the number of rank images show an image; other ranks fall back to text from
 * RankingData.GetRankString. The player's own row gets a frame and a font frame size of 1. If that
 * row is also out of rank, it adds a separator line, moves the plate and enlarges the bound.
 */
using UnityEngine;

public class RankingSelectItem : SelectDlgItemBase< RankingListData>
{
    public GameObject objPlateParent;
    public GameObject objFrameSelf;
	public GameObject objName;
	public GameObject objNameVita;
    public GameObject objPSNHeader;
    public GameObject objPSN;
	public GameObject objScore;
	public GameObject objRank;
	public GameObject objRank_Title;
    public GameObject[] objRank_Image;
	public GameObject objLevel;

	public PlayerFrameSN faceScript;

	public GameObject objLine;

	protected override void OnChangeItemData()
	{
		objName.ChangeText(itemData.rankingData.name);

		objScore.ChangeText(string.Format(StringExtension.Localize("{0}pt"), (itemData.rankingData.score).ToString("N0")));
		// For example, with three images, rank 2 activates objRank_Image[1], while rank 0 or 4
		// takes the text path.
		if (itemData.rankingData.rank > 0 && itemData.rankingData.rank <= objRank_Image.Length) {
            objRank_Image[itemData.rankingData.rank - 1].SetActive(true);
        } else {
		    bool bFlag = false;
		    string rankString = RankingData.GetRankString(itemData.rankingData.rank, itemData.nMaxRank, false, out bFlag, itemData.isShowRank);
		    objRank.ChangeText(rankString);
		    // The rank title is hidden when GetRankString returns false through bFlag.
		    if (!bFlag) { objRank_Title.SetActive(false); }
		    objRank.SetActive(true);
        }
		objLevel.ChangeText(itemData.rankingData.level.ToString());
        faceScript.SetBaseParts(true);
		faceScript.isNotInList = true;
        faceScript.isFriend = true;

        // A leader ID of 0 or less hides the face. Otherwise the face receives a PlayerData
        // holding only the leader's ID and level.
        if (itemData.rankingData.leaderID > 0)
        {
            PlayerData player = new PlayerData();
            player.id = itemData.rankingData.leaderID;
            player.nLevel = itemData.rankingData.leaderLevel;

            faceScript.playerData = player;
        }
        else
        {
            faceScript.gameObject.SetActive(false);
        }

        objFrameSelf.SetActive(itemData.rankingData.isSelf);
        if (itemData.rankingData.isSelf){
            objRank.GetComponent<KTUIDrawFont>().fFrameSize = 1.0f;
            objScore.GetComponent<KTUIDrawFont>().fFrameSize = 1.0f;
            objName.GetComponent<KTUIDrawFont>().fFrameSize = 1.0f;
            objRank_Title.GetComponent<KTUIDrawFont>().fFrameSize = 1.0f;
            // The line, plate move and 5.7 by 1.2 bound apply only to the player's own row when it
            // is out of rank.
            if (itemData.isOutOfRank)
            {
                objLine.SetActive(true);
                objPlateParent.transform.localPosition = new Vector3(0.0f, -0.1f, 1.0f);
                this.GetComponent<KTUIBoundObject>().bound = new Rect(0, 0, 5.7f, 1.2f);
            }
        }

	}
}
