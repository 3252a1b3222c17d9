/*
 * Drama screen page that manages a background view and an optional character group profile panel,
 * and chains story mission clear modals. The background is loaded on the first read of dramaBgView
 * through the page manager and cached in _dramaBgView until DestroyBg. The profile panel is loaded
 * under this page's transform and destroyed when the page disappears.
 */
using Syrobex;
using UnityEngine;
using System.Collections.Generic;

public class DramaPageController : PageController
{
	#region メンバ変数
	private DramaBgView _dramaBgView;
	/// <summary>
	/// The first read starts the background load; its callback caches and prepares the view, and
	/// later reads return the cached one.
	/// </summary>
	public DramaBgView dramaBgView
	{
		get
		{
			if (null == _dramaBgView)
			{
				PageManager.Instance.LoadBackGroundPrefab<DramaBgView>("Prefabs/Drama/Parts/DramaBgView", (DramaBgView _view) =>
				{
					_dramaBgView = _view;
					if (null != _dramaBgView)
					{
						_dramaBgView.ViewWillApper();
					}
				});
			}
			return _dramaBgView;
		}
	}

	private CharaGroupProfileDetailView _charaGroupProfileDetailView;
	#endregion

	#region PageViewController
	protected override void ViewActionWillDisappear()
	{
		// The profile panel is destroyed before the base disappear logic so it does not outlive
		// the page.
		DestroyCharaGroupProfileView();
		base.ViewActionWillDisappear();
	}
	protected override void ViewActionPrep()
	{
		base.ViewActionPrep();
	}
	#endregion

	#region メソッド
	public void SetWorkBackGround(MstMainStoryWorkData workData)
	{
		if (null == workData)
		{
			return;
		}

		// Checked for null like the other setters, since the background may not be assigned yet.
		if (null != dramaBgView)
		{
			dramaBgView.SetImage(workData);
		}
	}

	public void SetBackGround(string resourse)
	{
		if (null != dramaBgView)
		{
			dramaBgView.ActiveWorkImage(true);
			dramaBgView.SetImage(resourse);
		}
	}

	public void SetWorkImage(string resourse)
	{
		if (null != dramaBgView)
		{
			dramaBgView.ActiveWorkImage(true);
			dramaBgView.SetWorkImage(resourse);
		}

	}

	public void DestroyBg()
	{
		if (null != _dramaBgView)
		{
			// Destroys the background object and clears the cache, so the next dramaBgView read
			// loads it again.
			Destroy(_dramaBgView.gameObject);
			_dramaBgView = null;
		}
	}

	public void SetGroupDetail(int workId)
	{
		// For workId 1000 or 2000, no profile panel is loaded or updated.
		if (workId == 1000 || workId == 2000)
		{
			return;
		}

		if (null == _charaGroupProfileDetailView)
		{
			PrefabBehaviour.Load<CharaGroupProfileDetailView>("Prefabs/Common/Parts/CharaGroupProfileDetailView", this.transform, (CharaGroupProfileDetailView _view) =>
			{
				_charaGroupProfileDetailView = _view;
			}, Cache.CACHE_TYPE.PANEL, null);
		}
		_charaGroupProfileDetailView.SetWorkGroupText(workId);
		// Moved to the last sibling so it draws above the page's other children.
		_charaGroupProfileDetailView.transform.SetAsLastSibling();
		_charaGroupProfileDetailView.ViewWillApper();
	}

	public void ActiveGroupDetailView(bool isActive)
	{
		if (null != _charaGroupProfileDetailView)
		{
			_charaGroupProfileDetailView.SafeActive(isActive);
		}
	}

	public void MoveGroupDetailViewFront()
	{
		if (null != _charaGroupProfileDetailView)
		{
			_charaGroupProfileDetailView.transform.SetAsLastSibling();
		}
	}

	public void DestroyCharaGroupProfileView()
	{
		if (null != _charaGroupProfileDetailView)
		{
			// Clearing the field lets SetGroupDetail load a fresh panel next time.
			Destroy(_charaGroupProfileDetailView.gameObject);
			_charaGroupProfileDetailView = null;
		}
	}


    /// <summary>
    /// ストーリーミッションクリアメッセージまとめてモーダル表示
	/// 表示がなかったらモーダル表示しない
    /// </summary>
    public void DisplayReleasedMission(List<int> releasedStoryIds, int idx, DramaApiData dramaApiData)
	{
		// End of the chain: every story id has been handled.
		if (idx >= releasedStoryIds.Count)
		{
			return;
		}

		int storyId = releasedStoryIds[idx];
		var releaseMissionDic = dramaApiData.GetReleaseMissionDic(storyId);

		// isReceived == trueの場合、表示
		bool isMissionClear = false;
		// A story qualifies when at least one mission is received now but was not received before.
		foreach (var val in releaseMissionDic.Values)
		{
			if (val.isReceived && !val.isReceivedBefore)
			{
				isMissionClear = true;
			}
		}

		// 表示対象のときだけ表示
		if (isMissionClear)
		{
			string modalName = "Prefabs/Modal/Drama/DramaReleaseMissionModal";
			// The next story is handled only from the modal's callback, so the modals appear one
			// at a time in list order.
			ModalMonoManager.Open(new DisplayOption(modalName), true, (ModalController _modal) =>
			{
				var _drmMsnMdl = _modal as DramaReleaseMissionModalController;
				if (_drmMsnMdl != null)
				{
					//モーダルが閉じられた時の処理
					_drmMsnMdl.SetData(storyId, Cache.mst.GetStoryReleaseMission(storyId), dramaApiData.GetReleaseMissionDic(storyId), true, (bool _isCompleted) =>
					{
						DisplayReleasedMission(releasedStoryIds, idx + 1, dramaApiData);
					});
				}
			});
		}
		else
		{
			// A story with nothing new moves straight to the next index. For example, with ids
			// [5,8] and nothing new on 5, story 8 is checked at once.
			DisplayReleasedMission(releasedStoryIds, idx + 1, dramaApiData);
		}
	}

	#endregion
}
