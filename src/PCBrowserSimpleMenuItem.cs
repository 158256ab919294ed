/*
 * Menu item whose ListData holds an id, a name and an enabled flag; assigning itemData writes the
 * name into objName's text.
 */
using UnityEngine;

public class PCBrowserSimpleMenuItem : SelectDlgItemBase<PCBrowserSimpleMenuItem.ListData>
{
	public GameObject objName;

	#region code for item disabled
	public class ListData
	{
		public int id;
		public string name;
		public bool isEnable;
		
		public ListData(int _id, string _name, bool _enable = true)
		{
			id = _id;
			name = _name;
			this.isEnable = _enable;
		}
        }
	#endregion

	protected override void OnChangeItemData()      
	{
		objName.ChangeText(itemData.name);
	}	
}
