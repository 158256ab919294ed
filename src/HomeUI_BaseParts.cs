/*
 * Base for parts placed under a HomeUIRoot. OnAwake walks up the parents to the nearest RootUIType
 * component, and GetRate reads that root's rate over startRate..endRate; with no such ancestor
 * rootScript stays null.
 */
using UnityEngine;


public class HomeUI_BaseParts<RootUIType> : ExMonoBehaviour where RootUIType : HomeUIRoot
{
	protected RootUIType rootScript;

	public float startRate = 0f;
	public float endRate = 1f;

	protected override void OnAwake()
	{
		for (Transform parent = transform.parent; parent != null; parent = parent.parent)
		{
			rootScript = parent.gameObject.GetComponent<RootUIType>();
			if (rootScript != null)
			{
				break;
			}
		}

		base.OnAwake();
	}

	protected float GetRate()
	{
		return rootScript.GetAnimeRate( startRate, endRate );
	}
}
