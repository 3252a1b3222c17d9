/*
 * Fills a birthday login bonus modal with the validity period, the character's name, the birthday
 * text from the character profile, and the character and ribbon images, then hands over to the
 * base stamp card.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusModalControllerBirthday : LoginBonusModalControllerBase
{

//--- ビジュアル配置など (保持する意味なさそう)
	// 期間文言
	[SerializeField, DisplayName("期間文言")]
	private Text contionText;

	// ユーザー名
	[SerializeField, DisplayName("名前")]
	private Text userNameText;
	// 誕生日
	[SerializeField, DisplayName("誕生日")]
	private Text birthdayText;

	// リボン
	[SerializeField, DisplayName("キャラリボン")]
	private GameImageView charaRibonImage;
	// キャラ画像
	[SerializeField, DisplayName("キャラ")]
	private GameImageView charaImage;
//--- ビジュアル配置など

	protected override void ViewActionWillApper()
	{
		// Without API data, only the base setup runs, and the base setup also skips building
		// stamps in that case.
		if(this.apiData == null) { base.ViewActionWillApper(); return; }

		var loginBonusData = this.apiData.loginBonusData as MstLoginBonusData;

		this.contionText.SetLabel(string.Format("期間：{0}~{1}  入手したアイテムはプレゼントBOXに送られます", loginBonusData.validFrom, loginBonusData.validTo));
		this.userNameText.SetLabel(loginBonusData.loginBonusCharaData.charaData.charaName);
		// The birthday text comes from the character profile entry of the birthday type for the
		// login bonus character id.
		MstCharaProfileData profile = Cache.mst.GetCharaProfile(loginBonusData.loginBonusCharaId, MstCharaProfileTitleData.ProfileType.BirthDay);
		this.birthdayText.SetLabel(profile.content);

		DisplayChara(loginBonusData.loginBonusCharaData);

		base.ViewActionWillApper();
	}

	protected override void DisplayChara(MstLoginBonusCharaData loginBonusCharaData)
	{
		MstCharaData mstCharaData = loginBonusCharaData.charaData;
	
		if(mstCharaData != null)
		{
			// Both images load only when character data exists; otherwise the two image views are
			// left untouched.
			this.charaImage.LoadImageName(mstCharaData.OrgCharaImage);
			this.charaRibonImage.LoadImageName(mstCharaData.ribonImage);
		}
	}
}
