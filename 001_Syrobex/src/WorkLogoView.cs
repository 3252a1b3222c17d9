/*
 * Shows one story work's logo button. InitWorkLogo stores the work data and the callback, loads
 * the logo by its resource name, wires the button and hides the NEW mark. Pressing the button
 * passes the work data and this view to the callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///
/// 作品ロゴのクラス。
/// InitWorkLogo()を実行することでデータの初期化が可能です。
///
/// </summary>
public class WorkLogoView : PrefabBehaviour
{
	/// <summary>ロゴ画像</summary>
	[SerializeField]
	private GameImageView logoImageView;
	/// <summary>ボタン</summary>
	[SerializeField]
	private ButtonComponent button;
	/// <summary>NEW</summary>
	[SerializeField]
	private GameObject gmoNew;

	/// <summary>作品データ</summary>
	public MstMainStoryWorkData workData {
		get;
		private set;
	}
	/// <summary>ボタン押下アクション</summary>
	private System.Action<MstMainStoryWorkData, WorkLogoView> pushAction = null;


	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_workData">作品データ</param>
	/// <param name="_pushAction">ボタン押下アクション</param>
	public void InitWorkLogo (MstMainStoryWorkData _workData, System.Action<MstMainStoryWorkData, WorkLogoView> _pushAction = null)
	{
		// The work data stays readable from outside after init, but only this class can set it.
		workData = _workData;
		pushAction = _pushAction;
		if (null != logoImageView) {
			logoImageView.LoadImageName (workData.logoResource);
		}
		button.SetBtnInit (OnPushButton);
		// Init always hides NEW, so callers must call SetNewIcon(true) after InitWorkLogo.
		SetNewIcon (false);
	}

	/// <summary>
	/// ボタンの有効/無効
	/// </summary>
	public void SetButtonActive (bool isActive)
	{
		if (null != button) {
			button.State = isActive;
		}
	}
	/// <summary>
	/// ボタン押下
	/// </summary>
	public void OnPushButton ()
	{
		if (null != pushAction) {
			// Passing this view lets one shared handler tell which logo was pressed.
			pushAction (workData, this);
		}
	}
	/// <summary>
	/// NEW
	/// </summary>
	public void SetNewIcon (bool isNew)
	{
		if (null != gmoNew) {
			gmoNew.SafeActive (isNew);
		}
	}
}
