/*
 * Lazy singleton access to a settings asset in Resources; the self-referencing generic constraint
 * gives each subclass its own static instance.
 */
using UnityEngine;

namespace Syrobex
{
	/// <summary>
	/// 設定アセットの基底. アセットは Resources の "Settings/クラス名" に置く.
	/// Instance はまだ読み込んでいなければ読み込む. LoadInstance は読み込み直す.
	/// </summary>
	public class SyrobexScriptableObject<T> : ScriptableObject where T : SyrobexScriptableObject<T>
	{
		private const string RESOURCES_FOLDER = "Settings/";

		private static T instance;

		public static T Instance
		{
			get
			{
				// While the asset is missing, every access retries the load, logs the error again
				// and returns null.
				if (null == instance)
				{
					LoadInstance();
				}
				return instance;
			}
		}

		public static bool IsLoaded
		{
			get { return null != instance; }
		}

		public static void LoadInstance()
		{
			instance = Resources.Load<T>(RESOURCES_FOLDER + typeof(T).Name);
			if (null == instance)
			{
				AppDebug.LogError("setting not found: " + RESOURCES_FOLDER + typeof(T).Name, AppDebug.DEVELOP_TAG);
			}
		}
	}
}
