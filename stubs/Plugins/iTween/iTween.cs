// Stand-in for iTween: ValueTo, MoveTo, ScaleTo, Stop and Hash. As in iTween, a tween is an iTween
// component on the target that runs over game time (after "delay", for "time" seconds, or for
// distance / "speed") with the "easetype" curve; keys are read case-blind. ValueTo sends each step's
// value to "onupdate" on "onupdatetarget", MoveTo sets the (local with "islocal") position from the
// given "x"/"y"/"z", ScaleTo the local scale; at the end "oncomplete" is sent to "oncompletetarget"
// (else the target). A new tween of the same kind on an object stops the one running there.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInCubic, easeOutCubic, easeInOutCubic, easeOutExpo }

	public enum LoopType { none }

	enum Kind { Value, Move, Scale }

	Kind kind;
	Vector3 from, to;
	float time, delay, elapsed;
	EaseType ease;
	bool isLocal, stopped;
	string onUpdate, onComplete;
	GameObject onUpdateTarget, onCompleteTarget;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }

	public static void Stop(GameObject target)
	{
		foreach (var tween in target.GetComponents<iTween>()) tween.Halt();
	}

	void Halt()
	{
		stopped = true;
		Destroy(this);
	}

	static void Launch(GameObject target, Kind kind, Hashtable raw)
	{
		var args = new Hashtable(raw, StringComparer.OrdinalIgnoreCase);
		foreach (var old in target.GetComponents<iTween>())
		{
			if (old.kind == kind) old.Halt();
		}
		var tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.isLocal = args["islocal"] is bool local && local;
		var transform = target.transform;
		switch (kind)
		{
			case Kind.Value:
				tween.from = new Vector3(Convert.ToSingle(args["from"]), 0f, 0f);
				tween.to = new Vector3(Convert.ToSingle(args["to"]), 0f, 0f);
				break;
			case Kind.Move:
				tween.from = tween.isLocal ? transform.localPosition : transform.position;
				tween.to = Axes(args, tween.from);
				break;
			case Kind.Scale:
				tween.from = transform.localScale;
				tween.to = Axes(args, tween.from);
				break;
		}
		tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		if (args.ContainsKey("speed")) tween.time = Vector3.Distance(tween.from, tween.to) / Convert.ToSingle(args["speed"]);
		tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		var ease = args["easetype"];
		tween.ease = ease is EaseType e ? e : ease is string s ? (EaseType)Enum.Parse(typeof(EaseType), s) : EaseType.easeOutExpo;
		tween.onUpdate = args["onupdate"] as string;
		tween.onUpdateTarget = args["onupdatetarget"] as GameObject ?? target;
		tween.onComplete = args["oncomplete"] as string;
		tween.onCompleteTarget = args["oncompletetarget"] as GameObject ?? target;
	}

	static Vector3 Axes(Hashtable args, Vector3 current)
	{
		if (args.ContainsKey("x")) current.x = Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y")) current.y = Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z")) current.z = Convert.ToSingle(args["z"]);
		return current;
	}

	void Update()
	{
		if (stopped) return;
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		var v = Vector3.LerpUnclamped(from, to, Ease(t));
		switch (kind)
		{
			case Kind.Value:
				if (!string.IsNullOrEmpty(onUpdate)) onUpdateTarget.SendMessage(onUpdate, v.x, SendMessageOptions.DontRequireReceiver);
				break;
			case Kind.Move:
				if (isLocal) transform.localPosition = v; else transform.position = v;
				break;
			case Kind.Scale:
				transform.localScale = v;
				break;
		}
		if (t < 1f) return;
		Halt();
		if (!string.IsNullOrEmpty(onComplete)) onCompleteTarget.SendMessage(onComplete, null, SendMessageOptions.DontRequireReceiver);
	}

	float Ease(float t)
	{
		switch (ease)
		{
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: t -= 1f; return t * t * t + 1f;
			case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			default: return t;
		}
	}
}
