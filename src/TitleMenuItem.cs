/*
 * A title-menu list row. ListData holds an id, a label and an enabled flag, and OnChangeItemData
 * writes the label into objName whenever the base class assigns new item data.
 */
using UnityEngine;

public class TitleMenuItem : SelectDlgItemBase<TitleMenuItem.ListData>
{
    public class ListData
    {
        public int id;
        public string name;
        public bool isEnable;

        public ListData(int _id, string _name, bool _enable = true)
        {
            id = _id;
            name = _name;
            isEnable = _enable;
        }
    }

    public GameObject objName;

    protected override void OnChangeItemData()
    {
        objName.ChangeText(itemData.name);
    }
}
