/*
 * Shows how much of a live's AP boost cost a held time-limited item covers, how much AP remains,
 * and an auto-play ticket icon tinted by availability. InitView computes the split and hands two
 * flags to the animator. The flags are kept so that OnEnable can apply them again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScheduleItemView : PrefabBehaviour
{
    /// <summary>
    /// 消費量の表示を行うか
    /// </summary>
    [SerializeField, DisplayName("消費量の表示を行うか")]
    private bool dispConsumeValue = true;

    [SerializeField, DisplayName("アニメーション")]
    private Animator animator;

    [SerializeField, DisplayName("ブーストルートオブジェクト")]
    private GameObject objBoostRoot;

    [SerializeField, DisplayName("使用AP")]
    private Text txtUseAp;

    [SerializeField, DisplayName("期限付きアイテム背景")]
    private GameObject objScheduleItemBg;

    [SerializeField, DisplayName("期限付きアイテムルートオブジェクト")]
    private GameObject scheduleItemRoot;

    [SerializeField, DisplayName("期限付きアイテムアイコン")]
    private GameImageView imgScheduleItemIcon;

    [SerializeField, DisplayName("期限付きアイテム個数")]
    private Text txtScheduleItemCount;

    [SerializeField, DisplayName("オートプレイチケット")]
    private Image imgAutoPlayTicket;

    /// <summary>
    /// Set by InitView when the items cover the whole boost cost.
    /// </summary>
    private bool isInMaxBoost;
    private bool isUseAp;
    private bool isUseTicket;

    public void InitView(UserScheduleItemData liveTicket, int boostAp, bool useableAutoPlay = false)
    {
        // Missing, expired or empty items hide the whole block and leave the animator flags
        // unchanged.
        if(liveTicket == null ||
           liveTicket.isPast == true ||
           liveTicket.hasItem == false)
        {
            scheduleItemRoot.SafeActive(false);
            return;
        }

        isInMaxBoost = liveTicket.itemCount >= boostAp;
        objBoostRoot.SetActive(!isInMaxBoost);

        objScheduleItemBg.SafeActive(true);
        scheduleItemRoot.SafeActive(true);

        imgScheduleItemIcon.LoadImageName(liveTicket.itemData.imageName);

        // With boostAp 3 and 5 items, this shows 3 items and 0 AP and hides the boost block; with
        // 1 item it shows 1 item and 2 AP.
        int showTicketCount = isInMaxBoost ? boostAp : liveTicket.itemCount;
        int showAp = boostAp - showTicketCount;

        txtScheduleItemCount.SetLabel(showTicketCount);
        txtUseAp.SetLabel(showAp);

        // オートプレイチケットの更新
        UpdateAutoPlayTicket(useableAutoPlay);

        PlayAnimation(showAp > 0,showTicketCount > 0);
    }

    private void OnEnable()
    {
        // Reapplies the last flags from PlayAnimation whenever the object is enabled again.
        if (animator != null)
        {
            animator.SetBool("useAp", isUseAp);
            animator.SetBool("useTicket", isUseTicket);
        }
    }

    private void PlayAnimation(bool useAp, bool useTicket)
    {
        if(animator == null)
        {
            return;
        }
        isUseAp = useAp;
        isUseTicket = useTicket;

        animator.SetBool("useAp", isUseAp);
        animator.SetBool("useTicket", isUseTicket);
    }

    public void UpdateAutoPlayTicket(bool isActive)
    {
        // Does nothing while the item block is hidden.
        if(scheduleItemRoot.activeSelf == false)
        {
            return;
        }

        if(imgAutoPlayTicket != null)
        {
            imgAutoPlayTicket.color = isActive ? Color.white : Color.gray; 
        }
    }
}
