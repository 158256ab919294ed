/*
 * Behaves like the force event point: its scale stays above zero, its name is dimmed when another
 * category is selected, and its new-marker sits at (0.2, 0.22) from it.
 */
using UnityEngine;

public class MapDungeonPoint_SwitchExtra : MapDungeonPoint
{
	[HideInInspector]public KTUIDrawFont nameScript;
	
	public override float GetScale()
	{
		float scale = base.GetScale();
		
		// Keeps isVisible true for any base scale.
		return Mathf.Max(scale, 0.001f);
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();

		bool isUnselected = false;
		// Only a positive selected id can dim the name; other categories then get alpha 0.5 and no
		// frame.
		if (HomeMain.Instance.nSelectedCategoryMap > 0)
		{
			isUnselected = (dungeonCategory.id != HomeMain.Instance.nSelectedCategoryMap);
		}

		if (isUnselected)
		{
			nameScript.cTextColor = nameScript.cTextColor.SetAlpha(0.5f);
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
		// The offset is in world space, so it does not follow the point's scale.
		return transform.position + new Vector3(0.2f, 0.22f, 0.0f);
	}
}
