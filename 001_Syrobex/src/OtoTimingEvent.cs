/*
 * Concrete OtoEvent that carries only a start-to-end span and adds nothing to the base.
 */
using UnityEngine;

public class OtoTimingEvent : OtoEvent
{


	public OtoTimingEvent (int at, int to) : base (at, to)
	{
	}
}
