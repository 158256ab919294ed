/*
 * Shows hell-condition detail panels for a list of dungeons one at a time, and swiping cycles
 * through them with wrap-around. The dungeonList setter keeps only non-null entries that pass
 * IsHellConditionValid. Start opens the panel at activeIndex 0. OnSlideEnd moves the current panel
 * off by displacement and slides a newly created neighbour in to 0. displayCount tracks how many
 * panels exist, and CloseList closes the whole list once it falls to zero.
 */
using System;
using UnityEngine;


public class HellConditionDetailList : MonoBehaviour
{
	private ConstDungeonSub[] __dungeonList;
	public ConstDungeonSub[] dungeonList
	{ 
		set
		{
			if(value != null)
				__dungeonList = Array.FindAll(value, x => x != null && x.IsHellConditionValid(WorldType.Auto));
			else 
				__dungeonList = null;
		}
		get { return __dungeonList; }
	}

	/// <summary>
	/// Slide distance, one hundredth of CameraMain's wxScreen.
	/// </summary>
	float displacement = CameraMain.Instance.wxScreen * 0.01f;
	public GameObject prefabSingleDetail;

	int activeIndex = 0;

	HellConditionDetail currDetail;
	
	public void Start()
	{
		if(dungeonList == null || dungeonList.Length == 0)
			return;

		currDetail = CreateDetail(activeIndex);
		currDetail.gameObject.Open();
		displayCount = 1;
	}

	HellConditionDetail CreateDetail(int index)
	{
		var go = Instantiate(prefabSingleDetail) as GameObject;
		go.transform.parent = gameObject.transform;
		var detail = go.GetComponent<HellConditionDetail>();

		if(detail != null)
		{
			detail.parent = this;
			detail.dungeonData = dungeonList[index];

			if(detail.objTitle != null)
				detail.objTitle.ChangeText(string.Format("{0}:出撃条件".Localize(), dungeonList[index].name));
		}

		// The panel's tap detector gets a swipe attachment that points at the detail script.
		var sc = go.GetComponentInChildren<KTUIDetectOutputTap>();

		if(sc != null)
		{
			sc.isFade = false;

			var swiper = sc.gameObject.AddComponent<SideSwiperAttachment> ();
			swiper.parentScript = detail;
		}

		return detail;
	}

	public void OnSlideEnd(bool isRight)
	{
		if(currDetail == null || dungeonList == null || dungeonList.Length <= 1)
			return;

		// Swipes are ignored until CloseList has brought the count back to one.
		if(displayCount > 1)
			return;

		currDetail.SetMoveDestination(isRight ? displacement : -displacement);
		Destroy(currDetail.GetComponent<KTUIMostTopWindow>());

		// A right swipe brings in the left neighbour. For example, with three dungeons at index 0,
		// a right swipe shows index 2.
		activeIndex = isRight ? GetLeftIndex() : GetRightIndex();
		currDetail = CreateDetail(activeIndex);

		currDetail.Reposition(isRight ? -displacement : displacement);
		currDetail.SetMoveDestination(0f);

		displayCount++;
	}

	int GetLeftIndex()
	{
		return activeIndex > 0 ? activeIndex - 1 : dungeonList.Length - 1;
	}

	int GetRightIndex()
	{
		return activeIndex < dungeonList.Length - 1 ? activeIndex + 1 : 0;
	}

	int displayCount;
	public void CloseList()
	{
		if(--displayCount <= 0)
		{
			currDetail = null;
			gameObject.Close();
		}
	}
}
