/*
 * A map point that instantiates its visual parts only while its renderer is on camera and its
 * scale is positive, and destroys them once either stops. The built parts receive the category,
 * its name and the stored active state. Each frame their name is dimmed when another category is
 * selected.
 */
using System;
using UnityEngine;

public class MapDungeonPoint_Point : MapDungeonPoint
{
	/// <summary>
	/// Set by the renderer visibility callbacks. It starts false, so nothing is built until the
	/// object is first seen.
	/// </summary>
	bool        __isVisibleObject = false;
	
	bool		isObjectBuild = false;
	GameObject	objDungeonPoint;
	MapDungeonPointParts scriptDungeonPoint;

	/// <summary>
	/// Kept so that parts built later start with the latest active state.
	/// </summary>
	bool        m_isActive;

	public GameObject objNew
	{
		get;
		set;
	}

	protected override void OnUpdate()
	{
		bool isVisible = this.isVisible();
		
		// Acts only on changes, so the parts are built or destroyed once per transition.
		if (isObjectBuild != isVisible)
		{
			if (isVisible == true)
			{
				// Parented under this object so the parts move and scale with the point.
				objDungeonPoint = Instantiate(rootScript.dungeonPointObject) as GameObject;
				objDungeonPoint.ToChildObject(this.gameObject);
				
				scriptDungeonPoint = objDungeonPoint.GetComponent<MapDungeonPointParts>();
				if (scriptDungeonPoint != null)
				{
					scriptDungeonPoint.SetActive(m_isActive);
                    scriptDungeonPoint.category = dungeonCategory;
                    scriptDungeonPoint.mapName.Text = dungeonCategory.name;
				}
				
				isObjectBuild = true;
			}
			else
			{
				UnityEngine.Object.Destroy(objDungeonPoint);
				objDungeonPoint = null;
				scriptDungeonPoint = null;
				
				isObjectBuild = false;
			}
		}

		if (isObjectBuild == true)
		{
			bool isUnselected = false;
			if (HomeMain.Instance.nSelectedCategoryMap > 0)
			{
				isUnselected = (dungeonCategory.id != HomeMain.Instance.nSelectedCategoryMap);
			}

			if (isUnselected)
			{
				scriptDungeonPoint.mapName.cTextColor = scriptDungeonPoint.mapName.cTextColor.SetAlpha(0.5f);
				scriptDungeonPoint.mapName.cTextFrameColor = scriptDungeonPoint.mapName.cTextFrameColor.SetAlpha(0.0f);
			}
			else
			{
				scriptDungeonPoint.mapName.cTextColor = scriptDungeonPoint.mapName.cTextColor.SetAlpha(1.0f);
				scriptDungeonPoint.mapName.cTextFrameColor = scriptDungeonPoint.mapName.cTextFrameColor.SetAlpha(1.0f);
			}
		}
		
		// Runs last so the scale is applied after the parts exist.
		base.OnUpdate();
	}
	
	void OnBecameVisible()
	{
		__isVisibleObject = true;
	}
	
	void OnBecameInvisible()
	{
		__isVisibleObject = false;
	}
	
	public override Vector3 GetNewPosition()
	{
		// objNew must be assigned before a marker asks for this position.
		return objNew.transform.position;
	}
	
	public override bool isVisible()
	{
		if (__isVisibleObject == false)
			return false;
		
		return base.isVisible();
	}
	
	public override void SetActive(bool isActive)
	{
		m_isActive = isActive;

		// Forwarded only when parts exist; otherwise it applies at the next build.
		if (isObjectBuild == true && scriptDungeonPoint != null)
		{
			scriptDungeonPoint.SetActive(isActive);
		}
	}
}
