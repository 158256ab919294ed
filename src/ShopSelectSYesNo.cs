/*
 * Shows a confirmation dialog listing the equipment picked for selling. InitializeList copies the
 * non-null items, sorts them, rebuilds the rows and sets the prompt and the confirm message name.
 * Row and dialog buttons report back to this object: Decide sends okMethod with the item array to
 * objReciever and closes the dialog, and Cancel only closes it. Both branches act only when
 * objReciever has been set.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopSelectSYesNo : MonoBehaviour 
{
    public KTUIListBox UI_List;
    public GameObject objText;
    public GameObject objUIListButton;
    public GameObject objHaveParamNum;
    public GameObject objHaveParamMax;
    public GameObject objDecide;
    public GameObject objCancel;
    
    /// <summary>
    /// Gets the confirm message and must be set before any button is pressed.
    /// </summary>
    public GameObject objReciever {get; set;}
    
    List<EquipItemData> AllItemList = new List<EquipItemData>();
    /// <summary>
    /// Method name used with SendMessage on objReciever; InitializeList sets it.
    /// </summary>
    string okMethod = string.Empty;

    #region Public Function
    #region Other
    public void InitializeList(EquipItemData[] aItemList)
    {
        // Clearing first lets InitializeList run again without duplicating rows. Null slots are
        // dropped, so five inputs with two nulls give three rows.
        this.AllItemList.Clear();
        for (int i = 0; i < aItemList.Length; i ++)
        {
            if (aItemList[i] != null)
            {
                AllItemList.Add(aItemList[i]);
            }
        }
        AllItemList.Sort(SortFunction);
        this.RefreshList();
        
        okMethod = "ConfirmSellMultipleEquip";
        this.objText.ChangeText("以下のアイテムを\n選択していますがよろしいですか？".Localize());
    }

    void RefreshList()
    {
        // Rows are rebuilt from scratch on each call.
        this.UI_List.DeleteAllItems();
        
        for (int i = 0; i < AllItemList.Count; i ++)
        {
			var se_Button = SE_ID.Default;
            var eqItem = Instantiate(objUIListButton, new Vector3(0,0,0), Quaternion.identity) as GameObject;
            var frame = eqItem.GetComponent<EquipItemFrame_SS>();
            if (frame != null)
            {
                // Each row is named Frame_ plus the item's uniqueID and bound to that item.
                eqItem.name = "Frame_" + AllItemList[i].uniqueID;
                frame.equipItemData = AllItemList[i];
                frame.UpdateItem();
            }
            
            var b = eqItem.GetComponent<KTUIListButton>();
            // A row without a KTUIListButton gets one. Any plain KTUIButton is destroyed first so
            // that only the list button handles input.
            if (b == null)
            {
                var button = eqItem.GetComponent<KTUIButton>();
                if (button != null)
                {
                    Destroy(button);
                }
                b = eqItem.AddComponent<KTUIListButton>();
                b.se_ButtonDown = se_Button;
            }
            // Long touches are sent here, but OnPushButtonLong is empty, so they do nothing in
            // this dialog.
            b.mouseProcessType = MouseProcessType.LongTouch;
            b.messageReciever = gameObject;
            if (b != null)
            {
                b.messageReciever = gameObject;
            }
            
            this.UI_List.AddListItem(eqItem);
        }
        this.UI_List.ScrollToTop();
    }
    
    
    public void OnPushButton(string name)
	{
		if (name == "Decide")
		{
            if (objReciever != null)
            {
                // With DontRequireReceiver, a receiver without okMethod causes no error, and the
                // dialog is destroyed either way.
                objReciever.SendMessage(okMethod, AllItemList.ToArray(), SendMessageOptions.DontRequireReceiver);
                Destroy(gameObject);
            }
		}
		else if (name == "Cancel")
		{
            if (objReciever != null)
            {
                Destroy(gameObject);
            }
        }
	}
	
    public void OnPushButtonLong (string name)
    {
    }
    #endregion Other
    #endregion Public Function

    /// <summary>
    /// Used as the Comparison for List.Sort in InitializeList.
    /// </summary>
    static int SortFunction(EquipItemData a, EquipItemData b)
    {
        return 1;
    }
}
