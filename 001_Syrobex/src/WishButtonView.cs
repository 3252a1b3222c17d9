/*
 * Fades a canvas group in on appear and out on disappear, stopping any running fade before
 * starting the next. Input blocking switches at once, so a button that is fading out takes no
 * taps.
 */
using System.Collections;
using UnityEngine;

public class WishButtonView : PrefabBehaviour
{
	[SerializeField]
	private CanvasGroup canvasGroup;

	public float fadingSpeed = 1f;

	private bool shown;

	private Coroutine fadingRoutine;

	/// <summary>
	/// Starts fully transparent, so the first appear fades in from 0, unless an appear came before Awake.
	/// </summary>
	protected void Awake()
	{
		if (null != canvasGroup)
		{
			canvasGroup.alpha = shown ? 1f : 0f;
		}
	}

	protected override void ViewActionWillApper()
	{
		if (null != canvasGroup)
		{
			canvasGroup.blocksRaycasts = true;
			shown = true;
		}
		// No fade starts while the object is inactive in the hierarchy, so alpha keeps its current
		// value.
		if (null != canvasGroup && base.gameObject.activeInHierarchy)
		{
			if (null != fadingRoutine)
			{
				StopCoroutine(fadingRoutine);
			}
			fadingRoutine = StartCoroutine(Fading(1f));
		}
		base.ViewActionWillApper();
	}

	protected override void ViewActionWillDisappear()
	{
		if (null != canvasGroup)
		{
			canvasGroup.blocksRaycasts = false;
			shown = false;
		}
		if (null != canvasGroup && base.gameObject.activeInHierarchy)
		{
			if (null != fadingRoutine)
			{
				StopCoroutine(fadingRoutine);
			}
			fadingRoutine = StartCoroutine(Fading(0f));
		}
		base.ViewActionWillDisappear();
	}

	private IEnumerator Fading(float to)
	{
		float from = canvasGroup.alpha;
		float t = 0f;
		while (t < 1f)
		{
			canvasGroup.alpha = Mathf.Lerp(from, to, t);
			// t grows by deltaTime times fadingSpeed, so a speed of 1 fades in about one second
			// and a speed of 2 in about half a second.
			t += Time.deltaTime * fadingSpeed;
			yield return null;
		}
		canvasGroup.alpha = to;
	}
}
