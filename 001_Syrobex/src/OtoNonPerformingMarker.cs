/*
 * Sets a non-playable marker's travel time to its whole visible span.
 */
using UnityEngine;

public abstract class OtoNonPerformingMarker : OtoMarker2
{
	public override int OnlineDuration
	{
		get
		{
			return VisibleSpan.Duration;
		}
	}
}
