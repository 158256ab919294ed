/*
 * Holds the marker objects shown above dungeon points and answers hit tests against them. The
 * point root calls AddPoint with a marker kind; GetDungeon returns the closest marker that passes
 * its own hit test.
 */
using System;
using UnityEngine;

public class MapDungeonNewRoot : MonoBehaviour
{
	/// <summary>
	/// Kinds 0 to 3 follow DungeonPointType; any other value adds nothing. The clone is parented
	/// here and linked to both this root and its point.
	/// </summary>
	public void AddPoint(MapDungeonPoint point, int nDPointType)
	{
		GameObject newObject;
		switch (nDPointType)
		{
		case 0:
			newObject = UnityEngine.Object.Instantiate<GameObject>(this.objNew);
			break;
		case 1:
			newObject = UnityEngine.Object.Instantiate<GameObject>(this.objLast);
			break;
		case 2:
			newObject = UnityEngine.Object.Instantiate<GameObject>(this.objDimension);
			break;
		case 3:
			newObject = UnityEngine.Object.Instantiate<GameObject>(this.objEnforce);
			break;
		default:
			return;
		}
		newObject.name = string.Format("DungeonNew_{0}", point.dungeonCategory.id);
		newObject.ToChildObjectNCTrans(base.gameObject);
		MapDungeonNewPoint newPoint = newObject.GetComponent<MapDungeonNewPoint>();
		newPoint.rootScript = this;
		newPoint.pointScript = point;
	}

	public Rect GetNewRect()
	{
		// The rect moves into world space, its bottom is raised by 0.7 and its height cut by 1.5,
		// so the top drops by 0.8.
		return new Rect(this.rectNew.xMin + base.transform.position.x, this.rectNew.yMin + 0.7f + base.transform.position.y, this.rectNew.width, this.rectNew.height - 1.5f);
	}

	public ConstDungeonCategory GetDungeon(Vector2 pos)
	{
		MapDungeonNewPoint mapDungeonNewPoint = null;
		float minDistance = 99980000f;
		foreach (object child in base.transform)
		{
			Transform newTransform = (Transform)child;
			MapDungeonNewPoint newPoint = newTransform.GetComponent<MapDungeonNewPoint>();
			float distance;
			// Among all markers passing their hit test, the smallest reported distance wins.
			if (!(newPoint == null) && newPoint.HitTest(pos, out distance))
			{
				if (minDistance > distance)
				{
					minDistance = distance;
					mapDungeonNewPoint = newPoint;
				}
			}
		}
		if (mapDungeonNewPoint != null)
		{
			return mapDungeonNewPoint.pointScript.dungeonCategory;
		}
		return null;
	}

	public GameObject objNew;

	public GameObject objLast;

	public GameObject objDimension;

	public GameObject objEnforce;

	public Rect rectNew;

	public enum DungeonPointType
	{
		New,
		Last,
		Dimension,
		Enforce
	}
}
