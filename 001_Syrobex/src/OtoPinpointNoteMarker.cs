/*
 * DryInput turns a frame's input into a candidate hit span for the judge, and the On* callbacks
 * receive the judge's verdict. Hits and misses share one disappear path that records when
 * disappearing began. UpdateAppearance removes the marker once disappearSamples have passed since
 * then.
 */
using UnityEngine;

/// <summary>
/// 1点で取るノーツ（タップ）のマーカー。押した瞬間がノーツの時刻とどれだけずれたかで判定される。
/// 判定後は disappearSamples の間消える演出をして終わる。
/// </summary>
public class OtoPinpointNoteMarker : OtoNoteMarker
{
	/// <summary>消える演出の長さ（サンプル）</summary>
	public int disappearSamples = 9600;

	/// <summary>
	/// The sample time when disappearing began. _disappear sets it, and UpdateAppearance measures
	/// from it.
	/// </summary>
	protected int disappearFrom;

	/// <summary>
	/// 押した（PRESS）時刻の1点を返す。自動タップならノーツの時刻が来たときにその時刻の1点。
	/// フリックノーツならフリックとして取ったことにする。判定済みや入力がなければ記録済みの値。
	/// </summary>
	public override OtoTimeSpan DryInput(OtoInput input, bool isForceTap = false)
	{
		if (this.Note == null || !this.IsInitial)
		{
			// A missing note or an already judged marker falls back to the parameterless overload,
			// so no new hit is produced.
			return this.DryInput();
		}
		OtoTimeSpan.PERFORM_TYPE type = this.Note.isFlick ? OtoTimeSpan.PERFORM_TYPE.FLICK : OtoTimeSpan.PERFORM_TYPE.NORMAL;
		if (isForceTap)
		{
			// A forced tap lands exactly on the note time once the input's timestamp reaches it,
			// giving zero offset; earlier frames fall through.
			if (input.Timestamp2 >= this.Note.Spans.From)
			{
				return new OtoTimeSpan(this.Note.Spans.From, this.Note.Spans.From, type);
			}
			return this.DryInput();
		}
		// Only PRESS makes a hit; HOLDING and RELEASE fall through for a one-instant note.
		if (input.Type == OtoInput.TYPE.PRESS)
		{
			return new OtoTimeSpan(input.Timestamp2, input.Timestamp2, type);
		}
		return this.DryInput();
	}

	public override void OnHeadStruck(int time, OtoJudge.QUALITY quality, bool isSkillSupport = false)
	{
		this._struck(time, quality, isSkillSupport);
	}

	public override void OnPerforming(int time, OtoJudge.QUALITY quality, bool isSkillSupport = false)
	{
		this.State = STATE.PERFORMING;
	}

	public override void OnTailStruck(int time, OtoJudge.QUALITY quality, bool isSkillSupport = false, bool isFinalMarker = false)
	{
		this._struck(time, quality, isSkillSupport);
	}

	public override void OnMissed(int time, OtoJudge.QUALITY quality, bool isSkillSupport = false)
	{
		this._disappear(time, STATE.MISSED_DISAPPEARING);
		this.PopupRewardBanner(OtoJudge.QUALITY.MISS, isSkillSupport);
	}

	public override void OnIgnored(int time, OtoJudge.QUALITY quality, bool isSkillSupport = false)
	{
		this._disappear(time, STATE.IGNORED_DISAPPEARING);
	}

	public override void UpdateAppearance(int time)
	{
		base.UpdateAppearance(time);
		// Struck at 48000 with the default 9600, the marker is removed once the time reaches
		// 57600.
		if (this.IsDisappearing && time >= this.disappearFrom + this.disappearSamples)
		{
			this.DispApearMarker();
		}
	}

	protected void _struck(int time, OtoJudge.QUALITY quality, bool isSkillSupport)
	{
		// This relies on the QUALITY order, so GREAT and every higher quality count.
		this.isPerfectTaped = quality >= OtoJudge.QUALITY.GREAT;
		this._disappear(time, STATE.STRUCK_DISAPPEARING);
		this.PopupRewardBanner(quality, isSkillSupport);
		this._playStruckSound(quality);
	}

	/// <summary>
	/// 取った判定の音を鳴らす（ランゲームの RungameNormalObject と同じ）。チューニングでは OtoGame が鳴らす。
	/// </summary>
	protected void _playStruckSound(OtoJudge.QUALITY quality)
	{
		OtoGame game = OtoGameRunner.Instance.Game;
		if (game != null && !game.Conf.isTuningMode)
		{
			// The release sound is chosen when isReleased is set, as a hold's tail sets it.
			game.PlayMarkerSound(quality, this.isReleased ? OtoInput.TYPE.RELEASE : OtoInput.TYPE.PRESS);
		}
	}

	protected void _disappear(int time, STATE state)
	{
		this.State = state;
		// UpdateAppearance counts disappearSamples from this time, for hits, misses and ignores
		// alike.
		this.disappearFrom = time;
		this.OnDisapearMareker();
	}
}
