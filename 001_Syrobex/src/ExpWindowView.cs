/*
 * Pop-up window showing the player's nickname, rank and the experience left until the next rank,
 * all read from Cache.user.param. Create loads the prefab, places it, fills the labels and asks it
 * to appear. Appearing runs a scale-up animation (0 to 1.1, then back to 1) before the base appear
 * action, and disappearing runs a scale-down before the base disappear action. Both animations
 * share one coroutine slot, so starting one stops any that is still running.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class ExpWindowView : PrefabBehaviour
{
	[SerializeField, DisplayName("プレーヤー名")]
	private UnityEngine.UI.Text nameText;

	[SerializeField, DisplayName("RANK")]
	private UnityEngine.UI.Text rankText;

	[SerializeField, DisplayName("次のRANKまで")]
	private UnityEngine.UI.Text nextText;

	private const string PREFAB_PATH = "Prefabs/Common/Parts/ExpWindowView";

	Coroutine animationCoroutine;

	private const float ANIME_SPEED = 5f;

	public static ExpWindowView Create(Vector3 pos, Transform parent = null)
	{
		ExpWindowView view = null;
		PrefabBehaviour.Load<ExpWindowView>(PREFAB_PATH, parent, _view =>
		{
			view = _view;
			if (null != view)
			{
				view.cacheTransform.localPosition = pos;
				view.SetData();
				view.ViewWillApper();
			}
		}, Cache.CACHE_TYPE.PANEL);
		// view is non-null here only if PrefabBehaviour.Load invoked its callback before
		// returning; otherwise the caller receives null.
		return view;
	}

	protected override void ViewActionWillApper()
	{
		SetData();

		if (animationCoroutine != null)
			StopCoroutine(animationCoroutine);

		// Scale starts at zero so the open animation always grows from nothing, even if a close
		// animation was interrupted midway.
		this.transform.localScale = Vector3.zero;
		animationCoroutine = StartCoroutine(OpenAnimation(() =>
		{
			base.ViewActionWillApper();
		}));
	}

	protected override void ViewActionWillDisappear()
	{
		if (animationCoroutine != null)
			StopCoroutine(animationCoroutine);

		animationCoroutine = StartCoroutine(CloseAnimation(() =>
		{
			base.ViewActionWillDisappear();
		}));
	}

	public void SetData()
	{
		UserParamData param = Cache.user.param;

		nameText.SetLabel(param.nickName);
		rankText.SetLabel(param.rank);

		// Remaining experience is clamped at 0, e.g. nextExp 100 and exp 120 shows 0 instead of
		// -20.
		if (0 < param.nextExp - param.exp)
			nextText.SetLabel(param.nextExp - param.exp);
		else
			nextText.SetLabel(0);
	}

	private IEnumerator OpenAnimation(Action callback)
	{
		float deltaTiem = 0;

		while (deltaTiem < 1)
		{
			this.transform.localScale = Vector3.Lerp(Vector3.zero, new Vector3(1.1f, 1.1f, 1.1f), deltaTiem);
			// With ANIME_SPEED 5 each phase lasts about 0.2 seconds, so the whole open animation
			// takes about 0.4 seconds.
			deltaTiem += Time.deltaTime * ANIME_SPEED;
			yield return null;
		}

		deltaTiem = 0;
		while (deltaTiem < 1)
		{
			this.transform.localScale = Vector3.Lerp(new Vector3(1.1f, 1.1f, 1.1f), Vector3.one, deltaTiem);
			deltaTiem += Time.deltaTime * ANIME_SPEED;
			yield return null;
		}

		this.transform.localScale = Vector3.one;

		if (callback != null)
			callback();
	}

	private IEnumerator CloseAnimation(Action callback)
	{
		Vector3 start = this.transform.localScale;
		float deltaTiem = 0;

		while (deltaTiem < 1)
		{
			// A window at full scale first overshoots to 1.1 and then shrinks to zero; one caught
			// at any other scale, such as mid-animation, shrinks straight to zero.
			if (start == Vector3.one)
				this.transform.localScale = Vector3.Lerp(start, new Vector3(1.1f, 1.1f, 1.1f), deltaTiem);
			else
				this.transform.localScale = Vector3.Lerp(start, Vector3.zero, deltaTiem);

			deltaTiem += Time.deltaTime * ANIME_SPEED;
			yield return null;
		}

		if (start == Vector3.one)
		{
			deltaTiem = 0;

			while (deltaTiem < 1)
			{
				this.transform.localScale = Vector3.Lerp(new Vector3(1.1f, 1.1f, 1.1f), Vector3.zero, deltaTiem);
				deltaTiem += Time.deltaTime * ANIME_SPEED;
				yield return null;
			}
		}

		this.transform.localScale = Vector3.zero;

		if (callback != null)
			callback();
	}
}
