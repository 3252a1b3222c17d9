/*
 * Shows the gacha point exchange menu. Init requests gacha/exchange/pointlist, and the success
 * handler updates the cached user gacha points, collects master point data by item ID and queues
 * any expired limited-time points. Each queued expiry is then shown in its own modal, one after
 * another, while SetButton binds the four point buttons. Pressing a button opens either the
 * exchange top page or, for limited-time points, the exchange list page with a Data argument.
 */
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// ガシャポイント交換画面
/// </summary>
public class GashaExchangeView : ContentsBehaviour
{
	[UnityEngine.SerializeField, DisplayName("黒田pt")] private ShopTransitionButton kurodaPointButton;
	[UnityEngine.SerializeField, DisplayName("白田pt")] private ShopTransitionButton shirodaPointButton;
	[UnityEngine.SerializeField, DisplayName("ハッピーpt")] private ShopTransitionButton happyPointButton;
	[UnityEngine.SerializeField, DisplayName("ツキノpt")] private ShopTransitionButton meltaniaPointButton;

    private ApiAccessRapper rapper = new ApiAccessRapper();
    /// <summary>
    /// Expired limited points from the response, pushed in array order, so the last array entry is
    /// popped and shown first.
    /// </summary>
    private Stack<UserGashaPointData> userExpiredPointDataStack = new Stack<UserGashaPointData>();
    /// <summary>
    /// Master data keyed by item ID; when an item ID repeats, the first entry is kept.
    /// </summary>
    private Dictionary<int, MstGashaPointData> dicMasterPointData = new Dictionary<int, MstGashaPointData>();

	private const int KURODA_POINT_ITEM_ID = 701;
	private const int SHIRODA_POINT_ITEM_ID = 702;
	private const int HAPPY_POINT_ITEM_ID = 703;

    /// <summary>
    /// Running balance shown in each expiry modal; it starts at the balance before all expiries and
    /// grows by each lost count as the modals open.
    /// </summary>
    private int currentExchangedPt;

	public void Init()
	{
		this.rapper.RequestApiAccess("gacha/exchange/pointlist", null, SuccessGashaPointList, true);
	}

	// ガシャ関連のポイント一覧情報取得API実行後に呼ばれる (サブシーケンス処理代行)
	private void SuccessGashaPointList(ServerAccess access, AppData appData)
	{
		AppData action = appData["action"];
		if (action.ContainsKey("gacha_points"))
		{
			foreach (AppData info in action["gacha_points"])
			{
				int pointID = (int)info["gacha_point_id"];

				// サーバーから受け取ったポイント情報でユーザーデータ更新(複数同時取得の可能性もあるので配列のリスト)
				UserGashaPointData update = Cache.user.GetGashaPointData(pointID);
				// A point ID not yet cached is added; an existing one is updated in place.
				if (null == update)
				{
					update = new UserGashaPointData(info);
					Cache.user.userGashaPoint.Add(pointID, update);
				}
				else
				{
					update.UpdateData(info);
				}

				// 差し込み用マスターデータをストック
				MstGashaPointData masterData = update.mstData;
				if (false == this.dicMasterPointData.ContainsKey(masterData.itemId))
				{
					this.dicMasterPointData.Add(masterData.itemId, masterData);
				}
			}
		}

		// 消失ポイント情報の保存(有効期限切れ対象の期間限定ポイント情報で作成される)
		if (action.ContainsKey("expire_gacha_points"))
		{
			var array = action["expire_gacha_points"].getArray;
			foreach (AppData info in array)
			{
				UserGashaPointData userPointData = new UserGashaPointData(info);
				// Only entries whose master data is limited are queued; the others are dropped.
				if (userPointData.mstData.isLimit)
				{
                    // 表示順が古い順に並んでいるので先頭から取得したいので前に追加
                    this.userExpiredPointDataStack.Push(userPointData);
				}
			}
		}

        // 付与消失ポイント数のリセット
        this.currentExchangedPt = 0;

        // 消失ポイント分を現在ポイントから減算して、ガシャPtが0になっているので、0から処理を実行する(配列の最後が最新の消失履歴になる)
        if (0 < this.userExpiredPointDataStack.Count)
        {
            // 初期はポイント数を設定する
            UserGashaPointData post = Cache.user.GetGashaPointData(0);
            if (null != post)
            {
                this.currentExchangedPt = post.point;
            }

            // 消失ポイントを現在の交換ポイントから減算する
            int currentLostPt = this.userExpiredPointDataStack.Sum((p) => p.lostCount);
            // For a cached balance of 100 on point ID 0 and expiries of 30 and 20, this gives 100
            // - 50 = 50.
            this.currentExchangedPt -= currentLostPt;
        }

        this.OpenChangePointDialog();
        this.SetButton();
    }

    private void SetButton()
    {
        // A point type missing from the response gives null, which the button shows greyed out.
        MstGashaPointData data = this.dicMasterPointData.ContainsKey(KURODA_POINT_ITEM_ID) ? this.dicMasterPointData[KURODA_POINT_ITEM_ID] : null;
        this.kurodaPointButton.SetData(data, this.OnButtonAction);

        data = this.dicMasterPointData.ContainsKey(SHIRODA_POINT_ITEM_ID) ? this.dicMasterPointData[SHIRODA_POINT_ITEM_ID] : null;
        this.shirodaPointButton.SetData(data, this.OnButtonAction);

        data = this.dicMasterPointData.ContainsKey(HAPPY_POINT_ITEM_ID) ? this.dicMasterPointData[HAPPY_POINT_ITEM_ID] : null;
        this.happyPointButton.SetData(data, this.OnButtonAction);

        // The fourth button uses the master gasha point data for ID 0 rather than an entry from
        // dicMasterPointData.
        this.meltaniaPointButton.SetData(Cache.mst.GetGashaPointData(0), this.OnButtonAction);

        this.gameObject.SafeActive(true);
    }

	// ガシャ交換画面に遷移する
	private void OnButtonAction(MstGashaPointData pointData = null)
	{
        // Non-limited points open the exchange top page with the master data; limited points open
        // the exchange list page, wrapped in Data with isShopTransform set.
        if (false == pointData.isLimit)
        {
            Syrobex.PageManager.Open(PageNames.GASHA_EXCHANGE_TOP, true, pointData);
        }
        else
        {
            // ポイント一覧 -> ガシャ交換画面に遷移する場合はポイントデータを渡す
            GashaExchangeView.Data data = new GashaExchangeView.Data();
            data.isShopTransform = true;
            data.pointData = pointData;

            Syrobex.PageManager.Open(PageNames.GASHA_EXCHANGE_LIST, true, data);
        }
	}

    // ポイント数が消失した時はメッセージを表示する
    private void OpenChangePointDialog()
    {
        // Each modal gets this method as its callback, so every call pops one entry and the chain
        // stops once the stack is empty. Continuing the example with an array of 30 then 20, the
        // 20 entry is shown with 50 and the balance becomes 70, then the 30 entry is shown with 70
        // and the balance ends at 100.
        if (null != this.userExpiredPointDataStack && 0 < this.userExpiredPointDataStack.Count)
        {
            ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Gasha/GashaChangePointModal"), true,
            modal =>
            {
                GashaChangePointModalController target = modal as GashaChangePointModalController;
                if (null != target)
                {
                    var post = this.userExpiredPointDataStack.Pop();
                    target.SetData(post, this.currentExchangedPt, OpenChangePointDialog);
                    this.currentExchangedPt += post.lostCount;
                }
            });
        }
    }

    /// <summary>
    /// 初期化パラメータ
    /// </summary>
    public class Data
    {
        public bool isShopTransform = false;   // ガシャショップ遷移中か
        public MstGashaPointData pointData = null;  // ガシャショップ遷移中のポイントデータ
    }
}
