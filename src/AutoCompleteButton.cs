/*
 * Shows one autocomplete candidate as a list button, with the candidate's reading in parentheses
 * when it has one. Item holds the id, name and reading of a candidate and compares by id, so a
 * list of candidates can be sorted.
 */
using UnityEngine;

public class AutoCompleteButton : KTUIListButton
{
	public Item itemData;

	public GameObject objName;

	private SpriteRenderer jobIcon;

	protected override void OnStart()
	{
		base.OnStart();
		Refresh();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
	}

	public void Refresh()
	{
		// An empty rubi shows the name alone; name "Ab" with rubi "cd" shows "Ab (cd)".
		string strName = itemData.rubi.Length > 0 ? itemData.name + " (" + itemData.rubi + ")" : itemData.name;
		GameObjectExtension.ChangeText(gameObject.FindFromNameInChildWithCache("Name", ref objName), strName);
	}

	public void OnPushButton(string name)
	{
	}

    #region subclass
    public class Item : System.IComparable
    {
        public int id;
        public string name;
        public string rubi;

        public Item(int id, string name, string rubi)
        {
            this.id = id;
            this.name = name;
            this.rubi = rubi;
        }

        public int CompareTo(object obj)
        {
            Item item = obj as Item;
            if (item != null)
            {
                // Orders by ascending id: id 3 compared with id 5 gives -2, so 3 sorts first.
                return this.id - item.id;
            }
            else
            {
                // Anything that is not an Item, null included, sorts before this item.
                return 1;
            }
        }
    }
    #endregion
}
