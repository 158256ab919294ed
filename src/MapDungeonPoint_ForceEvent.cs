/*
 * A map point that keeps its scale above zero, dims its name when another category is selected,
 * and puts its new-marker at a fixed offset from itself.
 */
using UnityEngine;

public class MapDungeonPoint_ForceEvent : MapDungeonPoint
{
	[HideInInspector]public KTUIDrawFont nameScript;
	
	public override float GetScale()
	{
		float scale = base.GetScale();
		
		// At least 0.001, so the base visibility check never hides this point.
		return Mathf.Max(scale, 0.001f);
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();

		bool isUnselected = false;
		// A selection of 0 or less means nothing is selected, so the name stays fully opaque.
		if (HomeMain.Instance.nSelectedCategoryMap > 0)
		{
			isUnselected = (dungeonCategory.id != HomeMain.Instance.nSelectedCategoryMap);
		}

		if (isUnselected)
		{
			nameScript.cTextColor = nameScript.cTextColor.SetAlpha(0.5f);
			// An unselected name drops to half alpha and its frame is hidden.
			nameScript.cTextFrameColor = nameScript.cTextFrameColor.SetAlpha(0.0f);
		}
		else
		{
			nameScript.cTextColor = nameScript.cTextColor.SetAlpha(1.0f);
			nameScript.cTextFrameColor = nameScript.cTextFrameColor.SetAlpha(1.0f);
		}
	}
	
	public override Vector3 GetNewPosition()
	{
		return transform.position + new Vector3(0.2f, 0.22f, 0.0f);
	}
}
