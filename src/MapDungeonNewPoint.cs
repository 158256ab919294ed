/*
 * Places a new-marker next to a map point, with an arrow between them. Each Update puts the marker
 * at the point's suggested position, clamped so its arrow rect stays inside the root's rect. The
 * arrow then sits where the line from the point toward a clamped centre meets the marker's arrow
 * rect, and is turned by the direction from the point to the arrow. rootScript and pointScript
 * must be set before the first Update. HitTest checks a position against rectCollider in local
 * space.
 */
using UnityEngine;

public class MapDungeonNewPoint : MonoBehaviour
{
	public GameObject objArrow;
	
	/// <summary>
	/// Offsets from the marker position; the marker is moved so this rect lies inside the root's
	/// rect.
	/// </summary>
	public Rect rectArrow;
	public Rect rectArrowCenter;
	public Rect rectCollider;

	MapDungeonNewRoot       m_rootScript; 
	MapDungeonPoint         m_pointScript;



	public MapDungeonNewRoot rootScript
	{
		get { return m_rootScript; }
		set { m_rootScript = value; }
	}
	
	public MapDungeonPoint pointScript
	{
		get { return m_pointScript; }
		set { m_pointScript = value; }
	}
	
	void Update()
	{
		Vector3 pos;
		Vector3 posCenter;
		Rect rect;
		
		pos = m_pointScript.GetNewPosition();
		rect = m_rootScript.GetNewRect();
		
		// Shifts pos just enough to bring each edge back inside. The right and top checks run
		// last, so they win when the rect does not fit.
		if(pos.x + rectArrow.xMin < rect.xMin)
			pos.x = rect.xMin - rectArrow.xMin;
		if(pos.x + rectArrow.xMax > rect.xMax)
			pos.x = rect.xMax - rectArrow.xMax;
		if(pos.y + rectArrow.yMin < rect.yMin)
			pos.y = rect.yMin - rectArrow.yMin;
		if(pos.y + rectArrow.yMax > rect.yMax)
			pos.y = rect.yMax - rectArrow.yMax;
		
		transform.position = pos;
		
		// The point's position, clamped into rectArrowCenter around the marker, sets the direction
		// the arrow line follows.
		posCenter = m_pointScript.transform.position;
		
		rect = new Rect(transform.position.x + rectArrowCenter.xMin, transform.position.y + rectArrowCenter.yMin, rectArrowCenter.width, rectArrowCenter.height);
		if(posCenter.x < rect.xMin)
			posCenter.x = rect.xMin;
		if(posCenter.x > rect.xMax)
			posCenter.x = rect.xMax;
		if(posCenter.y < rect.yMin)
			posCenter.y = rect.yMin;
		if(posCenter.y > rect.yMax)
			posCenter.y = rect.yMax;
		
		pos = m_pointScript.transform.position;
		rect = new Rect(transform.position.x + rectArrow.xMin, transform.position.y + rectArrow.yMin, rectArrow.width, rectArrow.height);
		
		// Slides the point along its line toward posCenter until it reaches the rect edge. With
		// xMin 0, the point at (-2,0) and posCenter at (1,3), pos becomes (0,2).
		if(pos.x < rect.xMin)
		{
			float vx0, vx1;
			vx0 = Mathf.Abs(rect.xMin - pos.x);
			vx1 = Mathf.Abs(posCenter.x - pos.x);
			pos.x = rect.xMin;
			pos.y = pos.y + (posCenter.y - pos.y) * (vx0 / vx1);
		}
		if(pos.x > rect.xMax)
		{
			float vx0, vx1;
			vx0 = Mathf.Abs(rect.xMax - pos.x);
			vx1 = Mathf.Abs(posCenter.x - pos.x);
			pos.x = rect.xMax;
			pos.y = pos.y + (posCenter.y - pos.y) * (vx0 / vx1);
		}
		
		if(pos.y < rect.yMin)
		{
			float vy0 = Mathf.Abs(rect.yMin - pos.y);
			float vy1 = Mathf.Abs(posCenter.y - pos.y);
			pos.y = rect.yMin;
			pos.x = pos.x + (posCenter.x - pos.x) * (vy0 / vy1);
		}
		if(pos.y > rect.yMax)
		{
			float vy0 = Mathf.Abs(rect.yMax - pos.y);
			float vy1 = Mathf.Abs(posCenter.y - pos.y);
			pos.y = rect.yMax;
			pos.x = pos.x + (posCenter.x - pos.x) * (vy0 / vy1);
		}
		
		// Keeps the arrow's own depth.
		pos.z = objArrow.transform.position.z;
		objArrow.transform.position = pos;
		
		Vector3 dir = pos - m_pointScript.transform.position;
		float angle = 0.0f;
		// Skipped when the arrow sits on the point, so the last angle is kept. An arrow straight
		// below the point gets 0 degrees, and one to its right gets 90.
		if(dir.magnitude > 0.0001f) 
		{
			angle = Mathf.Atan2(dir.x, -dir.y) * Mathf.Rad2Deg;
			objArrow.transform.localEulerAngles = new Vector3(0.0f, 0.0f, angle);
		}
	}
	
	public bool HitTest(Vector2 pos, out float dist)
	{
		// A miss reports MaxValue, so any hit compares as nearer.
		dist = float.MaxValue;
		
		pos = transform.InverseTransformPoint(pos);
		
		if(pos.x >= rectCollider.xMin && pos.x <= rectCollider.xMax && pos.y >= rectCollider.yMin && pos.y <= rectCollider.yMax)
		{
			float vx = pos.x - rectCollider.center.x;
			float vy = pos.y - rectCollider.center.y;
			
			// Distance to the collider centre, in local units, lets callers pick the nearest of
			// several hits.
			dist = Mathf.Sqrt(vx * vx + vy * vy);
            return true;
		}
		
		return false;
	}
}
