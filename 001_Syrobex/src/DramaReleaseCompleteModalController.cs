/*
 * Shows a story-unlock completion modal with the chapter icon and story title, turns on the
 * particle object once the open animation ends (when the flag allows), and hides with an optional
 * callback on cancel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DramaReleaseCompleteModalController : ModalController
{
	[Header ("ストーリー")]
	[SerializeField]
	[DisplayName("ストーリーグループ")]
	private GameObject gmoStoryGroup;
	[SerializeField]
	[DisplayName("報酬アイテム名")]
	private Text txtStoryItemName;
	[SerializeField]
	[DisplayName("紙ふぶき演出")]
	private GameObject gmoParticle;
	[SerializeField]
	private GameImageView iconImage;

	private bool isParticle;
	private Action cancelAction;

	/// <summary>
	/// Particles are on by default; the action, null by default, is passed to HideModal when the
	/// modal is canceled.
	/// </summary>
	public void SetData(MstMainStoryData storyData, MstMainStoryChapterData chapterData, bool _isParticle = true, Action action = null)
	{
		isParticle = _isParticle;
		cancelAction = action;

		iconImage.LoadImageName(chapterData.iconResource);
		txtStoryItemName.SetLabel(storyData.title);
		gmoStoryGroup.SafeActive(true);
	}

	public override void AnimOpened()
	{
		if (isParticle)
		{
			gmoParticle.SafeActive(true);
		}
	}

	public override void OnCancelButton()
	{
		HideModal(cancelAction);
	}
}
