/*
 * Base class for map points. Update forwards to the virtual OnUpdate, which resizes the point, and
 * subclasses override visibility, scale and the marker position.
 */
using UnityEngine;

public class MapDungeonPoint : MonoBehaviour
{
	MapDungeonPointRoot m_rootScript;
	ConstDungeonCategory m_dungeonCategory;
	
	public MapDungeonPointRoot rootScript
	{
		get { return m_rootScript; }
		set { m_rootScript = value; }
	}

	public ConstDungeonCategory dungeonCategory
	{
		get { return m_dungeonCategory; }
		set { m_dungeonCategory = value; }
	}

	void Update()
	{
		OnUpdate();
	}
	
	public virtual void SetActive(bool isActive)
	{
	}
	
	public virtual bool isVisible()
	{
		// A scale of zero or less hides the point.
		if(GetScale() <= 0.0f)
			return false;
		
		return true;
	}
	
	public virtual float GetScale()
	{
		return 1.1f;
	}
	
	protected virtual void OnUpdate()
	{
		float scale = GetScale();
		// Divides by the root's world scale so the point's world size stays at GetScale; with a
		// root scale of 2 the local scale is 0.55.
		transform.localScale = new Vector3(scale / m_rootScript.transform.lossyScale.x, scale / m_rootScript.transform.lossyScale.y, 1.0f / m_rootScript.transform.lossyScale.z);
	}
	
	public virtual Vector3 GetNewPosition()
	{
		// Subclasses give the position for the new-marker.
		return Vector3.zero;
	}
}
