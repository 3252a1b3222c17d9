/*
 * Shows one event drama row. InitDataView compares the story's required event points with the
 * user's points, shows one of the released, ready-to-release or remaining-points groups, and binds
 * the tap. A tap hides the new badge and reports the story id if the story is released, otherwise
 * 0.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Syrobex;

/// <summary>
/// ドラマのデータビュー
/// </summary>
public class EventDramaDataView : PrefabBehaviour {

	[SerializeField][DisplayName("イベントドラマ背景")]					private GameImageView		imgDramaView;		// イベントドラマ背景
	[SerializeField][DisplayName("解放前○話解放")]					private Text			txtStoryNeedPt;		// 解放前
	[SerializeField][DisplayName("○話解放可能!")]					private Text			txtStoryNotReleace;	// 解放可能
	[SerializeField][DisplayName("解放後○話解放")]					private Text			txtStoryReleace;	// 解放後
	[Header("残りポイント")]
	[SerializeField][DisplayName("残りポイントグループ")]					private GameObject			gmoRemainingPt;	// 残りポイントグループ
	[SerializeField][DisplayName("残りPt")]					private Text			txtRemainingPt;		// 残りPt
	[SerializeField][DisplayName("解放前")]				private GameObject			gmoNeedPtGroup;		// 解放前
	[SerializeField][DisplayName("解放可能")]				private GameObject			gmoNotReleaceGroup;	// 解放可能
	[SerializeField][DisplayName("解放後")]				private GameObject			gmoReleaceGroup;	// 解放後
	[SerializeField][DisplayName("ビューボタン")]				private ButtonComponent			btnView;			// ビューボタン
	[SerializeField][DisplayName("new badge")]				private GameObject			newBadge;			// new badge

	/// <summary> 決定ボタン押下時の遷移先アクション </summary>
	private Action<int> ViewAction;

	private ReleaseStory	releaseStory;		// 解放されたストーリー
	private UserEventData	userEvent;			// ユーザーのイベント情報
	private int				storyId;			// ストーリーID

	public void InitDataView(ReleaseStory _releaseStory, UserEventData userEvent, System.Action<int> ViewButtonAction, int initMainStoryId, string strUnitOfPoint = "Pt") {
		this.userEvent = userEvent;
		this.releaseStory = _releaseStory;
		this.storyId = releaseStory.mainStoryId;
		MstMainStoryData mainStoryData = null;
		MstEventStory iMstEventStory = Cache.mst.GetEventStory(userEvent.eventId, storyId);

		imgDramaView.LoadImageName( string.Format(DEFINE_FILE.EVENT.EVENT_DRAMA_FORMAT,userEvent.eventId));
		if(Cache.mst.MainStoryData.ContainsKey(storyId)) {
			mainStoryData = Cache.mst.MainStoryData[storyId];
		}

		// Points still missing; a story needing 500 with the user at 320 gives 180, shown as 180
		// followed by strUnitOfPoint. A value of 0 or below selects the ready-to-release group.
		int needPt = iMstEventStory.eventPt - userEvent.eventPt;

		// Every group and the badge are hidden first, so only the state chosen below stays
		// visible.
		gmoNeedPtGroup.SafeActive(false);
		gmoNotReleaceGroup.SafeActive(false);
		gmoReleaceGroup.SafeActive(false);
		newBadge.SafeActive(false);

		if(releaseStory.released ) {
			txtStoryReleace.SetLabel(string.Format("{0}話解放!!",mainStoryData.orderNo));
			gmoReleaceGroup.SafeActive(true);
		} else if(needPt <= 0) {
			txtStoryNotReleace.SetLabel(string.Format("{0}話解放可能!",mainStoryData.orderNo));
			gmoNotReleaceGroup.SafeActive(true);
		} else {
			gmoNeedPtGroup.SafeActive(true);
			txtStoryNeedPt.SetLabel(string.Format("{0}話解放まで",mainStoryData.orderNo));
			txtRemainingPt.SetLabel(string.Format("{0}{1}",needPt,strUnitOfPoint));
		}

		// newアイコン
		if(releaseStory.newFlg && storyId != initMainStoryId){
			newBadge.SafeActive(releaseStory.newFlg);
		}

		btnView.BtnInit(RequestStartDrama);
		ViewAction = ViewButtonAction;
	}

	/// <summary>
	/// 指定マップのドラマを再生する
	/// </summary>
	private void RequestStartDrama(){
		// newアイコンを削除
		newBadge.SafeActive(false);

		if(releaseStory.released ) {
			ViewAction(storyId);
		} else {
			// 0 tells the handler that the story is still locked.
			ViewAction(0);
		}
	}

	/// <summary>
	/// 指定したイベントドラマの開放状況を返します
	/// </summary>
	public ReleaseStory GetReleaceStory(){
		return releaseStory;
	}
}
