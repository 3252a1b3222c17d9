/*
 * A debug modal that lists main stories, lets one be selected and played in an adventure viewer,
 * and can scan every side-story scenario file for branches. The selection is a single file id,
 * with 0 meaning none, shared by the list callback and the play button. The branch scan starts one
 * download per side-story entry, and each callback parses its file into the branched or errored id
 * list. The last entry's callback opens the result modal and clears isLoadingFile, which blocks
 * both play and a second scan in the meantime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;


public class DebugAdventureTestModalController : ModalController
{
	[SerializeField]
	DebugAdventureSideStoryView sceneViewBase;

	[DisplayName( "再生ボタン")]
	[SerializeField]
	ButtonComponent btnPlayAdv = null;

	[DisplayName( "キャラ作成ボタン")]
	[SerializeField]
	ButtonComponent btnMakeChara;

	[DisplayName( "分岐チェックボタン")]
	[SerializeField]
	ButtonComponent btnCheckBranch = null;

	[DisplayName( "選択中の目印オブジェクト")]
	[SerializeField]
	Transform selectFrame = null;

	[DisplayName( "リスト表示ルート")]
	[SerializeField]
	Transform gridParent = null;

	[SerializeField]
	GameObject advViewerShadow = null;

	[SerializeField]
	DataViewListScrollComponent scrollList = null;

	[SerializeField]
	Transform charaRoot = null;

	AdventureViewer viewer;

	int charaId = 0;

	CharaImageView charaView = null;


	List<int> branchedSeqData = new List<int>();
	List<int> erroredSeqData = new List<int>();

	bool isLoadingFile = false;

	int selectFileId = 0;

	protected override void ViewActionWillApper()
	{
		base.ViewActionWillApper();
		advViewerShadow.UtilSetActive( false);

		var listData = new List<MstMainStoryData>();
		foreach( var mstData in Cache.mst.MainStoryData.Values)
		{
			listData.Add( mstData);
		}
		// Each row is initialised from its main story record and reports presses to
		// OnSelectAdvScene.
		scrollList.InitData( listData, "Prefabs/Modal/Debug/DebugAdvItemView", (PrefabBehaviour _be, System.Object _dat)=>
		{
			(_be as DebugAdventureSideStoryView).InitAdvScene( _dat as MstMainStoryData, OnSelectAdvScene);
			_be.ViewWillApper();
		});

		transform.AsRectTransform().Stretched();

		//スタートボタンを有効化
		btnPlayAdv.SetBtnInit( OnPushPlayAdvScene);

		//分岐チェックボタンを有効化
		btnCheckBranch.SetBtnInit( OnPushedCheckBranch);
	}


	void OnSelectAdvScene( DebugAdventureSideStoryView sceneView)
	{
		if( sceneView == null)
		{
			return;
		}
		var fileId = sceneView.fileId;
		// Pressing the selected row again clears the selection and hides the frame. Any other row
		// moves the frame under that row.
		if( selectFileId == fileId)
		{
			selectFileId = 0;
			selectFrame.UtilSetActive( false);
		}
		else
		{
			selectFileId = fileId;
			// SetParent with false keeps the frame's local values, so its world position is then
			// set to the row's position.
			selectFrame.SetParent( sceneView.transform, false);
			selectFrame.position = sceneView.transform.position;
			selectFrame.UtilSetActive( true);
		}
	}


	void OnPushPlayAdvScene()
	{
		if( selectFileId == 0)
		{
			return;
		}

		if( isLoadingFile)
		{
			return;
		}

		// モーダルを閉じる
		ContentsBehaviour<ModalMonoManager>.Instance.HideModalAll(()=>
		{
			// The viewer is created on the first play and reused after that. Its end callback goes
			// to EndResult, which closes the view.
			if( viewer == null)
			{
				viewer = ADVManager.CreateADVView();
			}
			viewer.SkipTitle = true;
			viewer.Init( string.Empty);

			viewer.Play( selectFileId, null, ( AdventureViewer advViewer)=>
			{
				EndResult( advViewer);
			});
		});
	}




	void EndAdventure( AdventureViewer advViewer)
	{
		if( advViewer == null)
		{
			return;
		}

		advViewer.DisplayResult( "リザルト表示でございます");
		advViewerShadow.UtilSetActive( false);
	}

	void EndResult( AdventureViewer advViewer)
	{
		advViewer.EndAdventureView();
	}


	void OnPushedCheckBranch()
	{
		if( isLoadingFile)
		{
			return;
		}
		isLoadingFile = true;
		branchedSeqData.Clear();
		erroredSeqData.Clear();

		for( int i = 0; i < Cache.mst.dataSideStoryADV.Count; i++)
		{
			int sceneId = int.Parse( Cache.mst.dataSideStoryADV[i].advFileId);
			string fileName = string.Format( "scenario_{0}.txt", sceneId);

			// sceneId and isLast are declared inside the loop body, so each callback captures its
			// own values. Only the callback for the final list entry shows the result.
			bool isLast = ( i + 1) >= Cache.mst.dataSideStoryADV.Count;

			// シナリオデータの取得
			var access = new ResourceAccess( DEFINE_FILE.RESOURCE_TYPE.SCENARIO, fileName,
											  ( ResourceAccess _access, byte[] _data)=>
											  {
											  	SetScequenceData( sceneId, _data);
												if( isLast)
												{
													DispSenarioBranchResult();
												}
											  });
			ContentsBehaviour<AccessMonoManager>.Instance.AccessSet( access, Access.LOADER_TYPE.DownloadProgress);
		}

		// All modals are hidden while the downloads run; the result modal opens later from the
		// last callback.
		ContentsBehaviour<ModalMonoManager>.Instance.HideModalAll();
	}


	void SetScequenceData( int sceneId, byte[] data)
	{
		var dataText = System.Text.Encoding.UTF8.GetString( data);
		AppDebug.Log( "ResponseSuccessScenario: " + dataText, "Develop");
		// Decoding and conversion sit outside the try, so only failures while reading rows are
		// counted as errored ids.
		var tree = AdvUtil.ConvertCSVToTreeData( dataText);
		try
		{
			if( tree.isArray)
			{
				var array = tree.getArray;
				// Each file is recorded at most once, because the method returns at the first
				// select_choise row. A file with no such row and no failure ends up in neither
				// list.
				foreach( AppData data2 in array)
				{
					var sequence = new MstAdvSequenceData( data2);
					if( sequence.commandName == "select_choise")
					{
						branchedSeqData.Add( sceneId);
						return;
					}
				}
			}
			else
			{
				var sequence = new MstAdvSequenceData( tree);
				if( sequence.commandName == "select_choise")
				{
					branchedSeqData.Add( sceneId);
					return;
				}
			}
		}
		catch
		{
			erroredSeqData.Add( sceneId);
		}
	}


	/// <summary>
	/// The lists are cleared when a scan starts, so each result shows only the ids of that scan.
	/// </summary>
	void DispSenarioBranchResult()
	{
		isLoadingFile = false;

		// 取得済んだので、結果表示
		var builder = new StringBuilder();
		builder.Append( "\n読み込みエラーしたテキストのID一覧\n");
		builder.Append( "\n件数:" + erroredSeqData.Count + "\n");
		// Each id is followed by ", ", so ids 12 and 40 print as "12, 40, ".
		foreach( var num in erroredSeqData)
		{
			builder.Append( num.ToString());
			builder.Append( ", ");
		}
		builder.Append( "\n\n分岐が存在するテキストのID一覧\n");
		builder.Append( "\n件数:" + branchedSeqData.Count + "\n");
		foreach( var num in branchedSeqData)
		{
			builder.Append( num.ToString());
			builder.Append( ", ");
		}

		ModalMonoManager.OpenMessageModal( "分岐リスト", builder.ToString(), BTN_TYPE.DONE);
	}
}
