/*
 * Sample ranges that use int.MaxValue as a sentinel: From at UNDETERMINED means Never, and To
 * alone at UNDETERMINED means an open end. Each predicate rules out Never first, and CompareTo
 * orders by From and then To, so spans sort by their start.
 */
using System;

/// <summary>
/// サンプル単位の区間。From == To なら一点（ピンポイント）。
/// Never は「入力なし」、To が未定（UNDETERMINED）なら始点だけ決まった区間（ロングの押下中など）。
/// 値型なので、コピーへの SetMultiplication は元に影響しない。
/// </summary>
public struct OtoTimeSpan : IComparable<OtoTimeSpan>
{
	public enum PERFORM_TYPE
	{
		NORMAL,
		FLICK,
		LONG_RELEASE,
	}

	public const int UNDETERMINED = int.MaxValue;

	public int From;
	public int To;
	public PERFORM_TYPE performType;

	public OtoTimeSpan(int from, int to, PERFORM_TYPE type = PERFORM_TYPE.NORMAL)
	{
		From = from;
		To = to;
		performType = type;
	}

	public static OtoTimeSpan Never
	{
		get { return new OtoTimeSpan(UNDETERMINED, UNDETERMINED); }
	}

	public bool IsNever { get { return From == UNDETERMINED; } }

	public bool IsUndetermined { get { return !IsNever && To == UNDETERMINED; } }

	public bool IsPinpoint { get { return !IsNever && From == To; } }

	public bool HasDuration { get { return !IsNever && !IsUndetermined && From < To; } }

	/// <summary>
	/// Meaningful only when HasDuration is true; an open span yields int.MaxValue - From.
	/// </summary>
	public int Duration { get { return To - From; } }

	public OtoTimeSpan WithOffset(int offset)
	{
		// Shifts both ends, sentinels included; for example, [100, 200] with offset 50 gives [150,
		// 250].
		return new OtoTimeSpan(From + offset, To + offset, performType);
	}

	/// <summary>
	/// other が丸ごとこの区間に入っているか（端を含む）
	/// </summary>
	public bool Covers(OtoTimeSpan other)
	{
		return From <= other.From && other.To <= To;
	}

	/// <summary>
	/// 両端を rate 倍する（0 を中心とした判定幅の拡大・縮小）
	/// </summary>
	public void SetMultiplication(float rate)
	{
		From = (int)(From * rate);
		// The cast truncates toward zero, so [-3, 3] × 0.5 gives [-1, 1].
		To = (int)(To * rate);
	}

	public int CompareTo(OtoTimeSpan other)
	{
		int c = From.CompareTo(other.From);
		return c != 0 ? c : To.CompareTo(other.To);
	}

	public override string ToString()
	{
		return "[" + From + ", " + To + "]";
	}
}
