/*
 * Shows a fortune result: a result image, the amount of an item gained and the player's running
 * total of it. SetData only stores its values. The labels and the image are filled in
 * ViewActionWillApper, so SetData must be called before the modal appears. Cancel runs the stored
 * callback before the base cancel handling.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// つきカード✨占い結果モーダル
/// </summary>
public class FortuneResultModalController : ModalController {

	[SerializeField][DisplayName("占い結果画像")] private GameImageView imgFotune;

	[SerializeField][DisplayName("獲得アイテム名")] private Text txtGetItemName;
	[SerializeField][DisplayName("獲得アイテム")] private Text txtGetItem;

	[SerializeField][DisplayName("累計アイテム名")] private Text txtTotalItemName;
	[SerializeField][DisplayName("累計アイテム")] private Text txtTotalItem;


	private Action callback;
	private int getPoint;
	private int totalPoint;
	private string fileName;
	private UserItemDataBase userItemDataBase;

	/// <summary>
	/// データ設定
	/// </summary>
	/// <param name="fileName">File name.</param>
	/// <param name="getPoint">Get point.</param>
	public void SetData( string fileName, int getPoint, UserItemDataBase userItemDataBase, System.Action _callback = null ) {
		this.getPoint = getPoint;
		// The total is read once, when SetData is called, so later changes to the item count are
		// not shown.
		totalPoint = userItemDataBase.itemCount;
		this.fileName = fileName;

		this.userItemDataBase = userItemDataBase;
		this.callback = _callback;
	}

	/// <summary>
	/// ビューアクション受取.
	/// </summary>
	protected override void ViewActionWillApper() {
		var name = userItemDataBase.itemData.itemName;

		// The result image name comes from filling the fortune format with the given file name.
		imgFotune.LoadImageName(string.Format(DEFINE_FILE.MELTANIALAND.FORTUNE.FORTUNE_LUCK,fileName));

		// The title and the labels are built from the item's name. The amounts use one shared text
		// entry for both the gained amount and the total.
		this.title = AppTextData.GetText(AppTextData.FILE_TYPE.MELTANIALAND, 2002, name);

		this.txtGetItemName.SetLabel("獲得" + name);
		this.txtGetItem.SetLabel(AppTextData.GetText(AppTextData.FILE_TYPE.COMMON, 1006, getPoint));

		this.txtTotalItemName.SetLabel("累計" + name);
		this.txtTotalItem.SetLabel(AppTextData.GetText(AppTextData.FILE_TYPE.COMMON, 1006, totalPoint));

		base.ViewActionWillApper();
	}

	public override void OnCancelButton() {
		// The callback runs before the base cancel handling closes the modal.
		if( callback != null) {
			( callback as Action ).Invoke();
		}
		base.OnCancelButton();
	}
}
