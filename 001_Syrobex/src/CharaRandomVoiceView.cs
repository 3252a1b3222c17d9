/*
 * Shows a character image and plays a random voice line when it is tapped.
 * InitCharaCostumeWithVoiceType loads the costume prefab, stores the character and voice type, and
 * starts downloading that type's voices. Taps then call PlayRandomVoice, or a custom action if one
 * was given. The voicePlaying flag, set with the mouth animation and cleared by the playback
 * callback, keeps voices from overlapping.
 */
using UnityEngine;

/// <summary>
/// CharaRandomVoiceView
/// </summary>
public class CharaRandomVoiceView : PrefabBehaviour {

	[SerializeField]
	[DisplayName("キャラroot")]
	private Transform charaRoot = null;

	[SerializeField]
	[DisplayName("つぶやきWindow")]
	private TalkWindowView talkWindowView = null;

	[SerializeField]
	[DisplayName("キャラタップ")]
	private ButtonComponent charaTap = null;

	/// <summary>
	/// This is the currently shown costume instance. It is replaced when a new prefab finishes
	/// loading.
	/// </summary>
	private CharaImageView charaImageView = null;

	private MstCharaData currentChara = null;

	private int voiceType;

	/// <summary>
	/// When true, PlayRandomVoice does nothing.
	/// </summary>
	public bool stopVoice = false;

	private System.Action buttonAction = null;


	void Awake()
	{
		charaTap.SetBtnInit(OnCharaTapped, true);
	}

	private bool voicePlaying = false;

	private bool showTalkWindow = true;

	public void InitCharaWithVoiceType(MstCharaData charaData, int voiceType, bool showTalkWindow = true)
	{
		InitCharaCostumeWithVoiceType(charaData, charaData.defaultCharaPrefabPath, voiceType, showTalkWindow);
	}

	public void InitCharaCostumeWithVoiceType(MstCharaData charaData, string costumePrefab, int voiceType, bool showTalkWindow = true, System.Action action = null)
	{
		if (charaData == null)
		{
			return;
		}
		currentChara = charaData;

		this.voiceType = voiceType;
		this.showTalkWindow = showTalkWindow;
		this.buttonAction = action;

		// The old image is destroyed only once the new one has loaded. A failed load keeps the
		// previous costume on screen.
		Load<CharaImageView>(costumePrefab, charaRoot.transform, (_view) => {
			if (null != _view) {
				if (null != charaImageView)
				{
					Destroy(charaImageView.gameObject);
					charaImageView = null;
				}
				charaImageView = _view;
				charaImageView.ViewWillApper();
			}
		});
		// Downloads every voice of this type for the character, so later random picks can play.
		VoiceUtility.DownloadVoiceData(currentChara.charaId,
									   Cache.mst.GetVoiceListByTypeAll(currentChara.charaId, voiceType));
	}

	private void OnCharaTapped()
	{
		// A supplied action replaces the random voice completely.
		if (buttonAction == null)
		{
			PlayRandomVoice();
		}
		else
		{
			buttonAction.Invoke();
		}
	}

	public void PlayRandomVoice()
	{
		if (voicePlaying || stopVoice)
		{
			return;
		}

		if (currentChara != null)
		{
			// Picks one voice at random from the list for the type. A null result, such as when no
			// voice exists, ends here.
			var voice = SystemUtility.GetRandomValueFromArray(Cache.mst.GetVoiceListByTypeAll(currentChara.charaId, voiceType));
			if (voice == null)
			{
				return;
			}

			// Stops any voice already playing before starting the new one.
			ContentsBehaviour<AppAudioManager>.Instance.StopVoice();

			if (null != charaImageView)
			{
				charaImageView.PlayMouthAnimation(true);
				// The flag is raised only when a character image exists. Without one, taps are not
				// blocked while a voice plays.
				voicePlaying = true;
			}
			// The completion callback stops the mouth animation and clears the flag, so the next
			// tap can play again.
			AppAudioManager.PlayVoice(currentChara, voice, () => {
				if (null != charaImageView)
				{
					charaImageView.PlayMouthAnimation(false);
				}
				voicePlaying = false;
			});
		
			if (null != talkWindowView)
			{
				// The subtitle window opens only if it is not already showing and Init allowed it.
				if (!talkWindowView.IsEnable && showTalkWindow)
				{
					talkWindowView.Play(voice.text, currentChara.charaName, currentChara.signatureColor);
				}
			}
			 
		}
	}

	public void StopVoice()
	{
		// Stops only a voice this view started, as tracked by voicePlaying.
		if (voicePlaying)
		{
			ContentsBehaviour<AppAudioManager>.Instance.StopVoice();
		}
	}

	/// <summary>
	/// Switches the character and type and plays at once. No image is loaded and no voices are
	/// downloaded.
	/// </summary>
	public void PlayVoice(MstCharaData charaData, int voiceType)
	{
		this.voiceType = voiceType;
		this.currentChara = charaData;

		PlayRandomVoice();
	}

	public void ResetVoice(MstCharaData charaData, int voiceType)
	{
		// Updates the character and voice type for later taps without playing anything.
		this.voiceType = voiceType;
		this.currentChara = charaData;
	}
}
