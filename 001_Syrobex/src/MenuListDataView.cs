/*
 * Controls a slide-in menu panel. Showing it loads or refreshes the player's avatar, or shows a
 * rabbit image when there is none. Showing and hiding both wait for any running transition, then
 * run the menu's own move, and call the base view handler last. The black-curtain button closes
 * the menu and dismisses the event balloon. The rabbit button plays the sparkle animations.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class MenuListDataView : PrefabBehaviour
{
	[SerializeField]
	[DisplayName ("メニューTransitioner")]
	private ObjectTransitioner menuTransitioner;

	[SerializeField]
	[DisplayName ("暗幕ボタン")]
	private ButtonComponent btnBlackCurrtain;
	[SerializeField]
	[DisplayName ("うさぎ画像")]
	private Image imgRabbit;
	[SerializeField]
	[DisplayName ("うさぎボタン")]
	private ButtonComponent btnRabit;
	[SerializeField]
	[DisplayName ("うさぎアニメーション")]
	private Animation animRabit;
	[SerializeField]
	[DisplayName ("キラキラアニメーション")]
	private List<Animation> animKirakiraList;

	[SerializeField]
	[DisplayName ("アバター位置")]
	private Transform avatarTransform;
	[SerializeField]
	[DisplayName ("イベント吹き出しアニメーション")]
	private Animator bollonAnimator;

	private AvatarImageDataView avatarView;

	private void Awake ()
	{
		isAutoInActive = true;
		isDestory = false;
		// Buttons are wired once in Awake, so re-showing the menu doesn't register them again.
		btnBlackCurrtain.BtnInit (MenuClose);
		btnRabit.BtnInit (RabitAction);
	}
	/// <summary>画面が表示されたタイミング </summary>
	protected override void ViewActionWillApper ()
	{
		// The avatar prefab is loaded into avatarTransform only the first time; later showings
		// re-initialise the existing view.
		UserAvatarData userAvatarData = Cache.user.avatarData;
		if (userAvatarData != null) {
			if (avatarView != null) {
				avatarView.InitDataView (userAvatarData, AppDefine.AVATAR_DISP_PATTERN.NOT_BG);
			} else {
				PrefabBehaviour.Load<AvatarImageDataView> ("Prefabs/Other/Parts/AvatarImageDataView", avatarTransform, ((AvatarImageDataView _avatarView) => {
					this.avatarView = _avatarView;
					this.avatarView.InitDataView (userAvatarData, AppDefine.AVATAR_DISP_PATTERN.NOT_BG);
					this.avatarView.ViewWillApper ();
				}), Cache.CACHE_TYPE.PANEL);
			}
		}
		// The rabbit image is enabled only when there is no avatar data.
		if (null != imgRabbit) {
			imgRabbit.enabled = (null == userAvatarData);
		}
		// Coroutines can only start on an active object, so an inactive menu moves and notifies
		// the base class immediately.
		if (gameObject.activeInHierarchy) {
			StartCoroutine (MoveAfterTransition (
					() => {
						Animationactive (true);
						//最後に呼んどいてください
						base.ViewActionWillApper ();
					}));
		} else {
			Animationactive (true);
			//最後に呼んどいてください
			base.ViewActionWillApper ();
		}
	}
		
	/// <summary>画面が非表示になるタイミング </summary>
	protected override void ViewActionWillDisappear ()
	{
		if (gameObject.activeInHierarchy) {
			StartCoroutine (MoveAfterTransition (
					() => {
						// On hide, the base handler is called from the move's completion callback,
						// so it runs only after the slide-out finishes.
						Animationactive (false, () => {
							//最後に呼んどいてください
							base.ViewActionWillDisappear ();
						});
					}));
		} else {
			//最後に呼んどいてください
			base.ViewActionWillDisappear ();
		}
	}

	/// <summary>うさぎアクションの移動切替 </summary>
	/// <param name="active">If set to <c>true</c> active.</param>
	public void Animationactive (bool active, Action callback = null)
	{
		if (active) {
			menuTransitioner.SetMoveActive (callback, false);
		} else {
			menuTransitioner.SetMoveUnActive (callback, false);
		}
	}
	
	private IEnumerator MoveAfterTransition (Action action)
	{
		// Checks once per frame until the transitioner stops moving.
		while (menuTransitioner.isMoving) {
			yield return null;
		}
		if (action != null) {
			action ();
		}
	}

	/// <summary>メニューを閉じる </summary>
	private void MenuClose ()
	{
		//吹き出し消去
		BollonAnimationDelete ();
		// The balloon is dismissed even when a close is ignored because the menu is still moving.
		if (!menuTransitioner.isMoving) {
			base.ViewWillDisappear ();
		}
	}

	/// <summary>吹き出し削除用 </summary>
	public void BollonAnimationDelete ()
	{
		if (null != bollonAnimator && bollonAnimator.gameObject.activeInHierarchy) {
			bollonAnimator.SetTrigger ("NotActive");
		}
	}

	/// <summary>吹き出し表示用 </summary>
	public void BollonAnimationActive ()
	{
		if (null != bollonAnimator && bollonAnimator.gameObject.activeInHierarchy) {
			bollonAnimator.SetTrigger ("Active");
		}
	}

	private void RabitAction ()
	{
		// Plays every sparkle animation in the list at once.
		for (int i = 0; i < animKirakiraList.Count; i++) {
			animKirakiraList [i].Play ();
		}
	}
}
