using UnityEngine;

namespace Syrobex
{
	/// <summary>
	/// ゲームオブジェクトの生成.
	/// 複製は元と同じ名前にし（"(Clone)" を付けない）、親を指定したときはローカルの位置・回転・スケールを保ったまま親の下に入れる.
	/// </summary>
	public static class ObjectManager
	{
		/// <summary>
		/// original を複製して parent の下に入れる.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Transform parent = null)
		{
			if (null == original)
			{
				AppDebug.LogError("ObjectManager.Instantiate: original is null", AppDebug.DEVELOP_TAG);
				return null;
			}
			var obj = Object.Instantiate(original, parent, false);
			obj.name = original.name;
			return obj;
		}

		/// <summary>
		/// original を複製して parent の下のローカル位置 localPosition に置く.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Vector3 localPosition, Transform parent)
		{
			var obj = Instantiate(original, parent);
			if (null != obj)
			{
				obj.transform.localPosition = localPosition;
			}
			return obj;
		}

		/// <summary>
		/// 空のオブジェクトを parent の下に作る. 親が RectTransform なら RectTransform を持たせる.
		/// </summary>
		public static GameObject Create(string name, Transform parent)
		{
			var obj = (parent is RectTransform) ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
			if (null != parent)
			{
				obj.transform.SetParent(parent, false);
				obj.layer = parent.gameObject.layer;
			}
			return obj;
		}

		/// <summary>
		/// 空のオブジェクトを parent の下に作り、コンポーネント T を付けて返す.
		/// </summary>
		public static T Create<T>(string name, Transform parent) where T : Component
		{
			return Create(name, parent).AddComponent<T>();
		}
	}
}
