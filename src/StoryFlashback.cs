/*
 * Drives the story recap scene, which slides between a chapter list and an event list. OnAwake
 * groups each unlocked story event by chapter into eventList and collects the chapters into
 * capterList. An event counts as unlocked when any of its nonzero script IDs has its flag set.
 * Picking a chapter passes its ID to the event list and slides that list in. Picking an event
 * sends its set script IDs and the chapter to the controller to play, and Back returns to the
 * chapter list before it leaves the scene.
 */
using UnityEngine;
using System;
using System.Collections;

public class StoryFlashback : SceneMainBase
{
	//==============================================================

	public StoryCapterSelect capterSelect;
	public StoryEventSelect eventSelect;

	float fScroll = 0.0f;

	//==============================================================

	public ArrayList capterList = new ArrayList();
	/// <summary>
	/// Indexed by chapter ID, so chapter IDs must be below 256. Each entry holds storyEvent
	/// indexes, and null means the chapter has no unlocked event.
	/// </summary>
	public ArrayList[] eventList = new ArrayList[256];

	int nSelectedCapter = 0;
	bool isCapterSelect = true;

	//==============================================================

protected override void OnAwake()
{
	base.OnAwake();

	//================================

	Hook_HelpMessage();

	//================================

	if(GameController.Instance.sceneWithNext == GameController.GameScene.StoryFlashback_Event)
		sceneMenuRoot.szTitleText = "イベント回想".Localize();
	else
		sceneMenuRoot.szTitleText = "ストーリー回想".Localize();
	eventList.Clear();

	for(int i=0;i<ConstData.Instance.storyEvent.Length;i++)
	{
		ConstStoryEvent item = ConstData.Instance.storyEvent[i] as ConstStoryEvent;
		if(item==null) continue;

		bool isHit = false;
		for(int j=0;j<item.scriptID.Length;j++)
		{
			if(item.scriptID[j]!=0
				&& GameData.Instance.scriptFlags.isSet(item.scriptID[j]))
			{
				isHit = true;
				break;
			}
		}

		if(isHit==false) continue;

		// キャプターリスト
		{
			int nCapterID = item.capterID;
			if(eventList[nCapterID]==null)
			{
				eventList[nCapterID] = new ArrayList();
				capterList.Add(nCapterID);
			}

			eventList[nCapterID].Add(i);
		}
	}

	capterList.Sort();
	// Sort followed by Reverse puts the highest chapter first, so 1, 3, 2 becomes 3, 2, 1.
	capterList.Reverse();

	// When returning from a played event, reopens that chapter's event list already slid in
	// (fScroll 1). The stored chapter is then cleared so it is used only once.
	if(GameController.Instance.storyFlashbackBackCapter>0)
	{
		nSelectedCapter = GameController.Instance.storyFlashbackBackCapter;
		eventSelect.SetStartCapterID(GameController.Instance.storyFlashbackBackCapter);
		isCapterSelect = false;
		fScroll = 1.0f;
		GameController.Instance.storyFlashbackBackCapter = 0;
	}
}

protected override void OnStart()
{
	base.OnStart();
}

protected override void OnUpdate()
{
	base.OnUpdate();

	fScroll = GameMath.MoveValue(fScroll,(isCapterSelect==false)?1.0f:0.0f,Time.deltaTime/0.35f);

	// Eases the slide: going to events uses 1-(1-f)² and going back uses f², so both slow near
	// their target. At f = 0.5 these give 0.75 and 0.25.
	float fScroll2;
	if(isCapterSelect)
		fScroll2 = fScroll*fScroll;
	else
		fScroll2 = 1.0f-(1.0f-fScroll)*(1.0f-fScroll);

	capterSelect.transform.localPosition = new Vector3(CameraMain.Instance.wxScreen*(-0.01f)*fScroll2,0,1.0f);
	eventSelect.transform.localPosition = new Vector3(CameraMain.Instance.wxScreen*(0.01f)*(1.0f-fScroll2),0,1.0f);
}

	//==============================================================

public override string GetHelpMessage()
{
	return "クリア済みのストーリーを見直すことができます。".Localize();
}

public void OnPushButton(string name)
{
	if(name=="Back")
	{
		if(isCapterSelect==false)
		{
			isCapterSelect = true;
			return;
		}

		GameController.Instance.SceneReply_GoMenuHistory();
	}
}

public void OnSelectCapter(StoryCapterSelect.Result result)
{
	if(result.item!=null)
	{
		nSelectedCapter = result.item.id;
		eventSelect.SetCapterID(result.item.id);
		isCapterSelect = false;
	}
}

public void OnSelectEvent(StoryEventSelect.Result result)
{
	if(result.item!=null)
	{
		// Only positive script IDs whose flags are set are passed on; if none qualify, nothing
		// plays.
		ArrayList storyEventNoList = new ArrayList();
		{
			for(int j=0;j<result.item.scriptID.Length;j++)
			{
				if(result.item.scriptID[j]>0
					&& GameData.Instance.scriptFlags.isSet(result.item.scriptID[j]))
				{
					storyEventNoList.Add(result.item.scriptID[j]);
				}
			}
		}

		if(storyEventNoList.Count>0)
		{
			int[] scriptID = new int[storyEventNoList.Count];
			for(int j=0;j<storyEventNoList.Count;j++)
				scriptID[j] = (int)storyEventNoList[j];

			GameController.Instance.SceneReply_ExecStoryFlashback(scriptID,nSelectedCapter);
		}
	}
}

}
