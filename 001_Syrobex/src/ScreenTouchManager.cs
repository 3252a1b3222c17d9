/*
 * Shows a tap effect for touches, with one effect active at a time. Update watches Input touches
 * and starts TouchRoutine for a new touch when none is active. The routine takes an effect from
 * the pool or loads one, then follows the finger. Past 15 pixels from the start it switches to
 * drag mode. When the touch ends it waits for the effect to finish and returns it to the pool.
 * StartUp or Init with a non-null camera turns the manager on, and each scene load stops the
 * routines and empties the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

using Syrobex;

/// <summary>
/// タップマネージャー
/// </summary>
public class ScreenTouchManager : ContentsBehaviour<ScreenTouchManager>
{
	public Camera tapTargetCamera;

	/// <summary>
	/// True only after Init receives a non-null camera; Update does nothing until then.
	/// </summary>
	private bool isStarting;

	// 連続タッチ防止用の逐次処理で進む
	private ScreenTouchComponent screenTouch;
	// オブジェクトプール
	private LinkedList<ScreenTouchComponent> screenTapPool = new LinkedList<ScreenTouchComponent>();
	// ドラッグ開始距離（pixel指定）
	private int minDragDistance = 15;

	private void Start()
	{
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	/// <summary>
	/// Stops the running routines and drops both the active effect and the pool on each scene load,
	/// so no routine keeps using an effect from the previous scene.
	/// </summary>
	void OnSceneLoaded(Scene scene, LoadSceneMode sceneMode)
	{
		StopAllCoroutines();
		screenTouch = null;
		screenTapPool.Clear();
	}

	public void Init( Camera target )
	{
		if( null != target )
		{
			tapTargetCamera = target;
			isStarting = true;
		}
		else
		{
			isStarting = false;
		}
	}

	private void Update()
	{
		if(!isStarting || !gameObject.activeInHierarchy)
		{
			return;
		}

		if (Input.touchCount > 0)
		{
			foreach (Touch touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Began)
				{// タップ開始
					if (null == screenTouch)
					{
						// A new Began touch starts a routine only when no effect is active; its
						// fingerId is passed on for position lookups through Gesture.GetTouch.
						StartCoroutine(TouchRoutine(touch.fingerId, false));
					}
				}
				else if (touch.phase == TouchPhase.Ended)
				{// タップ終了
					// Any finger ending clears the current effect, because RemoveScreenTouch
					// ignores its index.
					RemoveScreenTouch(touch.fingerId);
				}
			}
		}
		else if(null != screenTouch)
		{
			// If the touches vanish without an Ended phase being seen, the active effect is still
			// ended here.
			RemoveScreenTouch(0);
		}
	}

	private IEnumerator TouchRoutine(int index, bool isMouse)
	{
		var _screenTouch = GetScreenTap();
		if (_screenTouch != null)
		{
			screenTouch = _screenTouch;
			_screenTouch.Enable();

			// タッチ開始
			var startPos = GetCurrentPosition(index, isMouse);
			_screenTouch.TouchStart(startPos);

			// The loop ends when RemoveScreenTouch clears isUpdate; it yields once per frame.
			while (_screenTouch.isUpdate)
			{
				var currentPos = GetCurrentPosition(index, isMouse);
				_screenTouch.UpdatePosition(currentPos);

				// For example, a start of (100,100) and a current position of (110,112) are about
				// 15.6 pixels apart, which exceeds 15, so drag starts; later calls return at once.
				if (Vector3.Distance(currentPos, startPos) > minDragDistance)
				{// ドラッグ判定
					_screenTouch.DragStart();
				}
				yield return null;
			}

			// If Update has already cleared screenTouch, the null check makes this call do
			// nothing.
			RemoveScreenTouch(index);
			_screenTouch.TouchEnd();

			// 演出終了まで待ち
			while (_screenTouch.isAlive)
			{
				yield return null;
			}

			// プールに戻す
			PoolScreenTouch(_screenTouch);
		}
	}

	/// <summary>
	/// マルチタッチ対応の指位置取得
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	private Vector2 GetCurrentPosition(int index,bool isMouse)
	{
		var retPos = Vector2.zero;
		if (isMouse)
		{
			retPos = Input.mousePosition;
		}
		else
		{
			retPos = Gesture.GetTouch(index).position;
		}

		return retPos;
	}

	/// <summary>
	/// スクリーンタッチの終了
	/// </summary>
	/// <param name="index"></param>
	private void RemoveScreenTouch(int index)
	{
		if (null != screenTouch)
		{
			screenTouch.isUpdate = false;
			screenTouch = null;
		}
	}

	/// <summary>
	/// /スクリーンタッチオブジェクトの取得
	/// </summary>
	/// <returns></returns>
	private ScreenTouchComponent GetScreenTap()
	{
		ScreenTouchComponent screenTouch = null;
		if (0 < screenTapPool.Count)
		{
			screenTouch = screenTapPool.First.Value;
			screenTapPool.RemoveFirst();
		}
		else if (null != tapTargetCamera)
		{
			PrefabBehaviour.Load("Prefabs/Tap/TapView", tapTargetCamera.transform, (ScreenTouchComponent _view)=> 
			{
				screenTouch = _view;
				screenTouch.Init(tapTargetCamera);
			}, Cache.CACHE_TYPE.SCENE, "tap");
		}

		return screenTouch;
	}

	/// <summary>
	/// プールに戻す
	/// </summary>
	/// <param name="screenTouch"></param>
	private void PoolScreenTouch(ScreenTouchComponent screenTouch)
	{
		// Effects are appended at the back and taken from the front, so pooled instances are
		// reused in first-in, first-out order.
		screenTapPool.AddLast(screenTouch);
		screenTouch.Disable();
	}

	/// <summary>
	/// スクリーンタッチマネージャーの起動処理
	/// </summary>
	/// <param name="target"></param>
	public static void StartUp(Camera target)
	{
		if( null != Instance)
		{
			Instance.Init(target);
			Instance.enabled = true;
		}
	}
}
