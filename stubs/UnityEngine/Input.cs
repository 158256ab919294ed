// Stand-in for the Unity engine: Input, Touch, KeyCode, TouchScreenKeyboard, Cursor (no device: nothing is pressed unless the host sets it).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27, Mouse0 = 323 }
	public enum TouchPhase { Began = 0, Ended = 3, Canceled = 4 }
	public enum IMECompositionMode { On = 1 }
	public enum TouchScreenKeyboardType { Default = 0, NumberPad = 4 }
	public enum CursorMode { Auto = 0 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		public static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
		public static Touch[] touches { get; set; } = new Touch[0];
		public static Vector3 mousePosition { get; set; }
		public static IMECompositionMode imeCompositionMode { get; set; }

		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKey(KeyCode key) { return heldKeys.Contains(key); }
		public static bool GetMouseButton(int button) { return heldKeys.Contains(KeyCode.Mouse0 + button); }
	}

	public sealed class TouchScreenKeyboard
	{
		static TouchScreenKeyboard s_Last;

		/// <summary>
		/// No keyboard is shown here. The returned object stays active, and visible stays true,
		/// until the host sets done or wasCanceled.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			return s_Last = new TouchScreenKeyboard { text = text };
		}

		public static bool visible => s_Last != null && s_Last.active;
		public string text { get; set; }
		public bool done { get; set; }
		public bool wasCanceled { get; set; }
		public bool active => !done && !wasCanceled;
	}

	public static class Cursor
	{
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
	}
}
