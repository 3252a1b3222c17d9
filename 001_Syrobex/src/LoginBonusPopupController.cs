/*
 * Plays a sound effect by id when the popup animation calls AnimPlaySe.
 */
using UnityEngine;

public class LoginBonusPopupController : PrefabBehaviour
{
	[SerializeField]
	private Animator mAnimator = null;

	public void AnimPlaySe(int seId)
	{
		ContentsBehaviour<AppAudioManager>.Instance.PlaySe(seId, Cache.CACHE_TYPE.PANEL, true);
	}
}
