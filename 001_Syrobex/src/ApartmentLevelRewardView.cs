/*
 * Fills one row of the apartment level reward list: the level label, a background and marks chosen
 * by comparing the level with the user's apartment rank, and one item view per reward in the
 * level's reward group. Item views are kept in viewList and reused across SetData calls, so a row
 * reused for another level creates only the views it lacks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

public class ApartmentLevelRewardView : PrefabBehaviour {
    [SerializeField, DisplayName("Level")] Text levelText;
    [SerializeField, DisplayName("背景画像")] Image imgBackground;
    [SerializeField, DisplayName("受け取り済みマーク")] GameObject gmoGetMark;
    [SerializeField, DisplayName("獲得マーク")] LayoutGroup layout;
    [SerializeField, DisplayName("表示アイテムプレハブ")] GameObject itemPrefab;
    [SerializeField, DisplayName("背景画像グレー")] Sprite backImageGray;
    [SerializeField, DisplayName("背景画像グリーン")] Sprite backImageGreen;
    [SerializeField, DisplayName("背景画像イエロー")] Sprite backImageYellow;
    [SerializeField, DisplayName("獲得マーク")] GameObject gmoGetBadge;//星マーク

    List<MstApartmentLevelRewardData> rewardList = new List<MstApartmentLevelRewardData>();
    List<ApartmentLevelRewardItemView> viewList = new List<ApartmentLevelRewardItemView>();

    public void SetData( MstApartmentLevelData data, System.Action<ItemDataView> callback) {
        // A null level leaves the row unchanged.
        if (data != null) {
            this.levelText.SetLabel(string.Format("Lv.{0}", data.rank));
            // Marks are cleared first because a reused row may still show them from a previous
            // level.
            this.gmoGetMark.SafeActive( false );
            this.gmoGetBadge.SafeActive( false );
            //獲得済みだったら
            if (data.rank <= Cache.user.param.apartmentRank ) {
                // With apartment rank 5, ranks up to 5 are yellow with both marks, rank 6 is
                // green, and rank 7 and above are gray.
                this.imgBackground.sprite = this.backImageYellow;
                this.gmoGetMark.SafeActive( true );
                this.gmoGetBadge.SafeActive( true );
            //今回表示する分だったら
            } else if (data.rank == Cache.user.param.apartmentRank + 1) {
                this.imgBackground.sprite = this.backImageGreen;
            //未獲得
            } else {
                this.imgBackground.sprite = this.backImageGray;
            }

            this.rewardList = Cache.mst.GetApartmentLevelRewardList( data.groupId );

            int idx = 0;
            // All pooled views are hidden first. Views beyond the new reward count stay hidden, so
            // a level with fewer rewards shows fewer items.
            foreach (var rewardItem in viewList) {
                rewardItem.ViewWillDisappear();
            }
            //アイテム表示
            foreach (var item in rewardList) {
                ApartmentLevelRewardItemView view = null;
                // Reuses the pooled view at this index, or instantiates a new one under the layout
                // and adds it to the pool.
                if (viewList.Count > idx) {
                    view = viewList[idx];
                }
                else{
                    var obj = ObjectManager.Instantiate(itemPrefab, this.layout.transform);
                    view = obj.GetComponent<ApartmentLevelRewardItemView>();
                    viewList.Add(view);
                }

                view.InitItemData(item, callback, null);
                view.ViewWillApper();
                idx++;
            }
        }
    }

    public ApartmentLevelRewardItemView GetItemView(int index){
        // Returns null for an index outside the pool instead of throwing.
        if (index < 0 || index >= viewList.Count) return null;
        return viewList[index];
    }
}
