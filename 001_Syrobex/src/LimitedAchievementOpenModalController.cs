/*
 * Shows the limited-time mission reward modal with a banner. SetBannerData builds the banner file
 * path from master data or a default name. ViewActionPrep downloads that image and only then lets
 * the base preparation continue. ViewActionWillApper then loads the downloaded image into the
 * banner view and sets the fixed message. SetBannerData must run before preparation, because both
 * later steps read filePath.
 */
using UnityEngine;

/// <summary>
/// 期間限定ミッション報酬受け取りモーダル.
/// </summary>
public class LimitedAchievementOpenModalController : ModalController
{
	[SerializeField]
	private GameImageView missionBanner;

	/// <summary>
	/// Set only by SetBannerData, which formats the chosen banner name into the limited banner path
	/// format.
	/// </summary>
	private	string filePath;

	/// <summary>
	/// 通信系の処理が終わった後に呼ばれる.
	/// </summary>
	protected override void ViewActionPrep()
	{
		// バナー読み込みする
		if (missionBanner != null)
		{
			// ダウンロード
			var download = new ResourceDownLoad((_keeper) => 
				{
					// Base preparation runs from the download completion callback, so the modal
					// waits until the banner image has been fetched.
					base.ViewActionPrep();
				});

			download.AddImage(this.filePath, false, false, Cache.CACHE_TYPE.PANEL);
			ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(download, Access.LOADER_TYPE.Normal, Access.LOADER_TYPE.DownloadProgress);
		}
		else
		{
			// 設定されていなければ 特に変わらないので呼ぶ
			base.ViewActionPrep();
		}
	}

	/// <summary>
	/// 見た目が変わるときに呼ばれる.
	/// </summary>
	protected override void ViewActionWillApper()
	{
		// バナー読み込みする
		if (missionBanner != null)
		{
			this.missionBanner.LoadImageName(this.filePath);
		}

		// 固定テキスト
		if (this.txtMessage != null)
		{
			this.txtMessage.SetLabel(AppTextData.GetText("Home", 2015));
		}

		// View が動いたら親の処理
		base.ViewActionWillApper();
	}

	/// <summary>
	/// 独自に設定するバナーデータ
	/// </summary>
	/// <param name="data"></param>
	public void SetBannerData(MstAchievementLimitedGroupData data)
	{
		string bannerName;
		// データがなければデフォルトのバナーを使用する
		if(data != null && data.achievementBannerData != null && !string.IsNullOrEmpty(data.achievementBannerData.resource))
		{
			// マスタに値がある場合はマスタの値を設定する
			bannerName = data.achievementBannerData.resource;
		}
		else
		{
			// マスタに指定がない場合はデフォルト画像を設定する
			bannerName = DEFINE_FILE.ACHIEVEMENT.DEFFAULT_LIMITED_BANER_NAME;
		}

		// バナー名の指定
		this.filePath = string.Format(DEFINE_FILE.ACHIEVEMENT.ACHIEVEMENT_LIMITED_BANNER, bannerName);
	}
}
