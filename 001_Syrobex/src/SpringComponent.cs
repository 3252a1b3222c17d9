/*
 * Begin reuses the component already on the object, so calling it again changes the target and
 * drops the earlier callback; onFinished has to be set after Begin. On arrival the component
 * disables itself, which stops Update until Begin enables it again.
 */
using System;
using UnityEngine;

/// <summary>
/// オブジェクトのローカル位置をばねのように目標へ寄せる.
/// 毎フレーム残りの距離を strength に応じた割合で縮め、着いたら止まって onFinished を呼ぶ.
/// </summary>
public class SpringComponent : MonoBehaviour
{
	/// <summary>着いたとみなす距離.</summary>
	private const float ARRIVE_DISTANCE = 0.1f;

	/// <summary>目標のローカル位置.</summary>
	public Vector3 target;

	/// <summary>寄る強さ. 大きいほど速く着く.</summary>
	public float strength = 10f;

	/// <summary>着いたときに一度呼ぶ.</summary>
	public Action onFinished;

	/// <summary>
	/// go を localPosition pos へ寄せ始める. 動いている途中なら目標を差し替える.
	/// </summary>
	public static SpringComponent Begin(GameObject go, Vector3 pos, float strength)
	{
		var spring = go.GetComponent<SpringComponent>();
		if (null == spring)
		{
			spring = go.AddComponent<SpringComponent>();
		}
		spring.target = pos;
		spring.strength = strength;
		spring.onFinished = null;
		spring.enabled = true;
		return spring;
	}

	void Update()
	{
		var trans = transform;
		// Using 1 - exp(-strength * dt) keeps the motion the same at any frame rate. With strength
		// 10 and dt 0.1, about 63% of the gap closes in that frame.
		trans.localPosition = Vector3.Lerp(trans.localPosition, target, 1f - Mathf.Exp(-strength * Time.deltaTime));
		if ((trans.localPosition - target).magnitude <= ARRIVE_DISTANCE)
		{
			trans.localPosition = target;
			enabled = false;
			// The callback is cleared before it is called. A callback that calls Begin again and
			// sets a new onFinished therefore keeps the new one.
			var finished = onFinished;
			onFinished = null;
			if (null != finished)
			{
				finished();
			}
		}
	}
}
