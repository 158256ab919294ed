/*
 * Keeps a SpriteRenderer showing the sprite for resourceID, loading it from the subclass's reader
 * when the ID changes. While the ID is positive, each Update also touches the reader.
 * nowResourceID records what is actually shown, and isFinish compares the two IDs. With
 * isDisableIfInvisible set, Update runs only while the renderer is visible.
 */
using UnityEngine;

public abstract class ResourceIcon : MonoBehaviour
{

	public int resourceID = 0;
	private int nowResourceID = 0;
	protected abstract SpriteImageReader GetReader();
	public bool isDisableIfInvisible = true;

	[HideInInspector]
	public bool isExec = true;

	void Start()
	{
		(GetComponent<Renderer>() as SpriteRenderer).sprite = null;
		nowResourceID = 0;
		if(isDisableIfInvisible && !GetComponent<Renderer>().isVisible)
		{
			enabled = false;
		}	
	}
	
	void Update()
	{
		UpdateImmediate();
		if (resourceID > 0) GetReader().Touch(resourceID);
	}

	public void UpdateImmediate()
	{
		if (resourceID != nowResourceID && isExec)
		{
			if (resourceID > 0)
			{
				(GetComponent<Renderer>() as SpriteRenderer).sprite = GetData();
			}
			else
			{
				(GetComponent<Renderer>() as SpriteRenderer).sprite = null;
			}
			// A null sprite leaves nowResourceID at 0, so a failed load of ID 5 is tried again on
			// each later call.
			if ((GetComponent<Renderer>() as SpriteRenderer).sprite == null)
			{
				nowResourceID = 0;
			}
			else
			{
				nowResourceID = resourceID;
			}
		}
	}

	protected virtual Sprite GetData()
	{
		return GetReader().Get(resourceID).resource;
	}


	public bool isFinish
	{
		get
		{
			return resourceID == nowResourceID;
		}
	}

	void OnBecameVisible()
	{
		if(isDisableIfInvisible)enabled = true;
	}

	void OnBecameInvisible()
	{
		if(isDisableIfInvisible)enabled = false;
	}
}
