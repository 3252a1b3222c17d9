/*
 * Fades a CanvasGroup's alpha linearly over a set time. FadeIn or FadeOut records the current
 * alpha as the start and arms the fade. Each Update then adds or subtracts elapsed/fadeTime from
 * that start until alpha reaches 0 or 1, where it is clamped and the fade stops. Raycasts are
 * blocked only while alpha is at or above 1.
 */
using UnityEngine;

public class CanvasFade : MonoBehaviour {

	public CanvasGroup canvasGroup;

	[SerializeField] private float fadeInTime;
	[SerializeField] private float fadeOutTime;

	private float diff;
	private float fadeTime;
	private float startAlpha;
	private bool isfadeStart;

	private bool isFadeIn = true;

	public void Update() {
		if(!isfadeStart) return;

		// Example: starting at alpha 0.4 with fadeTime 2, after 1 second this returns 0.5, giving
		// alpha 0.9 on a fade in or -0.1 (clamped to 0) on a fade out.
		float lerpValue = LinearInterpolation();
		if (isFadeIn)
			CanvasAlphaSetting(startAlpha + lerpValue);
		else
			CanvasAlphaSetting(startAlpha - lerpValue);

		CanvasAlphaOverManage();
	}

	private void CanvasAlphaSetting(float alpha) {
		canvasGroup.alpha = alpha;
		canvasGroup.blocksRaycasts = (alpha >= 1.0f);
	}

	private void CanvasAlphaOverManage() {
		if(canvasGroup.alpha <= 0f) {
			CanvasAlphaSetting(0f);
			isfadeStart = false;
		}
		else if(canvasGroup.alpha >= 1f) {
			CanvasAlphaSetting(1f);
			isfadeStart = false;
		}
	}

	public void FadeIn() {
		FadeStartSetting(fadeInTime, true);
	}

	public void FadeIn(float time) {
		FadeStartSetting(time, true);
	}

	public void FadeOut() {
		FadeStartSetting(fadeOutTime, false);
	}

	public void FadeOut(float time) {
		FadeStartSetting(time, false);
	}

	private void FadeStartSetting(float fadeTime, bool isFadeIn) {
		this.diff = 0f;
		this.fadeTime = fadeTime;
		this.startAlpha = canvasGroup.alpha;
		this.isfadeStart = true;
		this.isFadeIn = isFadeIn;
	}

	private float LinearInterpolation() {
		diff += Time.deltaTime;
		return diff / fadeTime;
	}
}
