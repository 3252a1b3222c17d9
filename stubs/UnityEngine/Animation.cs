// Stand-in for the Unity engine: Animator (Mecanim), the legacy Animation, clips and curves. No
// controller asset is read and nothing is animated: an Animator keeps its parameters and reports the
// state last played by name on each layer; that state has no clip, so its normalizedTime is 0 on the
// frame it was played and 1 (finished) from the next frame on. A legacy Animation plays for one
// frame. AnimationCurve evaluates its keys (Hermite curves with the keys' tangents, as Unity does).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips => new AnimationClip[0];
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> m_Overrides = new Dictionary<string, AnimationClip>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		/// <summary>The clip that replaces the controller's clip of that name (null: none).</summary>
		public AnimationClip this[string name]
		{
			get => m_Overrides.TryGetValue(name, out var clip) ? clip : null;
			set => m_Overrides[name] = value;
		}
	}

	public class AnimatorControllerParameter
	{
		public string name { get; internal set; }
	}

	public struct AnimatorStateInfo
	{
		internal int m_StartFrame;
		public int fullPathHash { get; internal set; }
		public int shortNameHash { get; internal set; }
		public bool loop => false;
		public float normalizedTime => m_StartFrame >= 0 && Time.frameCount <= m_StartFrame ? 0f : 1f;
		public bool IsName(string name) { var h = Animator.StringToHash(name); return h != 0 && (h == fullPathHash || h == shortNameHash); }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
		readonly Dictionary<int, string> m_ParamNames = new Dictionary<int, string>();
		readonly Dictionary<int, AnimatorStateInfo> m_States = new Dictionary<int, AnimatorStateInfo>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public bool isInitialized => isActiveAndEnabled;
		/// <summary>The base layer: states are played by name on any layer index.</summary>
		public int layerCount => 1;
		public AnimatorControllerParameter[] parameters => m_ParamNames.Values.Select(n => new AnimatorControllerParameter { name = n }).ToArray();

		/// <summary>Unity's name hash (CRC-32 of the UTF-8 name).</summary>
		public static int StringToHash(string name) { return (int)Texture2D.Crc32(System.Text.Encoding.UTF8.GetBytes(name ?? "")); }

		void Set(string name, object value) { var h = StringToHash(name); m_ParamNames[h] = name; m_Params[h] = value; }
		T Get<T>(int id) { return m_Params.TryGetValue(id, out var v) && v is T t ? t : default; }

		/// <summary>A trigger stays set: no transition consumes it.</summary>
		public void SetTrigger(string name) { Set(name, true); }
		public void SetBool(string name, bool value) { Set(name, value); }
		public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
		public void SetBool(int id, bool value) { m_Params[id] = value; }
		public bool GetBool(int id) { return Get<bool>(id); }
		public void SetInteger(string name, int value) { Set(name, value); }
		public int GetInteger(string name) { return Get<int>(StringToHash(name)); }

		public void Play(string stateName) { Play(stateName, -1, 0f); }

		/// <summary>Makes the state current; a name without a layer path is in "Base Layer".</summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			var full = stateName.Contains(".") ? stateName : "Base Layer." + stateName;
			Enter(Math.Max(layer, 0), StringToHash(full), StringToHash(full.Substring(full.LastIndexOf('.') + 1)), normalizedTime);
		}

		public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { Enter(Math.Max(layer, 0), stateNameHash, stateNameHash, normalizedTime); }

		void Enter(int layer, int full, int shortHash, float normalizedTime)
		{
			m_States[layer] = new AnimatorStateInfo { fullPathHash = full, shortNameHash = shortHash, m_StartFrame = normalizedTime >= 1f ? -1 : Time.frameCount };
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return m_States.TryGetValue(layerIndex, out var info) ? info : new AnimatorStateInfo { m_StartFrame = -1 };
		}

		/// <summary>Evaluates the animator: a step of time finishes the current states.</summary>
		public void Update(float deltaTime)
		{
			if (deltaTime <= 0f) return;
			foreach (var layer in m_States.Keys.ToArray()) { var s = m_States[layer]; s.m_StartFrame = -1; m_States[layer] = s; }
		}

		/// <summary>Back to the default state with the parameters cleared.</summary>
		public void Rebind() { m_States.Clear(); m_Params.Clear(); }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public sealed class AnimationEvent
	{
		public string stringParameter { get; set; }
		public int intParameter { get; set; }
	}

	public sealed class AnimationState
	{
		public string name { get; internal set; }
		public float length => 0f;
	}

	/// <summary>The legacy Animation: Play starts a clip (by name, or the default one) that ends after a frame.</summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		[NonSerialized] int m_PlayFrame = -1;

		public bool isPlaying => m_PlayFrame >= 0 && Time.frameCount <= m_PlayFrame;

		public AnimationState this[string name]
		{
			get
			{
				if (!m_States.TryGetValue(name, out var s)) m_States[name] = s = new AnimationState { name = name };
				return s;
			}
		}

		public bool Play() { m_PlayFrame = Time.frameCount; return true; }
		public bool Play(string animation) { return Play(); }
		public void Stop() { m_PlayFrame = -1; }
	}

	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;
		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve() : this(new Keyframe[0]) { }

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			var slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}

		/// <summary>The value at a time: clamped to the end keys, Hermite between keys with their tangents, as Unity evaluates.</summary>
		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				if (time > keys[i].time) continue;
				Keyframe a = keys[i - 1], b = keys[i];
				var dt = b.time - a.time;
				if (dt <= 0f) return b.value;
				var t = (time - a.time) / dt;
				float t2 = t * t, t3 = t2 * t;
				return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt + (3f * t2 - 2f * t3) * b.value + (t3 - t2) * b.inTangent * dt;
			}
			return keys[keys.Length - 1].value;
		}
	}
}
