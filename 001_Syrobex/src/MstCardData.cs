/*
 * Wraps one card row and reads every column from the stored AppData on each property access, so a
 * bad cast only surfaces when that property is read. Related character, costume, item and skill
 * data is resolved through Cache.mst. Image paths are built by inserting either the character's
 * resource prefix, resourceId and a one-based awakening index, or an attribute name and the
 * rarity, into formats from DEFINE_FILE.FORMAT_IMAGE_NAMES. Only growthExpType is cached, in a
 * field filled on first read.
 */
using System;
using System.Collections.Generic;

public class MstCardData : MstItemGroupData
{
	/// <summary>
	/// Stays NONE until growthExpType first runs; NONE also serves as the not-yet-read marker.
	/// </summary>
	private AppDefine.CARD_GROWTH_TYPE _growthExpType;

	public MstCardData (AppData appData)
	{
		this.appData = appData;
	}

	/// <summary>
	/// The card's item ID is its cardId, which is the row's item_id column.
	/// </summary>
	public override int itemId { get { return cardId; } }

	public override AppDefine.ITEM_TYPE itemType { get { return (AppDefine.ITEM_TYPE.CARD); } }

	/// <summary>
	/// appData 格納先ポインタ
	/// </summary>
	public AppData appData {
		get;
		private set;
	}

	/// <summary>
	/// カードID
	/// </summary>
	public int cardId {
		get { return (int)this.appData ["item_id"]; }
	}

	/// <summary>
	/// カード名
	/// </summary>
	public string cardName {
		get 
        {
            var itemData = Cache.mst.GetItemData(cardId);
            // The item name is formatted through the Common text with ID 1004 and then joined to
            // the character name with a full-width space.
            return charaData.charaName + "　" + string.Format(AppTextData.GetText("Common", 1004, itemData.itemName));
		}
	}

	/// <summary>
	/// カード名文章変更
	/// </summary>
	public string GetCardName(string separate = "　")
	{
        var itemData = Cache.mst.GetItemData(cardId);
        // Same result as cardName, but the caller picks the separator; the default is the same
        // full-width space.
        return charaData.charaName + separate + string.Format(AppTextData.GetText("Common", 1004, itemData.itemName));
	}

	/// <summary>
	/// キャラクターID
	/// </summary>
	public int charactorId {
		get { return (int)this.appData ["chara_id"]; }
	}

	/// <summary>
	/// 衣装ID
	/// </summary>
	public int costumeId {
		get { return (int)this.appData ["costume_item_id"]; }
	}

	/// <summary>
	/// キャラデータ
	/// </summary>
	public MstCharaData charaData {
		// Looked up on every access; cardName, GetCardName and most image path methods read it.
		get { return Cache.mst.GetCharaData (charactorId); }
	}

	/// <summary>
	/// 衣装データ
	/// </summary>
	public MstCostumeData costumeData {
		get { return Cache.mst.GetCostumeData (costumeId); }
	}

	/// <summary>
	/// レア度
	/// </summary>
	public int rarityId {
		get
        {
            // Rarity comes from the item data, not from the card row; without item data it is 0.
            if (itemData == null)
            {
                return 0;
            }
            return itemData.rareId;
		}
	}

    /// <summary>
    /// 最高レアカードか否か
    /// </summary>
    public bool isBestRarity
    {
        get
        {
            // True only when the rarity equals NORMAL_MAX_RARITY exactly.
            return (rarityId == AppDefine.NORMAL_MAX_RARITY);
        }
    }

	/// <summary>
	/// センタースキルID
	/// </summary>
	public int centerSkillId {
		get { return (int)this.appData ["center_skill_id"]; }
	}

	/// <summary>
	/// パッシブスキルID
	/// </summary>
	public int passiveSkillId {
		get { return (int)this.appData ["passive_skill_id"]; }
	}

	/// <summary>
	/// 育成ボードID
	/// </summary>
	public int growthBoardId {
		get { return (int)this.appData ["growth_board_id"]; }
	}

	/// <summary>
	/// 初期レベル
	/// </summary>
	public int maxLv {
		// Read from level_max; the per-stage caps are in level_max_list.
		get { return (int)this.appData ["level_max"]; }
	}

	/// <summary>
	/// 赤値初期値
	/// </summary>
	public int startRedValue {
		get { return (int)this.appData ["attr_red_min"]; }
	}

	/// <summary>
	/// 黄値初期値
	/// </summary>
	public int startYellowValue {
		get { return (int)this.appData ["attr_yellow_min"]; }
	}

	/// <summary>
	/// 青値初期値
	/// </summary>
	public int startBlueValue {
		get { return (int)this.appData ["attr_blue_min"]; }
	}

	/// <summary>
	/// 赤値最大値
	/// </summary>
	public int maxRedValue {
		get { return (int)this.appData ["attr_red_max"]; }
	}

	/// <summary>
	/// 黄値最大値
	/// </summary>
	public int maxYellowValue {
		get { return (int)this.appData ["attr_yellow_max"]; }
	}

	/// <summary>
	/// 青値最大値
	/// </summary>
	public int maxBlueValue {
		get { return (int)this.appData ["attr_blue_max"]; }
	}

	/// <summary>
	/// 幸運値
	/// </summary>
	public int luck {
		get { return (int)this.appData ["luck_value"]; }
	}

    /// <summary>
	/// 最大幸運値
	/// </summary>
	public int luckMax
	{
		get { return (int)this.appData["luck_max"]; }
	}

    /// <summary>
    /// 最終レア度(0は未設定)
    /// </summary>
    public int extraRarity
    {
        // extra_rarity may be absent from the row; absence reads as 0, meaning no final rarity.
        get { return appData.ContainsKey("extra_rarity") ? (int)this.appData["extra_rarity"] : 0; }
    }

    /// <summary>
    /// 最終レア度カードであるか
    /// </summary>
    public bool isExtraRarity
    {
        get { return extraRarity != 0; }
    }

	/// <summary>
	/// 上昇幸運値
	/// </summary>
	public int raiseLuck {
		get { return (int)this.appData ["raised_luck_point"]; }
	}

	/// <summary>
	/// 説明
	/// </summary>
	public string flavorText {
		get { return (string)this.appData ["description"]; }
	}

	/// <summary>
	/// 幸運値強化アイテムID
	/// </summary>
	public int luckCostItemId {
		get { return (int)this.appData ["luck_cost_item_id"]; }
	}

	/// <summary>
	/// 幸運値強化アイテム数
	/// </summary>
	public int luckCostItemNum {
		get { return (int)this.appData ["luck_cost_item_num"]; }
	}

	/// <summary>
	/// 背景アイテムID
	/// </summary>
	public int backgroundItemId {
		get { return (int)this.appData ["background_item_id"]; }
	}

	/// <summary>
	/// 並び順
	/// </summary>
	public int orderNo {
		get { return (int)this.appData ["order_no"]; }
	}

	/// <summary>
	/// 上限解放数
	/// </summary>
	public List<int> level_max_list {
		get {
			// A new list is built on every read, so changes to the returned list do not touch the
			// card; it always has five entries, level_max_0 to level_max_4 in order.
			List<int> value = new List<int> (){ 0, 0, 0, 0, 0 };
			value [0] = (int)this.appData ["level_max_0"];
			value [1] = (int)this.appData ["level_max_1"];
			value [2] = (int)this.appData ["level_max_2"];
			value [3] = (int)this.appData ["level_max_3"];
			value [4] = (int)this.appData ["level_max_4"];
			return value;
		}
	}

	/// <summary>
	/// カード成長タイプ
	/// </summary>
	public AppDefine.CARD_GROWTH_TYPE growthExpType {
		get {
			// Parsed on first read and kept; if level_growth_type converts to NONE, the row is
			// parsed again on every access.
			if (_growthExpType == AppDefine.CARD_GROWTH_TYPE.NONE) {
				_growthExpType = SystemUtility.ConvertEnumVaule<AppDefine.CARD_GROWTH_TYPE> ((int)this.appData ["level_growth_type"]);
			}
			return _growthExpType;
		}
	}

	/// <summary>
	/// ボード属性
	/// </summary>
	public int mainAttribute {
		get { return (int)this.appData ["card_attr"]; }
	}

	/// <summary>
	/// センタースキルランクマックス
	/// </summary>
	public int centerSkillMaxLv {
		// Each read asks the cache for the highest level defined for this skill ID.
		get { return Cache.mst.GetSkillLvMax (centerSkillId); }
	}

	/// <summary>
	/// パッシブスキルランクマックス
	/// </summary>
	public int passiveSkillMaxLv {
		get { return Cache.mst.GetSkillLvMax (passiveSkillId); }
	}

	/// <summary>
	/// センタースキル取得
	/// </summary>
	/// <returns>The skill data.</returns>
	/// <param name="skillLv">Skill lv.</param>
	public MstSkillData GetCenterSkillData (int skillLv)
	{
		// The level is passed on as given; centerSkillMaxLv gives the highest level the cache
		// knows for this skill.
		return Cache.mst.GetSkillData (centerSkillId, skillLv);
	}

	/// <summary>
	/// パッシブスキル取得
	/// </summary>
	/// <returns>The skill data.</returns>
	/// <param name="skillLv">Skill lv.</param>
	public MstSkillData GetPassiveSkillData (int skillLv)
	{
		return Cache.mst.GetSkillData (passiveSkillId, skillLv);
	}

	/// <summary>
	/// 最高ランクのセンタースキル取得
	/// </summary>
	/// <returns>The skill data.</returns>
	public MstSkillData GetMaxLvCenterSkillData ()
	{
		// Pairs the skill ID with its highest level, so the result is the skill at its top rank.
		return Cache.mst.GetSkillData (centerSkillId, centerSkillMaxLv);
	}

	/// <summary>
	/// 最高ランクのパッシブスキル取得
	/// </summary>
	/// <returns>The skill data.</returns>
	public MstSkillData GetMaxLvPassiveSkillData ()
	{
		return Cache.mst.GetSkillData (passiveSkillId, passiveSkillMaxLv);
	}

	/// <summary>
	/// カードのSDリソースパスを取得.
	/// </summary>
	public string sdCharaPrefabPath
	{
		get
		{
			// Goes through costumeData, so the SD prefab is that of the card's costume.
			return this.costumeData.sdCharaPrefabPath;
		}
	}

	/// <summary>
	/// カード画像のファイルパス
	/// </summary>
	/// <value>The card image file path.</value>
	public string GetCardImageFilePath(int awakingCnt = 0)
    {
        // Returns an empty path when the card has no item data, before charaData is read.
        if (itemData == null)
        {
            return String.Empty;
        }
        var file_name_format = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CARD];
		// awakingCnt is zero-based but the file index is one-based: 0 gives index 1 and 1 gives 2.
		return string.Format(file_name_format, charaData.resourcePrefix, resourceId, awakingCnt + 1);
	}

	/// <summary>
	/// カードホーム画像のファイルパス
	/// </summary>
	/// <value>The card image file path.</value>
	public string GetCardHomeImageFilePath(int awakingCnt = 0)
	{
		if (itemData == null)
		{
			return String.Empty;
		}
		var file_name_format = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CARD_HOME];
		return string.Format(file_name_format, charaData.resourcePrefix, resourceId, awakingCnt + 1);
	}

	/// <summary>
	/// カード一覧のカード枠背景画像のパス
	/// </summary>
	public string GetCardBackGroundListImage(int awakingCnt = 0)
	{
		var file_name_format = DEFINE_FILE.FORMAT_IMAGE_NAMES [DEFINE_FILE.IMAGE_TYPE.CARD_LIST_BG];
		// The main attribute is cast to PARAM_ATTRIBUTE and mapped to its file-name part, and the
		// rarity fills the second slot.
		return string.Format (file_name_format, DEFINE_FILE.ATTRIBUTE_FILE_NAME [(AppDefine.PARAM_ATTRIBUTE)mainAttribute], rarityId);
	}

	/// <summary>
	/// カード詳細の大背景画像のパス
	/// </summary>
	public string GetCardBackGroundBigImage(int awakingCnt = 0)	
	{
        string file_name_format = string.Empty;
        // Below NORMAL_MAX_RARITY the background depends only on attribute and rarity; at or above
        // it, a card-specific rare background is built from the character prefix, resourceId and
        // the one-based awakening index.
        if (rarityId < AppDefine.NORMAL_MAX_RARITY)
        {
            file_name_format = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CARD_DETAIL_BG];
            return string.Format(file_name_format, DEFINE_FILE.ATTRIBUTE_FILE_NAME[(AppDefine.PARAM_ATTRIBUTE)mainAttribute], rarityId);
        }

        file_name_format = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CARD_DETAIL_BG_RARE];
        return string.Format(file_name_format, charaData.resourcePrefix, resourceId, awakingCnt + 1);
	}
    /// <summary>
    /// カードの等身大イラスト一覧画像のパス
    /// </summary>
    public string GetCardFullImage(int awakingCnt = 0)
    {
        string file_name_format = string.Empty;
		file_name_format = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CARD_FULL];
		return string.Format(file_name_format, charaData.resourcePrefix, resourceId, awakingCnt + 1);
    }

	/// <summary>
	/// カード一覧のカード一覧背景枠画像のパス
	/// </summary>
	public string GetCardListBackGroundFrameImage(int awakingCnt = 0)
	{
		// Cards below NORMAL_MAX_RARITY use an attribute-and-rarity frame; the others share the
		// PREMIUM_FRAME_COMMON_ATTRIBUTE frame, varied only by the one-based awakening index.
		if (rarityId < AppDefine.NORMAL_MAX_RARITY)
		{
			var file_name_format = DEFINE_FILE.FORMAT_IMAGE_NAMES [DEFINE_FILE.IMAGE_TYPE.CARD_LIST_FRAME];
			return string.Format (file_name_format, DEFINE_FILE.ATTRIBUTE_FILE_NAME [(AppDefine.PARAM_ATTRIBUTE)mainAttribute], rarityId);
		}

		var default_file_name_format = DEFINE_FILE.FORMAT_IMAGE_NAMES [DEFINE_FILE.IMAGE_TYPE.CARD_LIST_FRAME];
		return string.Format (default_file_name_format, AppDefine.PREMIUM_FRAME_COMMON_ATTRIBUTE, awakingCnt + 1);
	}

	/// <summary>
	/// カード詳細の背景枠画像のパス
	/// </summary>
	public string GetCardBackGroundFrameImage(int awakingCnt = 0)	
	{
		string file_name_format = string.Empty;
		// 0: ノーマルカード
		// 1: UGカード
		// 2: URカード
		switch(awakingCnt)
		{
            // Here awakingCnt selects the frame kind rather than an image index: 1 and 2 use fixed
            // frame attributes, while 0 and any other value fall back to the card's own attribute.
            case 1:
                file_name_format = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CARD_DETAIL_FRAME];
                return string.Format(file_name_format, AppDefine.PREMIUM_FRAME_ATTRIBUTE, rarityId);
            case 2:
				file_name_format = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CARD_DETAIL_FRAME];
				return string.Format(file_name_format, AppDefine.EXTRA_FRAME_ATTRIBUTE, rarityId);
			default:
				file_name_format = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CARD_DETAIL_FRAME];
				return string.Format(file_name_format, DEFINE_FILE.ATTRIBUTE_FILE_NAME [(AppDefine.PARAM_ATTRIBUTE)mainAttribute], rarityId);
		}
	}

	/// <summary>
	/// カード詳細文章画像のファイルパス
	/// </summary>
	/// <value>The card image file path.</value>
	public string GetCardDetailImageFilePath(int awakingCnt = 0)
	{
		if (itemData == null)
		{
			return String.Empty;
		}
		var file_name_format = DEFINE_FILE.FORMAT_IMAGE_NAMES[DEFINE_FILE.IMAGE_TYPE.CARD_DETAIL];
		return string.Format(file_name_format, charaData.resourcePrefix, resourceId, awakingCnt + 1);
	}

	/// <summary>
	/// カード最終のレベルを取得
	/// </summary>
	public int GetLastMaxLv()
	{
		// level_max_list always has five entries, so last is 4 and the fifth cap is returned; the
		// error branch is reached only for an empty list.
		int last = level_max_list.Count - 1;
		if (-1 < last)
		{
			return level_max_list [last];
		}
		AppDebug.LogError ("存在しないレベル解放数が指定されました。", "Develop");
		return -1;
	}
}
