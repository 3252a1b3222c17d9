/*
 * Singleton component kept alive across scene loads, with static properties that expose it, its
 * ready flag and a per-frame counter.
 */
namespace Syrobex
{
	/// <summary>
	/// Syrobex のシステム. シーンをまたいで残り、常駐マネージャ（AppManager、AppSceneManager、
	/// AccessMonoManager、ModalMonoManager など）を持つ. 一つだけで、後から起きたものは自分を破棄する.
	/// マネージャが全て起きた後の Start で初期化済みになる. loopCount はフレームごとに進む.
	/// </summary>
	public class SyrobexSystem : SyrobexBehaviour
	{
		public static SyrobexSystem Instance { get; private set; }

		public static bool IsInitialized { get; private set; }

		public static int loopCount { get; private set; }

		void Awake()
		{
			// A duplicate that arrives with a later scene destroys itself and leaves the first
			// instance registered.
			if (null != Instance && this != Instance)
			{
				Destroy(gameObject);
				return;
			}
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}

		void Start()
		{
			IsInitialized = true;
			AppDebug.Log("SyrobexSystem initialized", AppDebug.DEVELOP_TAG);
		}

		void Update()
		{
			loopCount++;
		}

		void OnDestroy()
		{
			// Only the registered instance clears the statics, so destroying a duplicate does not
			// reset them.
			if (this == Instance)
			{
				Instance = null;
				IsInitialized = false;
			}
		}
	}
}
