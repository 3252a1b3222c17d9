/*
 * A list item that shows one character's name and face icon. It colours itself by the user's
 * outing or living state and shows an icon when a partner character lives in the next room. The
 * SetData overload that takes user data stores the user data, room and tap handler. It then looks
 * up the master record and passes it to the other SetData overload, which loads the icon and runs
 * ViewUpdate. When the image finishes loading, LoadComplete copies its sprite into the shadow
 * image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

//-----------------------------
// キャラデータ表示クラス
//-----------------------------
public class CharaDataView : SelectListItemView
{
	/// <summary>
	/// Called with myData on button down. It stays null unless the SetData overload that takes user
	/// data is given a handler.
	/// </summary>
	public Action<UserCharaData> tapAction { set; get; }
	[SerializeField, DisplayName("名称")]
	Text nameText;
	[SerializeField, DisplayName("キャラクター")]
	GameImageView charaImage;
	[SerializeField, DisplayName("影")]
	Image shadowImage;
	[SerializeField, DisplayName("入居中の色")]
	Color colSelectLiving = default(Color);
	[SerializeField, DisplayName("おでかけ中の色")]
	Color colSelectOuting = default(Color);
	[SerializeField, DisplayName("アイコン")]
	GameObject gmoIcon;

	/// <summary>
	/// Set by both SetData overloads. ViewUpdate only checks for a partner icon while this is
	/// non-null.
	/// </summary>
	MstCharaData mstCharaData;
	// ユーザーデータ
	public UserCharaData myData { get; private set; }
	// 部屋番号
	int roomNumber = 0;

	Image selectImage;

	/// <summary>
	/// この時点でnewされているのでAwake処理をしておく
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		if (null != charaImage) {
			// Hooks the load callback, so each image load also updates the shadow's sprite.
			charaImage.completeCallback = LoadComplete;
		}

		//初期状態はOFFにしておく
		shadowImage.SafeActive(false);
		moveDirection = AppDefine.DIRECTION.MAX; //方向なしにしとく
		// Caches the Image under gmoSelected, which ViewUpdate recolours. ViewUpdate uses it
		// without a null check whenever the character is out or living.
		selectImage    = gmoSelected.SafeGetComponentInChildren<Image>();
		gmoIcon.SafeActive(false);
	}

	/// <summary>
	/// 表示するキャラを設定
	/// </summary>
	public void SetData(MstCharaData data)
	{
		mstCharaData = data;
		nameText.SetLabel(null != mstCharaData ? mstCharaData.charaName : string.Empty);
		if (null != mstCharaData) {
			// Loads no new icon for a null record, so the previous icon stays while the name is
			// cleared.
			charaImage.LoadImageName(mstCharaData.GetFaceIconPath(false));
		}

		//情報更新
		ViewUpdate();
	}

	public void SetData(UserCharaData data, int _roomNumber, Action<UserCharaData> _tapAction = null)
	{
		myData = data;
		roomNumber = _roomNumber;
		tapAction = _tapAction;

		// With null user data this looks up id 0.
		MstCharaData newData = Cache.mst.GetCharaData(null != data ? data.charaId : 0);
		SetData(newData);
	}

	/// <summary>
	/// 初期キャラ分の表示データで更新
	/// </summary>
	public void Init(Resident resident) {
		if (null != charaImage) {
			charaImage.LoadImageName(resident.charaIconResource);
		}

		nameText.SetLabel(string.Empty);
	}

	public override void OnButtonDown()
	{
		if (tapAction != null)
		{
			tapAction(myData);
		}
	}

	/// <summary>
	/// 外部から表示データ更新時に呼んでもらいたい場所
	/// </summary>
	public override void ViewUpdate()
	{
		if (null != myData)
		{
			// Checks out first, so a character that is both out and living gets the outing text
			// and colour. If neither is set, the select image keeps its last colour.
			bool isSelect = myData.isOuting | myData.isLiving;
			Selected(isSelect);

			string txt = string.Empty;
			Color charaImageColor = Color.white;
			if (myData.isOuting) {
				txt = AppTextData.GetText("Apartment", 1011);
				charaImageColor = Color.gray;
				selectImage.SetColor(colSelectOuting);
			}
			else if (myData.isLiving) {
				txt = AppTextData.GetText("Apartment", 1010);
				// Grey only when living in this item's own room. For example, with roomNumber 3
				// the image turns grey only if IsLivingRoom(3) is true.
				if (myData.IsLivingRoom(roomNumber)) {
					charaImageColor = Color.gray;
				}
				selectImage.SetColor(colSelectLiving);
			}

			charaImage.SafeActive(true);
			shadowImage.SafeActive(false);

			selectText.SetLabel(txt);

			if (null != charaImage) {
				charaImage.SetColor(charaImageColor);
			}
		}

		// This part only runs when both the manager and the master record exist. Otherwise gmoIcon
		// keeps its last state. For roomNumber 3, it checks rooms 2 and 4 for a resident whose
		// charaId equals combiCharaId.
		bool isCombiActive = false;
		var manager = ContentsBehaviour<ApartmentManager>.Instance;
		if (null != manager && null != mstCharaData) {

			ApartmentRoomView rView = null;
			// 一つ手前の部屋を確認
			rView = manager.GetRoomView(roomNumber - 1);
			if (null != rView && null != rView.CurrentResident
			&& mstCharaData.combiCharaId == rView.CurrentResident.charaId) {
				isCombiActive = true;
			}

			// 一つ後の部屋を確認
			rView = manager.GetRoomView(roomNumber + 1);
			if (null != rView && null != rView.CurrentResident
			&& mstCharaData.combiCharaId == rView.CurrentResident.charaId) {
				isCombiActive = true;
			}

			gmoIcon.SafeActive(isCombiActive);
		}
	}

	public override void OnAfterInstantiate()
	{
		// Starts with the image hidden and the shadow shown. ViewUpdate reverses this once user
		// data is set.
		charaImage.SafeActive(false);
		shadowImage.SafeActive(true);
	}

	/// <summary>
	/// キャラ画像の読み込み後の処理
	/// </summary>
	void LoadComplete() {
		if (null != charaImage && null != shadowImage) {
			shadowImage.sprite = charaImage.GetSprite();
		}
	}

	/// <summary>
	/// 選択中表示
	/// </summary>
	public void SetSelect(bool isSelect)
	{
		Selected(isSelect);
	}
}
