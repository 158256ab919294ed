// Stands in for the Unity engine: GameObject, a named node of the scene that holds components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal bool m_DontDestroyOnLoad;
		Transform m_Transform;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			m_IsAsset = Engine.creatingAsset;
			m_Transform = new Transform();
			Attach(m_Transform);
			Engine.Register(this);
		}

		internal GameObject(GameObject source, Transform transform)
		{
			name = source.name;
			m_Tag = source.m_Tag;
			layer = source.layer;
			m_ActiveSelf = source.m_ActiveSelf;
			m_Transform = transform;
			Attach(transform);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws a UnityException when the tag
		/// is not defined.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
		internal bool CompareTag(string tag) { return m_Tag == tag; }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed) return false;
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed) return;
			m_ActiveSelf = value;
			Engine.Refresh(this);
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		Component AddComponent(Type componentType)
		{
			// Every object already has its Transform; the stand-in keeps no separate RectTransform.
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (!typeof(Transform).IsAssignableFrom(req.m_Type0) && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			Engine.OnComponentAdded(c);
			return c;
		}

		static bool Fits(Component c, Type t) { return !c.m_Destroyed && t.IsInstanceOfType(c); }

		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components) if (Fits(c, type)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (var c in m_Components)
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					if (!c.m_Destroyed && t.Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>() { return m_Components.FindAll(c => Fits(c, typeof(T))).ConvertAll(c => (T)(object)c).ToArray(); }

		// Depth first from this object; without includeInactive, inactive objects and their children are skipped.
		void CollectInChildren(Type type, bool includeInactive, List<Component> into, bool firstOnly)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (var c in m_Components)
				if (Fits(c, type)) { into.Add(c); if (firstOnly) return; }
			foreach (var child in m_Transform.m_Children)
			{
				child.m_GameObject.CollectInChildren(type, includeInactive, into, firstOnly);
				if (firstOnly && into.Count > 0) return;
			}
		}
		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<Component>();
			CollectInChildren(typeof(T), false, list, false);
			return list.ConvertAll(c => (T)(object)c).ToArray();
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var list = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, list, true);
			return list.Count > 0 ? (T)(object)list[0] : default(T);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!t.m_GameObject.activeInHierarchy) continue;
				var c = t.m_GameObject.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		public static GameObject Find(string name)
		{
			foreach (var go in Engine.LiveObjects())
			{
				if (go.transform.m_Parent != null || !go.activeInHierarchy) continue;
				if (name.StartsWith("/"))
				{
					var found = go.FindPath(name.Substring(1), true);
					if (found != null) return found;
					continue;
				}
				var hit = go.FindPath(name, true) ?? go.FindAnywhere(name);
				if (hit != null) return hit;
			}
			return null;
		}
		GameObject FindPath(string path, bool activeOnly)
		{
			int slash = path.IndexOf('/');
			string head = slash < 0 ? path : path.Substring(0, slash);
			if (name != head || (activeOnly && !m_ActiveSelf)) return null;
			if (slash < 0) return this;
			var t = m_Transform.Find(path.Substring(slash + 1));
			return t != null && (!activeOnly || t.gameObject.activeInHierarchy) ? t.gameObject : null;
		}
		GameObject FindAnywhere(string path)
		{
			foreach (var child in m_Transform.m_Children)
			{
				var go = child.m_GameObject;
				if (!go.m_ActiveSelf) continue;
				var hit = go.FindPath(path, true) ?? go.FindAnywhere(path);
				if (hit != null) return hit;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
		/// a UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.LiveObjects().FindAll(go => go.m_Tag == tag && go.activeInHierarchy).ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool any = false;
			foreach (var go in GetTree()) any |= go.Deliver(methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		internal List<GameObject> GetTree()
		{
			var list = new List<GameObject> { this };
			for (int i = 0; i < list.Count; i++)
				foreach (var child in list[i].m_Transform.m_Children) list.Add(child.m_GameObject);
			return list;
		}

		bool Deliver(string methodName, object value)
		{
			if (!activeInHierarchy) return false;
			bool any = false;
			foreach (var c in m_Components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
				var m = Engine.FindMessageMethod(c.GetType(), methodName, value);
				if (m == null) continue;
				any = true;
				object r = Engine.Invoke((MonoBehaviour)c, m, value);
				if (r is System.Collections.IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
			}
			return any;
		}
	}
}
