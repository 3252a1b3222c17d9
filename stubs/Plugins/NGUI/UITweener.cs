// Stand-in for NGUI's tweens: UITweener and TweenPosition, TweenScale, TweenRotation, TweenAlpha.
// As in NGUI, a tween runs in its Update over game time from `from` to `to` in `duration` seconds
// (a duration of 0 ends on the next frame), sets the value on each step, and at the end disables
// itself and calls its onFinished delegates and callWhenFinished on eventReceiver. Begin (re)starts
// a tween from the beginning and keeps its onFinished delegates.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseInOut }

	public enum Style { Once }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public GameObject eventReceiver;
	public string callWhenFinished;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));

	float factor;
	float direction = 1f;

	protected abstract void OnUpdate(float factor);

	void Update()
	{
		factor += (duration > 0f ? 1f / duration : 1000f) * direction * Time.deltaTime;
		if (factor < 1f && factor > 0f)
		{
			Sample(factor);
			return;
		}
		factor = Mathf.Clamp01(factor);
		Sample(factor);
		enabled = false;
		EventDelegate.Execute(onFinished);
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
		{
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Sample(float f)
	{
		if (method == Method.EaseInOut) f -= Mathf.Sin(f * Mathf.PI * 2f) / (Mathf.PI * 2f);
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(f) : f);
	}

	public void SetOnFinished(EventDelegate.Callback del)
	{
		onFinished.Clear();
		EventDelegate.Add(onFinished, del);
	}

	public void Play(bool forward = true)
	{
		direction = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	public void ResetToBeginning()
	{
		factor = direction < 0f ? 1f : 0f;
		Sample(factor);
	}

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		var comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.factor = 0f;
		comp.direction = 1f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}

	/// <summary>The game's NGUI build took a flag here; what it did is not known, so it changes nothing.</summary>
	public static T Begin<T>(GameObject go, float duration, bool flag) where T : UITweener { return Begin<T>(go, duration); }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace;

	public Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
	}

	protected override void OnUpdate(float f) { value = Vector3.LerpUnclamped(from, to, f); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
	{
		var comp = Begin<TweenPosition>(go, duration);
		comp.worldSpace = worldSpace;
		comp.from = comp.value;
		comp.to = pos;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float f) { transform.localScale = Vector3.LerpUnclamped(from, to, f); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		var comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		return comp;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f) { transform.localRotation = Quaternion.Euler(Vector3.LerpUnclamped(from, to, f)); }
}

/// <summary>Fades the UIWidget on its object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float f)
	{
		var widget = GetComponent<UIWidget>();
		if (widget != null) widget.alpha = Mathf.LerpUnclamped(from, to, f);
	}
}
