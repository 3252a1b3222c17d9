/*
 * Shows a confirmation modal for releasing a map spot with its key item. ViewActionWillApper looks
 * up the spot's release key and shows the item, the player's holding and the release time in
 * minutes. OnDecideButton hands the key data and the held count to the decideAction given to
 * SetData. A drop-list button swaps this modal for the spot's reward list and shows it again when
 * that list closes.
 */
using UnityEngine;
using UnityEngine.UI;
using Syrobex;
using System;

public class SpotReleaseModalController : ModalController
{
    [SerializeField]
    private Text txtDescription;
    [SerializeField]
    private Text txtAttention;
    [SerializeField]
    private ItemDataView consumeItemView;
    [SerializeField]
    private ItemDataView consumeItemHavingView;

    private MstMapSpotReleaseKeyData releaseKeyData;
    /// <summary>
    /// Held count of the key item, 0 when the player has no record of it; passed to decideAction.
    /// </summary>
    private int userHaving;
	[SerializeField]
	ButtonComponent dropListButton;

	public MstLiveSpotData targetSpotData { get; private set; }
	public Action<MstMapSpotReleaseKeyData, int> decideAction { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		dropListButton.SetBtnInit(OnPushedDropList);
	}

	/// <summary>
	/// Sets the data.
	/// </summary>
	/// <param name="targetSpot">Target spot.</param>
	/// <param name="_decideAction">Decide action.</param>
	public void SetData(MstLiveSpotData targetSpot, Action<MstMapSpotReleaseKeyData, int> _decideAction)
    {
        targetSpotData = targetSpot;
        decideAction = _decideAction;
        // The attention text stays hidden unless a release key is found for the spot.
        txtAttention.gameObject.SetActive(false);
    }

    protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper ();

        var targetSpot = targetSpotData;

        if ( Cache.mst.spotReleaseKeyItem.ContainsKey ( targetSpot.mapSpotId )) {
            releaseKeyData = Cache.mst.spotReleaseKeyItem [ targetSpot.mapSpotId];
            DisplayConsumeItem (releaseKeyData);
            txtDescription.SetLabel(AppTextData.GetText("Live", 1002,Cache.mst.item[releaseKeyData.itemId].itemName, targetSpot.mapSpotData.name ));
            // Integer division truncates: 90 seconds shows 1 minute, and anything under 60 seconds
            // shows 0.
            int min = releaseKeyData.releaseTimeSec / 60;
            txtAttention.SetLabel("このスポットは、アイテムを使用してから " + min + "分間解放されます。");
            txtAttention.gameObject.SetActive(true);
        } else {
            // Without a key entry, releaseKeyData keeps its earlier value (null on first display),
            // and that is what OnDecideButton passes on.
            AppDebug.LogError("開放アイテムが指定されていません。m_map_spot_release_keyを確認して下さい。");
        }
    }

    private void DisplayConsumeItem(MstMapSpotReleaseKeyData releaseItemData) {
        MstItemData itemData = Cache.mst.item[ releaseItemData.itemId];
        consumeItemView.InitItemData (itemData);

       // Without a user record, the held view falls back to the master item data.
       if (Cache.user.consumableItem.ContainsKey(releaseItemData.itemId)) {
           var userItemData = Cache.user.consumableItem [ releaseItemData.itemId];
           userHaving = userItemData.itemCount;
           consumeItemHavingView.InitItemData (userItemData);
       }else{
           userHaving = 0;
           AppDebug.Log("no userData:" + releaseItemData.itemId);
           consumeItemHavingView.InitItemData (itemData);
       }
    }

	/// <summary>
	/// リストを開く時の処理を行います。
	/// </summary>
	private void OnPushedDropList()
	{
		// This modal is hidden first. The list's close button calls ViewWillApper to show it
		// again.
		ViewWillDisappear();
		if (decideAction != null && targetSpotData != null)
		{
			ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Live/SpotItemListModal"),
				true, (modal) =>
				{
					var modalContoller = modal as SpotRewardListModalController;
					if (null != modalContoller)
					{
						modalContoller.SetData(targetSpotData.mapSpotData, null, null);
						modalContoller.SetCancelButton(new BtnOption("閉じる", 1, () => ViewWillApper()));
					}
				});
		}
	}

    override public void OnDecideButton()
	{
        if (decideAction != null)
        {
            // decideAction runs before the base decide handling.
            decideAction(releaseKeyData, userHaving);
        }

        base.OnDecideButton ();
    }
}
