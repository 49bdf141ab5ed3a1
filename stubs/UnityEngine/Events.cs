// Stand-in of the Unity engine's UnityEvent: listeners added at run time, called in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		readonly List<Delegate> m_Calls = new List<Delegate>();

		internal void AddCall(Delegate call) { if (call != null) m_Calls.Add(call); }

		internal void RemoveCall(Delegate call) { m_Calls.RemoveAll(c => c.Equals(call)); }

		/// <summary>The listeners to call now: as Unity does, none whose target object is destroyed.</summary>
		internal Delegate[] Calls()
		{
			return m_Calls.FindAll(c => !(c.Target is Object o) || o != null).ToArray();
		}

		public void RemoveAllListeners() { m_Calls.Clear(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }

		public void RemoveListener(UnityAction call) { RemoveCall(call); }

		public void Invoke()
		{
			foreach (UnityAction call in Calls()) call();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }

		public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in Calls()) call(arg0);
		}
	}
}
