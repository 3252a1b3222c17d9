/*
 * Icon for one character in the outing selection list. It fills its character view from the
 * selection data and then hands off to the base icon. The group list that owns it drives its two
 * badge toggles.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OutingCharaIconView : SelectIconView
{
	[SerializeField]
	private CharaDataView charaView;
	[SerializeField, DisplayName("特別な会話マーク")]
	private GameObject specialStoryBadge;
	[SerializeField, DisplayName("居住中マーク")]
	private GameObject inResidenceBadge;


	public MstCharaData mCharaData;

	public override void InitIconView (SelectIconNumber.SelectData selData, Action<SelectIconView> btnAction)
	{
		// The "as" cast leaves mCharaData null when myData is not an MstCharaData.
		mCharaData = selData.myData as MstCharaData;
		if (charaView != null) {
			charaView.SetData (mCharaData);
		}

		base.InitIconView (selData, btnAction);
	}

	public override void ViewUpdate ()
	{
		if (charaView != null) {
			charaView.SetData (mCharaData);
		}
		UpdateIconState ();
	}

	public void SetSpecialStoryBadge(bool isActive)
	{
		specialStoryBadge.SetActive (isActive);
	}

	public void SetInResidenceBadge(bool isActive)
	{
		inResidenceBadge.SetActive (isActive);
	}
}
