/*
 * Shows one equipment entry in a selection list: its icon, name and description, and optionally
 * the face of the character who has it equipped. OnChangeItemData resets the display and records
 * which icon and face are wanted. Update then loads those sprites lazily and retries each frame
 * until a sprite is found.
 */
#region

using UnityEngine;

#endregion

public class EquipSelectItem : SelectDlgItemBase<EquipItemData>
{
    #region 変数

    // Variables that can be set from the inspector
    public SpriteRenderer iconRenderer;
    public GameObject objectItemName;
    public GameObject objectItemNum;
    public GameObject objectItemExplain;

    public SpriteRenderer equipedPlayerRenderer; // 装備してる武将の顔

    // Variables used internally
    private int nIconID = -1;
    /// <summary>
    /// Face ID now on screen versus the one wanted; Update loads a new face while they differ, and
    /// both stay -1 when nothing is equipped, so no load is attempted.
    /// </summary>
    private int nEquipedPlayerFaceIDNow = -1;
    private int nEquipedPlayerFaceID = -1;

    public bool isEquipedPlayerDisp = true; // 装備してる武将を表示

    #endregion

    /// <summary>
    /// Does nothing while itemData is null.
    /// </summary>
    void Update()
    {
        if (itemData != null)
        {
            if (nIconID != itemData.iconID)
            {
                iconRenderer.sprite = ItemIconReader.Instance.Get(itemData.iconID).resource;
                if (iconRenderer.sprite != null)
                {
                    iconRenderer.enabled = true;
                    // The cache is updated only once a sprite is found, so a missing sprite is
                    // requested again next frame; the face below follows the same rule.
                    nIconID = itemData.iconID;
                }
            }

            // 武将顔アイコンのキャラ画変更
            if (nEquipedPlayerFaceIDNow != nEquipedPlayerFaceID)
            {
                equipedPlayerRenderer.sprite = FaceReader.Instance.Get(nEquipedPlayerFaceID).resource;
                if (equipedPlayerRenderer.sprite != null)
                {
                    equipedPlayerRenderer.enabled = true;
                    nEquipedPlayerFaceIDNow = nEquipedPlayerFaceID;
                }
            }
        }
    }

    #region 表示データの変更時

    protected override void OnChangeItemData()
    {
        if (itemData == null)
        {
            iconRenderer.enabled = false;
            // With no item, the name slot shows emptyString if one is set; otherwise the name is
            // hidden.
            if (emptyString != null)
            {
                objectItemName.ChangeText(emptyString);
                objectItemName.GetComponent<Renderer>().enabled = true;
            }
            else
            {
                objectItemName.GetComponent<Renderer>().enabled = false;
            }

            objectItemNum.GetComponent<Renderer>().enabled = false;
            objectItemExplain.GetComponent<Renderer>().enabled = false;

            equipedPlayerRenderer.enabled = false;
            nEquipedPlayerFaceIDNow = -1;
            nEquipedPlayerFaceID = -1;
        }
        else
        {
            iconRenderer.sprite = null;
            iconRenderer.enabled = false;
            // Resetting the cached ID to -1 makes Update fetch the icon for the new item.
            nIconID = -1;

            objectItemName.ChangeText(itemData.name);
            objectItemName.GetComponent<Renderer>().enabled = true;
            objectItemNum.GetComponent<Renderer>().enabled = false;
            objectItemExplain.ChangeText(itemData.detail);
            objectItemExplain.GetComponent<Renderer>().enabled = true;

            nEquipedPlayerFaceIDNow = -1;
            nEquipedPlayerFaceID = -1;
            // The face stays hidden until Update loads it; if GetEquipedData returns null, the
            // target ID stays -1 and no face is shown.
            equipedPlayerRenderer.enabled = false;
            if (isEquipedPlayerDisp == true)
            {
                // 武将
                PlayerData playerData = GameData.Instance.playerData.GetEquipedData(itemData);
                if (playerData != null)
                {
                    nEquipedPlayerFaceID = playerData.nFaceID;
                }
            }
        }
    }

    #endregion
}
