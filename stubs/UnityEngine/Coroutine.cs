// Stand-in for the Unity engine: coroutines and what they yield on (null, WaitForSeconds,
// WaitForEndOfFrame, WaitUntil, nested IEnumerator, Coroutine, AsyncOperation,
// CustomYieldInstruction). Game time is the player loop's fixed-step time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingOn;
		float resumeAt;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			root = routine;
			if (routine != null) stack.Push(routine); else done = true;
		}

		internal void Finish() { done = true; stack.Clear(); }

		/// <summary>Whether what the coroutine waits on is over; end-of-frame waits resume only in that phase.</summary>
		internal bool Ready(bool endOfFrame)
		{
			switch (waitingOn)
			{
				case WaitForEndOfFrame _: return endOfFrame;
				case WaitForSeconds _: return !endOfFrame && Time.time >= resumeAt;
				case Coroutine c: return !endOfFrame && c.done;
				case AsyncOperation op: return !endOfFrame && op.isDone;
				case CustomYieldInstruction y: return !endOfFrame && !y.keepWaiting;
				default: return !endOfFrame;
			}
		}

		internal void Step()
		{
			waitingOn = null;
			while (stack.Count > 0)
			{
				var top = stack.Peek();
				bool more = top.MoveNext();
				if (done) return; // the coroutine stopped itself (its object was deactivated or destroyed)
				if (!more)
				{
					stack.Pop();
					continue;
				}
				var y = top.Current;
				switch (y)
				{
					case WaitForSeconds w:
						waitingOn = w;
						resumeAt = Time.time + w.m_Seconds;
						return;
					case CustomYieldInstruction c:
						if (!c.keepWaiting) continue;
						waitingOn = c;
						return;
					case IEnumerator nested:
						stack.Push(nested);
						continue;
					case Coroutine c:
						if (c.done) continue;
						waitingOn = c;
						return;
					case AsyncOperation op:
						if (op.isDone) continue;
						waitingOn = op;
						return;
					default:
						waitingOn = y;
						return;
				}
			}
			done = true;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting => !m_Predicate();
	}

	/// <summary>An operation that ends some frames later (scene loads, asset bundle loads).</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public bool isDone => m_Done;
		public event Action<AsyncOperation> completed;

		internal void Complete()
		{
			m_Done = true;
			completed?.Invoke(this);
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad => time - s_LevelLoadTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		static float s_LevelLoadTime;

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			unscaledTime += step;
			realtimeSinceStartup += step;
			deltaTime = step * timeScale;
			time += deltaTime;
		}

		internal static void LevelLoaded() { s_LevelLoadTime = time; }

		/// <summary>Game time to zero; the real-time clock runs on, as the process does (the game's statics, e.g. a button's last press time, live on in it).</summary>
		internal static void ResetTime()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = s_LevelLoadTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
