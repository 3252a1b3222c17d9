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
		gameObject.SafeActive(true);
		if (null == charaMgr)
		{
			StartCoroutine(PlayEffect(panelView, isEffect));
			return;
		}
		charaMgr.MoveChara(panelData, () => StartCoroutine(PlayEffect(panelView, isEffect)));
	}

	private IEnumerator PlayEffect(GrowthBoardPanelDataView panelView, bool isEffect)
	{
		if (isEffect && null != panelView)
		{
			panelView.ReleaseParticleAction();
			yield return new WaitForSeconds(effectTime);
		}
		isPlaying = false;
	}
}
