/*
 * Lists the items won in one gasha play and reports their animation progress to the panel
 * controller by scanning the visible item views. SetData stores the close action and rebuilds the
 * list; only the first item set up after each rebuild may play the get-item sound. Closing runs
 * the stored action before clearing the list and hiding the particle effect.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class EventGashaResultView : PrefabBehaviour
{
  enum PlayEffectState
  {
    BEFORE,
    NOW
  }

	#region serialize

	[SerializeField, DisplayName("演出")]
	private GameObject gmoParticle = null;

	[SerializeField, DisplayName("閉じるボタン")]
	private ButtonComponent closeButton = null;
	#endregion

	#region member
	//==========================================================================
	// member
	//==========================================================================

	private Action doAction = null;

	[SerializeField, DisplayName("リスト")]
	private DataViewListScrollComponent scroll = null;

	private const string LISTVIEW_PREFAB_PATH = "Prefabs/Event/Parts/EventGashaGetItemDataView";

	// サウンドが複数呼ばれないように
	private bool isPlaySound = true;
	// Result演出開始前かを確認
	public bool isBeforePlayEffect {
    get {
      return CheckPlayEffectState(PlayEffectState.BEFORE);
    }
  }

  // 演出中の判定
  public bool isPlayingEffect
  {
    get {
      return CheckPlayEffectState(PlayEffectState.NOW);
    }
  }

	/// <summary>
	/// True as soon as any active item is in the asked state; false with no scroll, no active
	/// objects or no match. Each active object is treated as an EventGashaGetItemDataView.
	/// </summary>
	bool CheckPlayEffectState(PlayEffectState effectState) {
    // Listのitemのstateを見て判定する
    if (scroll != null) {
      var activeObjList = scroll.GetActiveObjects();
      if (activeObjList != null) {
        foreach (var prefabBehavior in activeObjList ) {
          var item = prefabBehavior as EventGashaGetItemDataView;

          switch (effectState) {
            case PlayEffectState.BEFORE:
              if (item.isBeforePlayEffect)
                return true;
              break;
            case PlayEffectState.NOW:
              if (item.isPlayingEffect)
                return true;
              break;
          }
        }
      }
    }
    return false;
  }
	#endregion

	public override void Initialize()
	{
		isAutoInActive = true;
		isDestory = false;
	}

	#region unity message
	//==========================================================================
	// unity message
	//==========================================================================

	void Awake()
	{
		Initialize();
		closeButton.SetBtnInit(OnCloseButton);
	}
	#endregion

	#region animation
	//==========================================================================
	// animation
	//==========================================================================

	protected override void ViewActionPrep()
	{
		ViewPreped();
	}

	protected override void ViewActionInstantiate()
	{
		ViewInstantiated();
	}

	protected override void ViewActionWillApper()
	{
		// The particle turns on each time the view appears and off again on close.
		gmoParticle.SafeActive(true);
		ViewDidApper();
	}
	#endregion

	#region action

	public void SetData(List<GetItemData> list, Action _doAction)
	{
		doAction = _doAction;

		CreateList(list);
	}

	private void CreateList(List<GetItemData> list)
	{
		scroll.SetVertialcalScrollPosition(1f);

		// 最初の1件だけサウンドを鳴らす
		isPlaySound = true;
		scroll.InitData(list, LISTVIEW_PREFAB_PATH, InitItemDataView);
	}

	private void InitItemDataView(PrefabBehaviour prefabComponent, System.Object data)
	{
		var dataView = prefabComponent as EventGashaGetItemDataView;
		// isPlaySound is true only for the first call after CreateList. Example: a ten-item list
		// passes true to the first view and false to the other nine, so only the first may play a
		// sound.
		dataView.SetData(data as GetItemData, isPlaySound);
		dataView.ViewWillApper();
		isPlaySound = false;
	}

	private void OnCloseButton()
	{
		// The action runs before the list is reset; from the panel controller it is OnBack, which
		// switches back to TOP.
		if (null != doAction) doAction();

		scroll.ResetData();
		gmoParticle.SafeActive(false);
	}
	#endregion
}
