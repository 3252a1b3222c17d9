/*
 * Shows the reward gained from a wish: SetData takes the first entry of the result, titles the
 * modal with the character's name and writes the item name and count. When that entry has an item,
 * ViewActionPrep downloads its icon and runs the base preparation only after the download. SetData
 * must therefore run before preparation for the download to happen. Closing hands the stored close
 * action to HideModal.
 */
using UnityEngine;

public class WishRewardModalController : ModalController
{
	/// <summary>ステータス表示部</summary>
	[SerializeField, DisplayName("アイコン")]
	private ItemDataView iconView;

	private MstItemData dispItem = null;

	/// <summary>ウィッシュ演出モーダルプレハブパス</summary>
	public const string PREFAB_PATH = "Prefabs/Modal/Apartment/WishRewardModal";

	///<summary>アクション</summary>
	private System.Action closeAction;

	#region 座主監
    protected override void ViewActionPrep()
    {
        if (null != dispItem)
        {
            var downLoader = new ResourceDownLoad((_keeper) =>
            {
                base.ViewActionPrep();
            });

            downLoader.AddItemIcon(dispItem);
            ContentsBehaviour<AccessMonoManager>.Instance.AccessKeeperSet(downLoader);
        }
        else
        {
            base.ViewActionPrep();
        }
    }
    #endregion

    public void SetData(int charaId, GetItemListApiData getItemData, System.Action close = null)
	{
		closeAction = close;

		dispItem = null;

		//現状、追加になるアイテムが1つしかないことを確認しているので
		//1つ目のものを取ってくるだけにしている
		MstCharaData charaData = Cache.mst.GetCharaData(charaId);
		GetItemData get = getItemData.items[0];

		txtTitle.SetLabel(AppTextData.GetText("Apartment", 6101, charaData.charaNameFirst));

		if (null != get.item)
		{
			dispItem = get.item;
			txtMessage.SetLabel(string.Format("{0}×{1}", get.item.itemName, get.getCount));
		}
		else
		{
	        txtMessage.SetLabel(string.Empty);
		}

		if (null != iconView)
		{
			// The icon uses the master data for itemId, while the message and the download use the
			// entry's item object.
			iconView.InitItemData(Cache.mst.GetItemData(get.itemId), null, null);
		}
	}

	/// <summary>
	/// 閉じる処理
	/// </summary>
	public override void OnCancelButton()
	{
		HideModal(closeAction);
	}
}
