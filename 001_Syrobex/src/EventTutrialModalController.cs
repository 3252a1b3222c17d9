/*
 * Shows a set of explanation slides with a pager, filled from one of two sources. One source is
 * event description master rows filtered by display type. The other is the sub-tutorial settings
 * looked up by a name. The close button can start disabled. CenterChange then turns it on when the
 * centered slide reaches the last pager page. Cancel hides the modal and then runs the stored
 * callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// イベント説明モーダル
/// </summary>
public class EventTutrialModalController : ModalController {

	[SerializeField][DisplayName("イベント説明画像管理")]private DataViewListScrollComponent dataView;
	[SerializeField][DisplayName("CenterOnChild")]private CenterOnChild centerOnChild;
	[SerializeField]private Pager pager;

	private Action callback;

	/// <summary>
	/// Centering changes are sent to CenterChange, which keeps the pager and the close button in
	/// step with scrolling.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		if( null != this.centerOnChild ){
			this.centerOnChild.centerChangedAction = this.CenterChange;
		}
	}

	/// <summary>
	/// イベントID設定
	/// </summary>
	/// <param name="eventId">Event identifier.</param>
	/// <param name="displayType">Display type.</param>
	/// <param name="isFirstClose">If set to <c>true</c> is first close.</param>
	public void SetData( int eventId, MstEventDescription.DISPLAY_TYPE displayType, bool isFirstClose = false, System.Action callback = null) {
		this.callback = callback;

		var descriptionList = Cache.mst.GetEventDescription(eventId);
		var viewList = new List<MstEventDescription>();

		if (descriptionList != null) {
			foreach (var display in descriptionList) {
				if( display.displayType == (int)displayType ){
					viewList.Add(display);
				}
			}
		}

		// With nothing to show, the close button is always enabled so the empty modal can still be
		// closed.
		if (viewList.Count == 0) {
			isFirstClose = true;
		}
		else {
			this.dataView.InitData<MstEventDescription>(viewList, "Prefabs/Event/Parts/EventTutrialDataView", ListDataSetting);
			if( null != this.pager ){
				this.pager.Init( viewList.Count );
			}
		}
		ActiveCloseButton(isFirstClose);
	}
	
	/// <summary>
	/// 説明画像ファイル名配列指定設定
	/// </summary>
	/// <param name="isFirstClose">If set to <c>true</c> is first close.</param>
	public void SetData(string targetName, bool isFirstClose = false, System.Action callback = null){
		this.callback = callback;

		// If the settings or the name are missing, the callback runs at once and the modal is not
		// filled. The caller still owns the open modal.
		if (Syrobex.SubTutorialSetting.Instance == null || Syrobex.SubTutorialSetting.Instance.dicOption == null) {
			if (callback != null) {
				callback();
			}
			return;
		}

		if (!Syrobex.SubTutorialSetting.Instance.dicOption.ContainsKey(targetName)) {
			if (callback != null) {
				callback();
			}
			return;
		}

		var option = Syrobex.SubTutorialSetting.Instance.dicOption[targetName];

		var imageList = new List<string>();
		var descriptionList = new List<string>();

		// The base entries come first, followed by the entries of each versioned list in order.
		imageList.AddRange(option.imageList);
		descriptionList.AddRange(option.descriptionList);

		foreach (var item in option.versionSubTutorialList) {
			imageList.AddRange(item.imageList);
			descriptionList.AddRange(item.descriptionList);
		}

		var viewList = new List<SubTutorialData>();

		// Images and descriptions are paired by index, so descriptionList needs at least as many
		// entries as imageList.
		for (int i = 0; i < imageList.Count; i++) {
			viewList.Add(new SubTutorialData(imageList[i], descriptionList[i]));
		}

		this.dataView.InitData<SubTutorialData>(viewList, "Prefabs/Event/Parts/EventTutrialDataView", SubTutorialListDataSetting);
		if (null != this.pager) {
			this.pager.Init(viewList.Count);
		}

		ActiveCloseButton(isFirstClose);
	}
	
	/// <summary>
	/// The modal is hidden before the callback runs.
	/// </summary>
	public override void OnCancelButton() {
		HideModal();
		if (callback != null) {
			callback();
		}
	}

	private void ActiveCloseButton(bool isActive) {
		if( this.cancelButton != null ){
			if (isActive) {
				this.cancelButton.Enable();
			}
			else {
				this.cancelButton.Disable();
			}
		}
	}

	private void ListDataSetting( PrefabBehaviour prefabComponent, object data){

		var _view = prefabComponent as EventTutorialDataView;
		_view.InitDataView(data as MstEventDescription);
		_view.ViewWillApper();
	}

	private void SubTutorialListDataSetting(PrefabBehaviour prefabComponent, object data){

		var _view = prefabComponent as EventTutorialDataView;
		_view.InitDataView(data as SubTutorialData);
		_view.ViewWillApper();
	}

	/// <summary>
	/// Once the last page is reached, the close button stays enabled, because nothing here disables
	/// it again.
	/// </summary>
	public void CenterChange(GameObject gmo){

		this.pager.index = centerOnChild.centerIdx;
		if(this.pager.isLast){ ActiveCloseButton(true); }
	}
}

/// <summary>
/// An image resource and its description, both fixed at construction, for one sub-tutorial slide.
/// </summary>
public class SubTutorialData{
	public SubTutorialData(string resource, string discription) {
		this.subTutorialResource = resource;
		this.subTutorialDiscription = discription;
	}
	public string subTutorialResource{ get; private set; }
	public string subTutorialDiscription{ get; private set; }
}
