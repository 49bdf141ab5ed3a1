// Stand-in of the Unity engine's Object: a destroyed object compares equal to null and converts to false.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int id = ++nextId;
		internal bool destroyed;
		string m_name = "";

		public string name
		{
			// A component's name is its game object's name, as in Unity.
			get { return (this is Component c && c.m_gameObject != null) ? c.m_gameObject.name : m_name; }
			set
			{
				if (this is Component c && c.m_gameObject != null) c.m_gameObject.name = value;
				else m_name = value ?? "";
			}
		}

		public int GetInstanceID() { return id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object o)
		{
			if (o is Object u) return this == u;
			return o == null && destroyed;
		}

		public override int GetHashCode() { return id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Engine.ScheduleDestroy(obj, 0f); }

		public static void Destroy(Object obj, float t) { Engine.ScheduleDestroy(obj, t); }

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.persistent = true;
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject go in Engine.AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) list.Add(go);
				foreach (Component c in go.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null, false); }

		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T copy = Instantiate(original, null, false);
			Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// Anything that is neither a game object nor a component is copied member by member,
			// keeping its name and instance ID; Unity gives the copy a new ID and adds "(Clone)"
			// to its name.
			if (src == null) return (T)original.MemberwiseClone();
			GameObject copy = Engine.Clone(src, parent, worldPositionStays);
			copy.name = src.name + "(Clone)";
			if (original is GameObject) return (T)(Object)copy;
			int index = src.components.IndexOf((Component)(Object)original);
			return (T)(Object)copy.components[index];
		}

		internal Object CloneShallow()
		{
			var copy = (Object)MemberwiseClone();
			copy.id = ++nextId;
			return copy;
		}
	}
}
