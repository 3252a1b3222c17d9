/*
 * One still cell. InitDataView takes a StillDisplayData, shows either the still image or a locked
 * placeholder according to isDisplayable, labels chapter and episode, sets the NEW badge and binds
 * the tap to the owner's callback with this view. mStillData stays public so that callback can
 * read the tapped still's data.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


/// <summary>
/// スチル情報を持つ応用性のある表示クラス
/// </summary>
public class StillImageDataView : PrefabBehaviour {

	public StillDisplayData mStillData;

    [SerializeField, DisplayName("スチルテキスト")]
    private Text txtStill;
    [SerializeField, DisplayName("スチルイメージ")]
    private GameImageView imgStill;
	[SerializeField, DisplayName("スチルボタン")]
	private ButtonComponent btnStill;
	[SerializeField, DisplayName("未クリアオブジェクト")]
	private GameObject gmoNoImage;
	[SerializeField, DisplayName("クリア済みオブジェクト")]
	private GameObject gmoOnImage;
	[SerializeField, DisplayName("newオブジェクト")]
	private GameObject gmoNew;

	private Action<StillImageDataView> StillExpansionSettingCallBack;

	//-------------------------------------------------------------------------
	/// <summary>
	/// 表示データを使用して画面の初期化を行う
	/// </summary>
	public void InitDataView (StillDisplayData stillData ,Action<StillImageDataView> StillExpansionSettingCallBack)
	{
		mStillData = stillData;
		var data = stillData.stillData;
		// Exactly one of the two objects is active; the list image loads only when the still is
		// displayable.
		gmoOnImage.SafeActive (stillData.isDisplayable);
		gmoNoImage.SafeActive (!stillData.isDisplayable);
		if (stillData.isDisplayable) {
			imgStill.LoadImageName (data.stillListImageName);
		}

		// The chapter comes from the still's main story data, which must be set.
		var chapter = Cache.mst.MainStoryChapterData[data.mainStoryData.chapterId];
		if (chapter.isNotDispChapter) {
			txtStill.SetLabel ("序章");
		} else {
			//第X章　X話　という表記
			txtStill.SetLabel(string.Format("第{0}章 {1}話",chapter.chapterNo, data.mainStoryData.orderNo));
		}
		
		this.StillExpansionSettingCallBack = StillExpansionSettingCallBack;
		
		// The button is rebound on every call, so reused cells tap through to their latest data.
		this.btnStill.SetBtnInit(OnStillButton);
		if(null != gmoNew) { this.gmoNew.SafeActive (mStillData.isNew); }
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// スチルボタンを押したときのコールバック
	/// </summary>
	private void OnStillButton() {
		// Invoked without a null check, so InitDataView must run before the button can be tapped.
		StillExpansionSettingCallBack(this);
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// 外部からNEWバッジの制御を行う
	/// </summary>
	public void SetNewBadge(bool isNew) {
		// A view without a NEW object ignores the call.
		if(null != gmoNew) { this.gmoNew.SafeActive (isNew); }
	}

}
