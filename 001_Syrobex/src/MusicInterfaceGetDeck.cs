/*
 * Fills an OtoStageConf with a unit's per-slot characters, skills, voices, SD character view
 * prefabs and an optional live-bonus logo, then hands it to a callback. GetDeckData does the
 * synchronous setup and then starts a chain of asynchronous loads. LoadSDCharaPrefab walks
 * loadCardList one slot at a time, and each load's callback advances nowIdx and calls it again.
 * When the list is exhausted, GetLogoImage runs, and it ends in EndAll. Because nowIdx, editConf
 * and the other fields are shared by every step, one instance serves only one GetDeckData call at
 * a time, and the conf reaches the callback only after the last load completes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MusicInterfaceGetDeck
{
    /// <summary>
    /// Conf being filled; set in GetDeckData after the skill list is built, and cleared by EndAll
    /// once the callback has it.
    /// </summary>
    private OtoStageConf editConf;
    private Action<OtoStageConf> endCallback;
    /// <summary>
    /// Slot in loadCardList that the SD prefab chain is on; asynchronous callbacks read it, so it
    /// must not move until the pending load returns.
    /// </summary>
    private int nowIdx;
    /// <summary>
    /// Cards by zero-based position index, sized maxCardNumInUnit; positions without a card stay
    /// null and are skipped by the prefab chain.
    /// </summary>
    private UserCardData[] loadCardList;
    private LiveBonusGroupApiData bonusData;
    /// <summary>
    /// Set by SetFriendShipVoice and read by LoadCharaVoice, so the two must run in that order.
    /// </summary>
    private bool hasFriendShipVoice;
    /// <summary>
    /// Empty means the normal or low-SD prefab is used; any other value sends every occupied slot
    /// through the special prefab path.
    /// </summary>
    private string specialSdResource = string.Empty;

    public MusicInterfaceGetDeck()
    {
    }

    /// <summary>
    /// The result arrives through callback rather than a return value; if no slot has a card and no
    /// logo file exists, the callback runs before this method returns.
    /// </summary>
    public void GetDeckData(Action<OtoStageConf> callback, OtoStageConf conf, UserUnitData unitData, LiveBonusGroupApiData _bonusData, MstLiveData _liveData)
    {
        conf.CharPlayer = new List<OtoChar>();
        this.bonusData = _bonusData;
        this.endCallback = callback;
        // Slots are numbered from 1 in unitCardData, so list index i reads key i+1; a missing key
        // leaves the OtoChar with souls 50/50/50 and no card or chara id assigned here.
        for (int i = 0; i < AppDefine.UNIT_CARD_MAX_COUNT; i++)
        {
            OtoChar otoChar = ScriptableObject.CreateInstance<OtoChar>();
            int num = i + 1;
            if (unitData.unitCardData.ContainsKey(num))
            {
                otoChar.SetSouls(unitData.unitCardData[num].redParam, unitData.unitCardData[num].blueParam, unitData.unitCardData[num].yellowParam);
                otoChar.cardId = unitData.unitCardData[num].cardId;
                otoChar.charaId = unitData.unitCardData[num].mstCard.charactorId;
            }
            else
            {
                otoChar.SetSouls(50, 50, 50);
            }
            conf.CharPlayer.Add(otoChar);
        }
        // Skills are gathered from unitData alone, before any asset loading starts.
        this.SetSkillInfo(ref conf, unitData);
        conf.StageAttribute = new OtoAttribute();
        conf.stageSoul = 10;
        // Both arrays are indexed by positionNoIdx, so charactorAnimators[k] receives the view
        // loaded for loadCardList[k].
        conf.charactorAnimators = new SDCharaView[AppDefine.maxCardNumInUnit];
        this.loadCardList = new UserCardData[AppDefine.maxCardNumInUnit];
        using (IEnumerator<UserUnitPositionData> enumerator = unitData.positionData.Values.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                UserUnitPositionData userUnitPositionData = enumerator.Current;
                // Positions with a negative index are left out, so their slot stays null.
                if (userUnitPositionData.positionNoIdx >= 0)
                {
                    this.loadCardList[userUnitPositionData.positionNoIdx] = userUnitPositionData.userCard;
                }
            }
        }
        this.nowIdx = 0;
        this.editConf = conf;
        // A non-empty sdSpecialResource switches every occupied slot to the special SD prefab,
        // with a fallback to the card's default prefab.
        if (_liveData != null && !string.IsNullOrEmpty(_liveData.sdSpecialResource))
        {
            this.specialSdResource = _liveData.sdSpecialResource;
            AppDebug.Log("ChangeResource:" + this.specialSdResource, "Develop");
        }
        // Order matters: the friendship check sets hasFriendShipVoice, which LoadCharaVoice reads
        // to decide whether to keep leader voices; the prefab chain then drives everything up to
        // the callback.
        this.SetFriendShipVoice();
        this.LoadCharaVoice();
        this.LoadSDCharaPrefab();
    }

    /// <summary>
    /// SkillList order is the left center's center skill, the right center's center skill, then one
    /// passive skill per position in positionData enumeration order. Missing skills and level 0
    /// skills are left out. Example: two centers with center skills plus five positions with
    /// passives give seven entries.
    /// </summary>
    private void SetSkillInfo(ref OtoStageConf conf, UserUnitData unitData)
    {
        List<MstSkillData> list = new List<MstSkillData>();
        MstSkillData unitCardSkill = this.GetUnitCardSkill(unitData, AppDefine.UNIT_CENTER_LEFT, true);
        if (unitCardSkill != null && unitCardSkill.lv > 0)
        {
            list.Add(unitCardSkill);
        }
        MstSkillData unitCardSkill2 = this.GetUnitCardSkill(unitData, AppDefine.UNIT_CENTER_RIGHT, true);
        if (unitCardSkill2 != null && unitCardSkill2.lv > 0)
        {
            list.Add(unitCardSkill2);
        }
        using (IEnumerator<UserUnitPositionData> enumerator = unitData.positionData.Values.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                UserUnitPositionData userUnitPositionData = enumerator.Current;
                MstSkillData unitCardSkill3 = this.GetUnitCardSkill(unitData, userUnitPositionData.positionNo, false);
                if (unitCardSkill3 != null && unitCardSkill3.lv > 0)
                {
                    // The two center positions get a 1.2 ratio bonus on their passive skill; it
                    // lands on the new instance made by GetUnitCardSkill, not on the card's own
                    // skill object.
                    if (userUnitPositionData.positionNo == AppDefine.UNIT_CENTER_LEFT || userUnitPositionData.positionNo == AppDefine.UNIT_CENTER_RIGHT)
                    {
                        unitCardSkill3.SetSkillRatioBonus(1.2f);
                    }
                    list.Add(unitCardSkill3);
                }
            }
        }
        conf.SkillList = list;
    }

    /// <summary>
    /// Builds a new MstSkillData from the card's skill appData, marks it as center or passive and
    /// tags it with the position's deck index. Returns null when the position has no card or the
    /// chosen skill is null or at level 0 or below. posNo is the 1-based position number and must
    /// also be a key of positionData.
    /// </summary>
    private MstSkillData GetUnitCardSkill(UserUnitData unitData, int posNo, bool isCenter)
    {
        if (!unitData.unitCardData.ContainsKey(posNo))
        {
            return null;
        }
        UserCardData userCardData = unitData.unitCardData[posNo];
        MstSkillData mstSkillData = (!isCenter) ? userCardData.passiveSkill : userCardData.centerSkill;
        if (mstSkillData != null && 0 < mstSkillData.lv)
        {
            return new MstSkillData(mstSkillData.appData)
            {
                isCenterSkill = isCenter,
                deckIndex = unitData.positionData[posNo].positionNoIdx
            };
        }
        return null;
    }

    /// <summary>
    /// For each character whose cardId is in the master card table, adds the voice list of type
    /// 2101 to normalSkillVoices. The two center slots also fetch type 2102, and they add it to
    /// leaderSkillVoices only when no partner friendship voice was found. Lists are queried by the
    /// card's character, costume and the current game time.
    /// </summary>
    private void LoadCharaVoice()
    {
        for (int i = 0; i < this.editConf.CharPlayer.Count; i++)
        {
            // i+1 converts the zero-based list index to the 1-based position number that the
            // center constants use.
            bool flag = i + 1 == AppDefine.UNIT_CENTER_LEFT || i + 1 == AppDefine.UNIT_CENTER_RIGHT;
            OtoChar otoChar = this.editConf.CharPlayer[i];
            if (Cache.mst.card.ContainsKey(otoChar.cardId))
            {
                MstCardData mstCardData = Cache.mst.card[otoChar.cardId];
                MstCharaData charaData = mstCardData.charaData;
                List<MstVoiceData> voiceListByType;
                if (flag)
                {
                    voiceListByType = Cache.mst.GetVoiceListByType(mstCardData.charactorId, 2102, mstCardData.costumeId, (int)GameTimeManager.NowRealTimeToGameTime, false);
                    if (!this.hasFriendShipVoice)
                    {
                        foreach (MstVoiceData current in voiceListByType)
                        {
                            otoChar.leaderSkillVoices.Add(current);
                        }
                    }
                }
                voiceListByType = Cache.mst.GetVoiceListByType(mstCardData.charactorId, 2101, mstCardData.costumeId, (int)GameTimeManager.NowRealTimeToGameTime, false);
                foreach (MstVoiceData current2 in voiceListByType)
                {
                    otoChar.normalSkillVoices.Add(current2);
                }
            }
        }
    }

    /// <summary>
    /// Looks up a partner voice for the characters in the left and right center slots; the
    /// constants are 1-based, hence the -1. When one exists it is stored on the conf and suppresses
    /// the leader voice lists in LoadCharaVoice.
    /// </summary>
    private void SetFriendShipVoice()
    {
        MstVoiceFriendshipData partnerVoiceData = Cache.user.GetPartnerVoiceData((int)this.editConf.CharPlayer[AppDefine.UNIT_CENTER_LEFT - 1].charaId, (int)this.editConf.CharPlayer[AppDefine.UNIT_CENTER_RIGHT - 1].charaId);
        this.hasFriendShipVoice = (partnerVoiceData != null);
        if (this.hasFriendShipVoice)
        {
            this.editConf.friendShipVoice = partnerVoiceData;
        }
    }

    private void LoadCharaVoiceOne(OtoChar otoChara, bool isLeader)
    {
    }

    /// <summary>
    /// Handles one slot per call and recurses from each load callback, so loads run strictly one
    /// after another. An empty slot advances nowIdx and recurses at once. Sources are chosen in
    /// this precedence: special SD resource, then low-SD one-image prefab, then the costume's SD
    /// prefab. A load that yields nothing leaves that animator slot null but still advances.
    /// Example: for slots [card, null, card], slot 0 loads, slot 1 is skipped synchronously, slot 2
    /// loads, then the logo step runs.
    /// </summary>
    private void LoadSDCharaPrefab()
    {
        if (this.loadCardList.Length > this.nowIdx)
        {
            if (this.loadCardList[this.nowIdx] != null)
            {
                if (!string.IsNullOrEmpty(this.specialSdResource))
                {
                    MstCharaData charaData = this.loadCardList[this.nowIdx].mstCard.charaData;
                    // The special costume asset is registered on the character before its prefab
                    // path is requested.
                    charaData.AddSpecialCostumeAssetData(this.specialSdResource);
                    string specialSdPrefabPath = charaData.GetSpecialSdPrefabPath(this.specialSdResource);
                    AppUtility.Load<GameObject>(specialSdPrefabPath, delegate (GameObject spPrefab)
                    {
                        if (spPrefab != null)
                        {
                            this.editConf.charactorAnimators[this.nowIdx] = spPrefab.GetComponent<SDCharaView>();
                            this.nowIdx++;
                            this.LoadSDCharaPrefab();
                        }
                        else
                        {
                            // Fallback when the special prefab is missing: the card's default SD
                            // prefab, not the costume prefab used on the normal path.
                            AppUtility.Load<GameObject>(this.loadCardList[this.nowIdx].mstCard.sdCharaPrefabPath, delegate (GameObject prefab)
                            {
                                if (prefab != null)
                                {
                                    this.editConf.charactorAnimators[this.nowIdx] = prefab.GetComponent<SDCharaView>();
                                }
                                this.nowIdx++;
                                this.LoadSDCharaPrefab();
                            }, Cache.CACHE_TYPE.PANEL);
                        }
                    }, Cache.CACHE_TYPE.PANEL);
                    return;
                }
                if (AppKvsManager.option.isLowSDMode)
                {
                    // The one-image animator controller is reloaded for each slot, and every slot
                    // gets a view from the same one-image prefab path.
                    this.editConf.charaAnimCtrl = (Resources.Load("Animator/SD/OneImg/charaOneImg") as RuntimeAnimatorController);
                    AppUtility.Load<SDCharaViewOneImage>("Prefabs/Characters/SD/sd_one_image", delegate (SDCharaViewOneImage _view)
                    {
                        if (_view != null)
                        {
                            this.editConf.charactorAnimators[this.nowIdx] = _view;
                        }
                        this.nowIdx++;
                        this.LoadSDCharaPrefab();
                    }, Cache.CACHE_TYPE.PANEL);
                    return;
                }
                // Normal path: the SD prefab of the card's costume.
                AppUtility.Load<GameObject>(this.loadCardList[this.nowIdx].costumeData.sdCharaPrefabPath, delegate (GameObject prefab)
                {
                    if (prefab != null)
                    {
                        this.editConf.charactorAnimators[this.nowIdx] = prefab.GetComponent<SDCharaView>();
                    }
                    this.nowIdx++;
                    this.LoadSDCharaPrefab();
                }, Cache.CACHE_TYPE.PANEL);
                return;
            }
            else
            {
                this.nowIdx++;
                this.LoadSDCharaPrefab();
            }
        }
        else
        {
            this.GetLogoImage();
        }
    }

    /// <summary>
    /// The first bonus group whose logo file exists starts a load, and that load calls EndAll when
    /// it finishes. EndAll runs at once when no logo file is present.
    /// </summary>
    private void GetLogoImage()
    {
        // Cleared first so a logo from an earlier run of this conf does not survive when no logo
        // is found.
        this.editConf.dispLogo = null;
        if (this.bonusData != null && this.bonusData.bonusGroupIds.Count > 0)
        {
            List<int> bonusGroupIds = this.bonusData.bonusGroupIds;
            bool flag = false;
            for (int i = 0; i < bonusGroupIds.Count; i++)
            {
                MstLiveBonusGroupData bonusGropuData = Cache.mst.GetBonusGropuData(bonusGroupIds[i]);
                // resourceId is zero-padded to six digits, so 42 gives logo_000042.png. Existence
                // is checked under the image resource directory, but the access request uses the
                // relative name.
                string text = string.Format("live_bonus_group/logo_{0:D6}.png", bonusGropuData.resourceId);
                string path = Path.Combine(DEFINE_FILE.RESOURCE_DIRS[DEFINE_FILE.RESOURCE_TYPE.IMAGE], text);
                AppDebug.Log(string.Concat(new object[]
                {
                    "GetLogoImage:",
                    bonusGropuData.bonusGroupId,
                    ":",
                    text
                }), "Develop");
                if (ResourceDataPack.instance.CheckResourceFile(path))
                {
                    flag = true;
                    ImageAccess access = new ImageAccess(text, new Action<ImageAccess, Texture2D>(this.SuccessedLoadImage), new Action<Access>(this.FailedLoadImage), false);
                    ContentsBehaviour<AccessMonoManager>.Instance.AccessSet(access, Access.LOADER_TYPE.DownloadMusic);
                    break;
                }
            }
            if (!flag)
            {
                this.EndAll();
            }
        }
        else
        {
            this.EndAll();
        }
    }

    private void SuccessedLoadImage(ImageAccess access, Texture2D texture)
    {
        AppDebug.Log("SuccessedLoadImage", "Develop");
        // The sprite covers the whole texture with a centered pivot at 100 pixels per unit.
        Sprite dispLogo = Sprite.Create(texture, new Rect(0f, 0f, (float)texture.width, (float)texture.height), new Vector2(0.5f, 0.5f), 100f);
        this.editConf.dispLogo = dispLogo;
        this.EndAll();
    }

    /// <summary>
    /// A failed load cancels the access and still ends the run, so the callback fires with dispLogo
    /// null.
    /// </summary>
    private void FailedLoadImage(Access access)
    {
        access.AccessCancel(true);
        this.EndAll();
    }

    /// <summary>
    /// Hands the conf to the caller and drops the reference; editConf stays null until the next
    /// GetDeckData call.
    /// </summary>
    private void EndAll()
    {
        this.endCallback.Invoke(this.editConf);
        this.editConf = null;
    }
}
