using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Event top chara change controller.
/// </summary>
public class EventTopCharaChangeController : PrefabBehaviour {

	/// <summary>
	/// The animator.
	/// </summary>
	[SerializeField]
	private Animator animator;

	/// <summary>
	/// The current image.
	/// </summary>
	[SerializeField]
	private GameImageView currentImage;

	/// <summary>
	/// The next image.
	/// </summary>
	[SerializeField]
	private GameImageView nextImage;

	/// <summary>
	/// The clear image.
	/// </summary>
	[SerializeField]
	private Texture2D clearImage;

	/// <summary>
	/// The callback.
	/// </summary>
	private System.Action callback;

	/// <summary>
	/// The event top chara list.
	/// </summary>
	private List<MstEventTopCharaData> eventTopCharaList;

	/// <summary>
	/// Gets the index of the current image.
	/// </summary>
	/// <value>The index of the current image.</value>
	public int currentImageIndex { get; private set; }

	/// <summary>
	/// Inits the data.
	/// </summary>
	/// <param name="eventId">Event identifier.</param>
	/// <param name="callback">Callback.</param>
	public void InitData(int eventId, System.Action callback = null) {
		// The callback runs when the change animation reaches its finish event, not when this
		// method returns.
		this.callback = callback;
		eventTopCharaList = Cache.mst.GetEventTopCharaList(eventId);
		// The stored index survives between sessions. 0 means the clear image, and n means entry
		// n-1 of the event's list.
		currentImageIndex = Cache.kvsLocal.EventGrowthTopChara;
		// At 0 the image is left as set up in the prefab.
		if (0 < currentImageIndex) {
			AnimationSetCurrentImage();
		}
	}

	/// <summary>
	/// Tops the chara change.
	/// </summary>
	public bool TopCharaChange() {
		// Ignores requests while a change is already running. The process count is released again
		// in AnimationWaitState.
		if (isProcess) {
			return false;
		}
		ProcessIncrement();
		// The new index is saved before the animation plays, so an interrupted animation still
		// counts as advanced. Going past the end of the list resets it to 0 in SetCharaImage.
		++currentImageIndex;
		Cache.kvsLocal.EventGrowthTopChara = currentImageIndex;
		AnimationSetNextImage();
		animator.SetTrigger("nextTrigger");
		return true;
	}

	/// <summary>
	/// Animations the set current image.
	/// </summary>
	public void AnimationSetCurrentImage() {
		SetCharaImage(currentImage);
	}

	/// <summary>
	/// Animations the set next image.
	/// </summary>
	public void AnimationSetNextImage() {
		SetCharaImage(nextImage);
	}

	/// <summary>
	/// Sets the chara image.
	/// </summary>
	/// <param name="imageView">Image view.</param>
	private void SetCharaImage(GameImageView imageView) {
		if (imageView == null) {
			return;
		}
		// An index past the end of the list, or a missing list, wraps to 0. Example: with 3
		// entries, index 4 becomes 0 and shows the clear image.
		if (eventTopCharaList == null || eventTopCharaList.Count <= (currentImageIndex - 1)) {
			currentImageIndex = 0;
		}
		if (currentImageIndex == 0) {
			imageView.SetTexture(clearImage);
		} else {
			int num = currentImageIndex - 1;
			string value = string.Format(DEFINE_FILE.EVENT.EVENT_TOP_CHARA_IMAGE_PATH, eventTopCharaList[num].eventId, eventTopCharaList[num].resource);
			imageView.LoadImageName(value);
		}
	}

	/// <summary>
	/// Animations the wait state.
	/// </summary>
	public void AnimationWaitState() {
		// Reached from the animator's wait state. It releases the lock taken in TopCharaChange
		// only if one is held.
		if (isProcess) {
			ProcessDecrement();
		}
	}

	/// <summary>
	/// Animations the change finished.
	/// </summary>
	private void AnimationChangeFinished() {
		if (callback != null) {
			callback();
		}
	}

	/// <summary>
	/// Animations the play SE.
	/// </summary>
	/// <param name="seId">Se identifier.</param>
	private void AnimationPlaySE(int seId) {
		AppAudioManager.PlaySE(seId, Cache.CACHE_TYPE.PANEL);
	}
}
