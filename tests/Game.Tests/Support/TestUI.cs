using System;
using UnityEngine;

// The part of the main scene that requests, dialogs and scene changes need: CameraMain, MouseManager, KTUIRoot with
// its processing overlay and dialog prefabs, and GameController's fade, menus, map and script runner. A dialog prefab
// is a KTUIYesNo (or a subclass) with "PartsRoot", "Decide" and "Cancel" children and no font: a test reads the text
// from the dialog and taps a button with Press, as the player would.
public static class TestUI
{
	public static KTUIRoot Start()
	{
		s_Pressed.Clear();
		new GameObject("CameraMain").AddComponent<Camera>().gameObject.AddComponent<CameraMain>();
		GameObject mouse = new GameObject("MouseManager");
		mouse.AddComponent<Camera>();
		mouse.AddComponent<MouseManager>().inputPlane = mouse.AddComponent<MouseManager_InputPlane>();
		GameObject rootObject = new GameObject("KTUIRoot");
		rootObject.SetActive(false);
		rootObject.AddComponent<Camera>();
		KTUIRoot root = rootObject.AddComponent<KTUIRoot>();
		GameObject fade = new GameObject("ProcessingFade");
		fade.AddComponent<MeshRenderer>();
		fade.AddComponent<KTUIFade>();
		root.processingFade = fade;
		root.processingText = new GameObject("ProcessingText");
		root.processingPercent = new GameObject("ProcessingPercent");
		foreach (GameObject part in new[] { fade, root.processingText, root.processingPercent })
			part.transform.parent = rootObject.transform;
		root.yesNoObject = Dialog<KTUIYesNo>("YesNo");
		root.msgPopupObject = Dialog<KTUIYesNo>("Message");
		root.msgPopupLObject = Dialog<KTUIYesNo>("MessageL");
		root.fadeWindow = EngineHost.Prefab("Fade", f => { f.AddComponent<MeshRenderer>(); f.AddComponent<KTUIFade>(); });
		rootObject.SetActive(true);
		GameController controller = GameController.Instance;
		controller.fadeOut = new GameObject("FadeOut").AddComponent<KTUIFadeOut>();
		controller.commonMenu_TopBar = new GameObject("TopBar");
		controller.commonMenu_BottomMenu = new GameObject("BottomMenu");
		controller.objectMapParent = new GameObject("Map");
		controller.objectMapDispParent = new GameObject("MapDisp");
		new GameObject("ScriptController").AddComponent<ScriptController>();
		GameObject sound = new GameObject("SoundManager");
		sound.tag = "SoundManager";
		AudioClip[] clips = new AudioClip[(int)SE_ID.NUM];
		for (int i = 0; i < clips.Length; i++) clips[i] = EngineHost.Placeholder<AudioClip>("SE" + i);
		sound.AddComponent<SoundManager>().SE = clips;
		// The main scene stays while the game's scenes come and go.
		foreach (GameObject kept in new[] { controller.gameObject, rootObject, mouse, controller.fadeOut.gameObject, controller.commonMenu_TopBar,
			controller.commonMenu_BottomMenu, controller.objectMapParent, controller.objectMapDispParent, ScriptController.Instance.gameObject, sound, CameraMain.Instance.gameObject })
			UnityEngine.Object.DontDestroyOnLoad(kept);
		EngineHost.Frame(0f);
		return root;
	}

	public static GameObject Dialog<T>(string name, Action<T> build = null) where T : KTUIYesNo
	{
		return Dialog(name, typeof(T), dialog => { if (build != null) build((T)dialog); });
	}

	public static GameObject Dialog(string name, Type type, Action<KTUIYesNo> build = null)
	{
		return EngineHost.Prefab(name, prefab =>
		{
			foreach (string child in new[] { "PartsRoot", "Decide", "Cancel" })
				new GameObject(child).transform.parent = prefab.transform;
			object dialog = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(prefab, null);
			if (build != null) build((KTUIYesNo)dialog);
		});
	}

	// A scene's *Main on its object with a Camera, as the scene holds it, without the scene's own wiring: it wakes
	// (with no background or menu, with what wire sets) but does not start or update, so only what the test calls runs.
	public static T Screen<T>(Action<T> wire = null) where T : MonoBehaviour
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		go.AddComponent<Camera>();
		T main = go.AddComponent<T>();
		main.enabled = false;
		SceneMainBase scene = main as SceneMainBase;
		if (scene != null)
		{
			scene.useBackOverlay = false;
			scene.sceneTitle = string.Empty;
		}
		if (wire != null) wire(main);
		go.SetActive(true);
		return main;
	}

	// A list box (KTUIList) with its range, as a screen's list holds it.
	public static KTUIList List(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent<Camera>();
		KTUIList list = go.AddComponent<KTUIList>();
		GameObject range = new GameObject("Range");
		range.AddComponent<MeshRenderer>();
		range.transform.parent = go.transform;
		list.objectRange = range;
		// It builds its pages on waking, then rests (its scroll parts are art).
		go.SetActive(true);
		go.SetActive(false);
		return list;
	}

	static readonly System.Collections.Generic.List<KTUIYesNo> s_Pressed = new System.Collections.Generic.List<KTUIYesNo>();

	// The dialog open now (the newest not yet answered), or null.
	public static KTUIYesNo Dialog()
	{
		KTUIYesNo[] open = UnityEngine.Object.FindObjectsOfType<KTUIYesNo>();
		for (int i = open.Length - 1; i >= 0; i--)
			if (!s_Pressed.Contains(open[i])) return open[i];
		return null;
	}

	// Waits for a dialog and lets it start.
	public static KTUIYesNo Open()
	{
		KTUIYesNo dialog = null;
		TestGame.RunUntil(() => (dialog = Dialog()) != null);
		EngineHost.Frame(0f);
		return dialog;
	}

	// Waits for a dialog, taps its button ("Decide", "Cancel", "Window") and returns the text it showed.
	public static string Press(string button = "Decide")
	{
		KTUIYesNo dialog = Open();
		s_Pressed.Add(dialog);
		dialog.OnPushButton(button);
		EngineHost.Frame(0f);
		return dialog.text;
	}
}
