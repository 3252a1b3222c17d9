/*
 * Shows the login bonus character from its costume data before the base class builds the stamp
 * card. The costume prefab is loaded under the character root and initialised with a fixed x
 * offset of 10 and the character's signature color.
 */
using UnityEngine;

public class LoginBonusModalController : LoginBonusModalControllerBase
{
	protected override void ViewActionWillApper()
	{
		var loginBonusData = this.apiData.loginBonusData as MstLoginBonusData;
		this.DisplayChara(this.mstLoginBounsCharaData);

		base.ViewActionWillApper();
	}

	protected override void DisplayChara(MstLoginBonusCharaData loginBonusCharaData)
	{
		if (loginBonusCharaData == null) { return; }
		MstCostumeData costumeData = loginBonusCharaData.costumeData;

		if (costumeData != null)
		{
			// Nothing is loaded when the costume data is null, and a null view from the load
			// callback is ignored.
			PrefabBehaviour.Load<CharaImageView>(costumeData.charaPrefabPath, this.tranCharaRoot, _view => {
				if (null != _view)
				{
					_view.Init(costumeData.costumeId, new Vector3(10f, 0, 0), loginBonusCharaData.charaData.signatureColor);
					_view.ViewWillApper();
				}
			},
			Cache.CACHE_TYPE.PANEL);
		}
	}
}
