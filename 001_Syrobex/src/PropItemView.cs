/*
 * Drives a prop item's Animator and the sorting of its renderers for an owner that plays, pauses,
 * resumes, stops and reorders it. Awake caches the end-state hash and the Animator's parameter
 * names, so SetEvent fires only triggers the controller declares. isAlive turns false once Stop is
 * called or base layer 0 reaches the "End" state, so the owner can poll for finished items.
 * SetOrder records each child renderer's original order on its first effective call and later
 * offsets from those originals.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropItemView : MonoBehaviour {

	[SerializeField]
	private Animator mAnimator;

	void Awake()
	{
		endHashValue = Animator.StringToHash(endState);

		if (null != mAnimator) {
			foreach (var parameter in mAnimator.parameters) {
				if (!paramNames.Contains (parameter.name)) {
					paramNames.Add (parameter.name);
				}
			}
		}
	}

	private float preSpeed;
	private bool isPaused = false;
	private string animKeyActivate = "isActive";

	private string endState = "End";

	private int endHashValue;
	private bool forceEnd = false;

	public System.Boolean isFirst
	{
		get{ return _isFirst;}
		set{ _isFirst = value;}
	}

	private System.Boolean _isFirst = true;
	public void Play()
	{
		// Clearing forceEnd lets a stopped item report alive again.
		forceEnd = false;

		if (null != mAnimator) {
			mAnimator.SetBool (animKeyActivate, true);
		}
	}

	public void Pause()
	{
		if (null != mAnimator) {
			// The speed is saved only on the first Pause, so Resume restores the speed from before
			// the animator was paused.
			if (!isPaused) {
				preSpeed = mAnimator.speed;
				isPaused = true;
			}
			mAnimator.speed = 0f;
		}
	}

	public void Resume()
	{
		if (null != mAnimator && isPaused) {
			mAnimator.speed = preSpeed;
			isPaused = false;
		}
	}

	public void Stop()
	{
		forceEnd = true;
	}

	private HashSet<string> paramNames = new HashSet<string>();
	public void SetEvent(string eventName)
	{
		if (null != mAnimator && paramNames.Contains(eventName)) {
			mAnimator.SetTrigger (eventName);
		}
	}

	public bool isAlive
	{
		get{
			if (forceEnd) {
				return false;
			}
			bool ret = true;
			if(null != mAnimator)
			{
				ret = !(mAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == endHashValue);
			}

			return ret;
		}
	}
		
	private int preOrder = 0;
	private Renderer[] mRendererList;
	private int[] baseOrderList;

	public void SetOrder(int addOrder, string sortingLayer = "")
	{
		// An unchanged offset with no layer name skips the work, but any non-empty layer name
		// reapplies even when the offset matches.
		if (addOrder != preOrder || sortingLayer != string.Empty) {
			if (mRendererList == null) {
				mRendererList = transform.GetComponentsInChildren<Renderer> (true);
				baseOrderList = new int[mRendererList.Length];
				for (int i = 0; i < mRendererList.Length; i++) {
					Renderer r = mRendererList [i];
					baseOrderList [i] = r.sortingOrder;
					r.sortingOrder = baseOrderList [i] + addOrder;
					if (sortingLayer != string.Empty) {
						r.sortingLayerName = sortingLayer;
					}
				}
			} else {
				for (int i = 0; i < mRendererList.Length; i++) {
					Renderer r = mRendererList [i];
					if (r != null) {
						// The offset adds to the recorded base, not the current order, so a
						// renderer with base 2 ends at 7 after SetOrder(3) then SetOrder(5).
						r.sortingOrder = baseOrderList [i] + addOrder;
						if (sortingLayer != string.Empty) {
							r.sortingLayerName = sortingLayer;
						}
					}
				}
			}
			preOrder = addOrder;
		}
	}
		
}
