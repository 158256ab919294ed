/*
 * Binds one ConsumableData to a small frame: when data is present it shows the item base and icon
 * and hides the name object, and when data is null it hides the base, clears the icon to 0 and
 * shows the name object instead.
 */
using UnityEngine;

public class ConsumableFrame_S : SelectDlgItemBase<ConsumableData> {
    public GameObject objItemBase;
    public ItemIcon itemIcon;
    public GameObject objName;

    /// <summary>
    /// Wraps the base class's itemData, so reading or writing here is the same as using itemData
    /// directly.
    /// </summary>
    public ConsumableData consumableData {
        get {
            return itemData;
        }
        set {
            itemData = value;
        }
    }

    void Awake () {
        AwakeBase ();

        // Starts every frame with no data, so until data is assigned the frame is in the empty
        // state.
        consumableData = null;
    }

    void Start () {
    }

    void Update () {
    }

    protected override void OnChangeItemData() {
        if (consumableData != null) {

            if (objItemBase != null) {
                objItemBase.SetActive (true);
            }

            // itemIcon and objName are used without null checks here, unlike objItemBase, so both
            // must be assigned.
            itemIcon.iconID = consumableData.iconID;
            objName.SetActive(false);

        } else {
            if (objItemBase != null) {
                objItemBase.SetActive (false);
            }
            itemIcon.iconID = 0;
            objName.SetActive(true);
        }
    }
}
