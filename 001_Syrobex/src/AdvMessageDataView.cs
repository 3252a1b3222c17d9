/*
 * Shows one line of adventure dialogue. Either Init fills the view from a sequence record or from
 * a plain string, sets the name plate and colors, and hands the text to one of two typewriter
 * effects chosen by balloon type. OnFinishTypeWriter, called when typing ends, raises isEndText
 * and the animator's EndText bool. After OnVoicePlayBack starts a voice, Update watches the voice
 * audio source and turns the voice icon off once playback stops. In log mode, typing is flagged to
 * skip, the input-wait marker hides and the button collider shows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class AdvMessageDataView : PrefabBehaviour
{

    // ネームプレートの文言
    public Text lblName;
    
    /// <summary>
    /// Set by OnFinishTypeWriter or by hiding through Display(false); cleared by each Init and by
    /// Reset.
    /// </summary>
    public bool isEndText { get; private set; }
    
    public GameObject objNamePlate;
    public Image spNamePlateBg;
    /// <summary>
    /// True for balloon type 2; decides which typewriter SkipTypeWrite finishes.
    /// </summary>
    public bool isTypeLoud = false;
    public UGUITypeWriterEffect typeWriterNormal;
    public UGUITypeWriterEffect typeWriterLoud;

    public GameObject objButtonCollider;
    public ButtonComponent closeLogModeBtn;

    public SpriteSwitchingComponent spVoiceIcon;
    public Animator messageAnim;
    public GameObject objInputWait;

    /// <summary>
    /// Voice name from the sequence; OnVoicePlayBack plays it only if it parses as an integer voice
    /// id.
    /// </summary>
    public string cureName;
    public bool isVoice = false;
    /// <summary>
    /// Character whose voice data OnVoicePlayBack looks up.
    /// </summary>
    int charaId = 0;

    /// <summary>
    /// Set to PLAY by OnVoicePlayBack and moved to END by Update once the voice source stops.
    /// </summary>
    public DEFINE_ADVENTURE.VOICE_STATE voiceState = DEFINE_ADVENTURE.VOICE_STATE.STOP;

    //private
    string nowColorText = string.Empty;
    /// <summary>
    /// Position saved when a shake starts and restored when that shake is stopped.
    /// </summary>
    Vector3 defaultPosition = new Vector3(0, 0, 0);

    bool isLog = false;

    void Start()
    {
    }

    public void Update()
    {
        // Polled every frame, but it acts only when the icon exists and a voice was started. The
        // first frame the voice channel is not playing, it marks the voice ended and switches the
        // icon image off.
        if (null != spVoiceIcon)
        {
            if (voiceState == DEFINE_ADVENTURE.VOICE_STATE.PLAY)
            {
                var adudioSource = ContentsBehaviour<AppAudioManager>.Instance.GetSource(AppAudioManager.AUDIO_TYPE.VOICE);
                if (null != adudioSource)
                {
                    if (adudioSource.isPlaying == false)
                    {
                        voiceState = DEFINE_ADVENTURE.VOICE_STATE.END;
                        spVoiceIcon.SetViewSpriteImage(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// シーン情報からセット
    /// </summary>
    /// <param name="mScene"></param>
    public void Init(MstAdvSequenceData mScene, bool isLog = false)
    {
        if (null != messageAnim)
        {
            // Rebind returns the animator to its default state before the EndText bool is cleared
            // for the new line.
            messageAnim.Rebind();
        }
        this.isLog = isLog;
        isEndText = false;
        if (null != messageAnim)
        {
            messageAnim.SetBool("EndText", isEndText);
        }
        cureName = mScene.voiceName;
        // A sequence counts as voiced whenever it has a non-empty voice name.
        isVoice = !string.IsNullOrEmpty(cureName);
        charaId = mScene.charaId;
        // Log entries hide the input-wait marker and show the button collider; live lines do the
        // opposite.
        objInputWait.SafeActive(!this.isLog);
        objButtonCollider.SafeActive(isLog);

        // テキスト
        string format = mScene.message;
        // The message is a format string whose {0} takes the user name, e.g. "Hi {0}" with user
        // name "P" becomes "Hi P".
        string message = string.Format(format, mScene.userName);

        // キャラ名
        Color plateColor = new Color();
        // Plate color starts as transparent black. It takes the character's signature color when
        // the master has that id, or black if the lookup returns null. A namePlateColor that
        // parses as an HTML color overrides both.
        if (Cache.mst.chara.ContainsKey(mScene.charaId))
        {
            var chara = Cache.mst.GetCharaData(mScene.charaId);
            plateColor = chara != null ? chara.signatureColor : Color.black;
        }
        if (!string.IsNullOrEmpty(mScene.namePlateColor))
        {
            Color parseColor;
            var isParse = ColorUtility.TryParseHtmlString(mScene.namePlateColor, out parseColor);
            if (isParse)
            {
                plateColor = parseColor;
            }
        }
        SetActorName(mScene.actorName, mScene.userName, plateColor);
        var isAddPlayIcon = isVoice;
        DisplayMessage(message, isAddPlayIcon, mScene.balloonType, mScene.textColor);
    }

    /// <summary>
    /// Plain text with no speaker or voice: the name plate is hidden, and the default balloon and
    /// text color apply. Unlike the sequence overload, the animator is not rebound.
    /// </summary>
    public void Init(string message, bool isLog = false)
    {
        isVoice = false;
        cureName = string.Empty;
        this.isLog = isLog;
        objInputWait.SafeActive(!this.isLog);
        objButtonCollider.SafeActive(isLog);
        isEndText = false;
        if (null != messageAnim)
        {
            messageAnim.SetBool("EndText", isEndText);
        }
        SetActorName(string.Empty, string.Empty, Color.white);
        DisplayMessage(message, false);
    }

    void DisplayMessage(string text, bool dispVoiceIcon = false, int balloonType = 1, string colorText = "#282828FF")
    {
        UtilComponent.SetActive(spVoiceIcon, dispVoiceIcon);
        SetBalloonType(balloonType);
        string format = null;
        // When colorText differs from the last applied color and parses, it becomes the text color
        // of both typewriters and is remembered. If it does not parse, the text is wrapped in a
        // rich-text color tag and nowColorText stays unchanged. When it equals the last applied
        // color, the text is used as it is.
        if (colorText != nowColorText)
        {
            Color outColor = Color.black;
            bool isParse = ColorUtility.TryParseHtmlString(colorText, out outColor);
            if (isParse)
            {
                nowColorText = colorText;
                if (null != typeWriterLoud)
                {
                    typeWriterLoud.mText.color = outColor;
                }
                if (null != typeWriterNormal)
                {
                    typeWriterNormal.mText.color = outColor;
                }
                format = text;
            }
            else
            {
                format = string.Format("<color={0}>{1}</color>", colorText, text);
            }
        }
        else
        {
            format = text;
        }

        // Balloon type 2 selects the loud typewriter; any other value selects the normal one,
        // matching SetBalloonType.
        isTypeLoud = (balloonType == 2);
        var type = isTypeLoud ? typeWriterLoud : typeWriterNormal;
        if (null != type)
        {
            // Speed is taken from the stored options on every line, overriding any value set by
            // InitTextSpeed.
            type.charsPerSecond = Cache.kvsOption.GetCharasPerSeconds();
            type.SetLabel(format);
            type.skip = this.isLog;
        }
    }

    // コールバック

    public void OnFinishTypeWriter()
    {
        // Called when typing completes; mirrors the flag into the animator's EndText bool.
        isEndText = true;
        if (null != messageAnim)
        {
            messageAnim.SetBool("EndText", isEndText);
        }
    }

    // 初期化

    public void InitTextSpeed(int textSpeed)
    {
        // Gives both typewriters the same speed, so switching balloon type keeps the pace until
        // the next DisplayMessage.
        typeWriterNormal.charsPerSecond = textSpeed;
        typeWriterLoud.charsPerSecond = textSpeed;
    }

    // 初期化

    public void Reset()
    {
        // Clears both labels, the voice name and the name plate, and resets isEndText. The
        // animator and the voice icon are not touched.
        typeWriterLoud.SetLabel(string.Empty);
        typeWriterNormal.SetLabel(string.Empty);
        cureName = string.Empty;
        lblName.SetLabel(string.Empty);
        objNamePlate.SafeActive(false);
        isEndText = false;
    }

    void SetActorName(string actorName, string userName, Color color)
    {
        // An empty actor name hides the plate and leaves its color as it was.
        if (string.IsNullOrEmpty(actorName))
        {
            lblName.SetLabel(string.Empty);
            objNamePlate.SafeActive(false);
        }
        else
        {
            objNamePlate.SafeActive(true);
            if (null != lblName)
            {
                // actorName is itself a format string filled with the user name, like the message
                // text.
                string format = string.Format(actorName, userName);
                // Reload fires only when the shown name changes, so consecutive lines by the same
                // speaker do not fire it again.
                if (format != lblName.text)
                {
                    lblName.SetLabel(format);
                    if (null != messageAnim)
                    {
                        messageAnim.SetTrigger("Reload");
                    }
                }
            }
            if (null != spNamePlateBg)
            {
                spNamePlateBg.color = color;
            }
        }
    }

    void SetBalloonType(int ballonType)
    {
        // Exactly one typewriter is active: loud for type 2, normal for any other type.
        bool isLoud = ballonType == 2;
        UtilComponent.SetActive(typeWriterNormal, !isLoud);
        UtilComponent.SetActive(typeWriterLoud, isLoud);
    }

    // ボイスの再生
    public void OnVoicePlayBack()
    {
        // Does nothing when adventure voice is switched off in the options.
        if (false == Cache.kvsOption.isAdventurePlayVoice)
        {
            return;
        }

        int voiceId;
        // The voice name must be an integer id such as "12"; a non-numeric name plays nothing and
        // leaves voiceState unchanged.
        if (false == string.IsNullOrEmpty(cureName) && Int32.TryParse(cureName, out voiceId))
        {
            var mChara = Cache.mst.GetCharaData(charaId);
            if (null != mChara)
            {
                AppAudioManager.PlayVoice(mChara, voiceId, null);

                voiceState = DEFINE_ADVENTURE.VOICE_STATE.PLAY;
                // Only log entries switch the icon image on here; Update switches it off again
                // when the voice ends.
                if (this.isLog && null != spVoiceIcon)
                {
                    spVoiceIcon.SetViewSpriteImage(true);
                }
            }
        }
    }

    // テキストスキップ
    public void SkipTypeWrite()
    {
        // Finishes the typewriter that matches the current balloon type.
        var typer = isTypeLoud ? typeWriterLoud : typeWriterNormal;
        if (null != typer)
        {
            typer.Finish();
        }
    }

    public void Display(bool isDisplay)
    {
        if (isDisplay)
        {
            ViewWillApper();
        }
        else
        {
            // Hiding also marks the text as ended, so isEndText reads true while the window is
            // hidden.
            isEndText = true;
            ViewWillDisappear();
        }
    }


    // 揺らし演出
    IEnumerator shakeCoroutine;
    /// <summary>
    /// A second call while shaking stops the shake and restores the saved position. With isActive
    /// true it then restarts from that position.
    /// </summary>
    public void Shake(int w, int h, float speed, bool isActive)
    {
        if (shakeCoroutine != null)
        {
            StopCoroutine(shakeCoroutine);
            shakeCoroutine = null;
            cacheTransform.localPosition = defaultPosition;
        }

        if (isActive == false)
        {
            return;
        }

        // 初期位置の取得
        defaultPosition = cacheTransform.localPosition;
        // Kept so that a later call can stop this exact coroutine.
        shakeCoroutine = ShakeCore(w, h, speed);
        StartCoroutine(shakeCoroutine);
    }

    /// <summary>
    /// Runs until stopped. Each frame, t grows by deltaTime times speed, and PingPong bounces it
    /// between 0 and w (or h), so the view only moves in the positive direction from the saved
    /// position. E.g. w=10, speed=20: after 0.5 s t=10 and the x offset is 10; after 1 s t=20 and
    /// the offset is back to 0. An axis with size 0 or less stays still.
    /// </summary>
    IEnumerator ShakeCore(int w, int h, float speed)
    {
        var t = 0f;
        while (true)
        {
            var pos = defaultPosition;
            t += Time.deltaTime * speed;

            if (w > 0)
            {
                pos.x = pos.x + Mathf.PingPong(t, w);
            }
            if (h > 0)
            {
                pos.y = pos.y + Mathf.PingPong(t, h);
            }
            // pingpong を動かす
            cacheTransform.localPosition = pos;
            yield return null;
        }
    }
}
