/*
 * Shows one row of the voice list: the voice text, a play or wait icon and an optional New marker,
 * and reports taps to the owning list by passing itself. SetData stores the MstVoiceData that the
 * owner reads back through mVoiceData. ChangePlayStateIcon switches the icons and the scrolling of
 * the text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラプロフィールの内、ボイスリストプロフィールのリストView.
/// キャラ秘密プロフィールのリストの一つの項目. 
/// ボイスを再生したときの表示を制御
/// </summary>
public class CharaVoiceListView : PrefabBehaviour
{
    [SerializeField]
    [DisplayName("ボイス名")]
    ScrollText voiceText;

    [SerializeField]
    private ButtonComponent button;

    [SerializeField]
    private GameObject objWaitIcon;
    [SerializeField]
    private GameObject objPlayIcon;

    [SerializeField]
    private GameObject objNewIcon;

    private Action<CharaVoiceListView> pushAction;

	/// <summary>Gets the m voice data.</summary>
	/// <value>The m voice data.</value>
	public MstVoiceData mVoiceData { get; private set; }

    void Awake()
    {
        button.SetBtnInit(OnButton);

        if (null != objNewIcon)
        {
            objNewIcon.SafeActive(false);
        }
    }

    /// <summary>
    /// 初期化、データ反映
    /// </summary>
    /// <param name="voiceData">Voice data.</param>
    /// <param name="pushVoiceActon">Push voice action.</param>
    public void SetData(MstVoiceData voiceData, Action<CharaVoiceListView> pushVoiceActon)
    {
		this.mVoiceData = voiceData;
		this.pushAction = pushVoiceActon;

		// Line breaks are removed so the text shows on one line.
		voiceText.SetLabel(voiceData.text.Replace(Environment.NewLine, string.Empty));
        button.Enable();

        if (null != objNewIcon)
        {
            // The New marker follows the user cache's new-voice state for this voiceId.
            objNewIcon.SafeActive(Cache.user.isNewVoice(voiceData.voiceId));
        }
    }
    

    void OnButton()
    {
        if (pushAction != null)
        {
            pushAction(this);

            if (null != objNewIcon)
            {
                objNewIcon.SafeActive(false);
            }
        }
    }

    /// <summary>ボイス再生アイコンの切り替え</summary>
    public void ChangePlayStateIcon(bool isPlaying)
    {
        objPlayIcon.SafeActive(isPlaying);
        objWaitIcon.SafeActive(!isPlaying);

        // The scrolling text runs only while playing; when playback stops, ResetCommand is called
        // on it.
        voiceText.enabled = isPlaying;

        if (!isPlaying)
        {
            voiceText.ResetCommand();
        }
    }

    public void SetThemeColor(Color col)
    {
        voiceText.SetColor(col);
    }
}
