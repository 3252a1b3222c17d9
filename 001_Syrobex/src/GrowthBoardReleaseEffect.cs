/*
 * Plays a board panel's release: it starts the character walking to the panel and waits in a
 * coroutine until the walk stops. It then optionally plays the panel's particle and waits
 * effectTime seconds; isPlaying stays true throughout.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 成長ボードのパネル解放の演出. キャラを解放したパネルへ歩かせ、着いたら（isEffect なら）パネルの解放エフェクトを出して
/// effectTime 秒待つ. その間 isPlaying.
/// </summary>
public class GrowthBoardReleaseEffect : MonoBehaviour
{
	[SerializeField, DisplayName("演出時間（秒）")]
	private float effectTime = 1f;

	public bool isPlaying { get; private set; }

	public void InitReleaseEffect(MstGrowthBoardPanelData panelData, UserCardData userCard, GrowthBoardCharaManager charaMgr, GrowthBoardDataView boardView, GrowthBoardPanelDataView panelView, bool isEffect)
	{
		isPlaying = true;
		// Activated before StartCoroutine, which cannot start on an inactive object.
		gameObject.SafeActive(true);
		if (null != charaMgr)
		{
			charaMgr.MoveChara(panelData);
		}
		StartCoroutine(PlayEffect(charaMgr, panelView, isEffect));
	}

	private IEnumerator PlayEffect(GrowthBoardCharaManager charaMgr, GrowthBoardPanelDataView panelView, bool isEffect)
	{
		// キャラが歩き終わるまで（キャラ管理の移動状態）待つ.
		while (null != charaMgr && charaMgr.GetMoveState())
		{
			yield return null;
		}
		// Without the effect flag or a panel view, playback ends as soon as the walk does.
		if (isEffect && null != panelView)
		{
			panelView.ReleaseParticleAction();
			yield return new WaitForSeconds(effectTime);
		}
		isPlaying = false;
	}
}
