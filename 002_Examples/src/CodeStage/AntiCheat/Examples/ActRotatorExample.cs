using UnityEngine;
using System;

namespace CodeStage.AntiCheat.Examples
{
	// this is a very simple demo class
	[AddComponentMenu("")]
	public class ActRotatorExample : MonoBehaviour
	{
		[Range(1, 100)]
		public float speed = 5;

		void Update()
		{
			// Scaled by deltaTime, so a speed of 5 turns 5 degrees per second at any frame rate.
			transform.Rotate(0, speed * Time.deltaTime, 0);
		}
	}
}
