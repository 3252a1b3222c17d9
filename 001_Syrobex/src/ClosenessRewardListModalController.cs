/*
 * Shows a character's closeness rewards as a scrolling list, one row per closeness threshold, and
 * springs the content down past the rows already reached. SetData reads the master rewards and the
 * user's character, groups rewards by threshold into rewardList, finds the next unreached
 * threshold and counts reached rows, then hands rewardList to the scroll component, which calls
 * UpdateDataView for each row. The spring is started from row updates and stops when it finishes,
 * when its target lies beyond the content, or when the user drags. SetData should run once per
 * instance, since rewardList and nextRewardCloseness are never cleared.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Closeness reward list modal controller.
/// </summary>
public class ClosenessRewardListModalController : ModalController
{
    [SerializeField]
    [DisplayName("親密度")]
    private Text txtCurrentCloseness;

    [SerializeField]
    [DisplayName("スクロールビュー")]
    private DataViewListScrollComponent scrollComponent;

    [SerializeField]
    [DisplayName("スクロールビューコンテンツ")]
    private RectTransform content;

    [SerializeField]
    [DisplayName("レイアウト")]
    private VerticalLayoutGroup layout;

    [SerializeField]
    [DisplayName("報酬がない場合の文言")]
    private Image imgEmptyRward;

    /// <summary>
    /// 追加する親密度
    /// </summary>
    private const int ADD_CLOSENESS = 100;

    /// <summary>
    /// リスト構築用.
    /// </summary>
    private List<List<MstCharaClosenessRewardData>> rewardList = new List<List<MstCharaClosenessRewardData>>();

    /// <summary>
    /// キャラデータ.
    /// </summary>
    private UserCharaData charaData = null;

    /// <summary>
    /// 次の解放済みまで.
    /// </summary>
    private int nextRewardCloseness = 0;

    /// <summary>
    /// Number of reward rows whose threshold the character's intimacy already meets; the spring
    /// scrolls past this many rows.
    /// </summary>
    private int viewCount = 0;

    /// <summary>
    /// Stays false until the spring finishes, is clamped or is cut short by a drag; until then each
    /// row update calls Begin again.
    /// </summary>
    private bool isSpringFinish = false;

    private SpringComponent sp;

    public void SetData(int charaId)
    {
        // A null list means no rewards for this character: only the empty image is shown and
        // nothing else is set up.
        var list = Cache.mst.GetClosenessRewardDatas(charaId);
        if (list == null)
        {
            GameObjectExtension.SafeActive(imgEmptyRward.gameObject, true);
            return;
        }
        // Sorting ascending lets the loop below take the first threshold above intimacy as the
        // next reward.
        list = list.OrderBy(d => d.closeness).ToList();

        this.charaData = Cache.user.GetUserChara(charaId);
        // Without user data for the character, intimacy counts as 0 and the label shows 1, so
        // every positive threshold counts as unreached.
        int intimacy = 0;
        int closeness = 1;
        if (this.charaData != null)
        {
            intimacy = this.charaData.intimacy;
            closeness = this.charaData.dispCloseness;
        }
        this.txtCurrentCloseness.SetLabel(closeness);

        // Rewards that share a threshold become one row. Example: thresholds 50, 100, 100, 200
        // give the groups [50], [100, 100] and [200].
        Dictionary<int, List<MstCharaClosenessRewardData>> dic = new Dictionary<int, List<MstCharaClosenessRewardData>>();
        foreach (var data in list)
        {
            if (!dic.ContainsKey(data.closeness))
            {
                dic.Add(data.closeness, new List<MstCharaClosenessRewardData>() { data });
            }
            else
            {
                dic[data.closeness].Add(data);
            }

            // Only the first threshold strictly above intimacy is kept: with intimacy 100 and the
            // thresholds above, nextRewardCloseness becomes 200. It stays 0 if every threshold is
            // reached.
            if (data.closeness > intimacy && this.nextRewardCloseness == 0)
            {
                this.nextRewardCloseness = data.closeness;
            }
        }

        foreach (var item in dic.Values)
        {
            this.rewardList.Add(item);
        }

        var scroll = this.scrollComponent.scrollRect as UniScrollRect;
        if (scroll != null)
        {
            scroll.onBeginDrag = OnBeginDrag;
        }

        // Groups are counted by their first entry; with intimacy 100 and the groups above, 2 rows
        // are reached.
        this.viewCount = this.rewardList.Count(d => d[0].closeness <= intimacy);
        this.scrollComponent.InitData(this.rewardList, "Prefabs/Apartment/Parts/ClosenessRewardDataView", UpdateDataView);
    }

    public void UpdateDataView(PrefabBehaviour prefab, System.Object data)
    {
        var itemView = prefab as ClosenessRewardDataView;
        var rewards = data as List<MstCharaClosenessRewardData>;
        // Only the row at nextRewardCloseness gets the true flag.
        itemView.SetData(rewards, this.charaData, (rewards[0].closeness == this.nextRewardCloseness), this.OnRewardClick);
        itemView.ViewWillApper();

        if (this.isSpringFinish == false)
        {
            // With 2 reached rows of height 120, spacing 10 and top padding 20, the distance is 2
            // * (120 + 10) + 20 = 280. The height of the row being updated is used, so rows are
            // taken to be equal in height.
            var distance = this.viewCount * (itemView.rectTransform.sizeDelta.y + this.layout.spacing) + this.layout.padding.top;
            var value = new Vector2(0f, distance);
            sp = SpringComponent.Begin(this.content.gameObject, value, 10f);
            sp.onFinished = () =>
            {
                this.isSpringFinish = true;
            };

            // In the deferred callback, a target beyond the content's height is not sprung to; the
            // content is placed at its full height and the spring is stopped.
            CallbackWaitForFrame(() =>
            {
                if (distance > this.content.rect.height)
                {
                    this.content.localPosition = new Vector2(0f, this.content.rect.height);
                    this.isSpringFinish = true;
                    sp.enabled = false;
                }
            }, 1);
        }
    }

    void OnRewardClick(ItemDataView view)
    {
        // The list modal is hidden while the item info modal is open and reshown from its close
        // callback.
        base.ViewWillDisappear();
        ModalMonoManager.OpenItemInfoModal(view.mstItem, () =>
        {
            base.ViewWillApper();
        });
    }

    /// <summary>
    /// 操作でスプリングを中断する
    /// </summary>
    /// <param name="eventData">Event data.</param>
    private void OnBeginDrag(PointerEventData eventData)
    {
        // A drag ends the spring once, so it no longer moves the content against the user's
        // scroll.
        if (this.isSpringFinish == false)
        {
            this.isSpringFinish = true;
            sp.enabled = false;
        }
    }
}
