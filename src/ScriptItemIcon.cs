/*
 * Holds an icon object and an active flag for other code; its start step only calls the base.
 */
using UnityEngine;

public class ScriptItemIcon : ExMonoBehaviour
{
	public GameObject objectIcon;
	public bool isActive;

	protected override void OnStart ()
	{
		base.OnStart ();
	}
}
