// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent and UnityAction. Listeners added
// at run time are called in the order they were added; there are no persistent (inspector) listeners.
// Instantiate gives the copy a fresh event, as Unity does not copy run-time listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		readonly List<Delegate> m_Listeners = new List<Delegate>();

		protected void Add(Delegate call) { m_Listeners.Add(call); }

		/// <summary>Calls each listener (an exception goes to the caller, as in Unity).</summary>
		protected void Call(Action<Delegate> invoke)
		{
			foreach (var call in m_Listeners.ToArray()) invoke(call);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void Invoke() { Call(d => ((UnityAction)d)()); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void Invoke(T0 arg0) { Call(d => ((UnityAction<T0>)d)(arg0)); }
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { Add(call); }
		public void Invoke(T0 arg0, T1 arg1) { Call(d => ((UnityAction<T0, T1>)d)(arg0, arg1)); }
	}
}
