/*
 * Holds one owned card. It can be built from a server map, from master defaults at level 1, or as
 * an empty placeholder that carries only a card id. Each color stat is the sum of base, chara and
 * add parts. Most derived values (master card, skills, costume, exp rows, level caps) are looked
 * up through Cache.mst by cardId, costumeId and the current levels, so the master data must be
 * loaded before they are read. UpdateData and the appData getter share key names, but appData
 * writes no luck_point_before and turns createTime into a server-format string.
 */
using System;
using System.Collections.Generic;

public class UserCardData : BaseUserData
{

	/// <summary>
	/// Each color has three parts that redParam, yellowParam and blueParam add together. The base
	/// parts come from the master start values or from attr_*_base, while the chara and add parts
	/// come only from attr_*_chara and attr_*_add in a server map.
	/// </summary>
	int _redParamBase;
	int _yellowParamBase;
	int _blueParamBase;
	int _redParamChara;
	int _yellowParamChara;
	int _blueParamChara;
	int _redParamAdd;
	int _yellowParamAdd;
	int _blueParamAdd;
	/// <summary>
	/// isSelectedCard is neither read nor written by UpdateData or appData.
	/// </summary>
	public bool isSelectedCard;

	public UserCardData()
	{
	}

	public UserCardData(AppData appData)
	{
		UpdateData(appData);
	}

	/// <summary>
	/// Builds a fresh level 1 card from master values. The chara and add parts stay 0, so a master
	/// startRedValue of 30 gives redParam 30. exceedingLimitCount stays 0, so GetMaxLv reads the
	/// first entry of level_max_list.
	/// </summary>
	public UserCardData(MstCardData workMstCard)
	{
		MstCardData mstCard = workMstCard;
		cardId = mstCard.cardId;
		lv = 1;
		exp = 0;
		_redParamBase = mstCard.startRedValue;
		_blueParamBase = mstCard.startBlueValue;
		_yellowParamBase = mstCard.startYellowValue;
		matureParam = 0;
		luckParam = 1;
		costumeId = mstCard.costumeId;
		isLock = false;
	}

	/// <summary>
	/// Builds a placeholder flagged as isEmpty. Every other field keeps its default, so only
	/// lookups keyed by cardId have real data behind them.
	/// </summary>
	public UserCardData(int cardId)
	{
		this.cardId = cardId;
		this.isEmpty = true;
	}

	public bool isEmpty { get; set; }

	// カードマスID
	public int cardId { get; protected set; }
	// レベル
	public int lv { get; set; }
	// 限界突破回数
	public int exceedingLimitCount { get; set; }
	// 経験値
	public int exp { get; set; }
	// 新規フラグ
	// DBには保存されない
	public bool isNew { get; set; }

	// レッドパラメータ
	public int redParam
	{
		get
		{
			// For example, base 100, add 20 and chara 5 give a redParam of 125.
			return _redParamBase + _redParamAdd + _redParamChara;
		}
	}

	// イエローパラメータ
	public int yellowParam
	{
		get
		{
			return _yellowParamBase + _yellowParamAdd + _yellowParamChara;
		}
	}

	// ブルーパラメータ
	public int blueParam
	{
		get
		{
			return _blueParamBase + _blueParamAdd + _blueParamChara;
		}
	}

	// 成長値
	public int matureParam { get; private set; }
	// 幸運
	public int luckParam { get; private set; }
	// 幸運が最大値か
	public bool isMaxLuck
	{
		get
		{
			// True only when luck is exactly equal to the master luckMax.
			return (luckParam == mstCard.luckMax);
		}
	}
	// 前回幸運値
	public int preLuckParam { get; private set; }
	// 覚醒回数
	public int awakingCount { get; private set; }
	// 装飾レア度
	public int extraRarity { get; private set; }
	// 衣装番号
	public int costumeNo
	{
		get
		{
			// The awakening costume entry for this card and costume, when one exists, gives the
			// costume number as its awakening count. If there is none, a card flagged as extra
			// rarity gives 2, and any other card gives 0.
			MstCardAwakingCostumeData awakingData = Cache.mst.GetAwakingCostumeDataWithCostumeId(cardId, costumeId);
			if (awakingData != null)
			{
				return awakingData.awakeningCount;
			}
			else if (isExtraRarity)
			{
				MstCardExtraRarityCostumeData extraRarityData = Cache.mst.GetExtraRarityDataWithCostumeId(cardId, costumeId);
				return 2;
			}
			else
			{
				return 0;
			}
		}
	}
	// 衣装Id コスチュームId
	public int costumeId { get; protected set; }
	// 所持しているコスチュームの情報
	public MstCostumeData costumeData
	{
		get
		{
			return Cache.mst.costume[costumeId];
		}
	}
	// キャラリソース
	public string costumeResource
	{
		get { return costumeData.charaPrefabPath; }
	}
	// SDキャラリソース
	public string sdCostumeResource
	{
		get { return costumeData.sdCharaPrefabPath; }
	}
	// マスタカード
	public MstCardData mstCard
	{
		get { return Cache.mst.GetCardData(cardId); }
	}
	// 中央スキル
	public MstSkillData centerSkill
	{
		// Picks the master card's center skill at the current centerSkillLv. passiveSkill below
		// works the same way with passiveSkillLv.
		get { return mstCard.GetCenterSkillData(centerSkillLv); }
	}
	// パッシブスキル
	public MstSkillData passiveSkill
	{
		get { return mstCard.GetPassiveSkillData(passiveSkillLv); }
	}
	// 中央スキルレベル
	public int centerSkillLv { get; private set; }
	// パッシブスキルレベル
	public int passiveSkillLv { get; private set; }
	// 成長盤の強化ステータスに振った回数
	public int growthBoardReleaseCount { get; set; }

	public DateTime createTime { get; private set; }

	// 編成中か
	virtual public bool isDeck
	{
		get
		{
			// Whether the card is in a deck is decided by the user cache, which is passed this
			// instance.
			return Cache.user.CheckUnitCard(this);
		}

	}
	// ロック中か
	public virtual bool isLock { get; protected set; }
	// お気に入りカードか
	public bool isFavorate
	{
		get
		{
			// Compares card ids, not instances, against the user's favoriteCardId.
			return cardId == Cache.user.param.favoriteCardId;
		}
	}

	public MstCardExpData nowExpData
	{
		get
		{
			// Reads the exp row for the current level from the growth table that the master card
			// names.
			return Cache.mst.GetCardExpData(lv, mstCard.growthExpType);
		}
	}

	public MstCardExpData nextExpData
	{
		get
		{
			int nextLv = lv + 1;
			// The cap comes from GetMaxLv, so it moves with exceedingLimitCount.
			int maxLv = GetMaxLv();
			// Returns null when the next level passes the cap, e.g. lv 50 with a max of 50 gives
			// no next data.
			return (nextLv <= maxLv) ? Cache.mst.GetCardExpData(nextLv, mstCard.growthExpType) : null;
		}
	}

	// カードが編成されているかチェックする
	public bool unitSetCheck(UserUnitData userUnitData)
	{
		if (userUnitData.unitCardData == null)
		{
			return false;
		}

		foreach (KeyValuePair<int, UserCardData> item in userUnitData.unitCardData)
		{
			// Matches by cardId rather than by reference, so any unit card with the same card id
			// counts as a match.
			if (item.Value.cardId == cardId) return true;
		}

		return false;
	}

	// ユニットのセンターかチェック
	public bool unitCenterSetCheck(UserUnitData userUnitData)
	{
		if (userUnitData.positionData == null)
		{
			return false;
		}

		foreach (KeyValuePair<int, UserUnitPositionData> item in userUnitData.positionData)
		{
			// Either of the two center slots counts as the center.
			if (item.Value.positionNo == AppDefine.UNIT_CENTER_LEFT || item.Value.positionNo == AppDefine.UNIT_CENTER_RIGHT)
			{
				if (item.Value.cardId == cardId) return true;
			}
		}

		return false;
	}

	// 装飾レア度フラグ
	public bool isExtraRarity
	{
		get
		{
			// Any nonzero extra_rarity value counts as extra rarity.
			return (extraRarity != 0);
		}
	}

	public bool isSetExtraRarity
	{
		get
		{
			if (isExtraRarity)
			{
				// Also needs a master extra rarity costume entry for this card and costume. A
				// nonzero extraRarity with no such entry gives false.
				MstCardExtraRarityCostumeData extraRarityData = Cache.mst.GetExtraRarityDataWithCostumeId(cardId, costumeId);
				return (extraRarityData != null) ? true : false;
			}
			return false;
		}
	}

	public override void UpdateData(AppData appData)
	{
		// Each key is applied through its own GetData callback. The order matters only for the
		// luck pair further down.
		appData.GetData("item_id", delegate (AppData val) { cardId = (int)val; });
		appData.GetData("card_exp", delegate (AppData val) { exp = (int)val; });
		appData.GetData("card_level", delegate (AppData val) { lv = (int)val; });
		appData.GetData("exceeding_limit_count", delegate (AppData val) { exceedingLimitCount = (int)val; });
		appData.GetData("awakening_count", delegate (AppData val) { awakingCount = (int)val; });
		appData.GetData("extra_rarity", delegate (AppData val) { extraRarity = (int)val; });
		appData.GetData("attr_red_base", delegate (AppData val) { _redParamBase = (int)val; });
		appData.GetData("attr_yellow_base", delegate (AppData val) { _yellowParamBase = (int)val; });
		appData.GetData("attr_blue_base", delegate (AppData val) { _blueParamBase = (int)val; });
		appData.GetData("mature_param", delegate (AppData val) { matureParam = (int)val; });
		appData.GetData("center_skill_level", delegate (AppData val) { centerSkillLv = (int)val; });
		appData.GetData("passive_skill_level", delegate (AppData val) { passiveSkillLv = (int)val; });

		// luckの更新
		preLuckParam = luckParam;
		// preLuckParam first takes the luck held before this update, and luck_point_before
		// replaces it when it is sent. For example, luck 3 followed by a map with only luck_point
		// 5 gives pre 3 and luck 5. Reading luck_point first would make both values 5.
		appData.GetData("luck_point_before", delegate (AppData val) { preLuckParam = (int)val; });
		appData.GetData("luck_point", delegate (AppData val) { luckParam = (int)val; });

		appData.GetData("costume_item_id", delegate (AppData val) { costumeId = (int)val; });
		appData.GetData("attr_red_chara", delegate (AppData val) { _redParamChara = (int)val; });
		appData.GetData("attr_yellow_chara", delegate (AppData val) { _yellowParamChara = (int)val; });
		appData.GetData("attr_blue_chara", delegate (AppData val) { _blueParamChara = (int)val; });
		appData.GetData("attr_red_add", delegate (AppData val) { _redParamAdd = (int)val; });
		appData.GetData("attr_yellow_add", delegate (AppData val) { _yellowParamAdd = (int)val; });
		appData.GetData("attr_blue_add", delegate (AppData val) { _blueParamAdd = (int)val; });
		appData.GetData("growth_board_release_count", delegate(AppData val) { growthBoardReleaseCount = (int)val; });
		// created_at is read as a DateTime. The appData getter writes it back as a formatted
		// string.
		appData.GetData("created_at", delegate (AppData val) { createTime = (DateTime)val; });
	}

	public override AppData appData
	{
		get
		{
			TreeData appData = TreeData.Map;
			appData["item_id"] = (TreeData)cardId;
			appData["card_exp"] = (TreeData)exp;
			appData["card_level"] = (TreeData)lv;
			appData["exceeding_limit_count"] = (TreeData)exceedingLimitCount;
			appData["awakening_count"] = (TreeData)awakingCount;
			appData["extra_rarity"] = (TreeData)extraRarity;
			appData["attr_red_base"] = (TreeData)_redParamBase;
			appData["attr_yellow_base"] = (TreeData)_yellowParamBase;
			appData["attr_blue_base"] = (TreeData)_blueParamBase;
			appData["attr_red_chara"] = (TreeData)_redParamChara;
			appData["attr_yellow_chara"] = (TreeData)_yellowParamChara;
			appData["attr_blue_chara"] = (TreeData)_blueParamChara;
			appData["attr_red_add"] = (TreeData)_redParamAdd;
			appData["attr_yellow_add"] = (TreeData)_yellowParamAdd;
			appData["attr_blue_add"] = (TreeData)_blueParamAdd;
			appData["mature_param"] = (TreeData)matureParam;
			appData["luck_point"] = (TreeData)luckParam;
			appData["costume_item_id"] = (TreeData)costumeId;
			appData["center_skill_level"] = (TreeData)centerSkillLv;
			appData["passive_skill_level"] = (TreeData)passiveSkillLv;
			appData["growth_board_release_count"] = (TreeData)growthBoardReleaseCount;
			// The date is written in the DEFINE_APP server format, not as a DateTime.
			appData["created_at"] = (TreeData)createTime.ToString(DEFINE_APP.FORMAT_SERVER_DATE_TIME);
			return appData;
		}
	}

	// レベルアップした際の次レベルの中央スキルを取得
	public MstSkillData GetCenterSkillNextLv()
	{
		// Looks up the skill one level above the current center skill level, using the master
		// card's skill id. GetPassiveSkillNextLv does the same for the passive skill.
		return Cache.mst.GetSkillData(mstCard.centerSkillId, centerSkillLv + 1);
	}
	// レベルアップした際の次レベルのパッシブスキルを取得
	public MstSkillData GetPassiveSkillNextLv()
	{
		return Cache.mst.GetSkillData(mstCard.passiveSkillId, passiveSkillLv + 1);
	}

	// 上限レベルを取得する
	public int GetMaxLv()
	{
		// The cap is indexed by limit break count. With level_max_list [40, 50, 60] and a count of
		// 1, the cap is 50.
		return mstCard.level_max_list[exceedingLimitCount];
	}
	// １上の上限レベルを取得する
	public int GetNextMaxLv()
	{
		int nextExceedingLimitCount = exceedingLimitCount + 1;
		// With [40, 50, 60], a count of 1 reads index 2 and returns 60. A count of 2 gives index
		// 3, which is not below the count of 3, so the error is logged and -1 is returned.
		if (nextExceedingLimitCount < mstCard.level_max_list.Count)
		{
			return mstCard.level_max_list[nextExceedingLimitCount];
		}
		else
		{
			AppDebug.LogError("存在しないレベル解放数が指定されました。", "Develop");
			return -1;
		}
	}

	// 現在より１下の上限レベルを取得する
	public int GetPreMaxLv()
	{
		// This local shadows the property and holds the count minus one. A count of 0 gives -1,
		// which fails the range check, logs the error and returns -1.
		int exceedingLimitCount = this.exceedingLimitCount - 1;
		if (exceedingLimitCount >= 0 && exceedingLimitCount < mstCard.level_max_list.Count)
		{
			return mstCard.level_max_list[exceedingLimitCount];
		}
		else
		{
			AppDebug.LogError("存在しないレベル解放数が指定されました。", "Develop");
			return -1;
		}
	}

}
