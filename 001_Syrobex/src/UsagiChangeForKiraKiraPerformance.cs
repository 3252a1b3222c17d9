/*
 * Each time the object is enabled it picks one sprite set at random from partsList and puts all
 * ten sprites onto the matching images of targetBody, so the figure can look different on each
 * showing. An empty or null list leaves the images unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UsagiChangeForKiraKiraPerformance : PrefabBehaviour
{
	/// <summary>
	/// One sprite per body part, paired by field name with the images in UsagiBody.
	/// </summary>
	[Serializable]
	private class UsagiParts
	{
		public Sprite Body;

		public Sprite LeftHand;

		public Sprite LeftHandRear;

		public Sprite RightHand;

		public Sprite LeftEar;

		public Sprite RightEar;

		public Sprite LeftFoot;

		public Sprite RightFoot;

		public Sprite RunFoot01;

		public Sprite RunFoot02;
	}

	[Serializable]
	private class UsagiBody
	{
		public Image Body;

		public Image LeftHand;

		public Image LeftHandRear;

		public Image RightHand;

		public Image LeftEar;

		public Image RightEar;

		public Image LeftFoot;

		public Image RightFoot;

		public Image RunFoot01;

		public Image RunFoot02;
	}

	[SerializeField]
	private UsagiBody targetBody;

	[SerializeField]
	private List<UsagiParts> partsList;

	private void OnEnable()
	{
		if (partsList != null && 0 < partsList.Count)
		{
			// The integer Random.Range excludes its upper bound, so every index from 0 to Count
			// minus 1 can come up. A null entry leaves the previous sprites in place.
			UsagiParts usagiParts = partsList[UnityEngine.Random.Range(0, partsList.Count)];
			if (usagiParts != null)
			{
				targetBody.Body.sprite = usagiParts.Body;
				targetBody.LeftHand.sprite = usagiParts.LeftHand;
				targetBody.LeftHandRear.sprite = usagiParts.LeftHandRear;
				targetBody.RightHand.sprite = usagiParts.RightHand;
				targetBody.LeftEar.sprite = usagiParts.LeftEar;
				targetBody.RightEar.sprite = usagiParts.RightEar;
				targetBody.LeftFoot.sprite = usagiParts.LeftFoot;
				targetBody.RightFoot.sprite = usagiParts.RightFoot;
				targetBody.RunFoot01.sprite = usagiParts.RunFoot01;
				targetBody.RunFoot02.sprite = usagiParts.RunFoot02;
			}
		}
	}
}
