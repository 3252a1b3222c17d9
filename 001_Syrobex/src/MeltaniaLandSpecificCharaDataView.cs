/*
 * Shows the special-bonus characters of a park group: after the base setup, each character in the
 * group's list switches on the next view slot and loads its costume image. Characters whose main
 * group has team id 1 use costume id 120, and all others use 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeltaniaLandSpecificCharaDataView : SpecificGroupDataView
{
	/// <summary>
	/// 法被デュエルバージョンキャラデフォルト衣装Id
	/// </summary>
	private const int CASUAL_COSTUME_ID = 1;
	private const int DORDATRA_CASUAL_COSTUME_ID = 120;

	[SerializeField][DisplayName("表示特効キャラList")]					private List<GameObject> gmoCharaViewList = null;
	[SerializeField][DisplayName("表示特効キャラ画像")]					private List<GameImageView> imageCharaList = null;

	/// <summary>
	/// データの初期化
	/// </summary>
	public void InitDataView(MstParkSpecificData specificGroup, int attractionId)
	{
		InitSpecialDataView(specificGroup, attractionId);

		int imgCnt = 0;	// 画像設定用カウンタ
		string sImageName = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.COSTUME_IMAGE];
		int casualCostumeId = 0;

		foreach (var info in specificGroup.charaGroupData)
		{
			// 表示キャラの特異衣装Idを設定
			casualCostumeId = (Cache.mst.GetCharaGroup(info.mCharaData.mainGroupId).teamId == 1) ? DORDATRA_CASUAL_COSTUME_ID : CASUAL_COSTUME_ID;

			// Viewを表示設定
			gmoCharaViewList[imgCnt].SafeActive(true);
			// キャラ画像設定
			imageCharaList[imgCnt].LoadImageName(string.Format(sImageName, info.mCharaData.resourcePrefix, casualCostumeId));
			// Slots are filled in list order, so both serialized lists must hold at least as many
			// entries as the group has characters; slots past that count are left untouched.
			imgCnt ++;
		}
	}



}
