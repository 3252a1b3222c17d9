/*
 * Draws one room cell on the simple map: background sprite, face icon, name, new and outing
 * badges, and selection and eviction markers. The two SetData overloads follow the same steps for
 * different room data: reset badges and selection, rebind the tap, then draw an empty or occupied
 * cell. isEmpty decides whether ChangeSelection does anything, and an outing resident is marked
 * empty too, so it can't be selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomSimpleMapView : PrefabBehaviour
{
	[SerializeField, DisplayName("背景")]
	private Image bgImage;

	[SerializeField, DisplayName("空アイコン")]
	private GameObject gmoEmpty;

	[SerializeField, DisplayName("顔アイコン")]
	private GameObject gmoFaceIcon;

	[SerializeField, DisplayName("アイコン")]
	private GameImageView iconView;

	[SerializeField, DisplayName("フレーム")]
	private GameObject gmoFrame;

	[SerializeField, DisplayName("名前")]
	private Text nameText;

	[SerializeField, DisplayName("おでかけ")]
	private GameObject gmoOuting;

	[SerializeField, DisplayName("NEW")]
	private GameObject gmoNew;

	/// <summary>
	/// Needs at least three sprites: index 0 for empty or outing rooms, 1 for occupied, 2 for
	/// selected.
	/// </summary>
	[SerializeField, DisplayName("背景")]
	private Sprite[] bgSprits;

	[SerializeField, DisplayName("選択中")]
	private GameObject gmoSelect;

	[SerializeField, DisplayName("退去")]
	private GameObject gmoRemove;

	[SerializeField, DisplayName("ボタン")]
	private ButtonComponent btnTap;

	[SerializeField, DisplayName("内装")]
	private GameImageView interiorImage;

	/// <summary>
	/// Read by the controller to find the chosen rooms; every SetData call resets it to false.
	/// </summary>
	public bool selectFlg { get; private set; }

	private bool isEmpty = false;

	private void Awake()
	{
	}

	/// <summary>
	/// Empty cells ignore taps. Otherwise the flag flips, the background swaps between sprites 1
	/// and 2, and the select marker follows.
	/// </summary>
	public void ChangeSelection()
	{
		if (isEmpty) return;

		selectFlg = !selectFlg;

		if (null != bgImage)
		{
			if(selectFlg) bgImage.sprite = bgSprits[2];
			else bgImage.sprite = bgSprits[1];
		}

		gmoSelect.SafeActive(selectFlg);
	}

	public void SetRemoveObjActive(bool active)
	{
		// The eviction marker can show only on a selected cell; passing false hides it either way.
		gmoRemove.SafeActive(selectFlg && active);

	}

	/// <summary>
	/// A room with charaId above zero counts as occupied; a null room or a charaId of zero or less
	/// draws the empty cell with the default name text.
	/// </summary>
	public void SetData(UserApartmentRoomData room, System.Action<RoomSimpleMapView> selectAction)
	{
		gmoOuting	.SafeActive(false);
		gmoNew		.SafeActive(false);
		gmoRemove	.SafeActive(false);
		gmoSelect	.SafeActive(false);

		selectFlg = false;
		isEmpty = false;


		btnTap.SetBtnInit(() =>
		{
			if (selectAction != null)
			{
				selectAction(this);
			}
		});

		if (null != interiorImage)
		{
			interiorImage.Disable();
		}

		if (room == null)
		{
			isEmpty = true;

			if (null != bgImage)
			{
				bgImage.sprite = bgSprits[0];
			}
			
			gmoFaceIcon			.SafeActive(false);
			gmoFrame			.SafeActive(false);
			gmoEmpty			.SafeActive(true);

			nameText.SetLabel( AppTextData.GetText("Apartment", 1101) );
		}
		else if(0 < room.charaId)
		{
			if (null != bgImage)
			{
				// Only when bgImage is assigned does an outing resident get the empty sprite and
				// the isEmpty flag.
				if (Cache.user.IsOuting(room.charaId))
				{
					bgImage.sprite = bgSprits[0];
					isEmpty = true;
				}
				else
				{
					bgImage.sprite = bgSprits[1];
				}
			}

			gmoFrame			.SafeActive(true);
			gmoEmpty			.SafeActive(false);

			// The face icon and name are set only when master data contains the character.
			if (Cache.mst.chara.ContainsKey(room.charaId))
			{
				gmoFaceIcon		.SafeActive(true);
				MstCharaData chara = Cache.mst.GetCharaData(room.charaId);
				iconView		.LoadImageName(chara.GetFaceIconPath(false));
				nameText		.SetLabel(chara.charaName);
			}

			// The NEW badge takes precedence; the outing badge is checked only when the room isn't
			// new, so at most one of them shows.
			if(room.newFlag == 1)
			{
				gmoNew				.SafeActive(room.newFlag == 1);
			}
			else
			{
				gmoOuting			.SafeActive(Cache.user.IsOuting(room.charaId));
			}


		}
		else
		{
			isEmpty = true;

			if (null != bgImage)
			{
				bgImage.sprite = bgSprits[0];
			}
			
			gmoFaceIcon			.SafeActive(false);
			gmoFrame			.SafeActive(false);
			gmoEmpty			.SafeActive(true);

			nameText			.SetLabel( AppTextData.GetText("Apartment", 1101) );
		}
	}

	/// <summary>
	/// Same drawing rules as the other overload, but occupancy comes from CurrentResident being
	/// non-null, and outing and new come from the room view's own flags.
	/// </summary>
	public void SetData(ApartmentRoomView room, System.Action<RoomSimpleMapView> selectAction)
	{
		gmoOuting	.SafeActive(false);
		gmoNew		.SafeActive(false);
		gmoRemove	.SafeActive(false);
		gmoSelect	.SafeActive(false);

		selectFlg = false;
		isEmpty = false;

		btnTap.SetBtnInit(() =>
		{
			if( selectAction != null)
			{
				selectAction(this);
			}
		} );


		if (null != interiorImage)
		{
			interiorImage.Disable();
		}

		if (null == room)
		{
			isEmpty = true;

			if(null != bgImage)
			{
				bgImage.sprite = bgSprits[0];
			}

            gmoFaceIcon         .SafeActive(false);
            gmoFrame            .SafeActive(false);
            gmoEmpty            .SafeActive(true);

            nameText            .SetLabel( AppTextData.GetText("Apartment", 1101) );
		}
		else
		{
			Resident chara = room.CurrentResident;

			if( chara != null )
			{
				if (null != bgImage)
				{
					if (room.isOuting)
					{
						bgImage.sprite = bgSprits[0];
						isEmpty = true;
					}
					else
					{
						bgImage.sprite = bgSprits[1];
					}
				}

				gmoFrame			.SafeActive(true);
				gmoEmpty			.SafeActive(false);

				if( Cache.mst.chara.ContainsKey(chara.charaId) )
				{
					gmoFaceIcon		.SafeActive(true);
					MstCharaData mcd = Cache.mst.GetCharaData(chara.charaId);
					iconView		.LoadImageName(mcd.GetFaceIconPath(false));
					nameText		.SetLabel(mcd.charaName);
				}

				if(room.isNew)
				{
					gmoNew				.SafeActive(room.isNew);
				}
				else
				{
					gmoOuting			.SafeActive(room.isOuting);
				}
			}
			else
			{
				isEmpty = true;

				if (null != bgImage)
				{
					bgImage.sprite = bgSprits[0];
				}

				gmoFaceIcon			.SafeActive(false);
				gmoFrame			.SafeActive(false);
				gmoEmpty			.SafeActive(true);

				nameText			.SetLabel( AppTextData.GetText("Apartment", 1101) );
			}

		}
	}
}
