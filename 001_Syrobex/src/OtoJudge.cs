/*
 * Records the verdict for one note: timing values, how the note was performed, a flick multiplier
 * and the grade. isTaped and isJudged are derived each time quality is set.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class OtoJudge
{
	/// <summary>
	/// Graded hits run from BAD 2 up to JUST_PERFECT 6. The negative values count as neither judged
	/// nor tapped.
	/// </summary>
	public enum QUALITY
	{
		IGNORED = 0,
		OUT_OF_RANGE = -1,
		FLICK_PRESS = -2,
		MISS = 1,
		BAD = 2,
		GOOD = 3,
		GREAT = 4,
		PERFECT = 5,
		JUST_PERFECT = 6
	}

	public int delay;
	public int performedTime;
	public int expectedTime;
	public OtoTimeSpan.PERFORM_TYPE performedType;
	public ObscuredFloat flickBonus = (ObscuredFloat)1;

	public bool isSkillSupport;

	public OtoJudge()
	{
		this.quality = OtoJudge.QUALITY.OUT_OF_RANGE;
		this.delay = 0;
		this.performedTime = 0;

		this.flickBonus = (ObscuredFloat)(1);
		this.isSkillSupport = false;
		this.isTaped = false;
	}

	public OtoJudge.QUALITY quality
	{
		get
		{
			return _quality;
		}
		// BAD through JUST_PERFECT count as tapped and judged, IGNORED and MISS as judged only,
		// and anything else as neither.
		set
		{
			_quality = value;

			switch (_quality)
			{
				case OtoJudge.QUALITY.BAD:
				case OtoJudge.QUALITY.GOOD:
				case OtoJudge.QUALITY.GREAT:
				case OtoJudge.QUALITY.PERFECT:
				case OtoJudge.QUALITY.JUST_PERFECT:
				this.isTaped = true;
				this.isJudged = true;
				break;

				case OtoJudge.QUALITY.IGNORED:
				case OtoJudge.QUALITY.MISS:
				this.isJudged = true;
				this.isTaped = false;
				break;

				default:
				this.isJudged = false;
				this.isTaped = false;
				break;
			}
		}
	}

	public bool hasExpectedTime
	{
		get
		{
			// Int32.MaxValue marks a note with no expected time.
			return this.expectedTime < Int32.MaxValue;
		}
	}

	public bool checkFlg
	{
		get
		{
			// A performedTime of zero means no input has been recorded yet.
			return !(this.performedTime == 0);
		}
	}

	public override string ToString()
	{
		return string.Format("[OtoJudge: quality={0},flickBonus={1},performedType={2}]", this.quality, this.flickBonus, this.performedType);
	}

	public bool isTaped { get; private set; }

	public bool isJudged { get; private set; }

	private OtoJudge.QUALITY _quality;
}
