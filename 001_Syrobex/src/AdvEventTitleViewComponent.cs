/*
 * Shows an event story's title. When a title image path exists, it downloads the title and title
 * background images into the PANEL cache and shows them once the download ends; otherwise it goes
 * straight to ViewStoryTitle. EndResourceDownload loads both images into their views before
 * handing over to the base class.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベントストーリーのタイトルの表示をおこなう。
/// </summary>
public class AdvEventTitleViewComponent : AdvTitleViewComponent
{
	[SerializeField]
	private GameImageView titleNameView;

	[SerializeField]
	private Text txtTitle;

	static private System.Action<Access> avc;

	protected override void RegisterFile( int sceneId )
	{
		// All three must be present for the download; otherwise no images are requested.
		if( ( null != mStory ) && ( null != adventureView ) && ( false == string.IsNullOrEmpty( adventureView.titleImagePath ) ) )
		{
			ResourceDownLoad download = new ResourceDownLoad(
				                            delegate(AccessKeeper accessKeeper)
            								{
				                                EndResourceDownload( sceneId );
                            	            }, delegate(Access access)
            								{ 
		                                         AppDebug.LogError("ダウンロード失敗", "Develop");
				                            }
                        	           );
			
			download.AddImage( string.Format( DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.DRAMA_TITLE_IMAGE], adventureView.titleImagePath ), false, false, Cache.CACHE_TYPE.PANEL );
			download.AddImage( string.Format( DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.DRAMA_TITLE_BG_IMAGE], adventureView.titleImagePath ), false, false, Cache.CACHE_TYPE.PANEL );
			
			ContentsBehaviour<AccessMonoManager>.Instance
							.AccessKeeperSet( download, Access.LOADER_TYPE.DownloadClearProgress, Access.LOADER_TYPE.DownloadProgress );
        }
        else
        {
            ViewStoryTitle( sceneId );
        }
	}
	
	protected override void EndResourceDownload(int sceneId)
	{
		titleNameView.LoadImageName( string.Format( DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.DRAMA_TITLE_IMAGE], adventureView.titleImagePath ) );
		titleBgImageView.LoadImageName( string.Format( DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.DRAMA_TITLE_BG_IMAGE], adventureView.titleImagePath ) );

        base.EndResourceDownload(sceneId);
	}
	
	/// <summary>
	/// Stops BGM and sets the title number text, hiding it when the chapter is flagged
	/// isNotDispChapter. Then it starts the title animation and plays the drama start sound.
	/// </summary>
	protected override void ViewStoryTitle( int sceneId )
    {
		ContentsBehaviour<AppAudioManager>.Instance.StopBgm();
		
		txtTitle.SetLabel( mStory.TitleNo );
        txtTitle.SafeActive( !mStory.chapterData.isNotDispChapter );
		
		animatorTitleView.SetBool( "isTitleView", true );
		
		AppAudioManager.PlaySE( DEFINE_SE.DRAMA_START, Cache.CACHE_TYPE.PANEL );
    }

	
	public override void DestoryTexture()
	{
		// Releases this view's own texture before calling the base.
		titleNameView.DestoryTexture();
		
		base.DestoryTexture();
	}
}
