// Stand-in for the Unity engine's player loop. The host (stubs/Player, or a test) drives it with
// RunFrame: Time advances a fixed step, then Start, Update, coroutines, LateUpdate, end-of-frame
// coroutines and the destroys of the frame run in Unity's order. Exceptions thrown by the game's
// messages are logged, as Unity logs them, and kept in Exceptions for the host to read.
// Time is frame time, not wall-clock time: a host runs frames as fast as it can. Only while a WWW
// request is in flight does a frame last at least its step of real time, so that the game's request
// timeouts (counted on Time.realtimeSinceStartup) are not reached before a real HTTP answer can come.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		static readonly List<GameObject> s_Roots = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float time)> s_Destroys = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
		static readonly List<Action> s_FrameStartActions = new List<Action>();
		static readonly System.Diagnostics.Stopwatch s_FrameClock = System.Diagnostics.Stopwatch.StartNew();

		/// <summary>Exceptions that the game's code threw inside the loop (Unity logs and goes on).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		/// <summary>The seconds one frame advances.</summary>
		public static float FrameStep = 1f / 60f;

		public static bool QuitRequested { get; internal set; }

		/// <summary>Called each frame after Update and its coroutines, where Unity's animators run and fire their clips' events: the stand-in plays no clips, so a host adds here the clip events that the game's animators call.</summary>
		public static event Action AnimationEvents;

		internal static void AddRoot(GameObject go) { if (!s_Roots.Contains(go)) s_Roots.Add(go); }

		internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }

		internal static IEnumerable<GameObject> SceneRoots() { return s_Roots.Where(go => go.inScene && !go.m_Destroyed).ToArray(); }

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (var root in SceneRoots())
			{
				foreach (var go in Walk(root)) yield return go;
			}
		}

		static IEnumerable<GameObject> Walk(GameObject go)
		{
			yield return go;
			foreach (var child in go.transform.Children().ToArray())
			{
				foreach (var g in Walk(child.gameObject)) yield return g;
			}
		}

		internal static void Register(MonoBehaviour mb) { s_Behaviours.Add(mb); }

		internal static void Unregister(MonoBehaviour mb) { s_Behaviours.Remove(mb); }

		/// <summary>Runs an action at the start of the next frame (scene loads).</summary>
		internal static void AtNextFrame(Action action) { s_FrameStartActions.Add(action); }

		// ---- messages ----
		internal static object CallMessage(MonoBehaviour mb, string name, object arg = null)
		{
			var key = (mb.GetType(), name);
			if (!s_Messages.TryGetValue(key, out var m))
			{
				m = mb.FindMethod(name);
				s_Messages[key] = m;
			}
			if (m == null) return null;
			try
			{
				var ps = m.GetParameters();
				var result = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
				if (result is IEnumerator routine && mb.gameObjectRef != null && mb.gameObjectRef.activeInHierarchy) mb.StartCoroutine(routine);
				return result;
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
			return null;
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		// ---- the frame ----
		public static void RunFrame()
		{
			int wait = (int)(FrameStep * 1000 - s_FrameClock.ElapsedMilliseconds);
			if (WWW.InFlight > 0 && wait > 0) System.Threading.Thread.Sleep(wait);
			s_FrameClock.Restart();
			Time.Advance(FrameStep);
			foreach (var action in s_FrameStartActions.ToArray())
			{
				s_FrameStartActions.Remove(action);
				action();
			}
			foreach (var mb in s_Behaviours.ToArray())
			{
				if (!mb.startCalled && mb.enableCalled && mb.isActiveAndEnabled)
				{
					mb.startCalled = true;
					CallMessage(mb, "Start");
				}
			}
			CallEach("FixedUpdate");
			CallEach("Update");
			StepCoroutines(false);
			AnimationEvents?.Invoke();
			CallEach("LateUpdate");
			StepCoroutines(true);
			RunDestroys();
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count && !QuitRequested; i++) RunFrame();
		}

		/// <summary>Runs frames until the condition holds; false when maxFrames ran out first.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames && !QuitRequested; i++)
			{
				if (condition()) return true;
				RunFrame();
			}
			return condition();
		}

		static void CallEach(string message)
		{
			foreach (var mb in s_Behaviours.ToArray())
			{
				if (mb.startCalled && mb.isActiveAndEnabled && !mb.m_Destroyed) CallMessage(mb, message);
			}
		}

		/// <summary>Destroys every object, clears the loop and sets game time to zero (the real-time clock runs on): a fresh engine for the next run.</summary>
		public static void Reset()
		{
			foreach (var root in s_Roots.ToArray()) root.DestroyNow();
			s_Roots.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Destroys.Clear();
			s_FrameStartActions.Clear();
			Exceptions.Clear();
			QuitRequested = false;
			Time.ResetTime();
		}

		internal static void Quit()
		{
			foreach (var mb in s_Behaviours.ToArray()) CallMessage(mb, "OnApplicationQuit");
			QuitRequested = true;
		}

		// ---- scene loads ----
		internal static void UnloadScene()
		{
			foreach (var root in s_Roots.ToArray())
			{
				if (!root.dontDestroyOnLoad) root.DestroyNow();
			}
		}

		// ---- destroy ----
		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_Destroys.Add((obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			foreach (var entry in s_Destroys.ToArray())
			{
				if (entry.time > Time.time) continue;
				s_Destroys.Remove(entry);
				entry.obj.DestroyNow();
			}
		}

		// ---- coroutines ----
		internal static void StartCoroutine(Coroutine co)
		{
			s_Coroutines.Add(co);
			Advance(co);
		}

		internal static void StopCoroutine(Coroutine co)
		{
			co.Finish();
			s_Coroutines.Remove(co);
		}

		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (var co in s_Coroutines.Where(c => c.owner == owner && c.root == routine).ToArray()) StopCoroutine(co);
		}

		internal static void StopCoroutine(MonoBehaviour owner, string methodName)
		{
			foreach (var co in s_Coroutines.Where(c => c.owner == owner && c.methodName == methodName).ToArray()) StopCoroutine(co);
		}

		internal static void StopCoroutinesOf(MonoBehaviour owner)
		{
			foreach (var co in s_Coroutines.Where(c => c.owner == owner).ToArray()) StopCoroutine(co);
		}

		internal static void StopCoroutinesOf(GameObject go)
		{
			foreach (var co in s_Coroutines.Where(c => c.owner != null && c.owner.gameObjectRef == go).ToArray()) StopCoroutine(co);
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (var co in s_Coroutines.ToArray())
			{
				if (co.done || !s_Coroutines.Contains(co)) continue;
				if (co.Ready(endOfFrame)) Advance(co);
			}
		}

		static void Advance(Coroutine co)
		{
			try
			{
				co.Step();
			}
			catch (Exception e)
			{
				co.Finish();
				Report(e);
			}
			if (co.done) s_Coroutines.Remove(co);
		}
	}
}
