/*
 * Fills an item detail modal from a user item: title and background by the item's communication
 * category, usable state, name, description, caution, the characters that can use it and where it
 * is found. GetPrefabPath picks the large prefab for effect type 300, which SetData also treats
 * specially by listing characters with line wrapping and by overriding title and caution. The
 * detail button opens the side story list for the stored charaId only for the side story view
 * item, hiding this modal until that list's callback reshows it.
 */
using System.Linq;
using System.Collections.Generic;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using Syrobex;
/// <summary>
/// アイテム詳細モーダル.
/// </summary>
public class ItemDetailModalController : ModalController
{
    [SerializeField]
    [DisplayName("タイトル背景")]
    private Image titleImage = null;

    [SerializeField]
    private Sprite blueSprite = null;

    [SerializeField]
    private Sprite brownSprite = null;

    [SerializeField]
    [DisplayName("詳細ボタン")]
    private ButtonComponent detailButton = null;

    [SerializeField]
    [DisplayName("アイコン")]
    private ItemDataView iconView = null;

    [SerializeField]
    [DisplayName("名称")]
    private GroupText nameTextGroup = null;

    [SerializeField]
    [DisplayName("説明")]
    private GroupText descTextGroup = null;

    [SerializeField]
    [DisplayName("注意分")]
    private Text cautionText = null;

    [SerializeField]
    [DisplayName("使用タレント")]
    private GroupText useTextGroup = null;

    [SerializeField]
    [DisplayName("入手スポット")]
    private GroupText getTextGroup = null;

    [SerializeField]
    [DisplayName("使用可否テキスト")]
    private Text stateText = null;

    /// <summary>
    /// Character passed to SetData; the detail button needs it to be non-zero.
    /// </summary>
    private int charaId = 0;
    /// <summary>
    /// True when the usable-character line shows the all-characters text instead of names.
    /// </summary>
    private bool isAllChara = false;

    public static string GetPrefabPath(MstItemEffectData effectData)
    {
        string path = "Prefabs/Modal/Apartment/ItemDetailModal";
        // A null effect or any type other than 300 keeps the standard prefab.
        if (effectData != null)
        {
            if (300 == effectData.effectType)
            {
                path = "Prefabs/Modal/Apartment/ItemDetailLargeModal";
            }
        }
        return path;
    }

    protected override void Awake()
    {
        base.Awake();

        // The handler is wired once here; SetData only sets the button's State.
        this.detailButton.SetBtnInit(OnDetailButton);
    }

    protected override void ViewActionWillApper()
    {
        base.ViewActionWillApper();
    }

    public void SetData(UserItemDataBase uItem, bool use, int _charaId)
    {
        StringBuilder strChara = new StringBuilder();
        HashSet<int> idList = new HashSet<int>();
        this.isAllChara = false;

        MstItemData item = uItem.itemData;
        MstItemEffectData effect = item.effectData;
        this.charaId = _charaId;

        // The communication entry and spot are looked up from the item id; a null spot later shows
        // a placeholder name.
        var communication = Cache.mst.GetCommuninationItemData(uItem.itemId);
        var spot = Cache.mst.GetSpot(communication.spotId);

        // Category 1 uses the blue title background and any other category the brown one; the
        // title text id is 7200 plus the category, so category 2 reads text 7202.
        titleImage.sprite = communication.categoryId == 1 ? this.blueSprite : this.brownSprite;
        this.txtTitle.SetLabel(AppTextData.GetText("Apartment", 7200 + communication.categoryId));

        this.iconView.InitItemData(uItem);

        // An item count of zero or less overrides the text chosen by use.
        var strState = use ? AppTextData.GetText("Apartment", 7101) : AppTextData.GetText("Apartment", 7102);

        if (0 >= uItem.itemCount)
        {
            strState = AppTextData.GetText("Apartment", 7103);
        }

        this.stateText.SetLabel(strState);

        this.nameTextGroup.SetLabel(AppTextData.GetText("Apartment", 7001), item.itemName);
        this.descTextGroup.SetLabel(AppTextData.GetText("Apartment", 7002), item.description);
        // The caution is cleared first so a reused modal drops an earlier message; here only
        // category 2 sets one.
        this.cautionText.SetLabel(string.Empty);

        if (2 == communication.categoryId)
            this.cautionText.SetLabel(AppTextData.GetText("Apartment", 7008));

        // Only category 1 items other than the side story view item list characters; every other
        // item shows the all-characters text.
        if (communication.categoryId == 1 && uItem.itemId != AppDefine.VIEW_SIDE_STORY_ITEM_ID)
        {
            MstCharaData data = null;

            var list = Cache.mst.GetSideStoryDormitoryListFromItemId(uItem.itemId);
            if (effect != null && 300 == effect.effectType)
            {
                //はみがき
                int tempStrLen = 0;
                // Each dormitory entry adds its own character and then its partner group's
                // characters; idList keeps each name to one appearance across both sources.
                foreach (var data1 in list)
                {
                    //拡張情報における意識しているキャラ
                    if (!idList.Contains(data1.charaId))
                    {
                        data = Cache.mst.GetCharaData(data1.charaId);

                        //キャラ間区切り文字
                        if (0 < idList.Count)
                        {
                            strChara.Append("、");
                        }

                        //自然な改行処理（とりあえず文字数28で改行）
                        if (tempStrLen != 0 && (tempStrLen + data.charaName.Length + 1) >= 28 + 1)
                        {
                            // tempStrLen counts each name plus one for its separator on the
                            // current line. A newline goes before a name when the line is
                            // non-empty and would pass 28: at 24 with a 4-letter name, 24 + 5 = 29
                            // wraps and the count restarts at 5. The separator is already
                            // appended, so it ends the previous line.
                            strChara.Append("\n");
                            tempStrLen = data.charaName.Length + 1;
                        }
                        else
                        {
                            // The first name on a line, or one that fits, just adds its length
                            // plus one.
                            tempStrLen += data.charaName.Length + 1;
                        }

                        strChara.Append(data.charaName);
                        idList.Add(data1.charaId);
                    }

                    //パートナーグループの意識しているキャラ
                    var partnerList = Cache.mst.GetSideStoryPartnerList(data1.partnerGroupId, data1.charaId);
                    // Partner characters follow the same separator and wrapping rules and share
                    // tempStrLen, so wrapping carries on across both sources.
                    foreach (var data2 in partnerList)
                    {
                        //拡張情報における意識しているキャラ
                        if (!idList.Contains(data2.charaId))
                        {
                            data = Cache.mst.GetCharaData(data2.charaId);

                            //キャラ間区切り文字
                            if (0 < idList.Count)
                            {
                                strChara.Append("、");
                            }

                            //自然な改行処理（とりあえず文字数28で改行）
                            if (tempStrLen != 0 && (tempStrLen + data.charaName.Length + 1) >= 28 + 1)
                            {
                                strChara.Append("\n");
                                tempStrLen = data.charaName.Length + 1;
                            }
                            else
                            {
                                tempStrLen += data.charaName.Length + 1;
                            }

                            strChara.Append(data.charaName);
                            idList.Add(data2.charaId);
                        }
                    }
                }
            }
            else
            {
                Dictionary<int, MstTalentSortFilterData> mainGroups = new Dictionary<int, MstTalentSortFilterData>();
                // allCharacters holds every master character whose main group is a key of filter
                // list 1; a full match is checked against it.
                mainGroups = Cache.mst.GetTalentSortFilterList(1);
                List<int> allCharacters = new List<int>();
                foreach (var character in Cache.mst.chara.Values)
                {
                    if (mainGroups.ContainsKey(character.mainGroupId))
                    {
                        allCharacters.Add(character.charaId);
                    }
                }
                // Outside effect type 300, names are joined with separators but never wrapped.
                foreach (var data1 in list)
                {
                    if (!idList.Contains(data1.charaId))
                    {
                        data = Cache.mst.GetCharaData(data1.charaId);
                        if (0 < idList.Count)
                        {
                            strChara.Append("、");
                        }
                        strChara.Append(data.charaName);
                        idList.Add(data1.charaId);
                    }
                }

                // isAllChara ends true only when the counts match and every id in allCharacters is
                // in idList; the loop stops at the first missing one. With no such characters and
                // no names, the loop never runs and isAllChara stays false.
                if (allCharacters.Count == idList.Count)
                {
                    foreach (var character in allCharacters)
                    {
                        isAllChara = idList.Contains(character);
                        if (isAllChara == false)
                            break;
                    }
                }
            }
        }
        else
        {
            isAllChara = true;
        }

        if (isAllChara)
        {
            // The all-characters case swaps both the label and the value text; otherwise the
            // collected names are shown.
            this.useTextGroup.SetLabel(AppTextData.GetText("Apartment", 7003), AppTextData.GetText("Apartment", 7100));
        }
        else
        {
            this.useTextGroup.SetLabel(AppTextData.GetText("Apartment", 7005), strChara.ToString());
        }
        this.getTextGroup.SetLabel(AppTextData.GetText("Apartment", 7004), spot != null ? spot.name : "？？？");

        if (null != this.detailButton)
        {
            // The detail button is active only for the side story view item opened with a non-zero
            // character id.
            this.detailButton.State = (uItem.itemId == AppDefine.VIEW_SIDE_STORY_ITEM_ID) && (0 != this.charaId);
        }

        // Effect type 300 overrides the title and caution set earlier, so this step has to stay
        // last.
        if (effect != null && 300 == effect.effectType)
        {
            //はみがき
            this.txtTitle.SetLabel(AppTextData.GetText("Apartment", 7006));
            this.cautionText.SetLabel(AppTextData.GetText("Apartment", 7007));
        }
    }

    /// <summary>
    /// 詳細ボタン.
    /// </summary>
    private void OnDetailButton()
    {
        // This modal is hidden, not closed, so the side story list's callback can bring it back.
        this.ViewWillDisappear();

        ModalMonoManager.Open(
            new DisplayOption("Prefabs/Modal/Apartment/SideStoryListModal"),
            true,
            modal =>
            {
                var ctrl = modal as SideStoryListModalController;
                if (null != ctrl)
                {
                    ctrl.SetData(
                        this.charaId,
                        () =>
                        {
                            this.ViewWillApper();
                        });
                }
            });
    }
}
