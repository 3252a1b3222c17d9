using System.Collections;

namespace Syrobex
{
	/// <summary>
	/// シーンのルート. 起きると現在のシーンとして AppSceneManager に登録する
	/// （常駐マネージャがシーンと同時に起きるときは、現れるのを待って登録する）.
	/// シーンのリソースは SCENE キャッシュに置く.
	/// </summary>
	public class SceneBase : ControllerBase
	{
		/// <summary>
		/// 目標フレームレート.
		/// </summary>
		public static class FPS_TYPE
		{
			public const int HIGH = 60;
		}

		protected override Cache.CACHE_TYPE cacheType
		{
			get { return Cache.CACHE_TYPE.SCENE; }
		}

		protected virtual void Awake()
		{
			StartCoroutine(RegistScene());
		}

		private IEnumerator RegistScene()
		{
			while (null == AppSceneManager.Instance)
			{
				yield return null;
			}
			AppSceneManager.Regist(this);
		}
	}
}
