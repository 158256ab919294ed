/*
 * Sets up the talk history window and closes it on Back, clearing the script object's reference to
 * the list before destroying the window.
 */
using UnityEngine;

public class StoryTalkHistory : ExMonoBehaviour
{
	public GameObject objectBackground;
	public GameObject objectHistoryList;
	public bool hasTalkWindow = false;

	private string prevTalker = string.Empty;
	private string prevMessage = string.Empty;

	void KeepCompilerQuiet()
	{
		if(prevTalker==null){}
		if(prevMessage==null){}
	}

protected override void OnStart()
{
	base.OnStart();

	// The aspect ratio, clamped to 1.5–1.775, scales the background height. 4:3 gives 1.5, and
	// 640×1.5/960 = 1.0; 16:9 (1.778) gives 1.775, a ratio of about 1.18.
	float screenRatio = GameMath.MinMax((float)Screen.width / (float)Screen.height,3f/2f,1.775f);
	float windowSize = 640 * screenRatio;
	float windowRatio = windowSize / 960.0f;

	objectBackground.transform.localScale = new Vector3(objectBackground.transform.localScale.x,
														objectBackground.transform.localScale.y*windowRatio,
														objectBackground.transform.localScale.z);

}

protected override void OnUpdate()
{
	base.OnUpdate();
}

public void OnPushButton(string name)
{
	if(name=="Back")
	{
		if(ScriptObjectMain.Instance != null && ScriptObjectMain.Instance.m_objTalkHistoryList != null) {
			ScriptObjectMain.Instance.m_objTalkHistoryList = null;
		}

		gameObject.Close();

		Destroy(gameObject);
	}
}


}
