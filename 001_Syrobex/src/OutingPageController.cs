/*
 * Page controller for the outing story screens that owns two lazily created views, a drama
 * background and a character group profile panel. It destroys each view on request, and also
 * destroys the panel when the page disappears. It walks a list of released story ids and opens a
 * mission modal for each story with newly received rewards. It moves to the next id when that
 * modal's callback fires, or straight away when the story needs no modal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class OutingPageController : PageController
{
	private DramaBgView _dramaBgView;
	public DramaBgView dramaBgView {
		// The getter returns the field as it stands, so while the background prefab is still
		// loading it returns null and the setters below do nothing. Each access while the field is
		// null requests another load.
		get {
			if (null == _dramaBgView) {
				ContentsBehaviour<Syrobex.PageManager>.Instance.LoadBackGroundPrefab<DramaBgView> ("Prefabs/Drama/Parts/DramaBgView", (DramaBgView _view) => {
					this._dramaBgView = _view;
					if (null != this._dramaBgView) {
						this._dramaBgView.ViewWillApper ();
					}
				});
			}
			return _dramaBgView;
		}
	}

	private CharaGroupProfileDetailView _charaGroupProfileDetailView;

	protected override void ViewActionWillDisappear ()
	{
		DestroyCharaGroupProfileView ();
		base.ViewActionWillDisappear ();
	}

	protected override void ViewActionPrep ()
	{
		base.ViewActionPrep ();


	}


	public void SetWorkBackGround(MstMainStoryWorkData workData)
	{
		if (workData == null)
			return;

		if (null != dramaBgView) {
			dramaBgView.SetImage (workData);
		}
	}


	public void SetBackGround(string resourse)
	{
		if (null != dramaBgView) {
			dramaBgView.ActiveWorkImage (true);
			dramaBgView.SetImage (resourse);
		}
	}


	public void SetWorkImage(string resourse)
	{
		if (null != dramaBgView) {
			dramaBgView.ActiveWorkImage (true);
			dramaBgView.SetWorkImage (resourse);
		}
	}


	public void DestroyBg()
	{
		if (null != _dramaBgView) {
			// Clearing the field lets the next dramaBgView access load a new background.
			Destroy (_dramaBgView.gameObject);
			_dramaBgView = null;
		}
	}

	/// <summary>
	/// 出かける作品のキャラ一覧更新
	/// </summary>
	public void SetGroupDetail(int workId)
	{
		// For workId 1000 or 2000 the panel is neither loaded nor updated.
		if (workId == 1000 || workId == 2000) { return; }

		if (null == _charaGroupProfileDetailView) {
			PrefabBehaviour.Load<CharaGroupProfileDetailView> ("Prefabs/Common/Parts/CharaGroupProfileDetailView", base.transform, (CharaGroupProfileDetailView _view) => {
				this._charaGroupProfileDetailView = _view;
			});
		}

		_charaGroupProfileDetailView.SetWorkGroupText(workId);
		// Moving the panel to the last sibling makes it draw above the page's other children.
		_charaGroupProfileDetailView.transform.SetAsLastSibling();
		_charaGroupProfileDetailView.ViewWillApper ();
	}



	public void ActiveGroupDetailView(bool isActive)
	{
		if (null != _charaGroupProfileDetailView) {
			_charaGroupProfileDetailView.SafeActive (isActive);
		}
	}



	public void MoveGroupDetailViewFront()
	{
		if (null != _charaGroupProfileDetailView) {
			_charaGroupProfileDetailView.transform.SetAsLastSibling ();
		}
	}

	public void DestroyCharaGroupProfileView()
	{
		if (null != _charaGroupProfileDetailView) {
			Destroy (_charaGroupProfileDetailView.gameObject);
			_charaGroupProfileDetailView = null;
		}
	}

	/// <summary>
	/// 解放イベントの表示
	/// </summary>
	public void DisplayReleasedMission (List<int> releasedStoryIds, int idx, DramaApiData dramaApiData) {
		// The recursion ends once idx passes the last story id.
		if (idx >= releasedStoryIds.Count) { return; }

		int storyId = releasedStoryIds [idx];
		Dictionary<int, SpDramaReleaseMissionData> missionDic = dramaApiData.GetReleaseMissionDic (storyId);

		// 報酬が1個でも受け取ったらダイアログを開く、っていう判定
		bool created = false;
		// For stories [5, 8] where only 8 has a mission with isReceived true and isReceivedBefore
		// false, story 5 moves straight on and story 8 opens the modal. That modal's callback then
		// calls with idx 2, which returns.
		foreach (SpDramaReleaseMissionData rmd in missionDic.Values) {
			if (rmd.isReceived && rmd.isReceivedBefore == false) {
				created = true;
			}
		}

		if (created == true) {
			ModalMonoManager.Open (new DisplayOption ("Prefabs/Modal/Drama/DramaReleaseMissionModal"), true, (ModalController _modal) => {
				DramaReleaseMissionModalController modalController = _modal as DramaReleaseMissionModalController;
				if (modalController != null) {
					modalController.SetData (storyId, Cache.mst.GetStoryReleaseMission (storyId), dramaApiData.GetReleaseMissionDic (storyId), true, (bool _isCompleted) => {
						DisplayReleasedMission (releasedStoryIds, idx + 1, dramaApiData);
					});
				}
			});
		} else {
			DisplayReleasedMission (releasedStoryIds, idx + 1, dramaApiData);
		}
	}
}
