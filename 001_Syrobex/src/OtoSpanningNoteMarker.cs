/*
 * Extends the tap marker to hold notes, which live in two phases. While initial, Expected and
 * DryInput describe an open span from the head. After OnHeadStruck sets PERFORMING, they describe
 * the tail, and DryInput reports the release. UpdateAppearance pins the head while it is held and
 * places the child tail relative to it. Tail judgement and disappearing use the inherited tap
 * handling.
 */
using UnityEngine;

/// <summary>
/// 押し続けるノーツ（ロング）のマーカー。始点で押し（頭の判定）、終点で離す（尾の判定）。
/// 押している間は PERFORMING で、終点まで押し続ければ終点で離したことになる。終点より前に離すと、
/// その時刻で尾が判定される（早すぎれば MISS）。
/// </summary>
public abstract class OtoSpanningNoteMarker : OtoPinpointNoteMarker
{
	/// <summary>尾の表示（このマーカーの子）</summary>
	public Transform _tail;

	/// <summary>尾と同時に終わる、または尾から始まる相手</summary>
	protected OtoNoteMarker syncroTailTargetMarker;
	protected Transform syncroTailTargetTran;

	public override bool isLongNote { get { return true; } }

	protected override void InitializeNote(OtoNoteEvent note, OtoTempo tempo)
	{
		base.InitializeNote(note, tempo);
		// Tail links are cleared on every initialisation, so a link from earlier never carries
		// over.
		this.syncroTailTargetMarker = null;
		this.syncroTailTargetTran = null;
	}

	/// <summary>
	/// 頭の判定の前は、始点から終わりの決まっていない区間。押している間は終点の1点。
	/// </summary>
	public override OtoTimeSpan Expected(OtoInput input)
	{
		if (this.IsInitial)
		{
			// UNDETERMINED leaves the end of the span open until the head is judged.
			return new OtoTimeSpan(this.Note.Spans.From, OtoTimeSpan.UNDETERMINED);
		}
		return new OtoTimeSpan(this.Note.Spans.To, this.Note.Spans.To);
	}

	/// <summary>
	/// 頭：押した時刻から終わりの決まっていない区間。尾：離した時刻、または押し続けて終点に来たら終点の1点（LONG_RELEASE）。
	/// </summary>
	public override OtoTimeSpan DryInput(OtoInput input, bool isForceTap = false)
	{
		if (this.Note == null)
		{
			return this.DryInput();
		}
		int now = input.Timestamp2;
		if (this.IsInitial)
		{
			if (isForceTap)
			{
				// A forced head press lands exactly on the note's start, just like a forced tap.
				if (now >= this.Note.Spans.From)
				{
					return new OtoTimeSpan(this.Note.Spans.From, OtoTimeSpan.UNDETERMINED);
				}
			}
			else if (input.Type == OtoInput.TYPE.PRESS)
			{
				return new OtoTimeSpan(now, OtoTimeSpan.UNDETERMINED);
			}
			return this.DryInput();
		}
		if (this.IsPerforming)
		{
			// A forced tap counts as holding, so an auto-played hold runs to its end.
			bool holding = isForceTap || input.Type == OtoInput.TYPE.PRESS || input.Type == OtoInput.TYPE.HOLDING;
			// Holding past the end reports exactly Spans.To: with an end of 96000, holding until
			// 100800 still gives 96000.
			if (holding && now >= this.Note.Spans.To)
			{
				// isReleased makes the struck sound pick the release variant.
				this.isReleased = true;
				return new OtoTimeSpan(this.Note.Spans.To, this.Note.Spans.To, OtoTimeSpan.PERFORM_TYPE.LONG_RELEASE);
			}
			if (!holding)
			{
				this.isReleased = true;
				// Releasing early reports the actual time: letting go at 90000 against an end of
				// 96000 gives 90000..90000.
				return new OtoTimeSpan(now, now, OtoTimeSpan.PERFORM_TYPE.LONG_RELEASE);
			}
		}
		return this.DryInput();
	}

	/// <summary>
	/// 頭を取ったら押している間の状態になる
	/// </summary>
	public override void OnHeadStruck(int time, OtoJudge.QUALITY quality, bool isSkillSupport = false)
	{
		this.State = STATE.PERFORMING;
		// Unlike a tap, the head does not start disappearing; the marker stays until the tail is
		// judged.
		this.PopupRewardBanner(quality, isSkillSupport);
		this._playStruckSound(quality);
	}

	public override void OnPerforming(int time, OtoJudge.QUALITY quality, bool isSkillSupport = false)
	{
		this.State = STATE.PERFORMING;
	}

	public override void SetSyncroHeadTarget(OtoNoteMarker target, Transform targetTran, int nowSyncroCount, bool isMain = true)
	{
		base.SetSyncroHeadTarget(target, targetTran, nowSyncroCount, isMain);
	}

	/// <summary>
	/// 尾を相手（の頭か尾）と結ぶ
	/// </summary>
	public void SetSyncroTailTarget(OtoNoteMarker target, Transform targetTran, int nowSyncroCount)
	{
		this.syncroTailTargetMarker = target;
		this.syncroTailTargetTran = targetTran;
		this.useSyncroSpriteNumber = nowSyncroCount + 1;
		if (this.syncroObjectRoot != null)
		{
			this.syncroObjectRoot.SetActive(true);
		}
	}

	/// <summary>
	/// 押している間は頭を判定位置に留め、尾をレーンに沿って動かす。押している間は長押しの音を鳴らす。
	/// </summary>
	public override void UpdateAppearance(int time)
	{
		base.UpdateAppearance(time);
		if (this.Note == null)
		{
			return;
		}
		if (this.IsPerforming)
		{
			this.mTran.localPosition = this.HeadPosition(0f);
			OtoGame game = OtoGameRunner.Instance.Game;
			if (game != null)
			{
				// Set on every frame while the note is held.
				game.IsPerformingLongMarker = true;
				game.PerformingLongMarkerVolume = 1f;
			}
		}
		if (this._tail != null && !this.IsDisappearing)
		{
			// The tail is a child, so its position is turned into an offset from the head by
			// subtracting the head's local position.
			this._tail.localPosition = this.TailPosition(time) - this.mTran.localPosition;
		}
	}
}
