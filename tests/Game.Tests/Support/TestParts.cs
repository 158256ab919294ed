using System.Reflection;
using UnityEngine;

// Parts of screens that a test builds as the scenes' prefabs hold them: a child object, a list box, a screen
// component left asleep, and a call of a screen's protected hook.
public static class TestParts
{
	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// A list box (KTUIListBox) under parent with its range and no scroll bar, as a screen's list holds it.
	public static KTUIListBox ListBox(GameObject parent)
	{
		GameObject box = Child(parent, "ListBox");
		box.AddComponent<Camera>();
		KTUIListBox list = box.AddComponent<KTUIListBox>();
		list.objectRange = Child(box, "Range");
		list.objectRange.AddComponent<MeshRenderer>();
		list.isShowScroll = false;
		return list;
	}

	// A screen component that is never woken (no prefab behind it), to run the screen's own hooks.
	public static T Asleep<T>() where T : Component
	{
		GameObject obj = new GameObject(typeof(T).Name);
		obj.SetActive(false);
		return obj.AddComponent<T>();
	}

	// Calls a screen's protected hook (isEnabled, GetItemData, ...); an out argument comes back in args.
	public static object Hook(Component screen, string name, params object[] args)
	{
		return screen.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(screen, args);
	}
}
