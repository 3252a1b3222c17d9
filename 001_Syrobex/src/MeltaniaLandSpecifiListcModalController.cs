/*
 * Modal that fills a scroll list with the day's specific cards. SetData reads the user's daily
 * specific id, fetches the active entries, sorts them by orderNo and loads one prefab per entry
 * under the scroll content, passing each view the entry and attractionId. Character entries get a
 * character view. Other entries pick a prefab first by whether their first card group is extra
 * rarity, then by isShowImage.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeltaniaLandSpecifiListcModalController : ModalController
{
    [SerializeField] [DisplayName("特攻カード一覧管理")] DataViewListScrollComponent dataView;

    public void SetData(int attractionId)
    {
        int specificId = Cache.user.param.tsuikinoLandDailySpecificId;
        Transform valeTranse = dataView.scrollRect.content.transform;
        List<MstParkSpecificData> specificData = Cache.mst.GetParkActiveSpecificData (specificId);
        //並び替え
        specificData.Sort((MstParkSpecificData a, MstParkSpecificData b) =>
            {
                return a.orderNo - b.orderNo;
            });

        // Each load callback captures the entry of its own iteration, because foreach variables
        // are per-iteration in current C#.
        foreach(MstParkSpecificData data in specificData)
        {
            if(data.type == MstParkSpecificData.PARK_SPECIFIC_TYPE.CHARA)
            {
                PrefabBehaviour.Load<MeltaniaLandSpecificCharaDataView>("Prefabs/MeltaniaLand/Parts/MeltaniaLandSpecificCharaDataView", valeTranse,
                (MeltaniaLandSpecificCharaDataView view)=>
                {
                    view.InitDataView(data, attractionId);
                    view.ViewWillApper();
                });
            }
            else
            {
                bool isExtra = false;
                // Only the first group the dictionary enumerates is checked, and only that group's
                // first card. An entry with no groups stays non-extra.
                foreach(var d in data.cardGroupData)
                {
                    isExtra = d.Value[0].isExtraRarity;
                    break;
                }
                if(isExtra)
                {
                    // Extra-rarity entries use the top icon prefab but the same view type and init
                    // call as the plain group case.
                    PrefabBehaviour.Load<SpecificGroupDataView>("Prefabs/MeltaniaLand/Parts/MeltaniaLandSpecificTopIconDataView", valeTranse,
                    (SpecificGroupDataView view)=>
                    {
                        view.InitSpecialDataView(data, attractionId);
                        view.ViewWillApper();
                    });
                }
                else if(data.isShowImage)
                {
                    PrefabBehaviour.Load<SpecificTopGroupDataView>("Prefabs/MeltaniaLand/Parts/MeltaniaLandSpecificTopGroupDataView", valeTranse,
                    (SpecificTopGroupDataView view)=>
                    {
                        view.InitSpecialTopDataView(data, attractionId);
                        view.ViewWillApper();
                    });
                }
                else
                {
                    PrefabBehaviour.Load<SpecificGroupDataView>("Prefabs/MeltaniaLand/Parts/MeltaniaLanfSpecificGroupDataView", valeTranse,
                    (SpecificGroupDataView view)=>
                    {
                        view.InitSpecialDataView(data, attractionId);
                        view.ViewWillApper();
                    });
                }
            }
        }
    }
}
