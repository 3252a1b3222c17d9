/*
 * Replays a tween over and over, giving each run a random start position, duration and optional
 * size. Each random value is an offset added to a base value captured in Awake. Awake records the
 * bases, forces single-play style, hooks FinishTween onto the finish event, then starts the first
 * run. Each finish re-randomizes and restarts the tween. Because offsets are added to the stored
 * bases and not to current values, they never build up from one run to the next.
 */
using UnityEngine;

[RequireComponent(typeof(UITweener))]
public class RandomTweenChip : MonoBehaviour
{
	[SerializeField]
	UITweener mTweener;
	
	[Header("位置のランダム変更")]
	[SerializeField]
	Vector2 addPositionMin;
	[SerializeField]
	Vector2 addPositionMax;
	
	[Header("Rect.sizeDeltaのランダム変更")]
	[SerializeField]
	RectTransform sizeTarget;
	[SerializeField]
	Vector2 addSizeMin;
	[SerializeField]
	Vector2 addSizeMax;
	
	[Header("Tween.durationのランダム変更")]
	[SerializeField]
	float addDurationMin;
	[SerializeField]
	float addDurationMax;
	
	Vector2 baseSizeDelta;
	Vector2 baseLocalPosition;
	float baseDuration;
	
	[SerializeField]
	bool forceLoopMyLogic = true;
	
	void Awake()
	{
		if (mTweener == null) mTweener = GetComponent<UITweener>();
		
		baseLocalPosition = mTweener.transform.localPosition;
		baseDuration = mTweener.duration;
		if (sizeTarget != null) baseSizeDelta = sizeTarget.sizeDelta;
		
		// 再生したTweenは入れ替わる
		if (forceLoopMyLogic) mTweener.style = UITweener.Style.Once;
		
		// Tween再生が終わったら
		EventDelegate.Add(mTweener.onFinished, FinishTween);
		
		SetRandom();
		UITweener.Begin<UITweener>(mTweener.gameObject, mTweener.duration);
	}
	
	/// <summary>Tween再生終了時</summary>
	void FinishTween()
	{
		SetRandom();
		UITweener.Begin<UITweener>(mTweener.gameObject, mTweener.duration);
	}
	
	void SetRandom()
	{
		// transform.localPositionのランダム変更範囲が指定されていれば
		if (addPositionMin == addPositionMax)
		{
			mTweener.transform.localPosition = baseLocalPosition + addPositionMin;
		}
		else
		{
			mTweener.transform.localPosition = baseLocalPosition + new Vector2(
				Random.Range(addPositionMin.x, addPositionMax.x),
				Random.Range(addPositionMin.y, addPositionMax.y));
		}
		
		// duration
		if (addDurationMin == addDurationMax)
		{
			mTweener.duration = baseDuration + addDurationMin;
		}
		else
		{
			// For example, a base of 1.0 with a range from 0.2 to 0.5 gives a duration between 1.2
			// and 1.5 seconds.
			mTweener.duration = baseDuration + Random.Range(addDurationMin, addDurationMax);
		}
		
		// Rect.sizeDeltaのランダム変更範囲が指定されていれば
		if (sizeTarget != null)
		{
			// When no size range is set, sizeTarget is reset to its base size on every run.
			if (addSizeMin == addSizeMax)
			{
				sizeTarget.sizeDelta = baseSizeDelta + addSizeMin;
			}
			else
			{
				sizeTarget.sizeDelta = baseSizeDelta + new Vector2(
					Random.Range(addSizeMin.x, addSizeMax.x),
					Random.Range(addSizeMin.y, addSizeMax.y));
			}
		}
	}
}
