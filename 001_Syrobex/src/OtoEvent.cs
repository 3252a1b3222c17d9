/*
 * Abstract base for timed chart events that hold a time span. Events sort by comparing their
 * spans, and the note and item kinds are enumerated here.
 */
using UnityEngine;
using System;

public abstract class OtoEvent : IComparable<OtoEvent>
{
	public enum EVENT_NOTE_TYPE
	{
		NONE = 0,
		TAP_NOTE = 1,
		JUMP_NOTE = 2,
		LONG_NOTE = 3,
		SLIDE_NOTE = 4,
		FLICK_NOTE = 5,
	}

	public enum EVENT_ITEM_TYPE
	{
		NONE = 0,
		NORMAL_ITEM = 1,
		EVENT_ITEM = 2,
	}

	public OtoTimeSpan Spans;
	public bool isDouble;
	public OtoEvent (OtoTimeSpan span)
	{
		Spans = span;
	}

	public OtoEvent (int startsAt, int endsAt)
	{
		Spans = new OtoTimeSpan (startsAt, endsAt);
	}
	/// <summary>
	/// A single-point event, whose start and end are both at.
	/// </summary>
	public OtoEvent (int at) : this (at, at) {}

	public int CompareTo (OtoEvent other)
	{
		return Spans.CompareTo (other.Spans);
	}

	public override string ToString ()
	{
		// by default, get class name:
		return "{Type = " +
			this.GetType () +
			", Spans = " +
			Spans + "}";
	}
}
