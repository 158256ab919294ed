/*
 * Shows a story event's name on its list row.
 */
using UnityEngine;

public class StoryEventSelectItem : SelectDlgItemBase<ConstStoryEvent>
{
public GameObject objName;

protected override void OnChangeItemData()
{
	objName.ChangeText(itemData.name);
}

}
