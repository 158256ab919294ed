/*
 * Keeps a list of MonoBehaviour scripts without duplicates and exposes it as a MouseCollider
 * collider list. IsInside always returns true and the mouse position is always zero, so no hit
 * test is done here. The enabled state comes from script.enabled, or from isEnableBackButton in
 * the back button subclass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScriptExistList<Type> : MouseCollider.ColliderListBase
	where Type : MonoBehaviour
{
	protected ArrayList list = new ArrayList();

	public int Length {
		get {
			return list.Count;
		}
	}
	public Type this[int nIndex] {
		get {return list[nIndex] as Type;}
	}

	public void Add(Type script)
	{
		// Adding a script that is already in the list does nothing, so each script appears once.
		if(!list.Contains(script)) {
			list.Add(script);
		}
	}

	public void Remove(Type script)
	{
		list.Remove(script);
	}

	public bool Contains(Type script)
	{
		return list.Contains(script);
	}

	public override int GetLength()
	{
		return Length;
	}

	public override bool IsEnabled(int nIndex)
	{
		Type script = list[nIndex] as Type;
		return script.enabled;
	}

	public override bool IsInside(int nIndex, Camera cam, Vector2 mouse_vpos, bool isSimple)
	{
		return true;
	}

	public override Vector2 GetMouseViewportPos()
	{
		return Vector2.zero;
	}

	public override GameObject GetGameObject(int nIndex)
	{
		Type script = list[nIndex] as Type;
		return script.gameObject;
	}
}

public class ExMonoBehaviourList : ScriptExistList<ExMonoBehaviour>
{
	public ExMonoBehaviourList()
	{}
}

public class ExMonoBehaviourList_BackButton : ExMonoBehaviourList
{
	public ExMonoBehaviourList_BackButton()
	{}

	/// <summary>
	/// Uses the back button check instead of the script's enabled flag.
	/// </summary>
	public override bool IsEnabled(int nIndex)
	{
		return (list[nIndex] as ExMonoBehaviour).isEnableBackButton();
	}
}
