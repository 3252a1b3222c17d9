// Stand-in for the Unity engine: MonoBehaviour. The player loop calls its messages (Awake, OnEnable,
// Start, Update, LateUpdate, OnDisable, OnDestroy ...) by name as Unity does, and runs its coroutines.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awakeCalled;
		[NonSerialized] internal bool startCalled;
		[NonSerialized] internal bool enableCalled;

		/// <summary>Object became active in the hierarchy: Awake once, then OnEnable when enabled.</summary>
		internal void Activate()
		{
			if (m_Destroyed) return;
			if (!awakeCalled)
			{
				awakeCalled = true;
				PlayerLoop.Register(this);
				PlayerLoop.CallMessage(this, "Awake");
				if (m_Destroyed || !gameObjectRef.activeInHierarchy) return;
			}
			if (enabled && !enableCalled)
			{
				enableCalled = true;
				PlayerLoop.CallMessage(this, "OnEnable");
			}
		}

		internal void Deactivate()
		{
			if (enableCalled)
			{
				enableCalled = false;
				PlayerLoop.CallMessage(this, "OnDisable");
			}
		}

		internal override void OnEnabledChanged(bool value)
		{
			if (!awakeCalled) return;
			if (value && !enableCalled) { enableCalled = true; PlayerLoop.CallMessage(this, "OnEnable"); }
			else if (!value) Deactivate();
		}

		internal void Dispose()
		{
			Deactivate();
			StopAllCoroutines();
			if (awakeCalled) PlayerLoop.CallMessage(this, "OnDestroy");
			PlayerLoop.Unregister(this);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (gameObjectRef == null || !gameObjectRef.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return new Coroutine(this, null);
			}
			var co = new Coroutine(this, routine);
			PlayerLoop.StartCoroutine(co);
			// As in Unity, a coroutine that ended in its first step (before any yield) gives no handle.
			return co.done ? null : co;
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = FindMethod(methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			var co = StartCoroutine(routine);
			if (co != null) co.methodName = methodName;
			return co;
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) PlayerLoop.StopCoroutine(routine); }

		public void StopCoroutine(IEnumerator routine) { if (routine != null) PlayerLoop.StopCoroutine(this, routine); }

		public void StopCoroutine(string methodName) { PlayerLoop.StopCoroutine(this, methodName); }

		public void StopAllCoroutines() { PlayerLoop.StopCoroutinesOf(this); }

		internal MethodInfo FindMethod(string methodName)
		{
			for (var t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == methodName && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) return m;
				}
			}
			return null;
		}
	}
}
