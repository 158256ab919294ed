// Stands in for the Unity engine: UnityEngine.Object, the base of every engine object ("fake null" once destroyed).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;
		string m_Name;
		internal int m_Id = NextId();
		internal bool m_Destroyed;

		internal static int NextId() { return ++s_NextId; }

		public virtual string name { get { return m_Name ?? ""; } set { m_Name = value; } }
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return m_Id; }
		public override int GetHashCode() { return m_Id; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		internal Object ShallowClone()
		{
			var c = (Object)MemberwiseClone();
			c.m_Id = NextId();
			c.m_Destroyed = false;
			return c;
		}

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, Tuple.Create(position, rotation)); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			Engine.DestroyNow(obj);
		}
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// For a child object the whole tree is marked through its root, while Unity only warns
			// and marks nothing for a non-root object.
			if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (var o in Engine.FindLive(type)) return o;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = Engine.FindLive(type);
			var found = (Object[])Array.CreateInstance(type, list.Count);
			list.CopyTo(found);
			return found;
		}
	}
}

namespace UnityEngine
{
	/// <summary>Instantiate: copies a GameObject tree with its components (or any other Object), then points
	/// references into the copied tree at the copies and gives the copy its own arrays, lists and serializable objects.</summary>
	internal static class Cloner
	{
		static readonly System.Reflection.MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

		internal static Object Instantiate(Object original, Tuple<Vector3, Quaternion> placement)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = original.ShallowClone();
				copy.name = original.name + "(Clone)";
				FixFields(copy, map, 0);
				return copy;
			}

			var tree = source.GetTree();
			foreach (var go in tree)
			{
				var t2 = (Transform)Activator.CreateInstance(go.transform.GetType(), true);
				var go2 = new GameObject(go, t2);
				go.transform.CopyLocalTo(t2);
				map[go] = go2;
				map[go.transform] = t2;
			}
			foreach (var go in tree)
			{
				var go2 = (GameObject)map[go];
				foreach (var child in go.transform.m_Children)
				{
					var c2 = (Transform)map[child];
					c2.m_Parent = go2.transform;
					go2.transform.m_Children.Add(c2);
				}
				foreach (var c in go.m_Components)
				{
					if (c is Transform || c.m_Destroyed) continue;
					Component copy;
					if (c is MonoBehaviour b)
					{
						copy = (Component)Activator.CreateInstance(c.GetType(), true);
						((Behaviour)copy).m_Enabled = b.m_Enabled;
					}
					else copy = (Component)c.ShallowClone();
					go2.Attach(copy);
					map[c] = copy;
				}
			}
			foreach (var go in tree)
				foreach (var c in go.m_Components)
					if (map.TryGetValue(c, out var copy) && !(c is Transform))
					{
						if (c is MonoBehaviour) CopySerialized(c, copy, map);
						else FixFields(copy, map, 0);
					}

			var root = (GameObject)map[source];
			root.name = source.name + "(Clone)";
			Transform rt = root.transform, st = source.transform;
			if (st.m_Parent != null)
			{
				rt.localPosition = st.position;
				rt.localRotation = st.rotation;
				rt.localScale = st.lossyScale;
			}
			if (placement != null)
			{
				rt.position = placement.Item1;
				rt.rotation = placement.Item2;
			}
			foreach (var go in tree) Engine.Register((GameObject)map[go]);
			Engine.Refresh(root);
			return (Object)map[original];
		}

		// A script keeps what Unity serializes (public or [SerializeField] fields of serializable types; arrays of one
		// dimension only); the rest starts as a new instance has it, so state built at run time (e.g. registration flags)
		// is not carried over.
		static void CopySerialized(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					if (!(ft.IsValueType || ft == typeof(string) || (ft.IsArray && ft.GetArrayRank() == 1) || typeof(Object).IsAssignableFrom(ft)
						|| (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) || Serializable(ft))) continue;
					f.SetValue(to, Remap(f.GetValue(from), map, 0));
				}
		}

		static bool Serializable(Type t) { return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly; }

		static bool IsFixed(Type t) { return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform); }

		static void FixFields(object obj, Dictionary<object, object> map, int depth)
		{
			for (Type t = obj.GetType(); t != null && t != typeof(object) && !IsFixed(t); t = t.BaseType)
				foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				{
					if (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string) || f.IsInitOnly) continue;
					object v = f.GetValue(obj), v2 = Remap(v, map, depth);
					if (!ReferenceEquals(v, v2)) f.SetValue(obj, v2);
				}
		}

		static object Remap(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object) return map.TryGetValue(v, out var m) ? m : v;
			Type t = v.GetType();
			if (v is Array arr)
			{
				var copy = (Array)arr.Clone();
				Type et = t.GetElementType();
				if (!et.IsPrimitive && !et.IsEnum && et != typeof(string))
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map, depth), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (System.Collections.IList)Activator.CreateInstance(t);
				foreach (var item in (System.Collections.IList)v) list.Add(Remap(item, map, depth));
				return list;
			}
			if (depth < 7 && Serializable(t))
			{
				if (map.TryGetValue(v, out var done)) return done;
				object copy = s_MemberwiseClone.Invoke(v, null);
				map[v] = copy;
				FixFields(copy, map, depth + 1);
				return copy;
			}
			return v;
		}
	}
}
