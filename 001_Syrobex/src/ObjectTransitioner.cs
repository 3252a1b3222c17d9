/*
 * Slides the objects in rightObjects sideways between a home position and a point moveDistance to
 * the right. The offset follows the base transition's progress. Move records each object's home
 * the first time it sees one, then sets the start and end rates and starts the base transition.
 * The ChangeParamator override turns progress into a rate and places every object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// オブジェクトを画面の外から出し入れする遷移.
/// SetMoveActive で rightObjects を右の画面外から元の位置へ、SetMoveUnActive で元の位置から右の画面外へ、
/// TransitionParamatorBase の進行（changeSpeed）に合わせて動かし、着いたらコールバックを呼ぶ.
/// isImmediate なら動かさずにすぐ着いた状態にする. 元の位置はオブジェクトを最初に動かすときの位置.
/// </summary>
public class ObjectTransitioner : TransitionParamatorBase
{
	/// <summary>右から出入りするオブジェクト.</summary>
	[DisplayName("右から出入りするオブジェクト")]
	public List<GameObject> rightObjects = new List<GameObject>();

	/// <summary>画面外へ出したときの移動量.</summary>
	[SerializeField, DisplayName("移動量")]
	private float moveDistance = 1280f;

	/// <summary>オブジェクトの元の位置.</summary>
	private readonly Dictionary<GameObject, Vector3> basePositions = new Dictionary<GameObject, Vector3>();

	/// <summary>今の外へ出ている割合（0: 元の位置, 1: 画面外）と、遷移の始まりと終わりの割合.</summary>
	private float outRate;
	private float fromRate;
	private float toRate;

	/// <summary>遷移中か.</summary>
	public bool isMoving
	{
		get { return nowFading; }
	}

	/// <summary>
	/// 画面内へ入れる.
	/// </summary>
	public void SetMoveActive(Action callback = null, bool isImmediate = false)
	{
		Move(0f, callback, isImmediate);
	}

	/// <summary>
	/// 画面外へ出す.
	/// </summary>
	public void SetMoveUnActive(Action callback = null, bool isImmediate = false)
	{
		Move(1f, callback, isImmediate);
	}

	private void Move(float rate, Action callback, bool isImmediate)
	{
		foreach (var obj in rightObjects)
		{
			if (null != obj && !basePositions.ContainsKey(obj))
			{
				// Home is worked back from the current offset, so an object first seen part-way
				// out still gets the right home. At outRate 0.5 and the default 1280, an x of 640
				// gives a home x of 0. An object already recorded keeps its first home.
				basePositions.Add(obj, obj.transform.localPosition - Vector3.right * (moveDistance * outRate));
			}
		}
		// Starting from the current rate lets a reversed move carry on from where the objects are,
		// so they do not jump.
		fromRate = outRate;
		toRate = rate;
		// changeSpeed is zeroed only around the SetTransition call and restored straight after, so
		// later moves use the configured speed.
		float speed = changeSpeed;
		if (isImmediate)
		{
			changeSpeed = 0f;
		}
		SetTransition(_ =>
		{
			if (null != callback)
			{
				callback();
			}
		});
		changeSpeed = speed;
	}

	protected override void ChangeParamator(float rate)
	{
		// With fromRate 0 and toRate 1, progress 0.25 gives outRate 0.25, which is an x offset of
		// 320 at the default distance.
		outRate = Mathf.Lerp(fromRate, toRate, rate);
		foreach (var obj in rightObjects)
		{
			Vector3 basePosition;
			if (null != obj && basePositions.TryGetValue(obj, out basePosition))
			{
				// Null entries and objects with no recorded home are skipped.
				obj.transform.localPosition = basePosition + Vector3.right * (moveDistance * outRate);
			}
		}
	}
}
