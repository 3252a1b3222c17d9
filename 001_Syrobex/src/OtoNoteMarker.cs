/*
 * Playable note marker that adds an OtoNoteEvent to the base movement. Head and tail distances are
 * taken from the note's span, and the online duration is the visible span minus the note's own
 * length. Each InitializeNote overload assigns the note before calling the base Initialize,
 * because that base call divides by OnlineDuration, which reads Note. Input results are kept in
 * performed until the next initialization.
 */
using System;
using UnityEngine;

public abstract class OtoNoteMarker : OtoMarker2
{
	#region Public Delegate
	public bool isFlickPress;
	#endregion

	#region BasicManager
	public RotateItemAxis rotateItem;
	#endregion


	public OtoNoteEvent Note { get; protected set; }
	public int getItemIndex
	{
		get
		{
			return Note.getItemIndex;
		}
	}
	public bool isGetItem { get; private set; }

	protected OtoTimeSpan performed;
	
	protected float InvSecondsPerBeat = 1.0f;
	public abstract void OnHeadStruck(int time, OtoJudge.QUALITY quality, bool isSkillSupport = false);
	public abstract void OnPerforming(int time, OtoJudge.QUALITY quality, bool isSkillSupport = false);
	public abstract void OnTailStruck(int time, OtoJudge.QUALITY quality, bool isSkillSupport = false, bool isFinalMarker = false);
	public abstract void OnMissed(int time, OtoJudge.QUALITY quality, bool isSkillSupport = false);
	public abstract void OnIgnored(int time, OtoJudge.QUALITY quality, bool isSkillSupport = false);

	public virtual bool isJumpingMarkre { get { return false; } }
	public virtual bool isPerformMarker { get { return true; } }

	/// <summary>
	/// 属性が変わった際の画像切り替え用
	/// </summary>
	/// <param name="mode">Mode.</param>
	public override void SetSpriteFromGameMode(SPRITE_STATE mode, AppDefine.PARAM_ATTRIBUTE attribute, bool playFlg, int time)
	{
		base.SetSpriteFromGameMode(mode, attribute, playFlg, time);
	}

	/// <summary>
	/// 属性を変更
	/// </summary>
	public void SetAttribute(AppDefine.PARAM_ATTRIBUTE i_attribute)
	{
		this.Attribute = i_attribute;
	}

	protected Vector3 GetTextureSizeFromTexture(Texture tex)
	{
		return new Vector3((float)tex.width, (float)tex.height, 1f);
	}

	public override int OnlineDuration
	{
		get
		{
			// The note's own length is excluded from the travel time. For example, a 3000 visible
			// span with a 1000 note span gives 2000.
			int duration = this.VisibleSpan.Duration - this.Note.Spans.Duration;
			return duration;
		}
	}

	public override void UpdateAppearance(int time)
	{
		base.UpdateAppearance(time);
		// Triggers the target pump only on the update where the head crosses from above 0 to 0 or
		// below.
		if (this.Note != null && this.Note.hasJumpEvent && this.preDistance > 0f && this.headDistance <= 0f)
		{
			OtoStage.Instance.ActivateTargetMarkerPomp(lineNumber);
		}
	}

	public override float HeadDistance(int time)
	{
		if (this.Note == null)
		{
			// With no note, the marker reports distance 1, the edge of visibility.
			return 1f;
		}
		return this.OnlineDistance(this.Note.Spans.From, time);
	}

	public override float TailDistance(int time)
	{
		if (this.Note == null)
		{
			return 1f;
		}
		return this.OnlineDistance(this.Note.Spans.To, time);
	}

	//push!
	public void InitializeNote(int linenumber, Vector3 startPos, Vector3 endPos, Transform parent, OtoTimeSpan visibleSpan, OtoNoteEvent note, OtoTempo tempo)
	{
		// The note must be set first. The base Initialize computes _invOnlineDuration from
		// OnlineDuration, which reads Note.
		this.InitializeNote(note, tempo);
		base.Initialize(linenumber, startPos, endPos, parent, visibleSpan, tempo);
	}

	public void InitializeNote(int linenumber, OtoTimeline timeline, OtoTimeSpan visibleSpan, OtoNoteEvent note, OtoTempo tempo)
	{
		this.InitializeNote(note, tempo);
		base.Initialize(linenumber, timeline, visibleSpan, tempo);
	}

	protected virtual void InitializeNote(OtoNoteEvent note, OtoTempo tempo)
	{
		this.Note = note;

		this.isReleased = false;
		this.InvSecondsPerBeat = (float)tempo.InvSecondsPerBeat;

		this.isGetItem = false;
		// Clears any earlier input result, so DryInput() returns Never until Input stores a new
		// one.
		this.performed = OtoTimeSpan.Never;
		this._emitPinpointParticles(OtoGameRunner.Instance.Game, OtoStage.Instance, OtoJudge.QUALITY.IGNORED, false);

		//回転方向の向き変更
		if(note != null)
		{
			bool isLeft = note.lineNumber <= 2 ;
			if(this.rotateItem != null)
			{
				this.rotateItem.axis.z = isLeft ? -1 : 1;
			}
		}
	}

	//ステージをクリア報酬獲得の時　＋スペシャル石の時
	public virtual void ChangeSprite(OtoStageConf conf)
	{

	}

	public virtual OtoTimeSpan Expected(OtoInput input)
	{
		return this.Note.Spans;
	}

	public OtoTimeSpan Input(OtoInput input, bool isForceTap = false)
	{
		// The result of the overridable DryInput is kept, so the parameterless DryInput() later
		// returns it. The base overload simply returns the current value.
		this.performed = this.DryInput(input, isForceTap);
		return this.performed;
	}

	public OtoTimeSpan DryInput()
	{
		return this.performed;
	}

	public virtual OtoTimeSpan DryInput(OtoInput input, bool isForceTap = false)
	{
		return this.DryInput();
	}

	protected void OnDestroy()
	{
		base.StopAllCoroutines();
	}

	/// <summary>
	/// イベント石取れた
	/// </summary>
	public void GetItem()
	{
		isGetItem = true;
	}

	public override void SetActivate(bool isActive)
	{
		base.SetActivate(isActive);
		if (!isActive)
		{
			// Deactivating advances a pending reward banner by one step.
			this.PopUpReservedBanner();
		}
	}

}
