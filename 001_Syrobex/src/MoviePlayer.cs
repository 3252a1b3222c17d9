/*
 * Plays a movie file through a CRI Mana UI controller, with a skip button that stops playback.
 * PlayMovie optionally saves and stops the current BGM, starts the file and launches the Playing
 * coroutine, which polls the player each frame. When the player first reaches Playing, the
 * coroutine fits the chosen canvas's screen scaler to the movie's resolution and applies
 * movieVolume. Once the status becomes Stop, PlayEnd or Error, it re-enables the scaler, waits a
 * few frames, resumes the saved BGM and calls the end action.
 */
using UnityEngine;
using System.Collections;

public class MoviePlayer : PrefabBehaviour
{
	public bool isPlaying { get; private set; }
	[SerializeField]
	private ButtonComponent skipButton;
	[SerializeField]
	private CriManaMovieControllerForUI movie;
	private bool isMovieSkip = false;
	private UGUIScreenScaler screenScaler;
	private bool stoppedBgm = false;
	private int playedBgmId;
	private CanvasType currentCanvasType;

	[SerializeField , DisplayName("動画音量")]
	public float movieVolume = 0.8f;

	public enum CanvasType
	{
		MAIN_CANVAS,
		FRONT_CANVAS,
		MODAL_CANVAS,
	}

	private void Awake()
	{
		skipButton.SetBtnInit(OnMovieSkipButton);
	}

	/// <summary>
	/// 動画読み込みを飛ばしてボタンを押下
	/// </summary>
	public void OnMovieSkipButton()
	{
		// The Playing loop ends on the Stop status, so a skipped movie still goes through the BGM
		// restore and the end action.
		isMovieSkip = true;
		movie.player.Stop();
	}

	/// <summary>
	/// 動画再生
	/// </summary>
	/// <param name="fileName">ファイル名</param>
	/// <param name="endAction">終了後アクション</param>
	public void PlayMovie(string fileName, System.Action endAction, bool isStopSytemBgm = true , CanvasType canvasType = CanvasType.MAIN_CANVAS )
	{
		isMovieSkip	= false;
		stoppedBgm	= false;
		isPlaying	= true;
		currentCanvasType = canvasType;

		// BGMの停止
		if (isStopSytemBgm)
		{
			stoppedBgm		= true;
			// The BGM id is saved before stopping so that Playing can restart the same track after
			// the movie.
			playedBgmId		= ContentsBehaviour<AppAudioManager>.Instance.playedBgmId;

			ContentsBehaviour<AppAudioManager>.Instance.StopBgm();
		}

		// 動画再生(途中スキップ可能、ボタン押下でスキップ)
		if (null != movie)
		{
			AppDebug.Log("Play Movie:" + fileName , "Develop");
			movie.player.SetFile(null, fileName , CriMana.Player.SetMode.New);
			movie.Play();
		}

		StartCoroutine(Playing(endAction));
	}

	private IEnumerator Playing(System.Action endAction)
	{
		// 動画再生開始判定
		if (null != movie)
		{
			bool isLoop = true;
			CriMana.Player.Status preStatus = CriMana.Player.Status.WaitPrep;

			while (isLoop)
			{
				// 一応ここでも調整しておこう
				if (preStatus != CriMana.Player.Status.Playing && movie.player.status == CriMana.Player.Status.Playing)
				{
					MovieFitScreen();
					AppDebug.Log("movieVolume:" + movieVolume , "Develop");
					movie.player.SetVolume(movieVolume);
				}

				switch (movie.player.status)
				{
					case CriMana.Player.Status.Stop:
					case CriMana.Player.Status.PlayEnd:
					case CriMana.Player.Status.Error:
						isLoop = false;
						isPlaying = false;
						break;
				}

				preStatus = movie.player.status;
				yield return null;
			}
		}

		// Also covers a null movie, where the loop never ran.
		isPlaying = false;

		// 解像度対応を有効化
		yield return null;
		// screenScaler is set only by MovieFitScreen, so if the movie never reached Playing
		// nothing is re-enabled here.
		if (null != screenScaler)
		{
			screenScaler.Init();
			screenScaler.enabled = true;
		}

		// しょうがないので2フレーム待つ
		yield return null;
		yield return null;


		// BGMの再開
		if (stoppedBgm)
		{
			ContentsBehaviour<AppAudioManager>.Instance.PlayBgm(playedBgmId);
		}

		// 後始末に調整を掛ける時はあるでしょう
		if (endAction != null)
			endAction();
	}

	/// <summary>
	/// 解像度対応するために諸調整
	/// </summary>
	private void MovieFitScreen()
	{
		AppScene appScene = AppSceneManager.CurrentScene<AppScene>();

		Canvas canvas = null;

		switch (this.currentCanvasType)
		{
			case CanvasType.MAIN_CANVAS: canvas = appScene.mainCanvas; break;
			case CanvasType.FRONT_CANVAS: canvas = appScene.frontCanvas; break;
			case CanvasType.MODAL_CANVAS: canvas = appScene.modalCanvas; break;
			default: canvas = appScene.mainCanvas; break;
		}
		
		if (null != canvas)
		{
			// 動画作成時の解像度を設定
			screenScaler = canvas.GetComponent<UGUIScreenScaler>();
			if (null != screenScaler)
			{
				Vector2 videoResolution = new Vector2(1138f, 640f);		// 動画の解像度
				float screenAspect = (float)Screen.width / (float)Screen.height;
				float videoAspect = videoResolution.x / videoResolution.y;
				
				// 端末のアス比とキャンバスのアス比を比較して、横合わせか縦合わせを調整
				if (screenAspect > videoAspect)
				{
					// Example: on a 2436x1125 screen the aspect 2.165 exceeds 1.778, so the width
					// becomes about 1386 and the reference matches the screen's shape; narrower
					// screens keep 1138x640.
					videoResolution.x *= (screenAspect / videoAspect);
				}
				
				screenScaler.Setting(UnityEngine.UI.CanvasScaler.ScaleMode.ScaleWithScreenSize,
				                   UnityEngine.UI.CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 0, videoResolution);
				
				// Playing calls Init and re-enables the scaler after the movie ends.
				screenScaler.enabled = false;		// 動画の調整が終わるまで無効化
			}
		}
	}
}
