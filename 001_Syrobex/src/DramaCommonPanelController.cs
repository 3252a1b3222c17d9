/*
 * Shared base for the drama list panels. Subclasses give a prefab path and fill each row in
 * InitDataView, while MakeDataViewList hands the data list to the scroll component. When an
 * animator is set, appearing and disappearing toggle its show flag, and the base disappear step is
 * then run by AnimationEnd rather than straight away.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Dramaの共通動作
/// </summary>
public abstract class DramaCommonPanelController : PanelController {
	/// <summary>
	/// データリストスクロール
	/// </summary>
	[SerializeField,DisplayName("データリストスクロール")]
	protected DataViewListScrollComponent dataViewListScroll;

	/// <summary>
	/// リストアニメータ
	/// </summary>
	[SerializeField, DisplayName("リストアニメータ")] 
	private Animator listMoveAnimator;

	protected abstract string dataViewPrefabPath { get; }

	private DramaPageController _currentPage = null;
	/// <summary>
	/// Resolved from the page manager on first use and cached. A null result is looked up again on
	/// the next access.
	/// </summary>
	protected DramaPageController currentPage {
		get {
			if( null == _currentPage ) {
				_currentPage = Syrobex.PageManager.GetCurrentPage<DramaPageController>();
			}
			return _currentPage;
		}
	}
	

	/// <summary>
	/// ドラマアクセスデータ
	/// </summary>
	protected DramaApiData dramaApiData = new DramaApiData();
	
	#region lifecycle
	protected override void ViewActionWillDisappear() {
		if( null != listMoveAnimator ) {
			listMoveAnimator.SetBool( "show", false );
		} else {
			base.ViewActionWillDisappear();
		}	
	}

	protected override void ViewActionWillApper() {
		if( null != listMoveAnimator ) {
			listMoveAnimator.SetBool( "show", true );
		}
		base.ViewActionWillApper();
	}
	#endregion lifecycle

	/// <summary>
	/// 登録物リストの作り直し
	/// </summary>
	/// <param name="list">List.</param>
	protected void MakeDataViewList<T>( List<T> list ) where T : class {
		// Null or empty lists are ignored, so the previous rows stay in the scroll.
		if( null != dataViewListScroll && list != null && list.Count > 0 ) {
			dataViewListScroll.InitData<T>( list, dataViewPrefabPath, InitDataView );
		}
	}

	/// <summary>
	/// DataViewの初期化
	/// </summary>
	/// <param name="prefabComponent">Prefab component.</param>
	/// <param name="data">Data.</param>
	protected virtual void InitDataView( PrefabBehaviour prefabComponent, object data ) {
	}



	/// <summary>
	/// Animation終了用メソッド
	/// </summary>
	public void AnimationEnd(){
		// Completes the disappear step that ViewActionWillDisappear skipped when it started the
		// hide animation.
		base.ViewActionWillDisappear();
	}
}
