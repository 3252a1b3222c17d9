/*
 * Shows one character group's profile: background logo, name image and a description panel that
 * the detail button slides open through an animator. SetWorkGroupText picks groups from the master
 * cache whose teamId matches and whose profileFlg is 1. With two or more matches it builds one
 * GroupDetailButtonView per group and routes their taps to OnGroupBtnTapped; with exactly one it
 * shows that group directly. SetGroupData renders every path, and btnDetailState is not reset when
 * the group changes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;









/// <summary>
/// キャラグループのプロフィール詳細を表示
/// </summary>
public class CharaGroupProfileDetailView : PrefabBehaviour {

	[SerializeField, DisplayName("背景のロゴ")]
	private GameImageView imgBgLogo;
	[SerializeField, DisplayName("グループ名の画像")]
	private GameImageView imgGroupName;
	[SerializeField, DisplayName("ボタンエリア")]
	private Transform buttonRoot;
	[SerializeField]
	private ButtonComponent btnDetail;
	[SerializeField]
	private Text txtGroupDetail;
	[SerializeField]
	private Animator DetailAnimator;
	bool btnDetailState;


	private List<GroupDetailButtonView> buttonViewList = new List<GroupDetailButtonView>();

	//-------------------------------------------------------------------------
	void Awake () {
		this.btnDetail.SetBtnInit (this.OnDetail);
	}

	//-------------------------------------------------------------------------
	public void SetWorkGroupText(int workId) {

		// With no matching group neither branch below runs, so whatever was displayed before stays
		// on screen.
		var charaGroupList = Cache.mst.charaGroup.Where (n => n.Value.teamId == workId && n.Value.profileFlg == 1).Select (n => n.Value).ToList();

		if(charaGroupList.Count > 1) {
			buttonViewList.Clear();
			// Old buttons and their list are cleared before rebuilding, so calling this again does
			// not stack duplicate buttons.
			buttonRoot.DestroyChildObject();
			foreach (MstCharaGroupData data in charaGroupList) {
				PrefabBehaviour.Load<GroupDetailButtonView> (
					"Prefabs/Common/Parts/GroupDetailButtonView",
					this.buttonRoot,
					(GroupDetailButtonView _view) => {
						this.buttonViewList.Add(_view);
						_view.InitView(data, this.OnGroupBtnTapped);
						_view.ViewWillApper();
					},
					Cache.CACHE_TYPE.PANEL,
					null
				);
			}
			// The first group built starts selected, as if its button had been tapped.
			this.OnGroupBtnTapped(this.buttonViewList.FirstOrDefault());
		} else if( charaGroupList.Count == 1 ) {
			this.SetGroupData(charaGroupList.FirstOrDefault());
		}
	}


	public void SetGroupData(MstCharaGroupData data) {
		// With no description the detail button is hidden, and the text label keeps whatever it
		// held before.
		if (string.IsNullOrEmpty(data.description)) {
			this.btnDetail.SafeActive(false);
		} else {
			this.btnDetail.SafeActive(true);
			txtGroupDetail.SetLabel (data.description);
		}

		// Group id 5001 shows neither the background logo nor the name image; every other id loads
		// both from the record's resource names.
		if (data.groupId != 5001) {
			imgBgLogo.gameObject.SafeActive(true);
			imgGroupName.gameObject.SafeActive(true);
			imgBgLogo.LoadImageName(data.logoWhiteResource);
			imgGroupName.LoadImageName(data.nameImgResource);
		} else {
			imgBgLogo.gameObject.SafeActive(false);
			imgGroupName.gameObject.SafeActive(false);
		}
	}

	public void SetGroupText(int groupId) {
        MstCharaGroupData charaGroup = Cache.mst.GetCharaGroup(groupId);
		this.SetGroupData(charaGroup);
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// グループ選択ボタンを押下した場合のコールバック
	/// </summary>
	/// <param name="view">選択した場合の見た目データ</param>
    private void OnGroupBtnTapped (GroupDetailButtonView view) {
		// Every button is shown again and then the tapped one hidden, so the current group's
		// button is the only one missing from the row.
		this.buttonViewList.ForEach (_v => _v.SafeActive(true));
		this.SetGroupData(view.groupData);
		view.SafeActive (false);
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// 詳細ボタンを押下した場合のコールバック
	/// </summary>
	private void OnDetail() {
		// The sound follows the state before the toggle: DONE when opening the detail, CANCEL when
		// closing it.
		if(btnDetailState == false) {
			AppAudioManager.PlaySE(DEFINE_SE.DONE);
		} else {
			AppAudioManager.PlaySE(DEFINE_SE.CANCEL);
		}
		btnDetailState = !btnDetailState;
		btnDetail.State = btnDetailState;
		// The animator is optional; without it the button state still flips.
		if (null != this.DetailAnimator) { this.DetailAnimator.SetBool ("isShow", btnDetailState); }
	}



}
