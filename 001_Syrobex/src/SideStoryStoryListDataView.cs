/*
 * Builds the scrollable side-story list, either for one character or, when no character is given,
 * for the shared room. SetData fixes the mode, picks candidate stories from the dormitory master
 * by character and item effect type, and collects the affection-gated (closeness) records. The
 * list itself is built only when the view is about to appear or a tab is pressed. CreateList drops
 * expired stories, applies the selected tab in character mode, sorts gated stories first, and
 * hands rows to the scroll component. Those row views report read taps back through the callback
 * passed to SetData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ストーリーリスト
/// </summary>
public class SideStoryStoryListDataView : PrefabBehaviour {
    [SerializeField, DisplayName("アイテムビュー管理")] private DataViewListScrollComponent scroll;
    [SerializeField, DisplayName("リスト空時の表示")] private GameObject gmoEmpty;
    [SerializeField, DisplayName("キャラ用タイトル")] private GameObject gmoCharaTitle;
    [SerializeField, DisplayName("共有ルーム用タイトル")] private GameObject gmoShareTitle;

    [SerializeField, DisplayName("SDアイコン(自分)")] private GameImageView iconView;
    [SerializeField, DisplayName("キャラ用タイトル")] private Text charaTitleText;

    [SerializeField, DisplayName("ボタンルート")] private GameObject objButtonRoot;
    [SerializeField, DisplayName("ひとりボタン")] private ButtonComponent btnOne;
    [SerializeField, DisplayName("イベントボタン")] private ButtonComponent btnEvent;
    [SerializeField, DisplayName("カードボタン")] private ButtonComponent btnCostume;
    [SerializeField, DisplayName("ペアボタン")] private ButtonComponent btnPair;

    //キャラID
    private int mainCharaId;

    //コールバック
    private Action<MstSideStoryData, bool> doAction;

    /// <summary>
    /// Defaults to One, the first enum member, until a tab button is pressed, and it is kept across
    /// SetData calls.
    /// </summary>
    private Category category;

    //リストに表示するデータ
    private List<MstSideStoryData> displayList = new List<MstSideStoryData>();
    private HashSet<int> readedList;
    /// <summary>
    /// Only filled for a character list; for shared-room stories it is emptied.
    /// </summary>
    private Dictionary<int, MstSideStoryClosenessData> closenessDatas = new Dictionary<int, MstSideStoryClosenessData>();

    /// <summary>
    /// mainCharaId 0 selects shared-room mode; SetData sets it to 0 when given a null character.
    /// </summary>
    private bool isShareStory { get { return 0 == mainCharaId; } }

    private void Awake() {
        Initialize();

        btnOne.SetBtnInit(() => { OnTabButtonClick(Category.One); });
        btnEvent.SetBtnInit(() => { OnTabButtonClick(Category.Event); });
        btnCostume.SetBtnInit(() => { OnTabButtonClick(Category.Costume); });
        btnPair.SetBtnInit(() => { OnTabButtonClick(Category.Pair); });

        // Titles and tab buttons stay hidden until SetData decides which of them apply.
        gmoCharaTitle.SafeActive(false);
        gmoShareTitle.SafeActive(false);
        objButtonRoot.SafeActive(false);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize() {
        isAutoInActive = true;
        isDestory = false;
    }

    /// <summary>
    /// 表示前処理実行
    /// </summary>
    protected override void ViewActionWillApper() {
        ViewUpdate();
        // The list is rebuilt on every appearance, so data passed to SetData shows up the next
        // time the view appears.
        ChangeListMode();

        base.ViewActionWillApper();
    }

    private void ChangeListMode() {
        // Exactly one tab button shows the selected state.
        btnOne.State = category == Category.One;
        btnEvent.State = category == Category.Event;
        btnCostume.State = category == Category.Costume;
        btnPair.State = category == Category.Pair;

        CreateList();
    }

    /// <summary>
    /// 初期データの設定
    /// </summary>
    public void SetData(MstCharaData charaData, HashSet<int> list, Action<MstSideStoryData, bool> callback) {
        mainCharaId = null == charaData ? 0 : charaData.charaId;
        gmoShareTitle.SafeActive(isShareStory);
        gmoCharaTitle.SafeActive(!isShareStory);
        objButtonRoot.SafeActive(!isShareStory);
        readedList = list;
        doAction = callback;

        displayList.Clear();
        if (isShareStory) {
            closenessDatas.Clear();
            // Shared-room candidates are dormitory entries whose item effect has type 300. The
            // gated records are cleared so that sorting and unlock checks treat no story as gated.
            displayList = Cache.mst.dataSideStoryDormitory.Values.Where(d =>
                IsShareStoryEffect(Cache.mst.GetItemEffectData(Cache.mst.GetItemData(d.useItemId)))).Select(d =>
                    Cache.mst.GetSideStory(d.sideStoryId)).ToList();
        } else {
            // Character candidates are this character's dormitory entries whose item has no effect
            // record or an effect type other than 300, which is the complement of the shared-room
            // filter.
            displayList = Cache.mst.dataSideStoryDormitory.Values.Where(d => d.charaId == mainCharaId).Where(d =>
                    IsCharaStoryEffect(Cache.mst.GetItemEffectData(Cache.mst.GetItemData(d.useItemId)))).Select(d =>
                    Cache.mst.GetSideStory(d.sideStoryId)).ToList();

            // Gated records keep the master dictionary's keys, and later lookups use sideStoryId
            // as the key.
            closenessDatas = Cache.mst.sideStoryCloseness.Where(d => d.Value.charaId == mainCharaId).ToDictionary(k => k.Key, v => v.Value);
        }

        if (!isShareStory) {
            MstCharaData chara = Cache.mst.GetCharaData(mainCharaId);
            if (null != chara) {
                if (null != iconView) {
                    iconView.LoadImageName(chara.GetFaceIconPath(false));
                }
                charaTitleText.SetLabel($"{chara.charaName}のコミュイベント");
            }
        }
    }

    private bool IsShareStoryEffect(MstItemEffectData effectData) {
        return null != effectData && effectData.effectType == 300;
    }

    private bool IsCharaStoryEffect(MstItemEffectData effectData) {
        return null == effectData ||
            (null != effectData && effectData.effectType != 300);
    }

    /// <summary>
    /// 表示変更
    /// </summary>
    public override void ViewUpdate() {
        if (null != scroll) { scroll.ViewUpdate(); }
    }

    /// <summary>
    /// Expired stories (isWithin false) are removed first. In shared-room mode the tab is ignored,
    /// while in character mode GetMstSideStories applies it; the result is then sorted by SortList
    /// and replaces the scroll contents.
    /// </summary>
    private void CreateList() {
        //期間切れたものは除外
        var enm = displayList.Where(d => !IsPastTime(d));

        //タブカテゴリー毎にデータ取得
        var list = isShareStory ? enm.ToList() : GetMstSideStories(enm);

        //ソート
        list.Sort(SortList);

        // The empty placeholder follows the final filtered count, not the size of displayList.
        gmoEmpty.SafeActive(0 == list.Count);
        scroll.InitData(
            list,
            "Prefabs/Drama/Parts/SideStoryStoryListItemDataView",
            InitItemDataView);
        // The scroll position is reset whenever the list is rebuilt, including on tab changes.
        scroll.SetVertialcalScrollPosition(1f);
    }

    /// <summary>
    /// カテゴリごとにストーリーを取得する
    /// </summary>
    private List<MstSideStoryData> GetMstSideStories(IEnumerable<MstSideStoryData> datas) {
        var result = new List<MstSideStoryData>();

        // Stories without a dormitory record are dropped here, before any tab rule applies.
        var deformData = datas
                .Where(d => null != Cache.mst.GetSideStoryDormitory(d.sideStoryId))
                .Select(d => Cache.mst.GetSideStoryDormitory(d.sideStoryId));

        switch (category) {
            case Category.One:
                // One keeps only entries that have no costume, no partner group and no category,
                // and that are not gated.
                deformData = deformData.Where(d => 0 == d.costumeId && 0 == d.partnerGroupId && 0 == d.categoryId && !closenessDatas.ContainsKey(d.sideStoryId));
                // The One tab starts with all affection-gated stories that have not expired, then
                // adds plain solo ones that are not affection-gated.
                result = closenessDatas.Values.Select(d => Cache.mst.GetSideStory(d.sideStoryId)).Where(d => false == IsPastTime(d)).ToList();
                break;

            case Category.Pair:
                // Tabs are not exclusive: an entry with both a partner group and a costume appears
                // under both Pair and Costume.
                deformData = deformData.Where(d => 0 != d.partnerGroupId);
                break;

            case Category.Costume:
                deformData = deformData.Where(d => 0 != d.costumeId);
                break;

            case Category.Event:
                // Event matches only categoryId 1. An entry with another non-zero category and no
                // partner group or costume appears under no tab.
                deformData = deformData.Where(d => 1 == d.categoryId);
                break;
        }

        // For One, the gated stories were taken from all of this character's gated records rather
        // than from datas, so they are not limited by the item effect filter in SetData.
        result.AddRange(deformData.Select(d => Cache.mst.GetSideStory(d.sideStoryId)).ToList());

        return result;
    }

    /// <summary>
    /// 期間切れチェック
    /// </summary>
    private bool IsPastTime(MstSideStoryData data) {
        return false == data.isWithin;
    }

    /// <summary>
    /// ソート
    /// ・開放条件にキャラ親和度があるものを上に
    /// ・リリースオーダーNoを見て決める
    /// ・リリースオーダーNoが同じ場合はIDで決める
    /// </summary>
    private int SortList(MstSideStoryData a, MstSideStoryData b) {
        // Gated stories sort before ungated ones, and SortOrderNo decides within each group.
        // Example: if a is gated with orderNo 9 and b is ungated with orderNo 1, the result is -1,
        // so a comes first.
        if (closenessDatas.ContainsKey(a.sideStoryId) && closenessDatas.ContainsKey(b.sideStoryId)) {
            return SortOrderNo(a, b);
        }

        if (closenessDatas.ContainsKey(a.sideStoryId)) {
            return -1;
        }

        if (closenessDatas.ContainsKey(b.sideStoryId)) {
            return 1;
        }

        return SortOrderNo(a, b);
    }

    private int SortOrderNo(MstSideStoryData a, MstSideStoryData b) {
        if (a.orderNo == b.orderNo) {
            // Subtraction gives the order: orderNo 2 against 5 returns -3, which places a first.
            // Equal orderNo values fall back to ascending id.
            return a.sideStoryId - b.sideStoryId;
        }

        return a.orderNo - b.orderNo;
    }


    /// <summary>
    /// 個々のビューの初期化
    /// </summary>
    private void InitItemDataView(PrefabBehaviour prefabComponent, object data) {
        var itemView = prefabComponent as SideStoryStoryListItemDataView;
        var item = data as MstSideStoryData;

        // Read state comes from the ids the controller collected. The gated flag tells the row
        // whether the character's affection already unlocks the story.
        itemView.SetData(item, item != null ? readedList.Contains(item.sideStoryId) : false, CanReadCloseness(item.sideStoryId), OnSelectItem);
        itemView.ViewWillApper();
    }

    private bool CanReadCloseness(int sideStoryId) {
        if (false == closenessDatas.ContainsKey(sideStoryId)) {
            return false;
        }

        // A story is unlocked only when it is gated for this character, the user owns the
        // character, and intimacy is at least releaseCloseness. For example, releaseCloseness 50
        // passes with intimacy 50 and fails with 49.
        UserCharaData userChara = Cache.user.GetUserChara(mainCharaId);
        if (null == userChara) {
            return false;
        }

        if (closenessDatas[sideStoryId].releaseCloseness > userChara.intimacy) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 選択
    /// </summary>
    private void OnSelectItem(MstSideStoryData data, bool isFirst) {
        if (null != doAction) {
            doAction(data, isFirst);
        }
    }

    private void OnTabButtonClick(Category mode) {
        // Changing the tab rebuilds the list immediately instead of waiting for the next
        // appearance.
        category = mode;
        ChangeListMode();
    }

    /// <summary>
    /// 項目カテゴリ
    /// </summary>
    private enum Category {
        One,        //ひとり
        Pair,       //ペア
        Costume,    //カード
        Event,      //イベント
    }
}
