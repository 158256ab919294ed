/*
 * Shows one group in the group selection list. ListData carries the group's IDs, name, title and
 * image reference, and OnChangeItemData fills the name, title, face and rarity marks from it. The
 * face and rarity are set only when the player data table has an entry for image_id.
 */
using UnityEngine;

// 軍勢選択リストの要素。
public class RankingGroupSelect_Item : SelectDlgItemBase<RankingGroupSelect_Item.ListData>
{
	// リスト要素のデータ構造体
	public class ListData
	{
        public int       id;
        public int       ranking_id;
        public string    name;
        public int       image_kind;
        /// <summary>
        /// Key into the player data table, used here for the face icon and rarity, and by the list
        /// for the confirmation face.
        /// </summary>
        public int       image_id;
        public string    group_title;

        public ListData(int _id, int _ranking_id, string _name, int _image_kind, int _image_id, string _group_title)
		{
			id          = _id;
            ranking_id  = _ranking_id;
            name        = _name;
            image_kind  = _image_kind;
            image_id    = _image_id;
            group_title = _group_title;
		}
	}

    public GameObject objGroupName;
    public GameObject objGroupTitle;
    public FaceIcon scriptFace;

    /// <summary>
    /// One mark per rarity; index r-1 stands for rarity r.
    /// </summary>
    public GameObject[] objDeckRank;

    protected override void OnChangeItemData()
    {
        GameObjectExtension.ChangeText(objGroupName, itemData.name);
        GameObjectExtension.ChangeText(objGroupTitle, itemData.group_title);

        if (ConstData.Instance.playerData.IsExist(itemData.image_id))
        {
            ConstPlayerData data = ConstData.Instance.playerData[itemData.image_id];
            scriptFace.faceID = data.nImageID;

            // Rarity marks are updated only when at least four marks are assigned.
            if (objDeckRank != null && objDeckRank.Length >= 4)
            {
                //表示している部分のレアリティを非表示に
                for (int i = 1; i <= 4; i++)
                {
                    objDeckRank[i - 1].SetActive(false);
                }
                // Example: nRare 3 turns on objDeckRank[2] after all four marks have been hidden.
                int nRare = data.nRare;
                //選択した軍勢のレアリティを表示する
                objDeckRank[nRare - 1].SetActive(true);
            }
        }
        // The face object is activated even when no player data matched, in which case its faceID
        // is left as it was.
        scriptFace.gameObject.SetActive(true);
    }
}
