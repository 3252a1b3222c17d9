/*
 * Fills a character profile panel from a MstCharaData. The name image and the full portrait are
 * loaded by the data's resourcePrefix, while the CV text and the profile text are looked up in
 * Cache.mst by charaId and set only when a record is found. A null charaData leaves the view
 * unchanged, and ResetImage clears only the portrait.
 */
using UnityEngine;

public class CharaProfileLoaderView : PrefabBehaviour
{
	[SerializeField, DisplayName("キャラ画像")]
	private GameImageView charaOrgImage;
	[SerializeField, DisplayName("キャラ名")]
	private GameImageView nameView;
	[SerializeField, DisplayName("CV")]
	private UnityEngine.UI.Text cvText;
	[SerializeField, DisplayName("キャラ紹介")]
	private UnityEngine.UI.Text profileText;

	public void InitView(MstCharaData charaData)
	{
		if (charaData != null)
		{
			if (null != nameView)
			{
				nameView.LoadImage(DEFINE_FILE.IMAGE_TYPE.CHARA_NAME , charaData.resourcePrefix);
			}

			// Only the CV-type profile entry is read here; this character's other profile types
			// are not shown.
			MstCharaProfileData profile = Cache.mst.GetCharaProfile(charaData.charaId , MstCharaProfileTitleData.ProfileType.CV);
			if( profile != null )
			{
				cvText.SetLabel(profile.content);
			}

			MstCharaProfileHistoryData history = Cache.mst.GetCharaProfileHistoryData(charaData.charaId);
			if( history != null )
			{
				profileText.SetLabel(history.profileContent);
			}

			string imageName = string.Format(DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CHARA_ORG_FULL], charaData.resourcePrefix );
			charaOrgImage.LoadImageName(imageName);
		}
	}

	public void ResetImage()
	{
		if( charaOrgImage != null )
		{
			charaOrgImage.ResetImage();
		}
	}
}
