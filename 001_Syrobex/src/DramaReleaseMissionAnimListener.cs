/*
 * Receives animation events: one plays a sound effect by id, and the other calls the end action
 * set by InitAction, if any.
 */
using System;
using UnityEngine;


/// <summary>
/// Drama 解放ミッション 簡易的にアニメイベントを使うためにリスナーを複数作成するのは大変なので
/// 最低限のリスンだけ行う
/// </summary>
public class DramaReleaseMissionAnimListener : MonoBehaviour
{
	private Action endAction;

	public void InitAction(Action _endAction)
	{
		endAction = _endAction;
	}

	public void AnimPlaySe(int seId) {
		AppAudioManager.PlaySE(seId);
	}

	public void AnimEndEffect() 
	{
		if (endAction != null)
		{
			endAction();
		}
	}
}
