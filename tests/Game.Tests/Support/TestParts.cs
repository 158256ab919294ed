using System;
using System.Reflection;
using UnityEngine;

// Parts of screens that a test builds as the scenes' prefabs hold them: a child object, a list box, a screen
// component left asleep, a call of a screen's protected hook, a prefab's parts, texts, animations, the main scene's
// readers and the top bar.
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

	// The parts a prefab holds for the fields that its component's own class declares and the test left unset, blank
	// as art is here: a GameObject a drawn child of the field's name (each empty slot of a GameObject array one too, a
	// row of 4 if unset), a component a drawn child carrying it (with its own parts), a prefab ("prefab..." field) an
	// animation, a sprite or a sound a placeholder.
	public static T Parts<T>(T screen) where T : Component
	{
		Fill(screen, 1);
		return screen;
	}

	static void Fill(Component screen, int depth)
	{
		// A list row's parts are its frame's (SelectDlgItemBase) too.
		for (Type t = screen.GetType(); t == screen.GetType() || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(SelectDlgItemBase<>); t = t.BaseType)
			foreach (FieldInfo field in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				Fill(screen, field, depth);
	}

	static void Fill(Component screen, FieldInfo field, int depth)
	{
		Type type = field.FieldType;
		object value = field.GetValue(screen);
		if (type == typeof(GameObject[]))
		{
			GameObject[] row = (GameObject[])value ?? new GameObject[4];
			for (int i = 0; i < row.Length; i++)
				if (row[i] == null) row[i] = Part(screen.gameObject, field.Name + i);
			field.SetValue(screen, row);
		}
		else if (value != null) return;
		else if (type == typeof(GameObject))
			field.SetValue(screen, field.Name.StartsWith("prefab", StringComparison.OrdinalIgnoreCase) ? Animation(field.Name) : Part(screen.gameObject, field.Name));
		else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
		{
			// The game's window and text drawers build a mesh; the other parts are sprites.
			GameObject part = typeof(KTUIDrawWindow).IsAssignableFrom(type) || typeof(KTUIDrawFontSetting).IsAssignableFrom(type)
				? Start.Host.Mesh(Child(screen.gameObject, field.Name)) : Part(screen.gameObject, field.Name);
			Component made = part.GetComponent(type) ?? (Component)typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(part, null);
			if (depth > 0 && made is MonoBehaviour) Fill(made, depth - 1);
			// A window frame's art: the drawer cuts its corners from the sprite's texture.
			if (made is KTUIDrawWindow window) window.sprite = Sprite.Create(new Texture2D(48, 48), new Rect(0f, 0f, 48f, 48f), new Vector2(0.5f, 0.5f));
			field.SetValue(screen, made);
		}
		else if (type == typeof(Sprite)) field.SetValue(screen, EngineHost.Placeholder<Sprite>(field.Name));
		else if (type == typeof(AudioClip)) field.SetValue(screen, EngineHost.Placeholder<AudioClip>(field.Name));
	}

	// A drawn part: a child with a sprite renderer and its (blank) sprite.
	public static GameObject Part(GameObject parent, string name)
	{
		GameObject part = Child(parent, name);
		part.AddComponent<SpriteRenderer>().sprite = EngineHost.Placeholder<Sprite>(name);
		return part;
	}

	// A text as the game draws it (a mesh and its font setting): the test reads what the screen wrote.
	public static GameObject Label(GameObject parent, string name)
	{
		GameObject label = Start.Host.Mesh(Child(parent, name));
		label.AddComponent<KTUIDrawFontSetting>();
		return label;
	}

	public static string Shown(GameObject label)
	{
		return label.GetComponent<KTUIDrawFontSetting>().Text;
	}

	// A SpriteStudio animation as its prefab holds it (the start's): a clip ends at the next Update.
	public static GameObject Animation(string name)
	{
		return EngineHost.Prefab(name, p => Start.Host.Animation(p));
	}

	// The start's main scene parts that the screens' art and sound come through: the readers (art loads where the
	// test's server serves it; other reads end without it) and the sprite corrector.
	public static void MainScene()
	{
		CachedData.InitInstance();
		Start.Host.MainSceneResources();
		Start.Host.Sprites();
	}

	// The top bar (CommonTopBar) with the parts it draws, as the screens refresh it.
	public static void TopBar()
	{
		GameObject bar = new GameObject("CommonTopBar");
		bar.SetActive(false);
		CommonTopBar top = bar.AddComponent<CommonTopBar>();
		foreach (FieldInfo field in typeof(CommonTopBar).GetFields())
		{
			if (field.FieldType == typeof(GameObject))
			{
				GameObject part = Child(bar, field.Name);
				part.AddComponent<SpriteRenderer>();
				part.AddComponent<KTUIBar>();
				field.SetValue(top, part);
			}
			if (field.FieldType == typeof(Sprite[])) field.SetValue(top, new Sprite[3]);
		}
		bar.SetActive(true);
	}
}
