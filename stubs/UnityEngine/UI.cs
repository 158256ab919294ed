// Stand-in for the Unity engine: UnityEngine.UI components (state only, nothing is drawn; a click is Button.onClick.Invoke()).
using System;

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text { get; set; } = "";
	}

	public class Button : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
		ButtonClickedEvent m_OnClick;
		int m_Owner;

		// Listeners added at run time stay with this button: a copy made by Instantiate starts with none.
		public ButtonClickedEvent onClick
		{
			get
			{
				if (m_Owner != GetInstanceID()) { m_OnClick = new ButtonClickedEvent(); m_Owner = GetInstanceID(); }
				return m_OnClick;
			}
		}

		public class ButtonClickedEvent
		{
			event Action m_Calls;
			public void AddListener(Action call) { m_Calls += call; }
			public void Invoke() { m_Calls?.Invoke(); }
		}
	}

	public class Toggle : MonoBehaviour
	{
		public bool isOn { get; set; }
	}

	public class InputField : MonoBehaviour
	{
		public string text { get; set; } = "";
	}

	public class ScrollRect : MonoBehaviour
	{
		public float verticalNormalizedPosition { get; set; }
	}
}
