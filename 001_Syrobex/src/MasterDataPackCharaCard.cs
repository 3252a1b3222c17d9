/*
 * Builds and caches lookup tables over master rows for characters, teams, cards, costumes, skills,
 * profiles, growth items and growth boards. Most accessors check a backing field for null, load
 * the whole table on first use through GetListAll or GetMasterData, index the rows by one or two
 * ids or group them into lists, and answer later calls from that cache. Lookups on a missing key
 * mostly return null or an empty list. The costume-by-character index is rebuilt whenever the
 * costume table is loaded. Growth boards and panels are pushed in from outside, and
 * GetGrowthBoardPanel consumes and clears the pending panels, so they must be added before it
 * runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public partial class MasterDataPack
{
    /// <summary>月歌チームのキャラを取得 </summary>
    public List<MstCharaData> GetTsukiutaChara()
    {
        // Delegates with the fixed team id 1, so the result has the same order and de-duplication
        // as GetTeamChara.
        return GetTeamChara(1);
    }

	/// <summary>チームIDのキャラを取得</summary>
	public List<MstCharaData> GetTeamChara(int teamId)
	{
		// Result order is group enumeration order, then member row order within each group, with
		// each character kept only at its first position.
		List<MstCharaData> charaList = new List<MstCharaData>();
		
		//チームからキャラグループを取得
		foreach (MstCharaGroupData charaGroup in Cache.mst.charaGroup.Values)
		{
			if (charaGroup.teamId == teamId)
			{
				// GetCharaGroupMemberByGroup returns an empty list for an unknown group, so no
				// null check is needed before iterating.
				List<MstCharaGroupMemberData> memberData = Cache.mst.GetCharaGroupMemberByGroup(charaGroup.groupId);

				foreach (MstCharaGroupMemberData member in memberData)
				{
					// Members whose charaId has no row in the character master are skipped
					// silently rather than added as null.
					if (Cache.mst.chara.ContainsKey(member.charaId))
					{
						MstCharaData chara = Cache.mst.chara[member.charaId];
						// A character that belongs to two groups of the same team is added only
						// once; the check is a linear List.Contains scan.
						if (!charaList.Contains(chara))
						{
							charaList.Add(chara);
						}
					}
				}
			}
		}

		return charaList;
	}

    /// <summary>成長アイテムカテゴリ番号を取得</summary>
    public int GetGrowthItemCategoryNum(int charaId)
    {
        MstCharaData chara = GetCharaData(charaId);
        // Returns 0 when no character data is found, so callers cannot tell an unknown character
        // from a category value of 0.
        if (chara != null)
        {
            return chara.growthItemCategory;
        }
        else
        {
            return 0;
        }
    }

    #region キャラマスター.
    /// <summary>キャラクターマスター.</summary>
    public System.Collections.Generic.IDictionary<int,System.Collections.Generic.IDictionary<int,MstCharaRankData>> charaRank
    {
        get
        {
            // Built once as charaId to rank to row. For a repeated charaId and rank pair, the
            // first row is kept and later ones are ignored.
            if( _charaRankData == null )
            {
                _charaRankData = new Dictionary<int, IDictionary<int, MstCharaRankData>>();
                AppData data = GetListAll("m_chara_rank");
				foreach( AppData d in data.getArray )
				{
                    MstCharaRankData mst = new MstCharaRankData( d );
                    if( ! _charaRankData.ContainsKey( mst.charaId ))
                    {
                        _charaRankData.Add( mst.charaId, new Dictionary<int, MstCharaRankData>() );
                    }
                    if( ! _charaRankData[ mst.charaId].ContainsKey( mst.charaRank ))
                    {
                        _charaRankData[ mst.charaId].Add( mst.charaRank , mst );
                    }
				}
            }
            return _charaRankData;
        }
    }
    #endregion

    #region キャラマスター
	public IDictionary<int, List<MstCharaClosenessRewardData>> charaClosenessRewardData 
	{
		get
		{
			// Groups rows into one list per charaId in table row order. Every row is kept,
			// including duplicates, and nothing is sorted.
			if( _charaClosenessRewardData == null )
			{
				_charaClosenessRewardData = new Dictionary<int, List<MstCharaClosenessRewardData>>();

				AppData data = GetListAll("m_chara_closeness_reward");
				foreach(AppData d in data.getArray)
				{
					MstCharaClosenessRewardData mst = new MstCharaClosenessRewardData( d );
					if( !_charaClosenessRewardData.ContainsKey( mst.charaId ) )
					{
						_charaClosenessRewardData.Add( mst.charaId, new List<MstCharaClosenessRewardData>() {mst} );
					}
					else
					{
						_charaClosenessRewardData[mst.charaId].Add(mst);
					}
				}
			}
			return _charaClosenessRewardData;
		}
	}
	public List<MstCharaClosenessRewardData> GetClosenessRewardDatas(int charaId)
	{
		// Returns null when the character has no reward rows. A found list is the cached instance,
		// so changes to it affect every later call.
		return charaClosenessRewardData.ContainsKey( charaId ) ? charaClosenessRewardData[charaId] : null;
	}
    #endregion

    #region キャラ限界突破ランクマスター.
    public MstCharaRankData GetCharaRankData( int charaId, int rank )
    {
        // Both levels must exist. For example, a known charaId with an unknown rank still gives
        // null.
        if( charaRank.ContainsKey( charaId )
           && charaRank[ charaId ].ContainsKey( rank ))
        {
            return charaRank[ charaId ][ rank ];
        }
        else
        {
            return null;
        }
    }
    public IDictionary<int, MstCharaRankData> GetCharaRankData( int charaId )
    {
        if( charaRank.ContainsKey( charaId ))
        {
            // Returns the cached inner dictionary, or null for an unknown charaId; editing it
            // changes the cache.
            return charaRank[ charaId ];
        }
        else
        {
            return null;
        }
    }
    #endregion

    #region キャラ限界突破報酬マスター.
    /// <summary>キャラクターマスター.</summary>
    public IDictionary<int, MstCharaRankUpRewardData> charaRankUpRewardData
    {
        get
        {
            // The backing field is passed by ref so the helper can fill and keep the cache, with
            // rankup_reward_group_id as the key column.
            return GetMasterData<MstCharaRankUpRewardData>(ref _charaRankUpRewardData, "m_chara_rankup_reward", "rankup_reward_group_id");
        }
    }

    public MstCharaRankUpRewardData GetCharaRankUpRewardData(int groudId)
    {
        // The parameter is the reward group id used as the dictionary key, not a character id.
        return charaRankUpRewardData.ContainsKey(groudId) ? charaRankUpRewardData[groudId] : null;
    }
    #endregion

    #region カードマスター.
    /// <summary>カードマスター</summary>
    public IDictionary<int, MstCardData> card
    {
        get
        {
            // Cards are keyed by the item_id column, so a cardId here is that item id.
            return this.GetMasterData<MstCardData>( ref _cardData, "m_card", "item_id" );
        }
    }
    public MstCardData GetCardData( int cardId )
    {
        return card.ContainsKey( cardId ) ? card[cardId] : null;
    }
    #endregion

    #region 衣装マスター.
    public IDictionary<int, MstCostumeData> costume
    {
        get
        {
            // キャッシュが未作成なら衣装情報を再作成させる
            bool needLoad = false;
            // The null state must be captured before GetMasterData, because that call fills
            // _costumeData through the ref parameter and a later check would always see it set.
            if( _costumeData == null )
            {
                needLoad = true;
            }
            IDictionary<int, MstCostumeData> result = this.GetMasterData<MstCostumeData>( ref _costumeData, "ms_costume", "item_id" );
            if( needLoad )
            {
                // Clearing advCostume and rebuilding it right away keeps the per-character index
                // in step with the freshly loaded table. The (0, 0) call is made only for this
                // side effect and its result is discarded. Inside it, this.costume is read again,
                // but _costumeData is already set then, so needLoad stays false and the rebuild
                // does not repeat.
                this.advCostume = null;
                this.GetCostumeDataByChara(0, 0);
            }
            return result;
        }
    }
    public MstCostumeData GetCostumeData( int costumeId )
    {
        return this.costume.ContainsKey( costumeId ) ? this.costume[costumeId] : null;
    }
    public MstCostumeData GetCostumeDataByChara(int charaId, int resourceId)
    {
        // Builds charaId to resourceId to costume from every costume row on first use.
        if( this.advCostume == null )
        {
            this.advCostume = new Dictionary<int, IDictionary<int, MstCostumeData>>();
            foreach( MstCostumeData cd in this.costume.Values )
            {
                IDictionary<int, MstCostumeData> subCostumes = null;
                if(!this.advCostume.ContainsKey(cd.charaId))
                {
                    this.advCostume.Add(cd.charaId, new Dictionary<int, MstCostumeData>());
                }
                subCostumes = this.advCostume[cd.charaId];
                // Unlike the other nested indexes here, a later costume with the same charaId and
                // resourceId replaces the earlier one, so the last row wins.
                if( subCostumes.ContainsKey( cd.resourceId ) )
                {
                    subCostumes[cd.resourceId] = cd;
                }
                else
                {
                    subCostumes.Add( cd.resourceId, cd );
                }
            }
        }
        if( this.advCostume.ContainsKey( charaId ) )
        {
            // Returns null when either the character or the resource id is missing.
            return (this.advCostume[charaId].ContainsKey( resourceId ) ? this.advCostume[charaId][resourceId] : null ) as MstCostumeData;
        }
        return null;
    }
    #endregion
    #region エクストラレアリティ時コスチュームマスター
    IDictionary<int, IDictionary<int, MstCardExtraRarityCostumeData>> cardExtraRarityCostumeData
    {
        get
        {
            // Indexed as card item id to costume item id. For a repeated pair, the first row is
            // kept.
            if (_cardExtraRarityCostumeData == null)
            {
                _cardExtraRarityCostumeData = new Dictionary<int, IDictionary<int, MstCardExtraRarityCostumeData>>();

                AppData data = GetListAll("m_card_extra_rarity_costume");
                foreach (AppData d in data.getArray)
                {
                    MstCardExtraRarityCostumeData mst = new MstCardExtraRarityCostumeData(d);
                    if (!_cardExtraRarityCostumeData.ContainsKey(mst.itemId))
                    {
                        _cardExtraRarityCostumeData.Add(mst.itemId, new Dictionary<int, MstCardExtraRarityCostumeData>());
                    }
                    if (!_cardExtraRarityCostumeData[mst.itemId].ContainsKey(mst.costumeItemId))
                    {
                        _cardExtraRarityCostumeData[mst.itemId].Add(mst.costumeItemId, mst);
                    }
                }
            }
            return _cardExtraRarityCostumeData;
        }
    }
    public IDictionary<int, MstCardExtraRarityCostumeData> GetExtraRarityCostumeData(int cardId)
    {
        // Returns the cached inner dictionary, or null when the card has no extra-rarity costumes.
        if (cardExtraRarityCostumeData.ContainsKey(cardId))
        {
            return cardExtraRarityCostumeData[cardId];
        }
        return null;
    }
    public MstCardExtraRarityCostumeData GetExtraRarityDataWithCostumeId(int cardId, int costumeId)
    {
        // Both the card and the costume key must match, otherwise null.
        if (cardExtraRarityCostumeData.ContainsKey(cardId)
           && cardExtraRarityCostumeData[cardId].ContainsKey(costumeId))
        {
            return cardExtraRarityCostumeData[cardId][costumeId];
        }
        return null;
    }
    #endregion
    #region 覚醒コスチュームマスター
    IDictionary<int, IDictionary<int, MstCardAwakingCostumeData>> cardCostumeData
    {
        get
        {
            // Indexed as card item id to costumeId. Duplicate pairs keep their first row.
            if (_cardCostumeData == null)
            {
                _cardCostumeData = new Dictionary<int, IDictionary<int, MstCardAwakingCostumeData>>();

                AppData data = GetListAll("m_card_awakening_costume");
                foreach (AppData d in data.getArray)
                {
                    MstCardAwakingCostumeData mst = new MstCardAwakingCostumeData(d);
                    if (!_cardCostumeData.ContainsKey(mst.itemId))
                    {
                        _cardCostumeData.Add(mst.itemId, new Dictionary<int, MstCardAwakingCostumeData>());
                    }
                    if (!_cardCostumeData[mst.itemId].ContainsKey(mst.costumeId))
                    {
                        _cardCostumeData[mst.itemId].Add(mst.costumeId, mst);
                    }
                }
            }
            return _cardCostumeData;
        }
    }
    public IDictionary<int, MstCardAwakingCostumeData> GetAwakingCostumeData(int cardId)
    {
        // Null when the card has no awakening costumes, which
        // GetAwakingCostumeDataWithAwakingCount relies on.
        if (cardCostumeData.ContainsKey(cardId))
        {
            return cardCostumeData[cardId];
        }
        return null;
    }
    public MstCardAwakingCostumeData GetAwakingCostumeDataWithCostumeId(int cardId, int costumeId)
    {
        if (cardCostumeData.ContainsKey(cardId)
           && cardCostumeData[cardId].ContainsKey(costumeId))
        {
            return cardCostumeData[cardId][costumeId];
        }
        return null;
    }
    public MstCardAwakingCostumeData GetAwakingCostumeDataWithAwakingCount(int cardId, int awakingCount)
    {
        IDictionary<int, MstCardAwakingCostumeData> subCostumess = GetAwakingCostumeData(cardId);
        if( subCostumess == null )
        {
            return null;
        }
        // Linear scan over the card's costumes that returns the first one with a matching
        // awakeningCount. If several share a count, which one is returned depends on the
        // dictionary's enumeration order.
        foreach( MstCardAwakingCostumeData cos in subCostumess.Values )
        {
            if( cos.awakeningCount == awakingCount ){
                return cos;
            }
        }
        return null;
    }
    #endregion
    
    #region スキルマスター.
    /// <summary>スキルマスター</summary>
    public IDictionary<int,IDictionary<int,MstSkillData>> skillData
    {
        get
        {
            // Indexed as skillId to level to row.
            if( _skillData == null )
            {
                _skillData = new Dictionary<int, IDictionary<int, MstSkillData>>();

                AppData data = GetListAll( "m_card_skill" );
                foreach( AppData d in data )
                {
                    MstSkillData mst = new MstSkillData( d );
                    if( ! _skillData.ContainsKey( mst.skillId ))
                    {
                        _skillData.Add( mst.skillId, new Dictionary<int, MstSkillData>() );
                    }
                    // Unlike the other tables here, a repeated skillId and level pair is not
                    // skipped, so Dictionary.Add throws while the cache is being built.
                    _skillData[ mst.skillId ].Add( mst.lv, mst );
                }
            }
            return _skillData;
        }
    }
    public MstSkillData GetSkillData( int skillId, int lv )
    { 
        // Level 0 returns a new default MstSkillData on every call instead of null. The object is
        // not cached, so each call gives a separate instance.
        if (lv == 0)
        {
            MstSkillData zeroSkillData = new MstSkillData();
            return zeroSkillData;
        }
        // The first condition runs the skillData getter, which builds _skillData before the second
        // condition reads the field directly. Swapping the two conditions could read an unbuilt
        // field.
        if( skillData.ContainsKey( skillId )
           && _skillData[ skillId ].ContainsKey( lv ))
        {
            return skillData[ skillId ][ lv ];
        }
        else
        {
            return null;
        }
    }
	
	/// <summary>最大レベルを取得する</summary>
	/// <param name="skillId">Skill identifier.</param>
	public int GetSkillLvMax(int skillId)
	{
		if (skillData.ContainsKey(skillId))
		{
			// The maximum is the number of level rows. For example, rows for levels 1 to 5 give 5,
			// but rows for levels 1, 2 and 4 give 3.
			return skillData[skillId].Count;
		}
		else
		{
			// An unknown skill logs an error on the Develop channel and yields 0.
			AppDebug.LogError("最大レベルを取得するスキルが正しく選択されませんでした。","Develop");
			return 0;
		}
	}


    #endregion


    #region カード経験値マスター
    /// <summary>カードレア毎の経験値</summary>
    public MstCardExpData GetCardExpData(int lv, AppDefine.CARD_GROWTH_TYPE growthType)
    {
        // Memoises by growth type and level. The first request builds MstCardExpData(lv,
        // growthType) and stores it, and later requests return that same instance.
        if (!_cardExpData.ContainsKey(growthType))
        {
            _cardExpData.Add(growthType, new Dictionary<int, MstCardExpData>());
        }
        if (_cardExpData[growthType].ContainsKey(lv))
        {
            return _cardExpData[growthType][lv];
        }
        MstCardExpData data = new MstCardExpData(lv, growthType);
        _cardExpData[growthType].Add(lv, data);
        return data;
    }
    #endregion


    #region キャラグループメンバーマスター.　複数同時取得可能.
    public List<MstCharaGroupMemberData> GetCharaGroupMemberByGroup( int groupId )
    {
        // Groups member rows by groupId in table row order. All rows are kept, including
        // duplicates.
        if( _charaGroupMemberData == null )
        {
            _charaGroupMemberData = new Dictionary<int, List<MstCharaGroupMemberData>>();
            AppData data = GetListAll( "m_chara_group_member" );
            foreach( AppData d in data )
            {
                MstCharaGroupMemberData mst = new MstCharaGroupMemberData( d );

                if( ! _charaGroupMemberData.ContainsKey( mst.groupId ))
                {
                    _charaGroupMemberData.Add( mst.groupId, new List<MstCharaGroupMemberData>() );
                }
                _charaGroupMemberData[ mst.groupId ].Add( mst );
            }
        }

        if( _charaGroupMemberData.ContainsKey( groupId ))
        {
            return _charaGroupMemberData[ groupId ];
        }
        else
        {
            // An unknown group gets a fresh empty list that is not cached, while a known group
            // returns the shared cached list.
            return new List<MstCharaGroupMemberData>();
        }
    }
    #endregion

    #region キャラチームマスター.
	/// <summary>キャラチームマスター.</summary>
	public IDictionary<int, MstCharaTeamData> charaTeam
	{
		get
		{
			// Teams are keyed by the team_id column.
			return this.GetMasterData<MstCharaTeamData>( ref _charaTeamData, "m_chara_team", "team_id" );
		}
	}
	public MstCharaTeamData GetCharaTeam(int teamId)
	{
		return charaTeam.ContainsKey (teamId) ? charaTeam[teamId] : null;
	}
    #endregion

    #region 嫁キャラ親密度マスター
    /// <summary>嫁キャラ親密度.</summary>
    public IDictionary<int, IDictionary<int, UserCharaFriendship>> defaultFriendship
    {
        get
        {
            // Indexed as charaId to partnerCharaId to a UserCharaFriendship built from the default
            // row.
            if (_defaultFriendship == null)
            {
                _defaultFriendship = new Dictionary<int, IDictionary<int, UserCharaFriendship>>();
                AppData data = GetListAll("m_chara_friendship_default");
                foreach (AppData d in data.getArray)
                {
                    MstCharaFriendshipDefaultData mst = new MstCharaFriendshipDefaultData(d);
                    if (_defaultFriendship.ContainsKey(mst.charaId))
                    {
                        if (_defaultFriendship[mst.charaId] == null)
                        {

                            _defaultFriendship[mst.charaId] = new Dictionary<int, UserCharaFriendship>();
                            _defaultFriendship[mst.charaId].Add(mst.partnerCharaId, new UserCharaFriendship(mst));
                        }
                        else
                        {
                            // For a repeated charaId and partner pair, only friendshipPoint is
                            // taken from the later row, and the other fields stay from the first
                            // row.
                            if (_defaultFriendship[mst.charaId].ContainsKey(mst.partnerCharaId))
                            {
                                UserCharaFriendship ufData = _defaultFriendship[mst.charaId][mst.partnerCharaId];
                                ufData.friendshipPoint = mst.friendshipPoint;
                                // Writing the value back keeps the update whether
                                // UserCharaFriendship is a class or a struct.
                                _defaultFriendship[mst.charaId][mst.partnerCharaId] = ufData;
                            }
                            else
                            {
                                _defaultFriendship[mst.charaId].Add(mst.partnerCharaId, new UserCharaFriendship(mst));
                            }
                        }

                    }
                    else
                    {
                        // The first row for a character creates its partner map together with the
                        // first partner entry.
                        _defaultFriendship.Add(mst.charaId, new Dictionary<int, UserCharaFriendship>());
                        _defaultFriendship[mst.charaId].Add(mst.partnerCharaId, new UserCharaFriendship(mst));
                    }
                }
            }
            return _defaultFriendship;
        }
    }
    #endregion

    #region キャラプロフィールマスター
    public IDictionary<int, MstCharaProfileData> charaProfile
    {
        get
        {
            // Profiles are keyed by profile_id, so lookups by character must scan all values.
            return this.GetMasterData<MstCharaProfileData>(ref _charaProfile, "ms_chara_profile", "profile_id");
        }
    }
    /// <summary>プロフィール取得.</summary>
    public MstCharaProfileData GetCharaProfileById(int profileId)
    {
        // Logs every lookup with whether the id was found, on the Develop channel.
        AppDebug.Log("GetCharaProfileById:" + profileId + "->" + charaProfile.ContainsKey(profileId), "Develop");
        return charaProfile.ContainsKey(profileId) ? charaProfile[profileId] : null;
    }
    public MstCharaProfileData GetCharaProfile(int charaId, MstCharaProfileTitleData.ProfileType type = MstCharaProfileTitleData.ProfileType.None)
    {
        // Linear scan returning the first profile of the character whose type matches.
        // ProfileType.None matches any type, and which match comes first depends on enumeration
        // order.
        foreach (KeyValuePair<int, MstCharaProfileData> d in charaProfile)
        {
            if (charaId == d.Value.charaId)
            {
                if ((type == MstCharaProfileTitleData.ProfileType.None || (int)type == d.Value.type))
                {
                    return d.Value;
                }
            }
        }
        return null;
    }
    public List<MstCharaProfileData> GetCharaProfileList(int charaId, MstCharaProfileTitleData.ProfileType type = MstCharaProfileTitleData.ProfileType.None)
    {
        // Same filter as GetCharaProfile, but it collects every match into a new list, which is
        // empty when nothing matches.
        List<MstCharaProfileData> list = new List<MstCharaProfileData>();
        foreach (KeyValuePair<int, MstCharaProfileData> d in charaProfile)
        {
            if (charaId == d.Value.charaId)
            {
                if ((type == MstCharaProfileTitleData.ProfileType.None || (int)type == d.Value.type))
                {
                    list.Add(d.Value);
                }
            }
        }
        return list;
    }
    #endregion

    #region キャラプロフィールタイトルマスター
    public IDictionary<int, MstCharaProfileTitleData> charaProfileTitle
    {
        get
        {
            // Titles are keyed by profile_title_id.
            return this.GetMasterData<MstCharaProfileTitleData>(ref _charaProfileTitle, "m_chara_profile_title", "profile_title_id");
        }
    }
    public MstCharaProfileTitleData GetCharaProfileTitle(int titleId)
    {
        return charaProfileTitle.ContainsKey(titleId) ? charaProfileTitle[titleId] : null;
    }
    #endregion



    #region キャラプロフィール経歴マスター
    public IDictionary<int, MstCharaProfileHistoryData> charaProfileHistoryData
    {
        get
        {
            return this.GetMasterData<MstCharaProfileHistoryData>(ref _charaProfileHistoryData, "m_chara_profile_history", "id");
        }
    }

    public MstCharaProfileHistoryData GetCharaProfileHistoryData(int charaId)
    {
        // Linear scan returning the first history row of the character, or null when none exists.
        foreach (KeyValuePair<int, MstCharaProfileHistoryData> d in charaProfileHistoryData)
        {
            if (d.Value.charaId == charaId)
            {
                return d.Value;
            }
        }
        return null;
    }
    #endregion


    #region キャラプロフィールファンクラブ
    public IDictionary<int, MstCharaFanClubData> CharaFanclub
    {
        get
        {
            return this.GetMasterData<MstCharaFanClubData>(ref _charaFanclub, "m_chara_fan_club", "fan_club_id");
        }
    }
    public MstCharaFanClubData GetCharaFanClub(int id)
    {
        // Fan clubs are keyed by fan_club_id, not by character.
        return CharaFanclub.ContainsKey(id) ? CharaFanclub[id] : null;
    }
    #endregion


	#region 図鑑ソートフィルターマスター
	public IDictionary<int, MstTalentSortFilterData> talentSortFilter
	{
		get
		{
			return this.GetMasterData<MstTalentSortFilterData>(ref _talentSortFilter, "m_talent_sort_filter", "id");
		}
	}

	public Dictionary<int, MstTalentSortFilterData> GetTalentSortFilterList(int filterId)
	{
		Dictionary<int, MstTalentSortFilterData> res= new Dictionary<int, MstTalentSortFilterData>();

		foreach (var d in talentSortFilter)
		{
            // Keeps only rows of the requested filter, at most one per groupId with the first
            // encountered winning, and only for groups whose profile is released. Because && stops
            // early, the group lookup is skipped for groups already added.
            if (d.Value.filterId == filterId && !res.ContainsKey(d.Value.groupId) && GetCharaGroup(d.Value.groupId).isProfileReleased)
			{
				res.Add(d.Value.groupId, d.Value);
			}
		}
		return res;
	}
    #endregion



	#region 成長アイテム
	/// <summary>成長アイテム</summary>
	public IDictionary<int, MstGrowthItemData> growthItem
	{	
		get
		{
			return this.GetMasterData<MstGrowthItemData>( ref _grwothItem, "m_growth_item",  "item_id" );
		}
	}


	public MstGrowthItemData GetGrowthItemData(int itemId)
	{
		return growthItem.ContainsKey (itemId) ? growthItem [itemId] : null;
	}

	public List<MstGrowthItemData> GetGrowthItemDatas(string size)
	{
		// Built once from growth items whose categoryId is between 1 and 12 inclusive, grouped by
		// size. For example, an item of category 13 never appears. An unknown size returns null.
		if (_growthItemDictionary == null) 
		{
			_growthItemDictionary = new Dictionary<string, List<MstGrowthItemData>> ();

			foreach (KeyValuePair<int, MstGrowthItemData> pair in growthItem) 
			{
				if (pair.Value.categoryId >= 1 && pair.Value.categoryId <= 12) 
				{
					if (_growthItemDictionary.ContainsKey (pair.Value.size)) {
						_growthItemDictionary [pair.Value.size].Add (pair.Value);
					} else {
                        _growthItemDictionary.Add (pair.Value.size, new List<MstGrowthItemData> () { pair.Value});
					}
				}
			}
		}

		return _growthItemDictionary.ContainsKey (size) ? _growthItemDictionary [size] : null;
	}
		
	public List<MstGrowthItemData> GetGrowthItemDatas(int categoryId)
	{
		// Same 1 to 12 category filter as the size index, grouped by categoryId and built once.
		// Categories outside that range, or without items, return null.
		if (_growthItemCharaIdDictionary == null) 
		{
			_growthItemCharaIdDictionary = new Dictionary<int, List<MstGrowthItemData>> ();

			foreach (KeyValuePair<int, MstGrowthItemData> pair in growthItem) 
			{
				if (pair.Value.categoryId >= 1 && pair.Value.categoryId <= 12) 
				{
					if (_growthItemCharaIdDictionary.ContainsKey (pair.Value.categoryId)) 
					{
						_growthItemCharaIdDictionary [pair.Value.categoryId].Add (pair.Value);
					} 
					else 
					{
						_growthItemCharaIdDictionary.Add (pair.Value.categoryId,  new List<MstGrowthItemData> () { pair.Value});
					}
				}
			}
		}

		return _growthItemCharaIdDictionary.ContainsKey (categoryId) ? _growthItemCharaIdDictionary [categoryId] : null;	
	}

	public List<MstItemData> GetGrowthItemDatas(int categoryId, List<string> sizeList)
	{
		// Unlike the two cached overloads, this one applies no 1 to 12 range filter. It rescans
		// every call and returns each matching item's itemData.
		List<MstItemData> list = new List<MstItemData> ();

		foreach (KeyValuePair<int, MstGrowthItemData> pair in growthItem) 
		{
			if (pair.Value.categoryId == categoryId && sizeList.Contains(pair.Value.size))
			{
				list.Add (pair.Value.itemData);
			}
		}

		return list;	
	}
	#endregion



	#region 成長盤面提供報酬
	/// <summary>成長盤面提供報酬</summary>
	public IDictionary<int, MstGrowthBoardData> growthBoard
	{
		get
		{
			// Returns the backing dictionary directly. It holds only what SetgrowthBoardData has
			// added, because no table is loaded here.
			return _growthBoard;
		}
	}

	/// <summary>
	/// 成長盤面を追加する
	/// user_growth_board.json 内部で MstGrowthBoardData を作っているので 個別に作らないでここに追加させる
	/// </summary>
	/// <param name="boardId">Board identifier.</param>
	/// <param name="value">Board data.</param>
	public void SetgrowthBoardData( int boardId, MstGrowthBoardData value )
	{
		// Adding the same boardId again replaces the earlier board.
		if( _growthBoard.ContainsKey( boardId ) )
		{
			_growthBoard[boardId] = value;
		}
		else
		{
			_growthBoard.Add(boardId, value );
		}
	}

	public MstGrowthBoardData GetGrowthBoardData(int boardId)
	{
		return growthBoard.ContainsKey (boardId) ? growthBoard [boardId] : null;
	}

	public List<MstGrowthBoardData> GetGrowthBoardList(int cardId)
	{
		// The list is built once, for the cardId of the first call, and returned as is while
		// non-null. GetGrowthBoardPanel replaces it with the boards of its own cardId.
		if (_growthBoardList == null) 
		{
			_growthBoardList = new List<MstGrowthBoardData> ();

			foreach (MstGrowthBoardData item in growthBoard.Values) 
			{
				if (item.cardId == cardId) 
				{
					_growthBoardList.Add (item);
				}
			}
		}
		return _growthBoardList;
	}
    #endregion


    #region 成長盤面パネルマスター
    public void AddMstGrowthBoardPanelData( MstGrowthBoardPanelData data )
    {
        // Queues panel rows that wait for GetGrowthBoardPanel, which distributes them and then
        // clears the queue.
        _growthBoardPanelList.Add( data );
    }

    public IDictionary<int, IDictionary<int, MstGrowthBoardPanelData>> GetGrowthBoardPanel(int cardId)
    {
        float start = Time.realtimeSinceStartup;
        // Result is boardId to panelIndex to panel for every board of the card. A board with no
        // queued panels still gets an empty inner dictionary.
        IDictionary<int, IDictionary<int, MstGrowthBoardPanelData>> result = new Dictionary<int, IDictionary<int, MstGrowthBoardPanelData>>();

        // ボードのリストを作成
        _growthBoardList = new List<MstGrowthBoardData>();
        foreach( MstGrowthBoardData board in growthBoard.Values )
        {
            if( board.cardId == cardId )
            {
                _growthBoardList.Add(board);
                if(!result.ContainsKey(board.boardId))
                {
                    result.Add(board.boardId, new Dictionary<int, MstGrowthBoardPanelData>());
                }
            }
        }

        // パネルデータを収集
        int count = _growthBoardPanelList.Count;
        for( int i = 0 ; i < count ; ++i )
        {
            int id = _growthBoardPanelList[i].boardId;
            // Panels of boards belonging to other cards are skipped. For a repeated panelIndex on
            // one board, the first queued panel is kept.
            if( result.ContainsKey(id) )
            {
                MstGrowthBoardPanelData panel = _growthBoardPanelList[i];
                if( !result[id].ContainsKey(panel.panelIndex) )
                {
                    result[id].Add(panel.panelIndex, panel);
                }
            }
        }

        // Logs the elapsed seconds of the build on the Develop channel.
        AppDebug.Log("GetGrowthBoardPanel:" + (Time.realtimeSinceStartup - start), "Develop");
        // The queue is emptied even of panels not used here, so a later call sees only panels
        // queued after this one.
        _growthBoardPanelList.Clear ();
        return result;
    }

	public List<MstGrowthBoardCostData> GetGrowthBoardCost(int costId)
	{
		// Groups cost rows by costGroupId on first use; an unknown id returns a fresh, uncached
		// empty list.
		if (_growthCost == null) {
			_growthCost = new Dictionary<int, List<MstGrowthBoardCostData>> ();
			AppData data = GetListAll ("m_growth_panel_cost");
			foreach (AppData d in data) 
			{
				MstGrowthBoardCostData growthCost = new MstGrowthBoardCostData (d);

				int groupId = growthCost.costGroupId;
				if (!_growthCost.ContainsKey(groupId)) {
					_growthCost.Add (groupId, new List<MstGrowthBoardCostData> (){ });
				}
				_growthCost [groupId].Add (growthCost);
			}
		}

		if (_growthCost.ContainsKey (costId)) 
		{
			return _growthCost [costId];
		} 
		else 
		{
			return new List<MstGrowthBoardCostData> ();
		}
	}

	public List<MstGrowthBoardReleaseCostData> GetGrowthBoardReleaseCost(int costGroupId)
	{
		if( _growthReleaseCost == null )
		{
			// Release costs are grouped by costGroupId in row order. A missing group gives a new
			// empty list rather than null.
			_growthReleaseCost = new Dictionary<int, List<MstGrowthBoardReleaseCostData>>();
			AppData data = GetListAll( "m_growth_board_release_cost" );
			foreach( AppData d in data )
			{
				MstGrowthBoardReleaseCostData initCost = new MstGrowthBoardReleaseCostData( d );

				int groupId = initCost.costGroupId;
				if( !_growthReleaseCost.ContainsKey( groupId ))
				{
					_growthReleaseCost.Add( groupId, new List<MstGrowthBoardReleaseCostData>(){} );
				}
				_growthReleaseCost[ groupId ].Add( initCost );
			}
		}

		if( _growthReleaseCost.ContainsKey( costGroupId ))
		{
			return _growthReleaseCost[ costGroupId ];
		}
		else
		{
			return new List<MstGrowthBoardReleaseCostData>();
		}
	}

    public List<MstGrowthBoardPanelConditionData> GetGrowthBoardCondition(int conditionId)
    {
        if (_growthCondition == null)
        {
            // Condition rows are grouped by conditionGroupId. Known ids return the cached list,
            // unknown ids a new empty list.
            _growthCondition = new Dictionary<int, List<MstGrowthBoardPanelConditionData>>();
            AppData data = GetListAll("m_growth_board_panel_condition");
            foreach (AppData d in data)
            {
                MstGrowthBoardPanelConditionData growthCondition = new MstGrowthBoardPanelConditionData(d);

                int groupId = growthCondition.conditionGroupId;
                if (!_growthCondition.ContainsKey(groupId))
                {
                    _growthCondition.Add(groupId, new List<MstGrowthBoardPanelConditionData>() { });
                }
                _growthCondition[groupId].Add(growthCondition);
            }
        }

        if (_growthCondition.ContainsKey(conditionId))
        {
            return _growthCondition[conditionId];
        }
        else
        {
            return new List<MstGrowthBoardPanelConditionData>();
        }
    }

	public List<MstGrowthBoardPanelEffectData> GetGrowthBoardEffect(int effectGroupId)
	{
		if (_growthEffects == null) {
			_growthEffects = new Dictionary<int, List<MstGrowthBoardPanelEffectData>> ();
			// Effect rows come from the m_growth_board_panel_reward table and are grouped by
			// effectGroupId.
			AppData data = GetListAll ("m_growth_board_panel_reward");
			foreach (AppData d in data) 
			{
				MstGrowthBoardPanelEffectData growthData = new MstGrowthBoardPanelEffectData (d);

				int groupId = growthData.effectGroupId;

				if (!_growthEffects.ContainsKey(groupId)) {
					_growthEffects.Add (groupId, new List<MstGrowthBoardPanelEffectData> (){ });
				}

				_growthEffects [groupId].Add (growthData);
			}
		}

		// Scanning the keys gives the same result as a ContainsKey check: the cached list for a
		// known id, or a new empty list otherwise.
		foreach (KeyValuePair<int, List<MstGrowthBoardPanelEffectData>> pair in _growthEffects) 
		{
			if (pair.Key == effectGroupId) 
			{
				return _growthEffects [effectGroupId];
			}
		}
		return new List<MstGrowthBoardPanelEffectData>();
	}

	public IDictionary<int, MstGrowthBoardCompleteRewardData> growthBoardCompleteReward
	{		
		get 
		{
			return this.GetMasterData<MstGrowthBoardCompleteRewardData>( ref _growthBoardCompleteReward, "m_growth_board_complete_reward" , "id" );
		}
	}
	public List<MstGrowthBoardCompleteRewardData> GetGrowthBoardCompleteReward(int rewardGroupId)
	{
		// Rescans all complete-reward rows on every call and returns a new list of the rows in the
		// requested reward group, which is empty when none match.
		List<MstGrowthBoardCompleteRewardData> list = new List<MstGrowthBoardCompleteRewardData> ();

		foreach (KeyValuePair<int, MstGrowthBoardCompleteRewardData> res in growthBoardCompleteReward) 
		{
			if (res.Value.completeRewardGroupId == rewardGroupId) 
			{
				list.Add (res.Value);
			}
		}

		return list;
	}
    #endregion
}
