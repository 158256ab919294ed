/*
 * Holds one talk history entry: the speaker name, the message text and whether it is a system
 * message.
 */
using UnityEngine;

public class StoryTalkHistoryData
{
	public string	szTalker;
	public string	szMessage;
	public bool		bSystemMessage;

	//==============================================================

		//--------------------------------------------------
		// ストーリートーク履歴データ
		//--------------------------------------------------
	
	public StoryTalkHistoryData()
	{
		szTalker	= string.Empty;
		szMessage	= string.Empty;
		bSystemMessage = false;
	}
	
	/// <summary>
	/// Stores the arguments as given; the list row reads both strings' Length, so neither may be
	/// null.
	/// </summary>
	public StoryTalkHistoryData(string talker,string msg, bool syst)
	{
		szTalker		= talker;
		szMessage		= msg;
		bSystemMessage	= syst;
	}

}
