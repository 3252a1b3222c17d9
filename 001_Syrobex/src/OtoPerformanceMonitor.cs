/*
 * Measures frame rate over intervals of UpdateInterval real-time seconds by counting Update and
 * FixedUpdate calls, and resets the counters after each result. FixedUpdate keeps the ideal rate,
 * and Update computes _fps with the selected UPDATE_METHOD. Two label helpers draw _fps in a
 * colour band and show the last performance difference from SBR_Main in beats, seconds and frames.
 */
using UnityEngine;

/// <summary>
/// パフォーマンスを計測するためのクラス.
/// </summary>
public class OtoPerformanceMonitor : MonoBehaviour
{
	/// <summary>
	/// FPS算出方式の定義.
	/// </summary>
	public enum UPDATE_METHOD
	{
		/// <summary>
		/// FixedUpdate発行回数とUpdate発行回数の比率による
		/// FPS逓減防止策つき計算(実測にはやや不向き).
		/// </summary>
		PER_FRAMECOUNT,

		/// <summary>
		/// 直接計測による方式(強引すぎて実測では精度9割.
		/// 間隔が密なので誰かが割り込むと影響を受ける).
		/// </summary>
		PER_INTERVAL
	}

	/// <summary>
	/// FPS方式の指定を行う.
	/// </summary>
	public UPDATE_METHOD UpdateMethod;

	/// <summary>
	/// 何フレーム毎に再計算をするか.
	/// </summary>
	public int UpdatePerFrame = 15;

	/// <summary>
	/// 実計測経過.
	/// </summary>
	protected float _passedInThisInterval;

	/// <summary>
	/// Updateが呼ばれた回数.
	/// </summary>
	protected int _framePerInterval;

	/// <summary>
	/// Unity公認のFixedUpdateについて発行した回数.
	/// </summary>
	protected int _fixedFramePerInterval;

	/// <summary>
	/// 現在のFPS数.
	/// </summary>
	protected float _fps;

	/// <summary>
	/// 理想値FPS.
	/// </summary>
	public float _idealFps = 0.0f;

	/// <summary>
	/// FPSの値を計算し直す間隔(秒).
	/// </summary>
	public float UpdateInterval = 0.25F;

	/// <summary>
	/// ラベル表示位置(FPS).
	/// </summary>
	protected Rect _labelRect0;

	/// <summary>
	/// ラベル表示位置(Beat).
	/// </summary>
	protected Rect _labelRect1;

	/// <summary>
	/// ラベル表示位置(Sec).
	/// </summary>
	protected Rect _labelRect2;

	/// <summary>
	/// ラベル表示位置(Frames).
	/// </summary>
	protected Rect _labelRect3;

    /// <summary>
    /// Labels sit 10 pixels from the left edge: the FPS label at the top and the beat, second and
    /// frame labels at y 116, 128 and 140, each 64 by 20.
    /// </summary>
    private void Start()
    {
		Vector2 point = new Vector2(0, 0);
		Vector2 adjust = new Vector2(10, 0);
		Vector2 pos = point + adjust;

		this._labelRect0 = new Rect(pos.x, pos.y, 64, 20);
		this._labelRect1 = new Rect(pos.x, pos.y + 116, 64, 20);
		this._labelRect2 = new Rect(pos.x, pos.y + 116 + 12, 64, 20);
		this._labelRect3 = new Rect(pos.x, pos.y + 116 + 24, 64, 20);

		this._fixedFramePerInterval = 0;
		this._framePerInterval = 0;
		this._passedInThisInterval = 0F;
    }

    /// <summary>
    /// Unityの公認メソッド、固定間隔で呼ばれる.
    /// </summary>
    private void FixedUpdate()
    {
		// 公認割り込みの回数を収集
		++this._fixedFramePerInterval;

		// FPSを更新(デバッグ用)
		this._idealFps = 1F / (Time.fixedDeltaTime / Time.timeScale);
    }

	/// <summary>
	/// Unity公認メソッド、毎フレーム呼ばれる.
	/// ここでFPS値を割り出し、モニタやログ出力とか外部参照に供する.
	/// </summary>
	private void Update()
    {
		// This frame is counted before the check, so every completed interval has at least one
		// Update in it.
		++this._framePerInterval;

		// 直接計測的な方式での経過時間を測定
		this._passedInThisInterval += Time.unscaledDeltaTime;

		// (今までの数字を全て使って)一区切りや間隔に達した場合
		if (this._passedInThisInterval >= this.UpdateInterval)
        {
			switch ( this.UpdateMethod )
			{
				// FPSをただの秒間フレーム数としてではなく、誤差修正も含んだ結果を割り出して出す(いくらか補正してます的な)
				case UPDATE_METHOD.PER_FRAMECOUNT:
					// Example: fixedDeltaTime 0.02 at time scale 1 gives an ideal 50, and 15
					// Updates against 12 FixedUpdates gives 50 * 15 / 12 = 62.5. If no FixedUpdate
					// ran in the interval, the float division yields Infinity.
					this._fps = this._idealFps * ((float)this._framePerInterval / (float)this._fixedFramePerInterval);
					break;

				// FPSを実フレーム数と、その経過時間で秒割りにした直接計測的数を算出。
				case UPDATE_METHOD.PER_INTERVAL:
					// Example: 15 frames over 0.26 unscaled seconds gives about 57.7.
					this._fps = (this._framePerInterval / this._passedInThisInterval);
					break;
				default:
					break;
            }
			

			// まとめて完了(?)したタイミングで、フレーム数と経過時間とゼロにリセットし、次回計測へ。
			this._fixedFramePerInterval = 0;
			// Time past UpdateInterval is dropped, not carried into the next interval.
			this._framePerInterval = 0;
			this._passedInThisInterval = 0F;
		}
    }

    /// <summary>
    /// FPSのラベルを表示する.
    /// </summary>
    private void ShowFpsLabel()
    {
		var fpsLabelStyle = new GUIStyle();
		Color drawColor;

		// 赤→橙→黄→緑でプレイに推奨されるレベルを定義している
		Color intermediateColor = (Color.red + Color.yellow) / 2f;

		// Example: 45 FPS falls into the green band, and anything from 57 upward is drawn white.
		if ( this._fps < 15F ) {
			drawColor = Color.red;
		} else if ( this._fps < 20F ) {
			drawColor = intermediateColor;
		} else if ( this._fps < 30F ) {
			drawColor = Color.yellow;
		} else if ( this._fps < 57F ) {
			drawColor = Color.green;
		} else {
		    drawColor = Color.white;
		}

		fpsLabelStyle.normal.textColor = drawColor;
		string fpsname = string.Format("{0:F2} FPS", _fps);
        GUI.Label(this._labelRect0, fpsname, fpsLabelStyle);
    }

    /// <summary>
    /// 譜面のズレ計測ラベルを表示する.
    /// </summary>
    private void ShowMusicalPerformanceLabel()
    {
        SBR_Main main = SBR_Main.Instance;

		var fpsLabelStyle = new GUIStyle();
        fpsLabelStyle.normal.textColor = Color.white;

        float beatSec = 1.0f; // = 60秒 / BPM = 4分音符一個の長さ
        if (main && main.game != null && main.game.beatClock != null)
        {
            // MicrosecPerBeat 500000 gives 0.5 seconds per beat. Without a running game, the
            // 1-second fallback makes the beat figure equal the seconds figure.
            beatSec = (float)main.game.beatClock.Tempo.MicrosecPerBeat / 1000000f;
        }

        float lastDiff = main.LastPerformanceDiff;
        float lastDiffInBeats = lastDiff / beatSec;
        // Frames assume 60 per second. A difference of 0.05 seconds reads 3.00 frames and, at 0.5
        // seconds per beat, 0.10 beats.
        float lastDiffInFrames = lastDiff / (1f / 60f); // 1フレーム 60分の １秒

        // Width 6 with an explicit sign and two decimals, e.g. " +0.10 BEAT".
        string beatMsg = string.Format("{0,6:+0.00;-0.00} BEAT", lastDiffInBeats);
        string secMsg = string.Format("{0,6:+0.00;-0.00} SEC", lastDiff);
        string frameMsg = string.Format("{0,6:+0.00;-0.00} Frames", lastDiffInFrames);

        GUI.Label(this._labelRect1, beatMsg, fpsLabelStyle);
        GUI.Label(this._labelRect2, secMsg, fpsLabelStyle);
        GUI.Label(this._labelRect3, frameMsg, fpsLabelStyle);
    }
}
