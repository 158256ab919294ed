/*
 * Dialog row item. ListData pairs a string id with display text, storing an int id as its decimal
 * string. OnChangeItemData writes the text into objName.
 */
using UnityEngine;

//KTUIListSelect_Item

public class KTUIListSelect_Item : SelectDlgItemBase<KTUIListSelect_Item.ListData>
{
	//Type
	//-----------------
	//項目のdata
	public class ListData{
		public string id;
		public string text;

		public ListData(string _id , string _text){
			id = _id;
			text = _text;
		}
		public ListData(int _id , string _text){
			id = _id.ToString();
			text = _text;
		}
	}

	//Member
	//--------------
	public GameObject objName = null;

	//データ変更を反映（protected）
	protected override void OnChangeItemData(){
		objName.ChangeText(itemData.text);
	}
}
