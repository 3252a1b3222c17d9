/*
 * Debug menu that mirrors MusicOptionData settings on three sliders. SetDefaultValue reads the
 * current options into the sliders on Awake and again in InitDebugToolMenu, and the Change methods
 * convert slider positions back. CloseMenu commits game speed and auto-play through CommitValue,
 * then runs the stored callback and destroys the object.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class DebugGameToolMenu : MonoBehaviour {

	public Slider gameSpeedSlider;
	public Slider AutoPlaySlider;
	public Slider skillRateSlider;
	private Action callback;

	private void Awake () {
		SetDefaultValue();
	}
	
	public void InitDebugToolMenu(Action action) {
		callback = action;
		SetDefaultValue();
	}

	private void SetDefaultValue() {
		
		if(gameSpeedSlider != null) {
			float speed = MusicOptionData.gameSpeed;
			float setValue = 1.0f;
			// Inverse of ChangeGameSpeed. Speeds above 1 map onto slider 0.5..1, so speed 3 gives
			// (3+1)/4 = 1.0. Speeds up to 1 map onto 0..0.5, so speed 0.75 gives 2*0.75-1.5 = 0.
			if(speed > 1.0f) {
				setValue = (speed + 1) / 4;
			} else {
				setValue = 2 * speed - 1.5f;
			}
			gameSpeedSlider.value = setValue;
		}

		if(AutoPlaySlider != null) {
			switch(MusicOptionData.autoPlayQuality) {
				case OtoJudge.QUALITY.GREAT : AutoPlaySlider.value = 3; break;
				case OtoJudge.QUALITY.GOOD : AutoPlaySlider.value = 2; break;
				case OtoJudge.QUALITY.BAD : AutoPlaySlider.value = 1; break;
				default : AutoPlaySlider.value = 0; break;
			}
		}

		if(skillRateSlider) {
			skillRateSlider.value = ((float)MusicOptionData.skillEmitRate/10);
		}
	}

	private void CommitValue() {
		if(gameSpeedSlider != null) {
			ChangeGameSpeed(gameSpeedSlider.value);
		}

		if(AutoPlaySlider != null) {
			ChangeAutoPlay(AutoPlaySlider.value);
		}
	}

	public void ChangeGameSpeed(float value) {
		float setValue = (value - 0.5f);
		float speed = 1;
		// Slider 0.5 is speed 1. The upper half scales by 4, so 1.0 gives 3, and the lower half by
		// 0.5, so 0 gives 0.75.
		if(setValue >= 0) {
			speed = 1 + setValue * 4.0f;
		} else {
			speed = 1 + setValue * 0.5f;
		}
		MusicOptionData.gameSpeed  = speed;
	}

	public void ChangeMarkerSpeed(float value) {
		Cache.kvsOption.markerSpeed = value;
	}

	public void ChangeAutoPlay(float value) {
		switch((int)value) {
			case 0 : MusicOptionData.autoPlayQuality = OtoJudge.QUALITY.IGNORED; 
				break;
			case 1 : MusicOptionData.autoPlayQuality = OtoJudge.QUALITY.BAD; break;
			case 2 : MusicOptionData.autoPlayQuality = OtoJudge.QUALITY.GOOD; break;
			case 3 : MusicOptionData.autoPlayQuality = OtoJudge.QUALITY.GREAT; break;
		}

		// Perfect-tap mode is on for every auto-play level except IGNORED; a slider value outside
		// 0..3 leaves the quality as it was but still sets this.
		OtoGameRunner.Instance.Game.Stage.Conf.isPerfectTapMode = !(MusicOptionData.autoPlayQuality == OtoJudge.QUALITY.IGNORED);
	}

	public void ChangeSkillEmitRate(float value) {
		// Truncates: slider 0.37 stores 3, which SetDefaultValue shows back as 0.3.
		MusicOptionData.skillEmitRate = (int)(value * 10);
        UnityEngine.Debug.Log(MusicOptionData.skillEmitRate);
	}

	public void CloseMenu() {
		CommitValue();
		if(callback != null) {
			callback();
		}
		Destroy(this.gameObject);
	}
}
