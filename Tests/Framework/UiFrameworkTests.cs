/*
 * Frame-driven test of ObjectTransitioner. An object that was moved out at once slides back to its
 * placed position over frames, and then the end callback fires. The test runs in the PlayerLoop
 * collection, with the loop reset on both sides.
 */
using System;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class UiFrameworkTests : IDisposable
{
	public UiFrameworkTests()
	{
		PlayerLoop.Reset();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	[Fact]
	public void ObjectTransitionerSlidesItsObjectsInOverTimeAndCallsBackAtTheEnd()
	{
		var transitioner = new GameObject("transitioner").AddComponent<ObjectTransitioner>();
		var card = new GameObject("card");
		card.transform.SetParent(transitioner.transform, false);
		card.transform.localPosition = new Vector3(10f, 5f, 0f);
		transitioner.rightObjects.Add(card);
		transitioner.changeSpeed = 2f;

		// Put out at once, as a screen does before it first shows the objects.
		transitioner.SetMoveUnActive(null, true);
		// Moving out shifts a right-side object to a larger x. Only the direction is checked, not
		// the distance.
		float outX = card.transform.localPosition.x;
		Assert.True(outX > 10f);
		Assert.False(transitioner.isMoving);

		bool ended = false;
		transitioner.SetMoveActive(() => ended = true);
		Assert.True(transitioner.isMoving);
		// After 10 of the 30 frames, the card must lie strictly between its placed and out
		// positions, and the callback must not have run yet.
		PlayerLoop.RunFrames(10);
		float midX = card.transform.localPosition.x;
		Assert.InRange(midX, 10.01f, outX - 0.01f);
		Assert.False(ended);

		// Speed 2 ends in half a second: 30 frames of 1/60 s.
		Assert.True(PlayerLoop.RunUntil(() => ended, 30));
		Assert.False(transitioner.isMoving);
		Assert.Equal(new Vector3(10f, 5f, 0f), card.transform.localPosition);
		Assert.Empty(PlayerLoop.Exceptions);
	}
}
