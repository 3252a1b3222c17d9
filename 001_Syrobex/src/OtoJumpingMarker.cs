/*
 * UpdateAppearance lets the base place the note first, then overwrites its position along the
 * source lane or the jump path.
 */
using UnityEngine;

/// <summary>
/// 別のレーンから跳んで来るノーツのマーカー。跳び始めまでは元のレーンを流れ、跳び始めから
/// ノーツの時刻までに元のレーンの判定位置からこのレーンの判定位置へ移る。判定はタップと同じ。
/// </summary>
public class OtoJumpingMarker : OtoPinpointNoteMarker
{
	public override bool isJumpingMarkre { get { return true; } }

	/// <summary>元のレーンの判定位置（このレーンの判定位置からの差）</summary>
	protected Vector3 _jumpFrom;
	/// <summary>元のレーンの始点と終点（このレーンの判定位置から見た位置）</summary>
	protected Vector3 _laneStart;
	protected Vector3 _laneEnd;
	/// <summary>跳び始めの距離（0: 判定位置, 1: 出現位置）</summary>
	protected float _jumpDistance;

	/// <summary>
	/// visibleSpan は跳んでいる区間、previouslyVisible は元のレーンに現れてからの区間。
	/// from/to は跳ぶ始点と終点、startPos/endPos は元のレーンの始点と終点。
	/// </summary>
	public void InitializeNote(int linenumber, Vector3 from, Vector3 to, Transform parent, OtoTimeSpan visibleSpan, OtoNoteEvent note, OtoTempo tempo,
								OtoTimeSpan previouslyVisible, Vector3 startPos, Vector3 endPos)
	{
		// 表示は元のレーンに現れたときから
		base.InitializeNote(linenumber, from, to, parent, previouslyVisible, note, tempo);
		this._jumpFrom = from;
		// startPos minus endPos is the source lane's direction and length. Shifting it to end at
		// from places the lane relative to this lane's judge point.
		this._laneStart = startPos + from - endPos;
		this._laneEnd = from;
		this._jumpDistance = this.UseDistance(this.OnlineDistance(note.Spans.From, visibleSpan.From));
	}

	public override void UpdateAppearance(int time)
	{
		base.UpdateAppearance(time);
		// Judged notes, and notes beyond the appear distance, keep the base class's placement.
		if (this.Note == null || !this.IsInitial || this.headDistance > 1f)
		{
			return;
		}
		float d = this.UseDistance(this.headDistance);
		Vector3 pos;
		// While d is above _jumpDistance, the note is on the source lane, with _jumpDistance..1
		// rescaled to 0..1: at _jumpDistance 0.25 and d 0.625, laneDistance is 0.5. Below that,
		// d/_jumpDistance runs from 1 at the jump start down to 0 at this lane's judge point.
		if (d > this._jumpDistance && this._jumpDistance < 1f)
		{
			// 元のレーンを流れている
			float laneDistance = (d - this._jumpDistance) / (1f - this._jumpDistance);
			pos = this.Position(laneDistance, this._laneStart, this._laneEnd);
		}
		else
		{
			// 跳んでいる
			float jumpDistance = this._jumpDistance > 0f ? d / this._jumpDistance : 0f;
			pos = this.Position(jumpDistance, this._jumpFrom, Vector3.zero);
		}
		this.mTran.localPosition = pos;
	}
}
