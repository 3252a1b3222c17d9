/*
 * Opens the story viewer and, after a story ends, the result modal. CreateADVView instantiates the
 * viewer prefab from Resources under the current scene's front or main canvas and keeps it in a
 * static field that isPlaying checks. PlayADV builds on this by initialising the new viewer and
 * starting the given scene. DisplayAdvResult stands apart from the viewer and only needs the
 * earlier user parameters to show what was gained.
 */
using System;
using UnityEngine;

/// <summary>
/// ADV（ストーリー）再生の窓口
/// ビューワー（AdventureViewer）を作り、終了後の結果モーダルを開く。
/// </summary>
public static class ADVManager
{
	/// <summary>
	/// 最後に作ったビューワー（EndAdventureView で破棄されると null になる）
	/// </summary>
	static AdventureViewer viewer;

	/// <summary>
	/// ADVのビューワーが出ているか
	/// </summary>
	public static bool isPlaying
	{
		get { return null != viewer; }
	}

	/// <summary>
	/// ビューワーを作る。isFront のときは前面のキャンバス（ページとヘッダーの上）、
	/// それ以外はメインのキャンバスの下に置く。プレハブはアプリに入っている（Resources）
	/// </summary>
	public static AdventureViewer CreateADVView(bool isFront = false)
	{
		// With no current AppScene or no canvas, parent stays null and Instantiate places the
		// viewer at the scene root.
		Transform parent = null;
		AppScene scene = AppSceneManager.CurrentScene<AppScene>();
		if (null != scene)
		{
			Canvas canvas = isFront ? scene.frontCanvas : scene.mainCanvas;
			parent = (null != canvas) ? canvas.transform : null;
		}

		AdventureViewer prefab = Resources.Load<AdventureViewer>(DEFINE_PREFAB_ADV.PARTS.ADVENTURE_VIEWER);
		if (null == prefab)
		{
			AppDebug.LogError("not found:" + DEFINE_PREFAB_ADV.PARTS.ADVENTURE_VIEWER, "Develop");
			return null;
		}
		// Overwrites the previous reference even if an earlier viewer still exists, so isPlaying
		// reflects only the latest one.
		viewer = UnityEngine.Object.Instantiate(prefab, parent, false);
		return viewer;
	}

	/// <summary>
	/// シーンIDのADVを前面で再生する（タイトルあり）
	/// </summary>
	public static void PlayADV(int sceneId, Action endDownLoad, Action<AdventureViewer> endAdventure)
	{
		AdventureViewer advViewer = CreateADVView(true);
		if (null != advViewer)
		{
			advViewer.Init();
			advViewer.Play(sceneId, endDownLoad, endAdventure, null, null);
		}
	}

	/// <summary>
	/// ADV終了の結果（獲得経験値）のモーダルを開く。決定で callback を呼ぶ。
	/// data は終了APIの応答（ユーザー情報は通信で Cache に入っているので、増えた分は preUserParam との差になる）
	/// </summary>
	public static void DisplayAdvResult(AppData data, string titleNo, UserParamData preUserParam, Action callback)
	{
		AppDebug.Log("DisplayAdvResult:" + titleNo + " " + (null != data), "Develop");
		ModalMonoManager.Open(new DisplayOption(DEFINE_PREFAB.MODAL.DRAMA.DRAMA_RESULT_MODAL), true, (modal) =>
		{
			// If the opened modal is not a DramaResultModalController, the callback is still
			// called at once so the caller's flow is not left waiting.
			var resultModal = modal as DramaResultModalController;
			if (null != resultModal)
			{
				resultModal.SetData(preUserParam, titleNo, callback);
			}
			else if (null != callback)
			{
				callback();
			}
		});
	}
}
