/*
 * Modal that lists a card's growth boards so the user can move to one or release one. SetData
 * takes the board list and default board id from the GrowthBoardDataManager, stores the move and
 * release callbacks and a board-completion map, and shows the card's face and board name.
 * ViewActionPrep builds the rows. Each row gets the manager, the current board id, its completion
 * state and this modal's handlers, which hide the modal and then forward to the stored callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ReleaseBoardListModalController : ModalController 
{
    /// <summary>
	/// スクロールビュー コンポーネント
	/// </summary>
	[SerializeField] private DataViewListScrollComponent dataViewList;
    /// <summary>
	/// 空リスト時
	/// </summary>
	[SerializeField] [DisplayName("空リスト時表示")] private GameObject gmoEmpty;
    [SerializeField] [DisplayName("空リスト文言")] private UnityEngine.UI.Text emptyText;
    [SerializeField] [DisplayName("キャラフェイス")] private GameImageView imgCharaFace = null;
    [SerializeField] [DisplayName("キャラボード名")] private UnityEngine.UI.Text txtCharaBoardName = null;

    // データ
    private List<MstGrowthBoardData> itemList = null;
    private UserCardData userCardData = null;
    private int currentBoardId = 1;
    private GrowthBoardDataManager boardDataManager = null;
    private Action<int> moveAction = null;
    private Action<MstGrowthBoardData, int, int> releaseAction = null;
    private Dictionary<int, bool> boardCompData = null;

    public void SetData(GrowthBoardDataManager boardDataManager, UserCardData userCardData, Action<int> moveAction = null, Action<MstGrowthBoardData, int, int> releaseAction = null, Dictionary<int, bool> boardComp = null)
    {
        this.boardDataManager = boardDataManager;
        this.itemList = boardDataManager.growthBoardDataList;
        this.userCardData = userCardData;
        this.currentBoardId = boardDataManager.defaultBoardId;
        this.moveAction = moveAction;
        this.releaseAction = releaseAction;
        this.boardCompData = boardComp;
        // A missing map becomes empty, so row setup can look up any board without a null check.
        if (boardCompData == null) 
        {
            this.boardCompData = new Dictionary<int, bool>();
        }

        // userCardData and its mstCard are dereferenced here, so SetData needs a card with master
        // data.
        this.imgCharaFace.LoadImageName(userCardData.mstCard.charaData.GetFaceIconPath(true));
        this.txtCharaBoardName.SetLabel(userCardData.mstCard.cardName + " のツキノボード");
    }

    protected override void ViewActionPrep()
    {
        CreateItemList(itemList);
        base.ViewActionPrep();
    }

    // リストの作成
    private void CreateItemList(List<MstGrowthBoardData> list) 
    {
        // With an empty list no rows are built and only the placeholder is shown.
        if (0 < list.Count) 
        {
            dataViewList.InitData<MstGrowthBoardData>(list, "Prefabs/Talent/Parts/ReleaseBoardItemView", InitItemDataView);
        }
        this.gmoEmpty.SafeActive(0 < list.Count ? false : true);
    }

    /// スクロールビューのコンポーネントに表示データをセットするデリゲート関数
    private void InitItemDataView(PrefabBehaviour prefabComponent, System.Object data)
    {
        var itemData = data as MstGrowthBoardData;
        var view = prefabComponent as ReleaseBoardItemView;

        // Boards absent from the map count as not complete.
        bool boardComp = false;
        if (this.boardCompData.ContainsKey(itemData.boardId)) 
        {
            boardComp = this.boardCompData[itemData.boardId];
        }

        view.InitDataView(itemData, this.boardDataManager, this.currentBoardId, this.OnSelectMove, this.OnSelectRelease, boardComp);
        view.ViewWillApper();
    }

    // 移動ボタン
    private void OnSelectMove(int orderNumber) 
    {
        // The forwarding is passed to HideModal as its completion action. A null moveAction just
        // closes the modal.
        this.HideModal(() => {
            if (this.moveAction != null) 
            {
                this.moveAction(orderNumber);
            }
        });
    }

    // 解放ボタン
    private void OnSelectRelease(MstGrowthBoardData growthBoardData, int itemId, int needNum) 
    {
        this.HideModal(() => {
            if (this.releaseAction != null) 
            {
                this.releaseAction(growthBoardData, itemId, needNum);
            }
        });
    }

    // キャンセルボタン
    public override void OnCancelButton()
    {
        this.HideModal();
    }
}
