/*
 * Item tile in a draggable item list. Init stores the user item, whether it may be used and the
 * current resident of the given room; the private Init then works out whether the tile can be
 * dragged and redraws label, icon, count and background from that. ViewUpdate repeats the redraw,
 * so a changed item count shows after a refresh. Taps and long holds go to the callbacks given to
 * Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class CcnItemDataView : SelectListItemView
{
	[SerializeField]
	[DisplayName("ドラッグ時に非表示にするオブジェクト")]
	private GameObject[] gmoHideArray;

	[SerializeField]
	[DisplayName("背景")]
	private Image bgImage;

	[SerializeField]
	[DisplayName("個数")]
	private Text txtNumber;

	[SerializeField]
	[DisplayName("個数ルート(通常表示用)")]
	private GameObject gmoNormalCount;

	[SerializeField]
	[DisplayName("個数ルート(無限表示用)")]
	private GameObject gmoInfinityCount;

	[SerializeField]
	[DisplayName("アイコン")]
	private GameImageView imgIcon;

	[SerializeField]
	[DisplayName("grayscale")]
	private Material grayscale;

	[SerializeField]
	[DisplayName("ラベル")]
	private GameObject gmoLabel;

	private Text labelText;

	private System.Action<CcnItemDataView> tapAction;

	private System.Action<CcnItemDataView> longHoleAction;

	private Resident resident;

	public UserItemDataBase item { get; private set; }

	public GameObject icon
	{
		get
		{
			return imgIcon.gameObject;
		}
	}

	public bool isUse { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		moveDirection = AppDefine.DIRECTION.MAX;
		if (selectButton != null)
		{
			// Long hold is bound once here, while a plain tap arrives through OnButtonDown.
			selectButton.SetBtnInit(OnLongHold, 0, ButtonComponent.Trigger.OnLongHold, true);
		}
		if (null != gmoLabel)
		{
			labelText = gmoLabel.GetComponentInChildren<Text>();
		}
	}

	public void Init(UserItemDataBase data, bool use, int roomNumber, System.Action<CcnItemDataView> _tapAction, System.Action<CcnItemDataView> _longHold)
	{
		item = data;
		isUse = use;
		tapAction = _tapAction;
		longHoleAction = _longHold;
		if (null != ContentsBehaviour<ApartmentManager>.Instance)
		{
			ApartmentRoomView roomView = ContentsBehaviour<ApartmentManager>.Instance.GetRoomView(roomNumber);
			if (null != roomView)
			{
				resident = roomView.CurrentResident;
			}
		}
		Init();
	}

	private void Init()
	{
		if (item == null)
		{
			return;
		}
		// Draggable only when use was allowed and at least one is owned.
		isDrag = isUse && item.itemCount > 0;
		if (isDrag)
		{
			MstItemEffectData effectData = item.itemData.effectData;
			// An item with effect type 200 is locked while the room's resident already passes
			// CheckState for the item's effect value; with no resident it stays draggable.
			if (effectData != null && effectData.effectType == 200 && resident != null && resident.CheckState(effectData.effectValue))
			{
				isDrag = false;
			}
		}
		gmoLabel.SafeActive(!isDrag);
		// A count of zero or less replaces either text with entry 7103.
		string text = (isDrag ? AppTextData.GetText("Apartment", 7101) : AppTextData.GetText("Apartment", 7102));
		if (0 >= item.itemCount)
		{
			text = AppTextData.GetText("Apartment", 7103);
		}
		labelText.SetLabel(text);
		MstItemData itemData = Cache.mst.GetItemData((item != null) ? item.itemId : 0);
		if (itemData != null && null != imgIcon)
		{
			string resource = itemData.resource;
			imgIcon.LoadImage(DEFINE_FILE.IMAGE_TYPE.CCN_ITEM, resource);
			// The icon is grayed only when none are owned, while the background below is grayed
			// whenever the tile can't be dragged.
			imgIcon.SetMaterial((item.itemCount <= 0) ? grayscale : null);
		}
		// Infinite items swap the normal count root for the infinity root, but the count text is
		// still set.
		bool flag = itemData != null && itemData.isInfinity;
		gmoNormalCount.SafeActive(!flag);
		gmoInfinityCount.SafeActive(flag);
		txtNumber.SetLabel("×" + item.itemCount);
		if (null != bgImage)
		{
			bgImage.material = (isDrag ? null : grayscale);
		}
	}

	public override void OnButtonDown()
	{
		if (tapAction != null)
		{
			tapAction(this);
		}
	}

	private void OnLongHold()
	{
		if (longHoleAction != null)
		{
			longHoleAction(this);
		}
	}

	public override void ViewUpdate()
	{
		Init();
	}

	/// <summary>
	/// Hides every object in gmoHideArray on each newly instantiated copy.
	/// </summary>
	public override void OnAfterInstantiate()
	{
		GameObject[] array = gmoHideArray;
		foreach (GameObject go in array)
		{
			go.SafeActive(false);
		}
	}
}
