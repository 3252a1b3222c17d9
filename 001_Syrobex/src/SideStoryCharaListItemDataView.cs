/*
 * Shows one character cell in the side story list. SetData loads the image named from the
 * character's resource prefix and wires the button to pass the stored character to the callback.
 * It shows the badge and enables the animator only when the user has closeness data for that
 * character.
 */
using System;
using UnityEngine;


public class SideStoryCharaListItemDataView : PrefabBehaviour
{
	[SerializeField] [DisplayName("アニメーター")]
	private Animator		animator;

	[SerializeField]
	private GameImageView   imageView;

	[SerializeField]
	private ButtonComponent button;

    [SerializeField] [DisplayName("親密度コミュバッジ")]
	private GameObject objCommuBadge;

	private Action<MstCharaData> doAction = null;

	private MstCharaData	myData = null;

	public void SetData(MstCharaData data, Action<MstCharaData> callback = null)
	{
		myData = data;
		if (null != imageView && null != data)
		{
			// The name comes from the side-story entry of the image format table, filled in with
			// resourcePrefix.
			string imageName = string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CHARA_SIDE_STORY], data.resourcePrefix);
			imageView.LoadImageName(imageName);
		}

		ButtonComponentExtension.SetBtnInit(button, OnButton, true);

		doAction = callback;

		PlayAnimation();
	}

	// ボタン
	#region Button
	private void OnButton()
	{
		if (null != doAction)
		{
			doAction(myData);
		}
	}
	#endregion

    /// <summary>
    /// 親密度コミュのあるキャラのみバッジを表示しアニメーションを走らせる
    /// </summary>
    private void PlayAnimation()
	{
        bool isOpen = Cache.user.ContainsClosenessChara(myData.charaId);

		objCommuBadge.SafeActive(isOpen);
        animator.enabled = isOpen;
	}
}
