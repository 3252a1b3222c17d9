/*
 * Covers the screen during page transitions by stepping a Graphic's alpha in Update: FadeOut moves
 * it toward 1 and FadeIn toward 0, so a full sweep takes the fade time. When the target is
 * reached, IsFading clears, and reaching 0 also hides the object. SetParamator overrides the time
 * and color until it is called again without arguments.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Syrobex
{
	/// <summary>
	/// 画面切り替えのフェード. PageManager がフェードの親の下から fadeId で探して使う.
	/// FadeOut で画面を覆い、FadeIn で覆いを外し（外し終えたら EndFadeIn でオブジェクトを隠す）、その間 IsFading.
	/// 基底はそのまま色のフェードとして働く: fadeGraphic の色の透明度を fadeTime 秒で 0 と 1 の間で動かす.
	/// 派生クラスは FadeIn / FadeOut と状態を書き換え、終わったら IsFading を戻す.
	/// </summary>
	public class FadeBase : MonoBehaviour
	{
		/// <summary>
		/// フェードの種類（fadeId）.
		/// </summary>
		public static class TYPE
		{
			public const int SIMPLE_FADE = 1;
			public const int FADE_INOUT_COLOR = 2;
		}

		[SerializeField, DisplayName("フェードID")]
		private int id = TYPE.SIMPLE_FADE;

		[SerializeField, DisplayName("覆う画像")]
		private Graphic fadeGraphic = null;

		[SerializeField, DisplayName("フェード時間（秒）")]
		private float defaultTime = 0.3f;

		[SerializeField, DisplayName("フェード色")]
		private Color defaultColor = Color.black;

		/// <summary>SetParamator で与えた時間と色（なければ設定の値）.</summary>
		private float? fadeTime;
		private Color? fadeColor;

		/// <summary>基底の色のフェードが進行中か.</summary>
		private bool isColorFading;

		/// <summary>覆っている割合（0: 見えている, 1: 覆っている）と目標.</summary>
		private float coverRate;
		private float targetRate;

		/// <summary>フェード中か.</summary>
		public bool IsFading { get; protected set; }

		public virtual int fadeId
		{
			get { return id; }
		}

		/// <summary>覆いを外し終えているか.</summary>
		public virtual bool isIN
		{
			get { return !IsFading && coverRate <= 0f; }
		}

		/// <summary>覆い終えているか.</summary>
		public virtual bool isOUT
		{
			get { return !IsFading && coverRate >= 1f; }
		}

		/// <summary>
		/// フェードの時間（秒）と色. 引数なしなら設定どおりに戻す.
		/// </summary>
		public virtual void SetParamator(params object[] args)
		{
			// args[0] may be any numeric value that Convert accepts, while args[1] must be a boxed
			// Color or the cast throws.
			fadeTime = (0 < args.Length) ? System.Convert.ToSingle(args[0]) : (float?)null;
			fadeColor = (1 < args.Length) ? (Color)args[1] : (Color?)null;
		}

		/// <summary>
		/// 覆いを外す.
		/// </summary>
		public virtual void FadeIn()
		{
			Begin(0f);
		}

		/// <summary>
		/// 画面を覆う.
		/// </summary>
		public virtual void FadeOut()
		{
			Begin(1f);
		}

		/// <summary>
		/// 覆いを外し終えたときの後始末: オブジェクトを隠す.
		/// </summary>
		protected void EndFadeIn()
		{
			gameObject.SafeActive(false);
		}

		private void Begin(float rate)
		{
			gameObject.SafeActive(true);
			targetRate = rate;
			IsFading = true;
			isColorFading = true;
			// A time of zero or less jumps straight to the target, so Update never divides by it;
			// otherwise the current rate is reapplied, which ends at once if it already equals the
			// target.
			float time = fadeTime ?? defaultTime;
			Apply((time <= 0f) ? rate : coverRate);
		}

		void Update()
		{
			if (isColorFading)
			{
				// Each frame moves deltaTime/time of the whole 0 to 1 range; with time 0.3 at 60
				// fps that is about 0.056 per frame, so a full sweep takes 18 frames.
				Apply(Mathf.MoveTowards(coverRate, targetRate, Time.deltaTime / (fadeTime ?? defaultTime)));
			}
		}

		private void Apply(float rate)
		{
			coverRate = rate;
			if (null != fadeGraphic)
			{
				var color = fadeColor ?? defaultColor;
				// The color's own alpha is scaled by the rate, so a half-transparent color never
				// covers more than half.
				color.a *= coverRate;
				fadeGraphic.color = color;
			}
			// MoveTowards lands exactly on the target, so this equality is what ends the fade.
			if (coverRate == targetRate)
			{
				isColorFading = false;
				IsFading = false;
				if (coverRate <= 0f)
				{
					EndFadeIn();
				}
			}
		}
	}
}
