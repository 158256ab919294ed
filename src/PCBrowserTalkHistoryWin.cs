/*
 * Holds inspector references and texts for one talk history window; it adds no behaviour to
 * ExMonoBehaviour.
 */
using UnityEngine;

public class PCBrowserTalkHistoryWin : ExMonoBehaviour 
{
	public GameObject	objectWindow;
	public GameObject	objectTalker;
	public GameObject	objectTalkerBack;
	public GameObject	objectMessage;
    public bool isSystemMessage = false;
    public string strTalker = string.Empty;
    public string strMessage = string.Empty;

	public PCBrowserTalkHistoryWin()
	{
	}
}
