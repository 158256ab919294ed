/*
 * Fills one history row. It hides the speaker label and its backing when the speaker is empty,
 * shows the speaker and message with dispLength set to their full length, and tints system
 * messages.
 */
using UnityEngine;

public class StoryTalkHistoryListItem : SelectDlgItemBase<StoryTalkHistoryData>
{
	public GameObject objWindow;
	public GameObject objTalker;
	public GameObject objTalkerBack;
	public GameObject objMessage;

	void Update()
	{
	}

protected override void OnChangeItemData()
{
	if(itemData != null)
	{
			if(itemData.szTalker.Length <= 0){
				objTalker.SetActive(false);
				objTalkerBack.SetActive(false);
			}
			if(objTalker != null) {
				objTalker.GetComponent<KTUIDrawFont>().dispLength = itemData.szTalker.Length;
				objTalker.ChangeText(itemData.szTalker);
			}
			if(objMessage != null) {
				objMessage.GetComponent<KTUIDrawFont>().dispLength = itemData.szMessage.Length;
				objMessage.ChangeText(itemData.szMessage);
				if(itemData.bSystemMessage)
				{
					// Only system messages get this colour; other rows keep the colour the font
					// already has.
					objMessage.GetComponent<KTUIDrawFont>().cTextColor = new Color(182.0f/255.0f, 230.0f/255.0f, 230.0f/255.0f);
				}
			}
	}
}
}
