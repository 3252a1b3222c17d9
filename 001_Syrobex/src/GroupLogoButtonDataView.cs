/*
 * A logo button for one character group. InitDataView binds the tap, loads the logo named from the
 * group id and, for group 7001 only, shows a NEW badge while a user KVS flag is set. A tap invokes
 * the owner's action with the group, clears that flag for group 7001 and turns this button's
 * select frame on; turning other frames off is left to callers of SetSelect.
 */
using UnityEngine;



/// <summary>
/// キャラグループのロゴボタンのデータビュー
/// </summary>
public class GroupLogoButtonDataView : PrefabBehaviour
{

	[SerializeField]
	private GameImageView imgGroupLogo;
	
	[SerializeField]
	private ButtonComponent buttonComponent;

	//選択中フレーム
	[SerializeField]
	private GameObject objSelectFrame;
	//NEW表示
	[SerializeField]
	private GameObject objNewBadge;

	//キャラグループの情報
	private MstCharaGroupData charaGroupData;

	//ボタンが選択された時のアクション
	private System.Action<MstCharaGroupData> onBtnAction;

	public void InitDataView(MstCharaGroupData charaGroupData, System.Action<MstCharaGroupData> onBtnAction)
	{
		this.charaGroupData = charaGroupData;
		this.onBtnAction = onBtnAction;

		// Binds the tap; the logo name that follows pads the group id to six digits, so 7001 gives
		// logo_007001.png.
		this.buttonComponent.BtnInit(new BtnOption(string.Empty, 1, this.OnBtn));
		//ロゴ画像取得とセット
		imgGroupLogo.LoadImageName(string.Format("chara_group/logo/logo_{0:D6}.png", (object)this.charaGroupData.groupId));
		int groupid = charaGroupData.groupId;
		//コロナのプロフィール解禁による
		//プロフィール解禁のkvsがfalseの場合New情報を付与する
		if (groupid == 7001) {
			if(AppKvsManager.user.UnitProfQuellNew) {
				objNewBadge.SafeActive (true);
			}
		}
	}

	//--------------------------------------------------
	/// <summary>
	/// 登録されているグループボタン押下時コールバック
	/// </summary>
	public void OnBtn()
	{	
		if(onBtnAction != null) {
			onBtnAction.Invoke(charaGroupData);
		}
		int groupid = charaGroupData.groupId;
		//プロフィール解禁のKVS処理
		if (groupid == 7001) {
			// With the flag cleared, later InitDataView calls for this group no longer show the
			// badge.
			AppKvsManager.user.UnitProfQuellNew = false;
		}
		SetSelect(true);
	}
	//--------------------------------------------------
	/// <summary>
	/// 選択状態の見た目を変更する
	/// <param name="isSelect">選択状態</param>
	/// </summary>
	public void SetSelect(bool isSelect)
	{
		this.objSelectFrame.SetActive(isSelect);
	}
}
