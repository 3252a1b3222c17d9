/*
 * An icon for one character in the intimacy debug list. SetData stores the character and a
 * selection callback and fills the chara and intimacy sub-views. The button registered in Awake
 * passes this view to that callback, and SetActiveFrame toggles the selection frame.
 */
using System;
using UnityEngine;

/// <summary>
/// キャラクターの親密度Viewです.
/// </summary>
public class DebugCharaIntimacyView : PrefabBehaviour {
	/// <summary>キャラビュー</summary>
	[SerializeField] private CharaDataView charaView		= null;
	/// <summary>キャラ親密度表示</summary>
	[SerializeField] private IntimacyView charaIntimacy		= null;
	/// <summary>選択ボタン</summary>
	[SerializeField] private ButtonComponent btnSelect		= null;
	/// <summary>選択フレーム</summary>
	[SerializeField] private GameObject objSelectFrame		= null;

	/// <summary>
	/// 選択ボタンに登録するアクション.
	/// </summary>
	private Action<DebugCharaIntimacyView> selectAction;

	/// <summary>
	/// ユーザーキャラデータ
	/// </summary>
	public UserCharaData mData { get; private set; }

	/// <summary>
	/// 初期化.
	/// </summary>
	void Awake() {
		btnSelect.SetBtnInit( SelectChara );
	}
    
	/// <summary>
	/// CharaIntimacyデータをセットします.
	/// </summary>
	public void SetData( UserCharaData uChara, Action<DebugCharaIntimacyView> selAction ) {
		mData = uChara;
		selectAction = selAction;
		// Either sub-view may be unassigned; only the assigned ones are filled.
		if( charaView != null ) {
			charaView.SetData( uChara.charaData );
		}
		if( charaIntimacy != null ) {
			charaIntimacy.SetData( uChara.intimacy, uChara.maxIntimacy );
		}
	}

	/// <summary>
	/// キャラ選択時.
	/// </summary>
	private void SelectChara() {
		// Until SetData has been called, the callback is null and a click does nothing.
		if( selectAction != null ) {
			selectAction( this );
		}
	}

	/// <summary>
	/// 選択状態にするアイコンを変更する.
	/// </summary>
	/// <param name="isActive"></param>
	public void SetActiveFrame( bool isActive ){
		objSelectFrame.SafeActive( isActive );
	}
}
