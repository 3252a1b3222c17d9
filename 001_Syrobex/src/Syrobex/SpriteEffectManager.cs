/*
 * Loads an effect prefab by key, instantiates it under the parent when loading calls back, applies
 * the sorting layer and order set earlier by SetLayerInfo, plays each SpriteEffect and passes the
 * record to the callback. Records keep their key, so ResetEffect can stop every instance that
 * shares a key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syrobex
{
	/// <summary>
	/// スプライトエフェクトの管理
	/// キーの名前のプレハブを読み込んで指定の親の下に生成し、SetLayerInfo の描画レイヤー・順番で再生する。
	/// 止める時はキーごと、またはまとめて破棄する。
	/// </summary>
	public class SpriteEffectManager : MonoBehaviour
	{
		/// <summary>
		/// 生成したエフェクト一つ
		/// </summary>
		public class EffectData
		{
			public string key { get; private set; }
			public GameObject gameObject { get; private set; }

			public EffectData(string key, GameObject gameObject)
			{
				this.key = key;
				this.gameObject = gameObject;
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
				foreach (SpriteEffect effect in gameObject.GetComponentsInChildren<SpriteEffect>())
				{
					effect.Stop();
				}
				Destroy(gameObject);
				gameObject = null;
			}
		}

		[SerializeField, DisplayName("エフェクトプレハブのフォルダ")]
		private string prefabFolder = "Prefabs/Effect/Sprite/";

		private readonly List<EffectData> effects = new List<EffectData>();
		private string sortingLayer;
		private int addOrder;

		/// <summary>
		/// これから生成するエフェクトの描画レイヤーと、優先度に足す描画順
		/// </summary>
		public void SetLayerInfo(string sortingLayer, int addOrder)
		{
			this.sortingLayer = sortingLayer;
			this.addOrder = addOrder;
		}

		/// <summary>
		/// キーの名前のエフェクトを生成して再生し、callback に渡す。layer が 0 以上なら子まで含めてそのレイヤーにする
		/// </summary>
		public void CreateEffect(string key, Transform parent, Vector3 localPos, Quaternion localRotation, Action<EffectData> callback = null, int priority = 0, int layer = -1)
		{
			// The layer and order are copied at call time, so a SetLayerInfo made while the prefab
			// is loading does not affect this effect. Example: addOrder 100 with priority 5 gives
			// sortingOrder 105.
			string layerName = sortingLayer;
			int order = addOrder + priority;
			AppUtility.Load<GameObject>(prefabFolder + key, (prefab) =>
			{
				// The parent may be destroyed while the prefab is loading; in that case nothing is
				// created and the callback is not called.
				if (prefab == null || parent == null)
				{
					AppDebug.LogError("SpriteEffectManager: cannot create " + key, AppDebug.DEVELOP_TAG);
					return;
				}
				GameObject obj = Instantiate(prefab, parent, false);
				obj.transform.localPosition = localPos;
				obj.transform.localRotation = localRotation;
				if (layer >= 0)
				{
					obj.SetLayer(layer);
				}
				foreach (Renderer renderer in obj.GetComponentsInChildren<Renderer>(true))
				{
					// An empty layer name keeps the prefab's own sorting layer, but the order is
					// still written to every renderer.
					if (!string.IsNullOrEmpty(layerName))
					{
						renderer.sortingLayerName = layerName;
					}
					renderer.sortingOrder = order;
				}
				var data = new EffectData(key, obj);
				effects.RemoveAll(e => e.gameObject == null);
				effects.Add(data);
				foreach (SpriteEffect effect in obj.GetComponentsInChildren<SpriteEffect>())
				{
					effect.Play();
				}
				if (callback != null)
				{
					callback(data);
				}
			}, Cache.CACHE_TYPE.PANEL);
		}

		/// <summary>
		/// キーのエフェクトを全て止める
		/// </summary>
		public void ResetEffect(string key)
		{
			// FindAll returns a separate list, so removing items from effects inside this loop is
			// allowed.
			foreach (EffectData data in effects.FindAll(e => e.key == key))
			{
				data.Stop();
				effects.Remove(data);
			}
		}

		/// <summary>
		/// 全てのエフェクトを止める
		/// </summary>
		public void EndAll()
		{
			foreach (EffectData data in effects)
			{
				data.Stop();
			}
			effects.Clear();
		}
	}
}
