/*
 * Modal that pages through tutorial images. SetTutorialData stores the file names. ViewActionPrep
 * downloads them all before the base preparation continues, and ViewActionWillApper loads one
 * image page per file and sets up the pager. With forceLast and more than one page, the close
 * button stays hidden until the last page is centered. A supplied cancel action is held and run
 * when the modal hides.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubTutorialModalController : ModalController 
{
	/// <summary>
	/// 親項目
	/// </summary>
	[SerializeField] private Transform trRoot = null;
	/// <summary>
	/// ページャー
	/// </summary>
	[SerializeField] private Pager pager = null;
	/// <summary>
	/// データルート
	/// </summary>
	[SerializeField] private CenterOnChild centerDataView = null;
    /// <summary>
    /// 閉じるボタン
    /// </summary>
    [SerializeField] private GameObject objCloseButton = null;

	// ビューリスト
	private List<SubTutorialImageView> tutorialImageList = null;

	// ファイルリスト
	private List<string> fileList = null;
	// 最後のページで閉じる表示
	private bool isForceLastDisp = false;
    // キャンセルアクションは外してやる
    private System.Action cancelAction = null;


	/// <summary>
	/// チュートリアルデータの設定
	/// </summary>
	public void SetTutorialData(List<string> fileList, bool forceLast = true) 
    {
		this.fileList = fileList;
		this.isForceLastDisp = forceLast;
	}

	protected override void ViewActionPrep()
	{
		//先に画像をロードしよう
		var keeper = new ResourceDownLoad((_keeper)=>
			{
				// base.ViewActionPrep is deferred to the download callback, so preparation
				// continues only from there.
				base.ViewActionPrep();
			});
		foreach(var element in fileList)
		{
			keeper.AddImage(element, ensureLoaded:true, isTempCache:true);
		}
		AppMgrs.access.AccessKeeperSet(keeper, Access.LOADER_TYPE.DownloadProgress, Access.LOADER_TYPE.DownloadProgress);
	}

	protected override void ViewActionWillApper()
	{
		tutorialImageList = new List<SubTutorialImageView>();
		foreach (var element in fileList)
		{
			PrefabBehaviour.Load("Prefabs/Modal/Tutorial/SubTutorialImageView", trRoot, delegate(SubTutorialImageView dataView) 
            {
				dataView.InitView(element);
				dataView.ViewWillApper();
				this.tutorialImageList.Add(dataView);
			});
		}
		centerDataView.centerChangedAction = CenterChangedAction;

		if(null != pager)
        {
			// The pager is optional.
			pager.Init(fileList.Count);
		}
		base.ViewActionWillApper ();

		//---自動表示時
		if(isForceLastDisp && fileList.Count > 1) {
			objCloseButton.SafeActive(false);
		}
	}

	private void CenterChangedAction(GameObject obj)
    {
		if(null != pager)
		{
			pager.index = centerDataView.centerIdx;
		}
		if(isForceLastDisp) 
		{
			// The last page is index Count - 1. With 3 files, centering index 2 shows the button
			// and clears the flag, so moving back later leaves the button visible.
			var isShow = (centerDataView.centerIdx >= fileList.Count - 1);
			if (isShow) {
				isForceLastDisp = false;				
			}
			objCloseButton.SafeActive(isShow);
		}
	}

    /// <summary>
	/// キャンセルボタンのデフォルトの挙動を上書き
	/// </summary>
	/// <param name="option">Btn option.</param>
	public override void SetCancelButton(BtnOption option)
    {
		if(option != null) 
		{
			// アクション保持
			this.cancelAction = option.action;
			// 入れ替えかな
			option.action = OnCancelButton;
		}
		base.SetCancelButton(option);
	}

	public override void OnCancelButton()
	{
		this.HideModal(this.cancelAction);
	}
}
