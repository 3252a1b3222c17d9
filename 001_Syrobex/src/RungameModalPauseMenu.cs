/*
 * Runs the run-game pause modal, which shows stage info and lets the player set music, tap and
 * voice volume and note timing. InitPauseMenu opens it: it wires the buttons, loads the stored
 * volume options into the sliders and starts the open animation two frames later. OK, cancel or
 * Escape plays the close animation, writes the slider values back to the options and calls the
 * chosen callback after 0.25 seconds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RungameModalPauseMenu : ModalController
{
	[SerializeField]
	private LiveDataView liveDataView;

	[SerializeField]
	private Text musicVolumeText;

	[SerializeField]
	private Slider musicVolumeSlider;

	[SerializeField]
	private Text tapVolumeText;

	[SerializeField]
	private Slider tapVolumeSlider;

	[SerializeField]
	private Text voiceVolumeText;

	[SerializeField]
	private Slider voiceVolumeSlider;

	[SerializeField]
	private OtoTimingSlider timingSlider;

	[SerializeField]
	[DisplayName("TAP音再生ボタン")]
	private ButtonComponent playTapButton;

	private Action okAction;

	private Action cancelAction;

	public void InitPauseMenu(MstLiveData playingStage, Action actionOk, Action actionCancel)
	{
		this.animatorModal.Update(1f);
		this.playTapButton.SetBtnInit(new Action(this.OnButtonPlayTap), true);
		base.gameObject.SetActive(true);
		base.enabled = true;
		if (playingStage != null && this.liveDataView != null)
		{
			this.liveDataView.InitLiveDataView(playingStage, null);
		}
		this.okAction = actionOk;
		if (this.decideButton != null)
		{
			this.decideButton.SetBtnInit(actionOk, true);
			// A null callback leaves its button disabled, so no press can invoke it.
			bool state = actionOk != null;
			this.decideButton.State = state;
			this.decideButton.enabled = state;
		}
		this.cancelAction = actionCancel;
		if (this.cancelButton != null)
		{
			this.cancelButton.SetBtnInit(actionCancel, true);
			bool state2 = actionCancel != null;
			this.cancelButton.State = state2;
			this.cancelButton.enabled = state2;
		}
		if (this.tapVolumeSlider)
		{
			// Options hold volume as a 0 to 1 fraction, scaled here to the slider range: 0.6 with
			// maxValue 100 sets the slider to 60. The label casts to int, so 59.7 reads 59.
			this.tapVolumeSlider.value = Cache.kvsOption.atractionSeVolume * this.tapVolumeSlider.maxValue;
			this.tapVolumeText.SetLabel((int)this.tapVolumeSlider.value);
		}
		if (this.musicVolumeSlider)
		{
			this.musicVolumeSlider.value = Cache.kvsOption.atractionBgmVolume * this.musicVolumeSlider.maxValue;
			this.musicVolumeText.SetLabel((int)this.musicVolumeSlider.value);
		}
		if (this.voiceVolumeSlider)
		{
			this.voiceVolumeSlider.value = Cache.kvsOption.atractionVoiceVolume * this.voiceVolumeSlider.maxValue;
			this.voiceVolumeText.SetLabel((int)this.voiceVolumeSlider.value);
		}
		if (this.timingSlider != null)
		{
			this.timingSlider.InitValue();
		}
		// The open state, ModalFlg 1, is set two frames later; both close paths set 2.
		base.CallbackWaitForFrame(delegate
		{
			this.animatorModal.SetInteger("ModalFlg", 1);
		}, 2);
	}

	public void OnPushOk()
	{
		// Disabling the component stops Update, so Escape cannot trigger OK again while the close
		// animation runs.
		base.enabled = false;
		AppDebug.Log("OnPushOk", "Develop");
		this.animatorModal.SetInteger("ModalFlg", 2);
		this.CommitValue();
		base.CallbackWaitForSeconds(this.okAction, 0.25f);
	}

	/// <summary>
	/// Like OK, cancel disables the component and also keeps the slider values.
	/// </summary>
	public void OnPushCancel()
	{
		base.enabled = false;
		AppDebug.Log("OnPushCancel", "Develop");
		this.animatorModal.SetInteger("ModalFlg", 2);
		this.CommitValue();
		base.CallbackWaitForSeconds(this.cancelAction, 0.25f);
	}

	private void CommitValue()
	{
		if (this.tapVolumeSlider)
		{
			// Dividing by maxValue reverses the scaling done in InitPauseMenu, so 60 of 100 is
			// stored as 0.6.
			Cache.kvsOption.atractionSeVolume = this.tapVolumeSlider.value / this.tapVolumeSlider.maxValue;
		}
		if (this.musicVolumeSlider)
		{
			Cache.kvsOption.atractionBgmVolume = this.musicVolumeSlider.value / this.musicVolumeSlider.maxValue;
		}
		if (this.voiceVolumeSlider)
		{
			Cache.kvsOption.atractionVoiceVolume = this.voiceVolumeSlider.value / this.voiceVolumeSlider.maxValue;
		}
	}

	/// <summary>
	/// Each Change method writes the option at once instead of waiting for CommitValue. Unlike
	/// CommitValue, it needs its slider and label to be assigned.
	/// </summary>
	public void ChangeMusicVolume()
	{
		Cache.kvsOption.atractionBgmVolume = this.musicVolumeSlider.value / this.musicVolumeSlider.maxValue;
		this.musicVolumeText.SetLabel((int)this.musicVolumeSlider.value);
	}

	public void ChangeSeVolume()
	{
		Cache.kvsOption.atractionSeVolume = this.tapVolumeSlider.value / this.tapVolumeSlider.maxValue;
		this.tapVolumeText.SetLabel((int)this.tapVolumeSlider.value);
	}

	public void ChangeVoiceVolume()
	{
		Cache.kvsOption.atractionVoiceVolume = this.voiceVolumeSlider.value / this.voiceVolumeSlider.maxValue;
		this.voiceVolumeText.SetLabel((int)this.voiceVolumeSlider.value);
	}

	private void OnButtonPlayTap()
	{
		// Plays the TAP sound effect through the running game instance.
		RunGame.instance.PlaySe(OtoGameSe.SE_TYPE.TAP);
	}

	private void Update()
	{
		// Escape closes the menu as OK, not cancel, so okAction runs.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			this.OnPushOk();
		}
	}
}
