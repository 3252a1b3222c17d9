/*
 * Measures both ends of a decoration marker's distance from its own visible span: the head from
 * where the span starts, the tail from where it ends.
 */
using UnityEngine;

public class OtoDecorationMarker : OtoNonPerformingMarker
{
	public override float HeadDistance(int time)
	{
		return OnlineDistance(VisibleSpan.From, time);
	}

	public override float TailDistance(int time)
	{
		return OnlineDistance(VisibleSpan.To, time);
	}
}
