/*
 * Adds left and right arrow buttons to a ScrollRect. Each press tweens the content one viewport
 * width with iTween. Update checks the content position every frame. When it changes, or when
 * isReset is set from outside, it shows or hides each arrow depending on whether the first or last
 * child has passed its checkpoint object. It also stops a running tween once that end is reached.
 * AnimationEnd clears the moving flag when the tween completes.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class ScrollButtonComponent : ContentsBehaviour {

	/** 移動時間 */
	public float scrollTime;
	/** 右端確認位置 */
	public GameObject rightCheckPoint;
	/** 左端確認位置 */
	public GameObject leftCheckPoint;
	/** 右スクロールボタン */
	public ButtonComponent btnRightArrow;
	/** 左スクロールボタン */
	public ButtonComponent btnLeftArrow;
	/** スクロール用コンポーネント */
	public ScrollRect scrollRect;
	/** スクロールに遷移途中の描画物も動かす */
	public bool isMovingScroll;

	/** スクロールエリアの幅 */
	private RectTransform scrollArea;
	/** スクロールをする対象の幅 */
	private RectTransform scrollObject;
	/** 移動中か */
	private bool isScroll;
	/** 右に移動中か */
	private bool isRightScroll = true;
	/** スクロール対象の初期位置 */
	private Vector2 scrollInitLocalPos = new Vector2 ();
	private Vector2 scrollNowPos = new Vector2 ();

	private RectTransform rect;
	public bool isReset = false;
	/** 初期化 */
	void Awake () {
		// Awake caches the viewport and content and wires both arrows, so scrollRect and both
		// buttons must be assigned.
		scrollArea = scrollRect.transform as RectTransform;
		scrollObject = scrollRect.content;

		btnRightArrow.SetBtnInit (OnRightArrowButton);
		btnLeftArrow.SetBtnInit (OnLeftArrowButton);
	}

	/** 更新 */
	public void Update () {
		// Arrows are re-evaluated only when the content's world position changed since the last
		// frame, or when isReset requests it.
		if (scrollNowPos != (Vector2)scrollObject.transform.position || isReset) {
			ArrowDisplayCheck ();
			isReset = false;
		}
		// Stopping the tween here halts the scroll at the end it is heading toward, instead of
		// overshooting past the last item.
		if (isScroll && ScrollOverCheck (isRightScroll)) {
			iTween.Stop (scrollObject.gameObject);
			isScroll = false;
		}

		scrollNowPos = scrollObject.transform.position;
	}


	/** Tweenが終了されたタイミングに呼ばれる */
	void AnimationEnd () {
		isScroll = false;
	}

	/** 右スクロールボタン */
	public void OnRightArrowButton () {
		ScrollAction (true);
	}
	/** 左スクロールボタン */
	public void OnLeftArrowButton () {
		ScrollAction (false);
	}

	/** スクロール移動 */
	public virtual void ScrollAction(bool isRight){
		// A press during a running tween is ignored unless isMovingScroll allows restarting from
		// the current position.
		if (!isMovingScroll && isScroll) {
			return;
		}
		Hashtable tweenHash = new Hashtable ();

		// Clearing the ScrollRect velocity keeps leftover inertia from fighting the tween.
		scrollRect.velocity = new Vector2 (0, 0);
		ScrollInitLocalPosSet (scrollObject.transform.localPosition);
		if (isRight) {
			// The right arrow moves the content left by one viewport width. For example, local x
			// -100 with width 600 tweens to -700.
			tweenHash.Add ("x", scrollInitLocalPos.x - scrollArea.rect.size.x);
			isRightScroll = true;
		} else {
			tweenHash.Add ("x", scrollInitLocalPos.x + scrollArea.rect.size.x);
			isRightScroll = false;
		}
		tweenHash.Add ("time", scrollTime);
		tweenHash.Add ("isLocal", true);
		// iTween calls AnimationEnd by name on this object when the move completes.
		tweenHash.Add ("oncomplete", "AnimationEnd");
		tweenHash.Add ("oncompletetarget", gameObject);
		iTween.MoveTo (scrollObject.gameObject, tweenHash);

		isScroll = true;
	}

	/** スクロール対象の初期位置設定 */
	private void ScrollInitLocalPosSet (Vector2 initPos) {
		scrollInitLocalPos = initPos;
	}

	/** スクロール移動終端確認 */
	private bool ScrollOverCheck (bool isRight) {
		if (isRight && RightOverCheck ()) {
			return true;
		} else if (!isRight && LeftOverCheck ()) {
			return true;
		}
		return false;
	}

	/** 矢印ボタンの表示チェック */
	private void ArrowDisplayCheck () {
		scrollObject = scrollRect.content;
		if (RightOverCheck ()) {
			if (null != btnRightArrow) {
				btnRightArrow.gameObject.SetActive (false);
			}
		} else {
			if (null != btnRightArrow) {
				btnRightArrow.gameObject.SetActive (true);
			}
		}
		if (LeftOverCheck ()) {
			if (null != btnLeftArrow) {
				btnLeftArrow.gameObject.SetActive (false);
			}
		} else {
			if (null != btnLeftArrow) {
				btnLeftArrow.gameObject.SetActive (true);
			}
		}
	}

	/** 右端チェック */
	private bool RightOverCheck () {
		// A missing checkpoint counts as never at the end, so the arrow stays visible. Missing
		// content or no children counts as at the end.
		if (null == rightCheckPoint) {
			return false;
		}
		if (null == scrollRect.content) {
			return true;
		}
		if (scrollRect.content.childCount > 0) {
			Transform childLast = scrollRect.content.GetChild (scrollRect.content.childCount - 1);
			// The right end is reached once the last child's x is no longer to the right of the
			// checkpoint.
			if (rightCheckPoint.transform.position.x < childLast.position.x) {
				return false;
			}
		}
		return true;
	}

	/** 左端チェック */
	private bool LeftOverCheck () {
		if (null == leftCheckPoint) {
			return false;
		}
		if (null == scrollRect.content) {
			return true;
		}
		if (0 < scrollRect.content.childCount) {
			Transform childFirst = scrollRect.content.GetChild (0);
			if (leftCheckPoint.transform.position.x > childFirst.position.x) {
				return false;
			}
		}
		return true;
	}

	/** アバター着衣用 */
	public void AvatarWearPartsCount (int count) {
		// When the wear count fits within AVATAR_WEAR_DISP_MAX, both arrows are hidden. Otherwise
		// only the right arrow is activated and the left arrow is left as it is.
		if (count <= AppDefine.AVATAR_WEAR_DISP_MAX) {
			if (null != btnRightArrow) {
				btnRightArrow.gameObject.SetActive (false);
			}
			if (null != btnLeftArrow) {
				btnLeftArrow.gameObject.SetActive (false);
			}
		} else {
			if (null != btnRightArrow) {
				btnRightArrow.gameObject.SetActive (true);
			}
		}
	}

}
