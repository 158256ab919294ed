/*
 * Presents the script controller's talk history as a list kept scrolled to the end. Each frame it
 * compares the history count with the count recorded after the last build. When they differ, it
 * rebuilds the list and scrolls down, so new lines appear without any explicit notification.
 */
using UnityEngine;

public class StoryTalkHistoryList : SelectDlgBase<StoryTalkHistoryListItem, StoryTalkHistoryData>
{
	private int nMsgCount;

	public StoryTalkHistoryList()
	{
		bScrollToEnd = true;
		methodSelected = "OnSelectHistory";
		methodCanceled = "OnCancelHistory";
	}

protected override void OnStart()
{
	base.OnStart();
	// Repeats the scroll 0.05 s after start, through the ScrollToEnd method looked up by name.
	Invoke("ScrollToEnd",0.05f);
}

protected override void OnAwake()
{
	base.OnAwake();
	ScrollToEnd();
}

protected override void OnDestroyCalled()
{
	base.OnDestroyCalled();
}

protected override void OnUpdate()
{
	base.OnUpdate();

	UpdateEnableStatus();

	if(this.nMsgCount!=GetItemNum())
	{
		UpdateList();
		ScrollToEnd();
	}
}

protected override void OnAddItemFinish()
{
	nMsgCount = GetItemNum();
}

protected override int GetItemNum()
{
	if(ScriptController.Instance.m_cStoryTalkHistory == null) {
		return 0;
	}
	return ScriptController.Instance.m_cStoryTalkHistory.Count;
}

protected override StoryTalkHistoryData GetItemData(int nIndex)
{
	return (StoryTalkHistoryData)ScriptController.Instance.m_cStoryTalkHistory[nIndex];
}

/// <summary>
/// Every item scores and compares as equal, so no entry is ranked above another.
/// </summary>
protected override int GetItemSortScore(StoryTalkHistoryData item)
{
	return 0;
}

protected override int GetItemSortResult(StoryTalkHistoryData item,StoryTalkHistoryData itemComp)
{
	return 0;
}

protected override bool isEnabled(StoryTalkHistoryData item,out string text)
{
	text = null;
	return true;
}

public override string GetHelpMessage()
{
	return string.Empty.Localize();
}

public void ScrollToEnd()
{
	listUI.ScrollToEnd();
}
}
