/*
 * Moves the local Y of every registered transform up and down together, between newDefaultPos and
 * newDefaultPos + 10, with each direction taking half of roundTripTime.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SynchroNewAnimation : PrefabBehaviour {
	[SerializeField][DisplayName("往復時間")]
	float roundTripTime;

	[SerializeField]
	[DisplayName("初期Y位置")]
	float newDefaultPos;

	const float newDifference = 10.0f;

	float roundTripHalf;
	float animationYPos;
	float deltaTimer;
	bool isUp;

	List<Transform> newList = new List<Transform>();
	
	/// <summary>
	/// 最初の処理
	/// </summary>
	public void Start () {
		// With roundTripTime 0 the half time stays 0, so every frame takes the snap branch and the
		// position alternates between the two ends.
		if(roundTripTime != 0) {
			roundTripHalf = roundTripTime / 2.0f;
		}
	}
	public void ListAdd(Transform dataViewTrans) {
		newList.Add(dataViewTrans);
	}
	
	/// <summary>
	/// 毎フレーム初期化
	/// </summary>
	public void Update () {
		deltaTimer += Time.deltaTime;
		// With roundTripTime 2 the half is 1 second: 0.25 s into a descending half gives default +
		// 7.5, and 0.25 s into a rising half gives default + 2.5. At the end of a half the
		// position snaps to that half's end and the direction flips; isUp starts false, so the
		// first half descends from the top.
		if (roundTripHalf > deltaTimer) {
			if (isUp) {
				animationYPos = newDefaultPos + newDifference * (deltaTimer / roundTripHalf);
			} else {
				animationYPos = newDefaultPos + (newDifference * (1.0f - (deltaTimer / roundTripHalf)));
			}
		} else {
			if (isUp) {
				animationYPos = newDefaultPos + newDifference;
			} else {
				animationYPos = newDefaultPos;
			}
			deltaTimer = 0;
			isUp = !isUp;
		}

		foreach(Transform trans in newList ) {
			// Destroyed or null entries are skipped but stay in the list.
			if(trans != null) {
				// X is kept from the local position. Z is forced
				// to 0.
				trans.localPosition = new Vector3(trans.localPosition.x, animationYPos, 0);
            }
		}
	}
}
