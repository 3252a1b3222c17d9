/*
 * Fills an OtoStageConf with a stage's grade score thresholds, an optional map-spot background
 * texture and a stage prefab, then returns it through a callback. GetStageData copies the
 * thresholds and, when a spot is given, loads its background image first. GetUnitBackGround then
 * picks the stage resource id, registers its asset bundle through RegistAssetBunldeCore and loads
 * the prefab; the load callback hands the conf back and clears the stored reference. The music's
 * own stage is used only when the unit holds the song's character group; otherwise an event spot's
 * stage or resource 0 is used.
 */
using System;
using System.Collections.Generic;
using Syrobex;
using UnityEngine;

public class MusicInterfaceGetStage
{
    private const string STAGE_PREFAB_FORMAT = "OtoItems/Stages/Stage_{0:D6}";
    private UserUnitData unitData;
    private MstLiveMusicData musicData;
    private OtoStageConf conf;
    private Action<OtoStageConf> callback;
    private MstMapSpotData mstSpotData;
    private MstEventData mstEventData;

    public MusicInterfaceGetStage()
    {
    }

    public void GetStageData(Action<OtoStageConf> callback, OtoStageConf conf, UserUnitData unitData, MstLiveData stage, MstMapSpotData spot, MstEventData eventData = null)
    {
        this.conf = conf;
        this.callback = callback;
        this.conf.TrackNumber = 1;
        this.unitData = unitData;
        // When stage is null, the thresholds and play flags on conf keep whatever values they
        // already had.
        if (stage != null)
        {
            this.musicData = stage.music;
            this.conf.needScoreSSS = stage.needGradeScoreData[AppDefine.LIVE_RANK.SSS];
            this.conf.needScoreSS = stage.needGradeScoreData[AppDefine.LIVE_RANK.SS];
            this.conf.needScoreS = stage.needGradeScoreData[AppDefine.LIVE_RANK.S];
            this.conf.needScoreA = stage.needGradeScoreData[AppDefine.LIVE_RANK.A];
            this.conf.needScoreB = stage.needGradeScoreData[AppDefine.LIVE_RANK.B];
            this.conf.needScoreC = stage.needGradeScoreData[AppDefine.LIVE_RANK.C];
            this.conf.scoreRate = stage.attrScoreRateData;
            this.conf.isCarnivalJump = stage.isCarnivalMode;
            // Random lines are always off and crossing jumps always on here; carnival mode follows
            // the stage.
            this.conf.isRandomLine = false;
            this.conf.isCrossingJump = true;
        }
        this.mstEventData = eventData;
        this.mstSpotData = spot;
        if (spot != null)
        {
            // With a spot, the chain continues from this image's success callback, so the stage
            // prefab is requested only after the background texture arrives.
            ImageAccess access = new ImageAccess(spot.MusicBGImageResource, new Action<ImageAccess, Texture2D>(this.SuccesedGetSpotImage), null, false);
            AppMgrs.access.AccessSet(access, Access.LOADER_TYPE.DownloadMusic);
            return;
        }
        this.GetUnitBackGround();
    }

    private void SuccesedGetSpotImage(ImageAccess access, Texture2D texture)
    {
        this.conf.backGroundImage = texture;
        this.GetUnitBackGround();
    }

    /// <summary>
    /// The group check runs only when the music has a stageResourceId above 0. For a one-character
    /// group, it passes if either center is that character. For a larger group, both centers must
    /// be distinct members, and the number of group members found among the unit's card characters
    /// must reach the group size or UNIT_CARD_MAX_COUNT. Example: in a three-member group, two
    /// member centers plus a card of the third member give a count of 3, which passes.
    /// </summary>
    private void GetUnitBackGround()
    {
        bool flag = false;
        int num = 0;
        if (this.musicData != null)
        {
            AppDebug.Log("CheckUnitBackGround:\tgroupId=" + this.musicData.charactorGroupId, "Develop");
            num = this.musicData.stageResourceId;
            if (num > 0)
            {
                List<MstCharaGroupMemberData> charaGroupMemberByGroup = Cache.mst.GetCharaGroupMemberByGroup(this.musicData.charactorGroupId);
                List<int> list = new List<int>();
                foreach (MstCharaGroupMemberData current in charaGroupMemberByGroup)
                {
                    list.Add(current.charaId);
                    AppDebug.Log("targetMember=" + current.charaId, "Develop");
                }
                foreach (UserUnitPositionData current2 in this.unitData.positionData.Values)
                {
                    if (current2 != null && current2.mstCard != null)
                    {
                        AppDebug.Log(string.Concat(new object[]
                {
                    "MyMember=",
                    current2.mstCard.charactorId,
                    ":",
                    current2.positionNo
                }), "Develop");
                    }
                }
                int charaId = this.unitData.leftCenterUnitData.mstCard.charaData.charaId;
                int charaId2 = this.unitData.rightCenterUnitData.mstCard.charaData.charaId;
                if (charaGroupMemberByGroup.Count == 1)
                {
                    if (list.Contains(charaId) || list.Contains(charaId2))
                    {
                        flag = true;
                    }
                }
                else if (list.Contains(charaId) && list.Contains(charaId2) && charaId != charaId2)
                {
                    List<int> list2 = new List<int>();
                    // Distinct character ids across all unit cards, so two cards of one character
                    // count once.
                    foreach (UserCardData current3 in this.unitData.unitCardData.Values)
                    {
                        if (current3 != null && !list2.Contains(current3.mstCard.charactorId))
                        {
                            list2.Add(current3.mstCard.charactorId);
                        }
                    }
                    int num2 = 0;
                    foreach (int current4 in list)
                    {
                        if (list2.Contains(current4))
                        {
                            num2++;
                        }
                    }
                    if (num2 >= list.Count || num2 >= AppDefine.UNIT_CARD_MAX_COUNT)
                    {
                        flag = true;
                    }
                }
            }
        }
        // On a pass, num keeps the music's stageResourceId, and the lane light colors come from
        // the two centers' signature colors.
        if (flag)
        {
            AppDebug.Log("AllMenber is in Unit!!", "Develop");
            this.conf.updateLineLightColor = true;
            MstCharaData charaData = this.unitData.leftCenterUnitData.mstCard.charaData;
            this.conf.lineLightColorLeft = charaData.signatureColor;
            MstCharaData charaData2 = this.unitData.rightCenterUnitData.mstCard.charaData;
            this.conf.lineLightColorRight = charaData2.signatureColor;
        }
        else if (this.mstEventData != null && this.mstSpotData != null)
        {
            // Without a pass, an event spot can supply its own stage; a missing spot entry falls
            // back to resource 0, as does having no event or spot.
            MstEventSpot eventSpot = Cache.mst.GetEventSpot(this.mstEventData.eventId, this.mstSpotData.spotId);
            if (eventSpot != null)
            {
                num = eventSpot.stageResourceId;
            }
            else
            {
                num = 0;
            }
        }
        else
        {
            num = 0;
        }
        // The stage's bundle is registered before the prefab is requested; resource 12, for
        // example, gives OtoItems/Stages/Stage_000012.
        this.RegistAssetBunldeCore(num);
        string text = string.Format("OtoItems/Stages/Stage_{0:D6}", num);
        AppUtility.Load<GameObject>(text, delegate (GameObject _getObj)
        {
            this.conf.backGround = _getObj;
            this.callback.Invoke(this.conf);
            this.conf = null;
        }, Cache.CACHE_TYPE.PANEL);
    }

    /// <summary>
    /// Registers an AssetData for the stage's bundle unless that bundle is already registered. The
    /// bundle path serves as both file name and bundle name, and the stage prefab is its one
    /// content. Returns the bundle path, or an empty string when no AssetBundleManager exists, in
    /// which case nothing is registered.
    /// </summary>
    protected string RegistAssetBunldeCore(int resourceId)
    {
        string assetName = string.Format("OtoItems/Stages/Stage_{0:D6}", resourceId);
        string text = string.Empty;
        if (AssetBundleManager.instance != null)
        {
            text = string.Format(DEFINE_FILE.ASSET_BUNDLE.LIVE_STAGE_PATH, resourceId);
            if (!AssetBundleManager.instance.IsRegistAssetData(text))
            {
                AssetData assetData = new AssetData(Cache.ASSETBUNDLE_CACHE_TYPE.OTHER, false);
                assetData.fileName = text;
                assetData.bundleName = text;
                assetData.AddContents(assetName);
                AssetBundleManager.instance.RegistAssetData(assetData);
            }
        }
        return text;
    }
}
