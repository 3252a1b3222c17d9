/*
 * Shows a story's chapter and title card before an adventure scene, then hands control back after
 * the player taps it and the closing step ends. ViewPrepStoryTitle stores the viewer and callback,
 * looks up the story and rewinds the Animator. It then calls the virtual RegisterFile and
 * EndResourceDownload hooks, which in this class go straight on to ViewStoryTitle. CloseStoryTilte
 * raises the process count and switches the BGM; SecondAnimationEndCallbak lowers it, disables the
 * view and runs the callback.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class AdvTitleViewComponent : PrefabBehaviour
{
	protected AdventureViewer	adventureView;
	protected Animator			animatorTitleView;
	public BoxCollider			tapCollider;

	#region Outlet
	/// <summary>
	/// チャプター名.
	/// </summary>
	[SerializeField]
	Text lblChapterNo;
	/// <summary>
	/// タイトル名.
	/// </summary>
	[SerializeField]
	Text lblTitleName;
	[SerializeField, DisplayName("タイトルをタップ")]
	ButtonComponent btnTapTitle;
	[SerializeField]
    protected GameImageView titleBgImageView;
	#endregion Outlet
	
	private int sceneId;
	private Action<AdvTitleViewComponent> endAction;
	
	protected MstMainStoryData mStory;
	#region VarOrPropery
	#endregion VarOrPropery
	
	#region Method
	
	#region ViewUpdate
	/// <summary>
	/// タイトル演出表示.
	/// この時点ではまだDownload段階であり、画面遷移のタイミングによってはDLの完了を待つ、もしくはアップデート画面に戻されるように実装する.
	/// </summary>
	/// <param name="_sceneId">シーン id.</param>
	public void ViewPrepStoryTitle(int _sceneId, AdventureViewer advView, Action<AdvTitleViewComponent> endCB = null )
	{
		this.adventureView = advView;
		this.endAction = endCB;
	
		this.sceneId = _sceneId;
		mStory = Cache.mst.GetMainStoryDataFromSceneId( this.sceneId );
		
		Enable();

		btnTapTitle.SetBtnInit( CloseStoryTilte, true );

		animatorTitleView = this.GetComponent<Animator>();
		// Rebind resets the Animator, so a reused view starts its title animation from its default
		// state.
		animatorTitleView.Rebind();
		
		this.RegisterFile( this.sceneId );
	}

	protected virtual void RegisterFile(int sceneId)
	{
		EndResourceDownload( sceneId );
	}

	protected virtual void EndResourceDownload(int sceneId)
	{
		ViewStoryTitle(sceneId);
	}

	/// <summary>
	/// Views the story title.
	/// </summary>
	/// <param name="sceneId">Scene Id.</param>
	protected virtual void ViewStoryTitle( int sceneId )
	{
		ContentsBehaviour<AppAudioManager>.Instance.StopBgm();
		// 各種表示
		if( mStory != null )
		{
			// The chapter label is shown again first, so a hide from an earlier story does not
			// carry over. The title position and font size changed below are not restored.
			lblChapterNo.SafeActive( true );
			lblChapterNo.SetLabel(mStory.TitleNo);
			lblTitleName.SetLabel( mStory.title);

			if (mStory.chapterData.isNotDispChapter)
			{
				lblChapterNo.SafeActive(false);
				lblTitleName.rectTransform.SetAnchorPositionY(0);
				lblTitleName.fontSize = 50;
			}
		}

		animatorTitleView.SetBool("isTitleView", true);
	}
	
	public void FirstAnimationEndCallback()
	{
	}
	
	#endregion ViewUpdate
	
	public void CloseStoryTilte()
	{
		//処理禁止と現在のviewStatusをチェック
		if(adventureView.isProcess || this.isProcess || !animatorTitleView.GetBool("isTitleView")) return;
		
		ProcessIncrement();
		
		// Falls back to the default adventure BGM when the scene has no data. For example, bgmId
		// 12 plays "adv_bgm_0012" through the D4 format.
		int bgmId = DEFINE_BGM.ADVENTUER_DEFAULT;
		var advScene = Cache.mst.GetAdvSceneData( this.sceneId );
		if( advScene != null )
		{
			bgmId = advScene.bgmId;
		}

		if (null != ContentsBehaviour<AppAudioManager>.Instance)
		{
			ContentsBehaviour<AppAudioManager>.Instance.PlayBgm( string.Format( DEFINE_ADVENTURE.ADV_BGM, bgmId ), null );
		}
		
		adventureView.TapScreen(true);
		animatorTitleView.SetBool("isTitleView", false);
	}
	
	public void SecondAnimationEndCallbak()
	{
		// Balances the ProcessIncrement done in CloseStoryTilte. The callback runs only after the
		// view is disabled.
		ProcessDecrement();
		
		this.Disable();
		
		if (endAction != null)
			endAction(this);
	}

	public virtual void DestoryTexture()
	{

	}
	
	#region UI Callback
	void AnimationPlaySE(int seId)
	{
		AppAudioManager.PlaySE(seId);
	}
	
	#endregion UI Callback
	#endregion Method
}
