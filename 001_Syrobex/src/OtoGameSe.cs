/*
 * Defines the sound-effect player contract for gameplay. Concrete players supply the raw SE, the
 * voice and the looping long-press sound, while this base turns judge results into SE types. It
 * also starts or stops the loop only when the requested state changes. The constructors ignore the
 * stage configuration they receive.
 */
using UnityEngine;
using UnityEngine.Audio;

public abstract class OtoGameSe
{
	private bool wasLongMarkerPlayed = false;

    public enum SE_TYPE
	{
        GREAT,
		GOOD,
		BAD,
		MISS,
		SKILL_FIRE,
		TAP,
		MARKER_POMP,
		MARKER_ITEM,
        ENEMY_ATTACK_PERFECT,
        ENEMY_ATTACK_GOOD,
        ENEMY_ATTACK_BAD,
        ITEM_PERFECT,
        ITEM_GOOD,
        ITEM_BAD,
        FEVER,
	}

    public enum VOICE_TYPE
    {
        NORMAL_SKILL,
        LEADER_SKILL,
        GAME_END_S = 2,
        GAME_END_A,
        GAME_END_B,
        GAME_END_C,
    }


    public OtoGameSe()
    {
    }

    public OtoGameSe(OtoStageConf conf)
    {
    }

    public virtual void UpdateGameSe()
    {

    }

    abstract public void DeleteSe();

	#region 各種再生SE
	/**
	 * 長押し定数を再生・停止する
	 */
	public void PlayLongMarkerSound(bool playFlg, float volume)
	{
		// Edge-triggered: calls with true, true, false run PlayLongMarker once and StopLongMarker
		// once, so a volume change while the loop is held is not applied.
		if( wasLongMarkerPlayed != playFlg )
		{
			if(playFlg){
				PlayLongMarker(volume);
			}else{
				StopLongMarker();
			}
		}
		wasLongMarkerPlayed = playFlg;
	}
	abstract protected void PlayLongMarker(float volume);
	abstract protected void StopLongMarker();

    /**
     * ボイスを再生する
     */
    abstract public void PlayVoice(OtoChar chara, VOICE_TYPE voiceType);

    /**
	 * SEを再生する
	 */
    abstract public void PlaySe(SE_TYPE seType, float volume);

    /**
	 * TAPのすSEを再生
	 * @param quality
	 */
	public void PlayTapSe(OtoJudge.QUALITY quality, float volume)
	{
		// A volume of exactly zero plays nothing. PERFECT, JUST_PERFECT and GREAT share the GREAT
		// sound, and MISS plays at half volume, e.g. 0.8 becomes 0.4.
		if( volume == 0 ) return;
		switch(quality)
		{
		case OtoJudge.QUALITY.PERFECT:
		case OtoJudge.QUALITY.JUST_PERFECT:
		case OtoJudge.QUALITY.GREAT:
			PlaySe(SE_TYPE.GREAT, volume);
			break;
		case OtoJudge.QUALITY.GOOD:
			PlaySe(SE_TYPE.GOOD, volume);
			break;
		case OtoJudge.QUALITY.BAD:
			PlaySe(SE_TYPE.BAD, volume);
			break;
		case OtoJudge.QUALITY.MISS:
			PlaySe(SE_TYPE.MISS, volume * 0.5f);
			break;
		}
	}
	#endregion
}
