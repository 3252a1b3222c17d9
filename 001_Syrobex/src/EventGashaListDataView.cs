/*
 * Displays one lineup entry of a box gasha with a remaining count and a featured look that swaps
 * the list image sprite. It is fed either a user's lineup data, whose remnant is shown, or master
 * lineup data, whose lot count is shown; OnButton hands the view back to the action given with
 * user data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EventGashaListDataView : RewardListBaseDataView
{
	[Header("交換")]
	[SerializeField, DisplayName("残り回数")]
	private Text remainText = null;

	[SerializeField, DisplayName("当たり")]
	private GameObject gmoFeatured = null;

	[SerializeField, DisplayName("当たり表示")]
	private Sprite featuredSprite = null;

	private Action<EventGashaListDataView> doAction = null;

	private Sprite baseListSprite = null;
	private bool isFeatured = false;

	public UserGashaBoxLineUpData myData { get; private set; }

	private void Awake()
	{
		// Keeps the prefab's own sprite so ViewUpdate can restore it when an entry is not
		// featured.
		if (null != listImage)
			baseListSprite = listImage.sprite;
	}

	public void SetData(UserGashaBoxLineUpData data, bool _isFeatured, bool isLongButton, Action<EventGashaListDataView> action = null)
	{
		myData = data;
		isFeatured = _isFeatured;

		InitDataView(data.mstItemData, data.itemNum, isLongButton);
		remainText.SetLabel(data.lotCount);

		doAction = action;
		ViewUpdate();
	}

	public void SetData(MstGashaBoxLineUpData data, bool _isFeatured, bool isLongButton)
	{
		if (data == null)
			return;

		// Clearing myData stops ViewUpdate from overwriting the lot count with a remnant left from
		// earlier user data.
		myData = null;

		isFeatured = _isFeatured;
		InitDataView(data.mstItemData, data.itemNum, isLongButton);
		remainText.SetLabel(data.lotCount);

		ViewUpdate();
	}

	public override void ViewUpdate()
	{
		if (myData != null)
			remainText.SetLabel(myData.remnant);

		if (isFeatured)
		{
			gmoFeatured.SafeActive(true);
			listImage.SetImage(featuredSprite);
		}
		else
		{
			gmoFeatured.SafeActive(false);
			listImage.SetImage(baseListSprite);
		}
	}

	private void OnButton ()
	{
		if (doAction != null)
			doAction(this);
	}
}
