/*
 * Holds the background, list, item container and arrow objects of a talk history view, a flag for
 * whether a character is talking, and the previous speaker and message, which start empty.
 */
using UnityEngine;

public class PCBrowserTalkHistory : ExMonoBehaviour
{
	public GameObject objectBackground;
	public GameObject objectHistoryList;
	public PCBrowserNoScrollbarList scriptHistoryList;
	public GameObject objectItemContainer;
	public GameObject objectArrowUp;
	public GameObject objectArrowDown;

	public bool hasTalkWindow = false;  	//キャラクタの喋っている会話がある場合true。そうでないならfalse
    private string prevTalker = string.Empty;
    private string prevMessage = string.Empty;

	/// <summary>
	/// Reads prevTalker and prevMessage inside empty ifs and has no other effect.
	/// </summary>
	void KeepCompilerQuiet()
	{
        if (prevTalker != null)
        {
        }
        if (prevMessage != null)
        {
        }
	}

}
