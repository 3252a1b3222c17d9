/*
 * Keeps a pool of judgement banners so none are instantiated during play. InitializeBannerObject
 * creates a fixed number of inactive copies per judgement level under a pool parent; BannerEmit
 * takes one off its list, moves it under a given parent and starts it, and OnEndAnimation puts it
 * back, hidden, when its animation ends. InitializeBannerObject must run first, or every emit
 * fails.
 */
using System.Collections.Generic;
using UnityEngine;

public class RungameBanner
{
    /// <summary> バナープールの要素数 </summary>
    private const int BANNER_MAX = 20;

    /// <summary> 判定結果バナープール </summary>
    private Dictionary<int, List<OtoBannerDeleater>> bannerPool;
    /// <summary> バナープール親Transform </summary>
    private Transform poolObjParent;

    public RungameBanner()
    {
        bannerPool = new Dictionary<int, List<OtoBannerDeleater>>();
    }

    /// <summary>
    /// プレハブからインスタンスをプールに生成
    /// </summary>
    /// <param name="conf"> ゲーム情報 </param>
    /// <param name="poolObjParent"> プール親Transform </param>
    public void InitializeBannerObject(OtoStageConf conf, Transform poolObjParent)
    {
        this.poolObjParent = poolObjParent;

        CreateBanner(OtoJudge.QUALITY.MISS, conf.RewardBannerLv1Miss.GetComponent<OtoBannerDeleater>());
        CreateBanner(OtoJudge.QUALITY.BAD, conf.RewardBannerLv2Bad.GetComponent<OtoBannerDeleater>());
        CreateBanner(OtoJudge.QUALITY.GOOD, conf.RewardBannerLv3Good.GetComponent<OtoBannerDeleater>());
        CreateBanner(OtoJudge.QUALITY.GREAT, conf.RewardBannerLv4Great.GetComponent<OtoBannerDeleater>());
    }

    /// <summary>
    /// バナーごとのインスタンス化
    /// </summary>
    /// <param name="judge"> 判定 </param>
    /// <param name="bannerObj"> バナー </param>
    private void CreateBanner(OtoJudge.QUALITY judge, OtoBannerDeleater bannerObj)
    {
        // If two judgements map to one level they share a single list, which then holds the copies
        // of both prefabs.
        int bannerLevel = OtoStage.Judge2Level(judge);
        // 存在しない場合は新規追加
        if (!bannerPool.ContainsKey(bannerLevel))
        {
            bannerPool.Add(bannerLevel, new List<OtoBannerDeleater>(BANNER_MAX));
        }
        // プールを生成しリストに登録
        for (int i = 0; i < BANNER_MAX; i++)
        {
            // A null result is skipped, so a level may hold fewer than BANNER_MAX copies.
            OtoBannerDeleater banner = GameObject.Instantiate<OtoBannerDeleater>(bannerObj, poolObjParent, false);
            if (banner != null)
            {
                banner.gameObject.SetActive(false);
                bannerPool[bannerLevel].Add(banner);
            }
        }
    }

    /// <summary>
    /// バナー発射
    /// </summary>
    /// <param name="judge"> 判定 </param>
    /// <param name="parent"> 親 </param>
    /// <returns> 成功：True / 失敗：False </returns>
    public bool BannerEmit(OtoJudge.QUALITY judge, Transform parent)
    {
        int bannerLevel = OtoStage.Judge2Level(judge);
        // 存在しない場合は発射不可能
        if (!bannerPool.ContainsKey(bannerLevel))
        {
            return false;
        }
        // Pops from the end of the list so no elements shift. When every copy of a level is on
        // screen the list is empty and the emit is refused rather than a new copy being created.
        List<OtoBannerDeleater> pool = bannerPool[bannerLevel];
        if (pool.Count > 0)
        {
            int lastIdx = pool.Count - 1;
            OtoBannerDeleater banner = pool[lastIdx];
            pool.RemoveAt(lastIdx);
            // Local position is zeroed after reparenting without keeping world position, so the
            // banner appears at the parent's origin.
            banner.transform.SetParent(parent, false);
            banner.transform.localPosition = Vector3.zero;
            banner.Emit(false, OnEndAnimation);
            banner.bannerLevel = bannerLevel;
            return true;
        }
        return false;
    }

    /// <summary>
    /// An unknown level leaves the banner where it is, outside the pool. Otherwise it goes back
    /// under the pool parent, hidden, and becomes the next one popped.
    /// </summary>
    private void OnEndAnimation(int level, OtoBannerDeleater banner)
    {
        if (!bannerPool.ContainsKey(level))
        {
            return;
        }
        List<OtoBannerDeleater> pool = bannerPool[level];
        banner.transform.localPosition = Vector3.zero;
        banner.transform.SetParent(poolObjParent, false);
        banner.gameObject.SetActive(false);
        pool.Add(banner);
    }
}
