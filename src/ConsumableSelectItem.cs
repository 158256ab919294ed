/*
 * Fills one row of the consumable list from its itemData. The row shows an icon frame, the name, a
 * "count/stack limit" label, the detail text and an optional favorite marker, or only the
 * emptyString text when there is no data.
 */
using UnityEngine;

public class ConsumableSelectItem : SelectDlgItemBase<ConsumableData> {

    public GameObject objectIcon;
    private ConsumableFrame_SS consumableFrameSS;
    public GameObject objectItemName;
    public GameObject objectItemNum;
    public GameObject objectItemExplain;
    public GameObject objFavIcon;

    void Update () {

    }

    protected override void OnChangeItemData () {
        if (itemData == null) {
            objectIcon.SetActive(false);

            // A null emptyString hides the name as well, so the empty row shows nothing.
            if (emptyString != null) {
                objectItemName.ChangeText (emptyString);
                objectItemName.GetComponent<Renderer> ().enabled = true;
            } else {
                objectItemName.GetComponent<Renderer> ().enabled = false;
            }
            objectItemNum.GetComponent<Renderer> ().enabled = false;
            objectItemExplain.GetComponent<Renderer> ().enabled = false;

        } else {
            objectIcon.SetActive(true);
            consumableFrameSS = objectIcon.GetComponent<ConsumableFrame_SS> ();
            consumableFrameSS.consumableData = itemData;
            // The frame's own count and "new" mark are cleared, because the count is shown in
            // objectItemNum.
            consumableFrameSS.SetNum (0);
            consumableFrameSS.SetNew (false);

            objectItemName.ChangeText (itemData.name);
            objectItemName.GetComponent<Renderer> ().enabled = true;

            // Example: with 3 held and a stack limit of 99, the label reads "3/99". The limit is
            // looked up in ConstData by the item's nID.
            objectItemNum.ChangeText (string.Format ("{0}/{1}", itemData.nNum, ConstData.Instance.consumablesData [itemData.nID].nEnableStackNum));
            if (itemData.nNum == 0) {
                // Only a count of 0 changes the color here. No other color is set in this method.
                objectItemNum.FindTextObject().SetObjectColor(GameColor.MinusValue);
            }
            objectItemNum.GetComponent<Renderer> ().enabled = true;

            objectItemExplain.ChangeText (itemData.detail);
            objectItemExplain.GetComponent<Renderer> ().enabled = true;

            if (objFavIcon != null) {
                objFavIcon.SetActive(itemData.bFavorite);
            }

        }
    }
}
