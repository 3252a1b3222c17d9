// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent and UnityAction. Listeners added
// at run time are called in the order they were added. Persistent (inspector) listeners, a method of
// an object named in the asset (AddPersistentListener: a host's stand-in for the inspector's link),
// are called first, as in Unity, with the event's argument when the method takes one. Instantiate
// gives the copy a fresh event holding the persistent listeners, retargeted to the copy's objects, as
// Unity does not copy run-time listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		readonly List<Delegate> m_Listeners = new List<Delegate>();
		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		protected void Add(Delegate call) { m_Listeners.Add(call); }

		/// <summary>Links a method of an object to the event, as the inspector does in an asset (the method is looked up by name on the target's class).</summary>
		public void AddPersistentListener(Object target, string methodName) { m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName }); }

		public int GetPersistentEventCount() { return m_PersistentCalls.Count; }

		/// <summary>Calls each persistent listener, then each run-time listener (an exception goes to the caller, as in Unity).</summary>
		protected void Call(Action<Delegate> invoke, params object[] args)
		{
			foreach (var call in m_PersistentCalls.ToArray())
			{
				if (call.target == null) continue;
				MethodInfo method = null;
				for (var t = call.target.GetType(); t != null && method == null; t = t.BaseType)
					method = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == call.methodName && m.GetParameters().Length <= args.Length);
				try { method?.Invoke(call.target, method.GetParameters().Length == 0 ? null : args); }
				catch (TargetInvocationException e) { throw e.InnerException; }
			}
			foreach (var call in m_Listeners.ToArray()) invoke(call);
		}

		[Serializable]
		class PersistentCall
		{
			public Object target;
			public string methodName;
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
		public void Invoke(T0 arg0) { Call(d => ((UnityAction<T0>)d)(arg0), arg0); }
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { Add(call); }
		public void Invoke(T0 arg0, T1 arg1) { Call(d => ((UnityAction<T0, T1>)d)(arg0, arg1), arg0, arg1); }
	}
}
