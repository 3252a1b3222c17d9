/*
 * Instantiates a particle prefab, attaches it under a parent with the given local pose and
 * optionally relayers the whole hierarchy. It then records the effect with its priority, orders it
 * among its siblings and starts every ParticleSystem in it. Dead entries are pruned from the list
 * on each creation. The returned EffectData is the handle the caller uses to stop and destroy that
 * effect.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syrobex
{
/// <summary>
/// パーティクルエフェクトの管理
/// プレハブを指定の親の下に生成して再生し、止める時はまとめて破棄する。
/// </summary>
public class ParticleEffectManager : MonoBehaviour
{
	/// <summary>
	/// 生成したエフェクト一つ
	/// </summary>
	public class EffectData
	{
		public GameObject gameObject { get; private set; }
		/// <summary> 優先度(大きいものほど兄弟の後ろ = 手前に描かれる) </summary>
		public int priority { get; private set; }

		public EffectData(GameObject gameObject, int priority)
		{
			this.gameObject = gameObject;
			this.priority = priority;
		}

		/// <summary>
		/// 再生を止めて破棄する
		/// </summary>
		public void Stop()
		{
			if (gameObject == null)
			{
				return;
			}
			foreach (ParticleSystem particle in gameObject.GetComponentsInChildren<ParticleSystem>())
			{
				particle.Stop();
			}
			// Destroy takes effect at the end of the frame; clearing the reference makes a second
			// Stop return early.
			Destroy(gameObject);
			gameObject = null;
		}
	}

	private readonly List<EffectData> effects = new List<EffectData>();

	/// <summary>
	/// エフェクトを生成して再生する。layer が 0 以上なら子まで含めてそのレイヤーにする
	/// </summary>
	public EffectData CreateEffect(GameObject prefab, Transform parent, Vector3 localPos, Quaternion localRotation, int priority = 0, int layer = -1)
	{
		if (prefab == null)
		{
			return null;
		}
		GameObject obj = Instantiate(prefab);
		// Passing false keeps the prefab's local values instead of its world pose; the next two
		// lines then set the position and rotation.
		obj.transform.SetParent(parent, false);
		obj.transform.localPosition = localPos;
		obj.transform.localRotation = localRotation;
		if (layer >= 0)
		{
			// The true argument includes inactive children, so disabled sub-effects get the layer
			// too.
			foreach (Transform child in obj.GetComponentsInChildren<Transform>(true))
			{
				child.gameObject.layer = layer;
			}
		}
		var data = new EffectData(obj, priority);
		// Unity reports destroyed objects as equal to null; dropping them here keeps the sibling
		// loop below from touching destroyed objects.
		effects.RemoveAll(e => e.gameObject == null);
		effects.Add(data);
		// 同じ親の下では優先度の高いものを後ろ(手前)に並べる
		foreach (EffectData other in effects)
		{
			if (other != data && other.gameObject.transform.parent == parent && other.priority > priority)
			{
				// Taking the index of the first higher-priority effect found under the same
				// parent, in list order, moves this one just before it. Example: if a priority 5
				// effect is at index 2, a new priority 3 effect takes index 2 and the other shifts
				// to 3.
				obj.transform.SetSiblingIndex(other.gameObject.transform.GetSiblingIndex());
				break;
			}
		}
		foreach (ParticleSystem particle in obj.GetComponentsInChildren<ParticleSystem>())
		{
			particle.Play();
		}
		return data;
	}
}
}
