/*
 * Instantiates the prefab at prefabPath as a child once its load completes; ancestor listeners may
 * set createCallback in Awake before loading starts. instance and isLoading stop Create from
 * loading twice, so a later Create either receives the existing instance at once or replaces the
 * callback the pending load will call.
 */
using System;
using UnityEngine;

namespace Syrobex
{
	/// <summary>
	/// 別のプレハブへのリンク. プレハブの中に置き、起きたら親の IAwakeLinkPrefabListener に知らせてから、
	/// prefabPath のプレハブを自分の下に生成して createCallback(自身, 生成したオブジェクト) を呼ぶ.
	/// Number は同じ画面の中でリンクを見分ける番号.
	/// </summary>
	public class LinkPrefab : MonoBehaviour
	{
		[SerializeField, DisplayName("リンク先プレハブ")]
		private string prefabPath = string.Empty;

		[SerializeField, DisplayName("番号")]
		private int number = 0;

		/// <summary>生成したときに呼ぶ.</summary>
		public Action<LinkPrefab, GameObject> createCallback;

		/// <summary>生成したオブジェクト.</summary>
		private GameObject instance;
		private bool isLoading;

		public int Number
		{
			get { return number; }
		}

		void Awake()
		{
			// Passing true also reaches listeners on inactive ancestors.
			foreach (var listener in GetComponentsInParent<IAwakeLinkPrefabListener>(true))
			{
				listener.OnAwakeLinkPrefab(this);
			}
			Create(createCallback);
		}

		/// <summary>
		/// まだ生成していなければ生成する.
		/// </summary>
		void Start()
		{
			// This branch runs only when the load started in Awake finished without a prefab,
			// giving one retry.
			if (null == instance && !isLoading)
			{
				Create(createCallback);
			}
		}

		/// <summary>
		/// リンク先を生成して callback に渡す. 生成済みならそれを渡す.
		/// </summary>
		public void Create(Action<LinkPrefab, GameObject> callback)
		{
			createCallback = callback;
			if (null != instance)
			{
				Notify();
				return;
			}
			if (isLoading)
			{
				return;
			}
			isLoading = true;
			AppUtility.Load<GameObject>(prefabPath, (prefab) =>
			{
				isLoading = false;
				// Unity's null check catches an object destroyed during loading, so nothing is
				// instantiated under it.
				if (null == this)
				{
					return;
				}
				if (null == prefab)
				{
					AppDebug.LogError("LinkPrefab: prefab not found: " + prefabPath, AppDebug.DEVELOP_TAG);
					return;
				}
				instance = Instantiate(prefab, transform, false);
				Notify();
			}, Cache.CACHE_TYPE.PANEL);
		}

		private void Notify()
		{
			if (null != createCallback)
			{
				createCallback(this, instance);
			}
		}
	}
}
