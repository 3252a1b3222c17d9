/*
 * One stamp cell of the login bonus card. It shows the stamp's item and count and drives its
 * animator for the cleared, stamping and next-stamp states. isCleared is fixed at init and later
 * decides whether SetCleared shows the cleared pose.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusStampDataView : PrefabBehaviour
{
	// クリアしたかどうか
	public bool		isCleared	{ get; private set; }

	[SerializeField]
	private Animator		mAnimator		= null;

	[SerializeField]
	private ItemDataView	getItemDataView	= null; // アイテム表示用データ

	[SerializeField]
	private Text			getItemCount	= null; // 個数

	[SerializeField]
	private Image		bgImage = null;

	public void InitLoginBonusStamp(MstLoginBonusStampData stampData, bool isCleared, int index)
	{
		this.isCleared = isCleared;

		MstLoginBonusItemData itemData = stampData.dispLoginBonusItem;
		// A stamp without an item leaves the icon and count views as they are in the prefab.
		if(itemData != null)
		{
			this.getItemDataView.InitItemData(itemData.item);
			this.getItemCount.SetLabel(itemData.itemNum);
		}
	}

	// クリア状態にする
	public void SetCleared()
	{
		// Sets the Cleared bool from isCleared, so a stamp initialised as uncleared stays
		// uncleared when this is called.
		this.mAnimator.SetBool("Cleared", this.isCleared);
	}

	// クリア演出する
	public void PlayClearEffect()
	{
		this.mAnimator.SetBool("PlayStamp", true);
	}

	// 次のスタンプにする
	public void SetNextStamp()
	{
		this.mAnimator.SetTrigger("NextStamp");
	}

	// スタンプのアニメーションから呼ばれたSE再生
	public void AnimPlaySe(int seId)
	{
		ContentsBehaviour<AppAudioManager>.Instance.PlaySe(seId, Cache.CACHE_TYPE.PANEL, true);
	}
}
