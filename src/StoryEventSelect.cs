/*
 * Lists the story events of one chapter for selection, turning each stored event index into its
 * ConstStoryEvent record; chapter 0, or a chapter with no events, shows no items.
 */
using UnityEngine;

public class StoryEventSelect : SelectDlgBase<StoryEventSelectItem,ConstStoryEvent>
{
public StoryFlashback	rootScript;

int	capterID = 0;

public StoryEventSelect()
{
	methodSelected = "OnSelectEvent";
	methodCanceled = "OnCancelEvent";
}

/// <summary>
/// Sets the chapter without rebuilding the list, for use before the list is first built.
/// </summary>
public void SetStartCapterID(int nCapterID)
{
	this.capterID = nCapterID;
}

public void SetCapterID(int nCapterID)
{
	this.capterID = nCapterID;
	UpdateList();
}

protected override int GetItemNum()
{
	if(capterID>0 && rootScript.eventList[capterID]!=null)
		return rootScript.eventList[capterID].Count;

	return 0;
}
protected override ConstStoryEvent GetItemData(int nID)
{
	if(capterID>0 && rootScript.eventList[capterID]!=null)
		return ConstData.Instance.storyEvent[(int)rootScript.eventList[capterID][nID]];

	return null;
}
}
