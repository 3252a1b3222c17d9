/*
 * Loads prefab views and runs their display steps as a small state machine. Each public step
 * starts with BeginStep, which sets baseStatus and stores a single callback, then calls the
 * derived or tutorial action. A completion is accepted only while baseStatus is that step's "will"
 * status; TakeCallback then advances the status and clears the callback before invoking it, so
 * repeated completions are ignored. Starting a step replaces an unfinished step's callback, which
 * is then never called. WaitStep wraps a step as a coroutine that ends on completion, error or
 * destruction.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// プレハブで作る画面・部品の基底.
/// Load でプレハブを読み込んで親の下に生成してコールバックに渡す. 表示オプションで読み込む画面（ページ・パネル・モーダル）は
/// コールバックの前に Initialize する. パスで読み込む部品は使う側（または部品の Awake）が Initialize する.
/// 表示は段階ごとに進み、各段階は派生クラスの ViewAction〜 を呼んで、派生クラスが完了を呼ぶのを待つ.
///   準備   ViewPrep            → ViewActionPrep          → ViewPreped
///   生成   ViewWillInstantiate → ViewActionInstantiate   → ViewInstantiated
///   表示   ViewWillApper       → ViewActionWillApper     → ViewDidApper（→ ViewActionDidApper）
///   非表示 ViewWillDisappear   → ViewActionWillDisappear → ViewDidDisappear
///   破棄   ViewWillDestroy     → 非表示のあとオブジェクトを破棄
/// チュートリアル中は ITutorial のビューなら ViewAction〜 の代わりに TutorialViewAction〜 を呼ぶ.
/// 基底の ViewAction〜 はそのまま完了を呼ぶ. 部品は読み込み後に ViewWillApper だけを呼び、
/// ページ・パネル・モーダルは PageManager と ModalMonoManager が PrepPrefab、InstantiatePrefab、
/// AppearPrefab（離れるときは DisappearPrefab）を順に待つ.
/// </summary>
public class PrefabBehaviour : ContentsBehaviour
{
	/// <summary>
	/// 表示段階. 並び順で比較する.
	/// </summary>
	public enum BASE_STATUS
	{
		NONE,
		VIEW_WILL_PREP,
		DID_PREPED,
		VIEW_WILL_INSTANTIATE,
		DID_INSTANTIATED,
		VIEW_WILL_APEER,
		DID_APPER,
		VIEW_WILL_DISAPPEAR,
		DID_DISAPPEARED,
		/// <summary>
		/// Last in the order, so an errored view compares after every step.
		/// </summary>
		ERROR,
	}

	/// <summary>
	/// Within this class, it is changed only by BeginStep, TakeCallback and ViewErrorApper.
	/// </summary>
	public BASE_STATUS baseStatus { get; protected set; }

	/// <summary>一度でも表示し終えたか.</summary>
	public bool displayed { get; protected set; }

	/// <summary>表示中か（表示を始めてから非表示を始めるまで）.</summary>
	public bool isShow
	{
		// False from the moment ViewWillDisappear starts, even before the disappear step
		// completes.
		get { return BASE_STATUS.VIEW_WILL_APEER == baseStatus || BASE_STATUS.DID_APPER == baseStatus; }
	}

	/// <summary>派生クラスが使う、表示の用意ができたかの印.</summary>
	public bool isReady { get; protected set; }

	/// <summary>読み込みや表示に失敗した. 段階を待っている側はここで待つのをやめる.</summary>
	public bool isError { get; protected set; }

	/// <summary>非表示し終えたらオブジェクトを非アクティブにする. プレハブの設定（ビューのコードも設定する）.</summary>
	[field: SerializeField]
	public bool isAutoInActive { get; protected set; } = true;

	/// <summary>非表示し終えたらオブジェクトを破棄する.</summary>
	public bool isDestory { get; set; }

	/// <summary>生成の段階（ViewActionInstantiate）を経るビューの印.</summary>
	public bool isInstantiate { get; protected set; }

	/// <summary>Load に渡された表示オプション（パスだけで読み込んだときは null）.</summary>
	public DisplayOption prefabDispOpt { get; protected set; }

	/// <summary>チュートリアル中のチュートリアル対応ビュー（各段階で ITutorial の TutorialViewAction〜 を ViewAction〜 の代わりに呼ぶ）. それ以外は null.</summary>
	private ITutorial tutorial
	{
		// Read on each use, so switching tutorial mode in the middle of a step changes which
		// action the next call takes.
		get { return TutorialManager.isTutorial ? this as ITutorial : null; }
	}

	/// <summary>進行中の段階が終わったときに呼ぶ.</summary>
	private Action<PrefabBehaviour> stepCallback;

	#region 読み込み
	/// <summary>
	/// プレハブを読み込み、parent の下に生成して callback に渡す（失敗したときは null を渡す）.
	/// プレハブはキャッシュ、アセットバンドル、Resources の順に探す（AppUtility.Load）ので、
	/// アセットバンドルから読むときは callback が後のフレームで呼ばれる.
	/// name を指定すると生成したオブジェクトの名前にする.
	/// </summary>
	public static void Load<T>(string path, Transform parent, Action<T> callback, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PANEL, string name = null) where T : PrefabBehaviour
	{
		// Keeps local placement, because worldPositionStays is false.
		LoadCore(path, null, parent, callback, cacheType, false, name);
	}

	/// <summary>
	/// worldPositionStays が true のときはワールド座標を保って parent の下に入れる.
	/// </summary>
	public static void Load<T>(string path, Transform parent, Action<T> callback, bool worldPositionStays, string name = null) where T : PrefabBehaviour
	{
		// true keeps the prefab's world placement when it is put under parent.
		LoadCore(path, null, parent, callback, Cache.CACHE_TYPE.PANEL, worldPositionStays, name);
	}

	/// <summary>
	/// 表示オプションのプレハブを読み込む. 生成したものは prefabDispOpt でオプションを持ち、オプションも生成したものを持つ.
	/// </summary>
	public static void Load<T>(DisplayOption option, Transform parent, Action<T> callback, Cache.CACHE_TYPE cacheType = Cache.CACHE_TYPE.PANEL, string name = null) where T : PrefabBehaviour
	{
		// option must not be null, since its prefabPath is read at once.
		LoadCore(option.prefabPath, option, parent, callback, cacheType, false, name);
	}

	private static void LoadCore<T>(string path, DisplayOption option, Transform parent, Action<T> callback, Cache.CACHE_TYPE cacheType, bool worldPositionStays, string name) where T : PrefabBehaviour
	{
		// The callback may run within this call or in a later frame.
		AppUtility.Load<GameObject>(path, (prefab) =>
		{
			T view = null;
			if (null == prefab)
			{
				// The callback still runs, receiving null.
				AppDebug.LogError("prefab not found: " + path, AppDebug.DEVELOP_TAG);
			}
			else
			{
				// Instantiate's parent overload places the copy under parent right away.
				var obj = Instantiate(prefab, parent, worldPositionStays);
				if (!string.IsNullOrEmpty(name))
				{
					obj.name = name;
				}
				view = obj.GetComponent<T>();
				if (null == view)
				{
					AppDebug.LogError("no " + typeof(T).Name + " on prefab: " + path, AppDebug.DEVELOP_TAG);
					// The copy of the wrong type is destroyed, and callback receives null.
					Destroy(obj);
				}
				else
				{
					view.prefabDispOpt = option;
					if (null != option)
					{
						option.SetBehaviour(view);
						// Only views loaded by option are initialized here, before the callback
						// sees them.
						view.Initialize();
					}
				}
			}
			if (null != callback)
			{
				callback(view);
			}
		}, cacheType);
	}

	public static T CastPrefabBehaviour<T>(PrefabBehaviour behaviour) where T : PrefabBehaviour
	{
		// Null when behaviour is not a T.
		return behaviour as T;
	}
	#endregion

	/// <summary>
	/// 初期化. 表示オプションで読み込んだ画面は読み込み直後（コールバックの前）に呼ばれる.
	/// </summary>
	public virtual void Initialize()
	{
	}

	#region 段階の開始（外から呼ぶ）
	/// <summary>
	/// 準備する. 表示し終えて非アクティブになった画面（再び開く画面）は先にアクティブにする（準備で作る部品の Awake が走るように）.
	/// </summary>
	public void ViewPrep(Action<PrefabBehaviour> callback = null)
	{
		// A first-time view is not touched here; the base ViewActionPrep activates it.
		if (displayed) gameObject.SafeActive(true);
		// BeginStep must come before the action, because base actions complete synchronously, and
		// a completion seen before the status is set would be dropped along with its callback.
		BeginStep(BASE_STATUS.VIEW_WILL_PREP, callback);
		if (null != tutorial) tutorial.TutorialViewActionPrep(); else ViewActionPrep();
	}

	/// <summary>
	/// 生成する. 非アクティブなら先にアクティブにする（生成で作る部品の Awake が走るように）.
	/// </summary>
	public void ViewWillInstantiate(Action<PrefabBehaviour> callback = null)
	{
		gameObject.SafeActive(true);
		BeginStep(BASE_STATUS.VIEW_WILL_INSTANTIATE, callback);
		if (null != tutorial) tutorial.TutorialViewActionInstantiate(); else ViewActionInstantiate();
	}

	/// <summary>
	/// 表示する. 非アクティブなら先にアクティブにする.
	/// </summary>
	public void ViewWillApper(Action<PrefabBehaviour> callback = null)
	{
		gameObject.SafeActive(true);
		BeginStep(BASE_STATUS.VIEW_WILL_APEER, callback);
		if (null != tutorial) tutorial.TutorialViewActionWillApper(); else ViewActionWillApper();
	}

	public void ViewWillDisappear(Action<PrefabBehaviour> callback = null)
	{
		// No activation here, so disappearing from an inactive object still runs the action.
		BeginStep(BASE_STATUS.VIEW_WILL_DISAPPEAR, callback);
		if (null != tutorial) tutorial.TutorialViewActionWillDisappear(); else ViewActionWillDisappear();
	}

	/// <summary>
	/// 非表示にしてから破棄する. callback は破棄の直前に呼ぶ.
	/// </summary>
	public void ViewWillDestroy(Action<PrefabBehaviour> callback = null)
	{
		// Reuses the disappear step; ViewDidDisappear sees the flag and destroys the object.
		isDestory = true;
		ViewWillDisappear(callback);
	}
	#endregion

	#region 段階の処理（派生クラスが書き換え、終わったら完了を呼ぶ）
	/// <summary>
	/// 準備. 基底はオブジェクトを表示して準備完了にする.
	/// </summary>
	protected virtual void ViewActionPrep()
	{
		gameObject.SafeActive(true);
		ViewPreped();
	}

	protected virtual void ViewActionInstantiate()
	{
		ViewInstantiated();
	}

	protected virtual void ViewActionWillApper()
	{
		// The base appearance completes at once, so ViewWillApper finishes synchronously.
		ViewDidApper();
	}

	/// <summary>
	/// 表示し終えたときに呼ばれる.
	/// </summary>
	protected virtual void ViewActionDidApper()
	{
	}

	protected virtual void ViewActionWillDisappear()
	{
		ViewDidDisappear();
	}

	/// <summary>
	/// 表示内容の更新.
	/// </summary>
	public virtual void ViewUpdate()
	{
	}

	/// <summary>
	/// プールに戻されたときに呼ばれる.
	/// </summary>
	public virtual void OnPool()
	{
	}

	/// <summary>
	/// 読み込みや表示に失敗した.
	/// </summary>
	public virtual void ViewErrorApper()
	{
		isError = true;
		// With ERROR set, no completion matches, so a pending step callback is never called;
		// WaitStep stops on isError instead.
		baseStatus = BASE_STATUS.ERROR;
	}
	#endregion

	#region 段階の完了（進行中の段階のときだけ受け付ける）
	public void ViewPreped()
	{
		EndStep(BASE_STATUS.VIEW_WILL_PREP, BASE_STATUS.DID_PREPED);
	}

	public void ViewInstantiated()
	{
		EndStep(BASE_STATUS.VIEW_WILL_INSTANTIATE, BASE_STATUS.DID_INSTANTIATED);
	}

	/// <summary>
	/// 表示し終えた. ViewActionDidApper の後に段階のコールバックを呼ぶ.
	/// 非表示の段階で呼ばれたら非表示を終える（ViewActionWillDisappear の完了をこれで知らせるパネルがある）.
	/// </summary>
	public void ViewDidApper()
	{
		if (BASE_STATUS.VIEW_WILL_DISAPPEAR == baseStatus)
		{
			// Lets a view that reports appearance while disappearing end the disappear step.
			ViewDidDisappear();
			return;
		}
		if (BASE_STATUS.VIEW_WILL_APEER != baseStatus)
		{
			return;
		}
		// Taken before the action runs, so a step started inside ViewActionDidApper keeps its own
		// callback while this one still fires.
		var callback = TakeCallback(BASE_STATUS.DID_APPER);
		// Set before ViewActionDidApper, so the action already sees displayed as true.
		displayed = true;
		if (null != tutorial) tutorial.TutorialViewActionDidApper(); else ViewActionDidApper();
		if (null != callback)
		{
			callback(this);
		}
	}

	/// <summary>
	/// 非表示し終えた. isDestory ならオブジェクトを破棄し（フレームの終わりに消える）、
	/// isAutoInActive なら非アクティブにしてから、段階のコールバックを呼ぶ.
	/// </summary>
	public virtual void ViewDidDisappear()
	{
		if (BASE_STATUS.VIEW_WILL_DISAPPEAR != baseStatus)
		{
			return;
		}
		var callback = TakeCallback(BASE_STATUS.DID_DISAPPEARED);
		if (isDestory)
		{
			// Unity destroys the object at the end of the frame, so the callback below still gets
			// a live object; isAutoInActive is skipped in this case.
			Destroy(gameObject);
		}
		else if (isAutoInActive)
		{
			gameObject.SafeActive(false);
		}
		if (null != callback)
		{
			callback(this);
		}
	}

	private void BeginStep(BASE_STATUS status, Action<PrefabBehaviour> callback)
	{
		// Any earlier callback is discarded without being called.
		baseStatus = status;
		stepCallback = callback;
	}

	private void EndStep(BASE_STATUS current, BASE_STATUS next)
	{
		if (current != baseStatus)
		{
			// A stale or repeated completion is ignored.
			return;
		}
		var callback = TakeCallback(next);
		if (null != callback)
		{
			callback(this);
		}
	}

	private Action<PrefabBehaviour> TakeCallback(BASE_STATUS next)
	{
		baseStatus = next;
		// Cleared before the caller invokes it, so a re-entrant completion finds no callback.
		var callback = stepCallback;
		stepCallback = null;
		return callback;
	}
	#endregion

	#region 段階を待つ（コルーチンで yield する）
	public IEnumerator PrepPrefab()
	{
		// Use as yield return view.PrepPrefab() inside a coroutine.
		return WaitStep(ViewPrep);
	}

	public IEnumerator InstantiatePrefab()
	{
		return WaitStep(ViewWillInstantiate);
	}

	public IEnumerator AppearPrefab()
	{
		return WaitStep(ViewWillApper);
	}

	public IEnumerator DisappearPrefab()
	{
		return WaitStep(ViewWillDisappear);
	}

	/// <summary>
	/// 段階を始め、終わるか、失敗するか、破棄されるまで待つ. 失敗していれば始めない.
	/// </summary>
	private IEnumerator WaitStep(Action<Action<PrefabBehaviour>> step)
	{
		// An errored view never starts the step.
		if (isError)
		{
			yield break;
		}
		bool isDone = false;
		// If the step completes synchronously, the loop below never waits a frame.
		step(_ => isDone = true);
		// Unity's overloaded null check becomes true once the object is destroyed, which ends the
		// wait.
		while (!isDone && !isError && null != this)
		{
			yield return null;
		}
	}
	#endregion

	/// <summary>
	/// 1 フレーム後に action を呼ぶ.
	/// </summary>
	public void CallbackWaitForFrame(Action action)
	{
		// Delegates to the overload that takes a frame count, passing 1.
		CallbackWaitForFrame(action, 1);
	}
}
