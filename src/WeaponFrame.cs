/*
 * Shows one equipment slot: the icon, a +N upgrade label for SengokuEquip and Weapon items, a
 * protection lock icon and an equipped marker. OnChangeItemData sets the labels and clears the
 * cached icon ID, and Update then loads the icon sprite, retrying each frame until it exists. A
 * null item shows emptyString, if set, in place of the name and hides the item backing.
 */
#region

using UnityEngine;

#endregion

public class WeaponFrame : SelectDlgItemBase<EquipItemData>
{
    #region 変数

    // Variables that can be set from the inspector
    public SpriteRenderer iconRenderer;
    public GameObject objectItemName;
    public GameObject objectAddParam;
    public GameObject objectRock;
    public SpriteRenderer equipedPlayerRenderer;
    public GameObject BackFrameItem;

    // Variables used internally
    private int nIconID = -1;

    /// <summary>
    /// Set to a localized label in Awake; OnChangeItemData reads emptyString instead.
    /// </summary>
    public string nameEmpty = string.Empty;
    public bool bRockIconVisible = true;

    #endregion

    /// <summary>
    /// AwakeBase runs first, and then the name text starts hidden until data arrives.
    /// </summary>
    private void Awake()
    {
        AwakeBase();
        objectItemName.SetActive(false);
        nameEmpty = "(はずす)".Localize();
    }

    void Update()
    {
        if (itemData != null)
        {
            if (nIconID != itemData.iconID)
            {
                // The cached ID is kept only once a sprite is found, so an icon that is not yet
                // available is requested again next frame.
                iconRenderer.sprite = ItemIconReader.Instance.Get(itemData.iconID).resource;
                if (iconRenderer.sprite != null)
                {
                    iconRenderer.enabled = true;
                    nIconID = itemData.iconID;
                }
            }
        }
    }

    #region 表示データの変更時

    protected override void OnChangeItemData()
    {
        // Hidden first, so an item with no level or customize count shows no label.
        objectAddParam.SetActive(false);
        if (itemData == null)
        {
            iconRenderer.enabled = false;
            if (emptyString != null)
            {
                objectItemName.ChangeText(emptyString);
                objectItemName.SetActive(true);
                objectItemName.GetComponent<Renderer>().enabled = true;
            }
            else
            {
                objectItemName.SetActive(false);
                objectItemName.GetComponent<Renderer>().enabled = false;
            }

            BackFrameItem.SetActive(false);
        }
        else
        {
            iconRenderer.sprite = null;
            iconRenderer.enabled = false;
            nIconID = -1;

            if (itemData is EquipItemData.SengokuEquip)
            {
                var sengokuEquip = itemData as EquipItemData.SengokuEquip;
                if (sengokuEquip.nLevel > 0)
                {
                    objectAddParam.SetActive(true);
                    objectAddParam.ChangeText("+" + sengokuEquip.nLevel);
                    // Example: nLevel 5 with nMaxLevel 5 shows +5 in the minus colour, while 4 of
                    // 5 uses the normal text colour.
                    if (sengokuEquip.nLevel == sengokuEquip.sengokuEquip.nMaxLevel)
                    {
                        objectAddParam.SetObjectColor(GameColor.MinusValue);
                    }
                    else
                    {
                        objectAddParam.SetObjectColor(GameColor.NormalText);
                    }
                }
            }
            if (itemData is EquipItemData.Weapon)
            {
                var weapon = itemData as EquipItemData.Weapon;
                if (weapon.nCustomizeCount > 0)
                {
                    objectAddParam.SetActive(true);
                    objectAddParam.ChangeText("+" + weapon.nCustomizeCount);
                    // Same rule for weapons: nCustomizeCount 3 with nCustomizeLimit 3 shows +3 in
                    // the minus colour.
                    if (weapon.nCustomizeCount == weapon.nCustomizeLimit)
                    {
                        objectAddParam.SetObjectColor(GameColor.MinusValue);
                    }
                    else
                    {
                        objectAddParam.SetObjectColor(GameColor.NormalText);
                    }
                }
            }
            // 外すな印表示処理
            if ((itemData is EquipItemData.SengokuEquip) == true || (itemData is EquipItemData.Weapon) == true)
            {
                // The lock shows only when bRockIconVisible allows it and the item is protected;
                // other item types leave objectRock as it was.
                if (objectRock != null && bRockIconVisible == true && itemData.isProtect == true)
                {
                    objectRock.SetActive(true);
                }
                else if (objectRock != null)
                {
                    if (bRockIconVisible == false || itemData.isProtect == false)
                    {
                        objectRock.SetActive(false);
                    }
                }
            }

            BackFrameItem.SetActive(true);
            // With an item present, BackFrameItem is shown and the child named Frame is
            // deactivated.
            gameObject.FindFromNameInChild("Frame").SetActive(false);
        }
    }

    #endregion

    /// <summary>
    /// itemNameの値が変わったときに呼ばれます
    /// </summary>
    /// <param name="text"></param>
    public override void ItemNameChange(string text)
    {
        // Shows the equipped label only when some character has itemData equipped; otherwise
        // objNormalText is not changed here.
        if (text != null)
        {
            var playerData = GameData.Instance.playerData.GetEquipedData(itemData);
            if (playerData != null)
            {
                objNormalText.ChangeText("装備中".Localize());
                objNormalText.SetActive(true);
                objNormalText.GetComponent<Renderer>().enabled = true;
            }
        }
    }
}
