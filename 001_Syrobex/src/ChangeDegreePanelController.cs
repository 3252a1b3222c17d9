/*
 * Lets the player choose which owned titles fill two display slots, then saves the choice to the
 * server. On preparation the panel requests the title list. The success callback builds the
 * response and a filter model, then marks the panel prepared. InitView reads both when the panel
 * appears, so that request has to finish first. List rows call SetDegree on a tap and
 * ShowDetailModal on a long press, and these share the degreeData slot array and degreeIndex.
 * Submitting sends both slots and the frame; once the success modal closes, the baseline copy is
 * updated so OnBack stops asking to save.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 称号変更パネル
/// </summary>
public class ChangeDegreePanelController : PanelController
{
    /// <summary>
    /// Slot buttons: btnDegree01 selects slot 0 and btnDegree02 selects slot 1, matching the index
    /// order of imgDegrees and degreeData.degrees.
    /// </summary>
    [SerializeField, DisplayName("称号1ボタン")]
    private ButtonComponent btnDegree01;
    [SerializeField, DisplayName("称号2ボタン")]
    private ButtonComponent btnDegree02;
    /// <summary>
    /// Frame images tinted by SetSelectFrame: the entry at degreeIndex gets selectedColor and the
    /// rest get defaultColor.
    /// </summary>
    [SerializeField, DisplayName("称号カラー")]
    private Image[] imgDegrees;
    [SerializeField, DisplayName("称号タブボタン")]
    private ButtonComponent btnDegreeTab;
    [SerializeField, DisplayName("飾り枠タブボタン")]
    private ButtonComponent btnDegreeFrameTab;
    [SerializeField, DisplayName("決定ボタン")]
    private ButtonComponent btnSubmit;
    [SerializeField, DisplayName("入れ替えボタン")]
    private ButtonComponent btnChange;
    [SerializeField, DisplayName("フィルタ")]
    private ButtonComponent btnFilter;
    [SerializeField, DisplayName("称号ビュー")]
    private DegreeView degreeView;
    [SerializeField, DisplayName("称号リスト")]
    private DataViewListScrollComponent degreeListScroll;
    [SerializeField, DisplayName("所持数")]
    private Text txtCount;
    [SerializeField, DisplayName("デフォルトカラー")]
    private Color defaultColor;
    [SerializeField, DisplayName("選択中の色")]
    private Color selectedColor;
    [SerializeField, DisplayName("何も表示がなかった場合")]
    private GameObject gmoNoDataImage;
    [SerializeField, DisplayName("何も表示がなかった場合のテキスト")]
    private Text txtNoData;

    /// <summary>
    /// Owned and total title counts, shown as owned/total. For example, 12 owned of 40 master
    /// titles gives "12/40". cntMstDegrees also decides which empty-list message appears.
    /// </summary>
    private int cntUserDegrees;
    private int cntMstDegrees;

    //選択中の称号
    private DegreeData degreeData;
    //初期の時の称号
    private DegreeData initDegreeData;

    /// <summary>
    /// Result of the title top request. It stays null until SuccessTop finds an "action" entry, and
    /// InitView, InitList and ShowDetailModal read it to check ownership.
    /// </summary>
    private DegreeApiData response;

    /// <summary>
    /// Created together with response in SuccessTop; holds the filtered, sorted list that
    /// UpdateListView gives to the scroll.
    /// </summary>
    private DegreeFilterModel filterModel;

    //フィルター条件
    private AppDefine.SortFilter.Degree filterCondition;

    //非表示にするかどうか
    private bool isHideModal;

    //称号リストView
    private List<DegreeSelectView> degreeSelectViews = new List<DegreeSelectView>();

    //選択している称号のindex
    private int degreeIndex = -1;

    /// <summary>
    /// Buttons are wired once here. degreeData and initDegreeData start as separate objects so
    /// OnBack can compare the edited slots against the baseline.
    /// </summary>
    private void Awake()
    {
        btnSubmit.BtnInit(OnClickSubmit);
        btnChange.BtnInit(OnChangeClick);

        btnDegree01.BtnInit(() => OnDegreeClick(0));
        btnDegree02.BtnInit(() => OnDegreeClick(1));

        btnFilter.BtnInit(OnFilterClick);

        //フィルター条件
        filterCondition = AppDefine.SortFilter.Degree.GetDefaultData();

        degreeData = new DegreeData();
        initDegreeData = new DegreeData();
    }

    protected override void ViewActionPrep()
    {
        // The panel is not prepared until SuccessTop calls ViewPreped, so InitView can rely on
        // response and filterModel being set.
        AccessDegreeTopApi();
    }

    protected override void ViewActionWillApper()
    {
        // InitView runs before the base appear logic so the list and slot frames are filled when
        // the panel shows.
        InitView();
        base.ViewActionWillApper();
    }

    protected override void AddPreloadResource(ref ResourceDownLoad downloader)
    {
        // There is nothing to preload when the top request produced no response.
        if (response == null)
        {
            return;
        }

        if (response.userDegrees != null)
        {
            foreach (var degree in response.userDegrees.Values)
            {
                // Queues each owned title's image with panel cache lifetime so list rows can show
                // it right away.
                downloader.AddImage(degree.degreeData.degreePath, false, false, Cache.CACHE_TYPE.PANEL);
            }
        }
    }

    /// <summary>
    /// 初期描写
    /// </summary>
    private void InitView()
    {
        // レベルとかの上のやつを設定
        degreeView.SetData(Cache.user.param);

        //数を取得
        cntUserDegrees = response.userDegrees.Count;
        cntMstDegrees = Cache.mst.degreeData.Count;
        UpdateListView();
        txtCount.SetLabel(string.Format("{0}/{1}", cntUserDegrees, cntMstDegrees));

        //セットしている称号の箇所を表示
        degreeIndex = 0;
        // Slot 0 is selected by default. Slot 1 starts selected only when the first slot is set
        // and the second is empty; for example, hasDegree01 true and hasDegree02 false gives
        // degreeIndex 1.
        if (Cache.user.param.hasDegree01 && !Cache.user.param.hasDegree02)
        {
            degreeIndex = 1;
        }
        SetSelectFrame();
    }

    //リストの描写
    private void UpdateListView()
    {
        // A filter that removes every title shows the set-filter message, and an empty master
        // shows the no-titles message. When both counts are zero the first check fails and the
        // second applies.
        if (filterModel.filteredDegreeDatas.Count == 0 && cntMstDegrees > 0)
        {
            gmoNoDataImage.SafeActive(true);
            txtNoData.SetLabel("フィルタ項目を設定してください。");
        }
        else if (cntMstDegrees == 0)
        {
            gmoNoDataImage.SafeActive(true);
            txtNoData.SetLabel("称号がありません。");
        }
        else
        {
            gmoNoDataImage.SafeActive(false);
        }

        // Clearing first drops the old rows. InitData then builds one DegreeSelectView per
        // filtered entry and calls InitList for each.
        degreeListScroll.ResetData();
        degreeListScroll.InitData(filterModel.filteredDegreeDatas, "Prefabs/Degree/Parts/DegreeSelectView", InitList);
    }

    /// <summary>
    /// 称号リストの描写
    /// </summary>
    private void InitList(PrefabBehaviour preb, object data)
    {
        DegreeSelectView degreeSelect = preb as DegreeSelectView;

        // Only master title entries are configured; any other data type just gets ViewWillApper.
        if (data is MstDegreeData)
        {
            MstDegreeData mst = data as MstDegreeData;
            // Ownership is looked up in the response by itemId. Taps go to SetDegree and long
            // presses go to OnLongHold.
            degreeSelect.SetDegree(mst, response.userDegrees.ContainsKey(mst.itemId), SetDegree, OnLongHold);

            // Rows can be set up more than once across list rebuilds, so the tracking list keeps
            // each view only once.
            if (!degreeSelectViews.Contains(degreeSelect))
            {
                degreeSelectViews.Add(degreeSelect);
            }

            // Refreshes the marks on every tracked row, not just this one, so all rows agree with
            // the current slots.
            UpdateVeiw();
        }

        degreeSelect.ViewWillApper();
    }

    /// <summary>
    /// 称号のチェックマークをつける
    /// </summary>
    private void UpdateVeiw()
    {
        foreach (var degreeSelectView in degreeSelectViews)
        {
            // Each row shows its mark when its itemId appears in either slot.
            degreeSelectView.SetCurrentDegreeMark(degreeData.degrees);
        }
    }

    /// <summary>
    /// クリックして上の称号にセット
    /// </summary>
    private void SetDegree(int itemId)
    {
        // index is the other slot: degreeIndex 0 gives 1, and 1 or any other value gives 0.
        int index = (degreeIndex == 0) ? 1 : 0;

        //クリックしたIdがもう一つの称号と一致していたらIdを入れ替える>>入れ替え
        if (degreeData.degrees[index] == itemId)
        {
            //入れ替え Idを入れ替えて
            int id = degreeData.degrees[degreeIndex];
            // Swap case. With slots [3,7], slot 0 selected and 7 tapped, slot 1 takes 3 here and
            // slot 0 takes 7 below, giving [7,3].
            degreeData.SetDegree(index, id);

            //入れ替え 画面描写を称号を入れ替える
            degreeView.SetDegree(index, id);
        }
        //指定している箇所を再度押したら解除
        else if (degreeData.degrees[degreeIndex] == itemId)
        {
            // Tapping the title already in the selected slot clears that slot; 0 marks an empty
            // slot. For example, [3,7] with slot 0 selected and 3 tapped gives [0,7].
            itemId = 0;
        }

        //クリックした箇所に称号をセット
        degreeView.SetDegree(degreeIndex, itemId);
        // View and data get the same id so the header and the comparison in OnBack stay in step.
        degreeData.SetDegree(degreeIndex, itemId);

        //称号のチェックをいれる
        UpdateVeiw();
    }

    /// <summary>
    /// 称号フレームをつける処理
    /// </summary>
    private void SetSelectFrame()
    {
        // フレームを非表示
        foreach (Image _deg in imgDegrees)
        {
            // Every frame is reset first so only one highlight remains after the selection moves.
            _deg.color = defaultColor;
        }

        // 該当フレームのみ表示
        if (imgDegrees.Length > degreeIndex && degreeIndex != -1)
        {
            // The bounds check above skips the highlight when nothing is selected (-1) or the
            // index is past the frame count.
            imgDegrees[degreeIndex].color = selectedColor;
        }
    }

    /// <summary>
    /// panelを閉じる時に呼ばれるもの
    /// 称号に変化があったら確認モーダル、変化なかったら普通に閉じる
    /// </summary>
    public override void OnBack()
    {
        // Only the two title slots are compared; the frame value is not part of this check.
        bool isNoChange = true;
        for (int _index = 0; _index < 2; ++_index)
        {
            if (initDegreeData.degrees[_index] != degreeData.degrees[_index])
            {
                isNoChange = false;
                break;
            }
        }

        if (isNoChange)
        {
            // Unchanged slots close the panel directly.
            base.OnBack();
            return;
        }
        else
        {
            // Changed slots ask first, and the panel closes only if the player confirms.
            OpenSaveCheckModal();
        }
    }
    /// <summary>
    ///保存確認モーダル
    /// </summary>
    private void OpenSaveCheckModal()
    {
        // "はい" closes through base.OnBack, bypassing the change check above. "いいえ" has no
        // callback, so nothing calls OnBack and the panel stays open.
        ModalMonoManager.OpenMessageModal("称号編集確認", AppTextData.GetText("OtherPage", 1502), BTN_TYPE.BOTH, new BtnOption("はい", 1, base.OnBack), new BtnOption("いいえ", 2, null), TextAnchor.MiddleCenter);
    }

    /// <summary>
    /// Empties the header images and slot data and sets the selection to none (-1), which
    /// SetSelectFrame treats as no highlight.
    /// </summary>
    private void Clear()
    {
        degreeView.Clear();
        degreeData.Clear();
        degreeIndex = -1;
    }

    /// <summary>
    /// 詳細モーダルの表示
    /// </summary>
    private void ShowDetailModal(int itemId)
    {
        // Master item data and ownership are read now and passed to the detail modal once it
        // opens.
        MstItemData mst = Cache.mst.GetItemData(itemId);
        //所持有無のチェック
        bool hasDegree = response.userDegrees.ContainsKey(itemId);

        //所持判定のチェック
        ModalMonoManager.Open("Prefabs/Modal/Degree/DegreeInfoModal", true, (ModalController obj) =>
        {
            DegreeInfoModal modal = obj as DegreeInfoModal;
            modal.SetData(mst, hasDegree);
        });
    }

    //称号変更時の確認モーダル
    private void ShowSubmitModal()
    {
        // Closing this modal runs HideSubmitModal, which makes the saved slots the new baseline.
        ModalMonoManager.OpenMessageModal(string.Empty, "称号をセットしました！", BTN_TYPE.CLOSE, null, new BtnOption("閉じる", 1, HideSubmitModal), TextAnchor.MiddleCenter);
    }

    //フィルタモーダルの表示
    private void ShowFilterModal()
    {
        ModalMonoManager.Open("Prefabs/Modal/Degree/DegreeFilterModal", true, (ModalController obj) =>
        {
            DegreeFilterModal modal = obj as DegreeFilterModal;
            // The modal receives the current condition and reports the chosen one to
            // OnFilterDeciedClick.
            modal.SetData(filterCondition, OnFilterDeciedClick);
        });
    }

    //称号の変更時モーダルを閉じたタイミング
    private void HideSubmitModal()
    {
        //初期化時の称号のIDを変更後の称号のIDにセット
        //次回変更時の比較に使用
        for (int i = 0; i < 2; ++i)
        {
            // Copying the saved slots into the baseline lets a later OnBack close without the save
            // prompt.
            initDegreeData.SetDegree(i, degreeData.degrees[i]);
        }

        // ユーザ情報に称号データ作成
        TreeData param = TreeData.Map;
        // Mirrors the saved slots into the cached user data, using the same keys as the edit
        // request.
        param["title_item_id_1"] = (TreeData)degreeData.degrees[0];
        param["title_item_id_2"] = (TreeData)degreeData.degrees[1];

        // ユーザ情報更新
        Cache.user.param.UpdataDegreeData(param);
    }

    //---------------------------------------------------------
    // クリック系のメソッド
    //---------------------------------------------------------

    /// <summary>
    /// 決定ボタンを押したとき
    /// </summary>
    void OnClickSubmit()
    {
        AccessDegreeEditApi();
    }

    /// <summary>
    /// 称号タブを選択
    /// 称号のタブを押すと[0]か[1]が選ばれる
    /// </summary>
    /// <param name="index">タブの選択 0 = 上か右, 1 = 下か左</param>
    private void OnDegreeClick(int index)
    {
        // Only moves the selection and its highlight; slot contents stay the same until a list row
        // is tapped.
        degreeIndex = index;
        SetSelectFrame();
    }

    /// <summary>
    /// 交換ボタンを押したとき
    /// </summary>
    private void OnChangeClick()
    {
        //入れ替えの処置
        degreeData.Trade();

        // 配置の更新
        SetDegreeImage(0);
        // Both slots are redrawn from the swapped data, and SetDegreeImage shows the default image
        // for an empty slot.
        SetDegreeImage(1);
    }

    /// <summary>
    /// 称号を同期描写
    /// 交換ボタンを押したときに呼ばれる　入れ替えるときに呼ばれる
    /// </summary>
    private void SetDegreeImage(int index)
    {
        //0はデフォルトを描写
        if (degreeData.degrees[index] == 0)
        {
            // An id of 0 means the slot holds no title.
            degreeView.SetDefaultImage(index);
        }
        //指定しているIdの称号を入れ替える
        else
        {
            degreeView.SetDegree(index, degreeData.degrees[index]);
        }
    }

    /// <summary>
    /// 称号長押し
    /// </summary>
    private void OnLongHold(int id)
    {
        //称号詳細モーダル
        ShowDetailModal(id);
    }

    //フィルタボタン押した時
    private void OnFilterClick()
    {
        ShowFilterModal();
    }

    //フィルタ内で決定ボタン押した時
    private void OnFilterDeciedClick(AppDefine.SortFilter.Degree filter)
    {
        //前フィルタ条件と選択のフィルタ条件が同じだったら抜ける
        if (filterCondition.EqualParam(filter))
        {
            // An unchanged condition skips the recompute and the list rebuild.
            return;
        }

        //モデルに新しいフィルタ条件でUpdateしてもらう
        filterModel.UpdateData(filter);
        // The new condition is stored after the model update so the next comparison and the filter
        // modal use it.
        filterCondition = filter;

        //リスト更新
        UpdateListView();
    }

    //---------------------------------------------------------
    // 通信系のメソッド
    //---------------------------------------------------------

    /// <summary>
    /// 称号トップ通信
    /// </summary>
    private void AccessDegreeTopApi()
    {
        ApiAccess access = new ApiAccess("user/title/top");

        RequestApiAccess(access, SuccessTop, null, ErrorTop);
    }

    /// <summary>
    /// 称号トップ通信
    /// </summary>
    private void SuccessTop(ServerAccess access = null, AppData data = null)
    {
        // Without an "action" entry, response and filterModel keep their previous values, but the
        // panel is still marked prepared.
        if (data.ContainsKey("action"))
        {
            response = new DegreeApiData(data["action"]);
            filterModel = new DegreeFilterModel(filterCondition, response);
        }
        ViewPreped();
    }

    /// <summary>
    /// 称号トップ通信
    /// </summary>
    private void ErrorTop(ServerAccess access = null, AppData data = null)
    {

    }

    /// <summary>
    /// 称号変更通信
    /// </summary>
    private void AccessDegreeEditApi()
    {
        AppAudioManager.PlaySE(AppAudioDefine.SE.SE_OK_BUTTON, Cache.CACHE_TYPE.PANEL);

        // Both slot ids and the frame id are sent; an empty slot is sent as 0.
        IDictionary<object, object> param = new Dictionary<object, object>();
        param.Add("title_item_id_1", degreeData.degrees[0]);
        param.Add("title_item_id_2", degreeData.degrees[1]);
        param.Add("frame_item_id", degreeData.degreeFrame);

        ApiAccess access = new ApiAccess("user/edit/title", param);

        RequestApiAccess(access, SuccessDegreeCallback, null, ErrorDegreeCallback);
    }

    /// <summary>
    /// 称号変更通信成功時
    /// </summary>
    private void SuccessDegreeCallback(ServerAccess access = null, AppData data = null)
    {
        // The local baseline and cached user data are updated only after the player closes this
        // modal.
        ShowSubmitModal();
    }

    /// <summary>
    /// 称号変更通信エラー時
    /// </summary>
    private void ErrorDegreeCallback(ServerAccess access = null, AppData data = null)
    {

    }
}
