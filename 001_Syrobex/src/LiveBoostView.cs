/*
 * Displays a boost multiplier button and its item icons for a live, switching the icons between a
 * live ticket, an event item and the prefab's original sprite. InitSetting chooses the icons and
 * decides whether the boost display must stay visible. Enable and Disable then toggle the button
 * and that display.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiveBoostView : PrefabBehaviour
{
    [SerializeField, DisplayName("ブーストボタン")]
    protected ButtonComponent button;
    [SerializeField, DisplayName("ブーストボタン横のアイコン")]
    private GameImageView imgBtnEventItem;
    [SerializeField, DisplayName("ブースト倍率のアイコン")]
    private GameImageView imgEventItem;
    [SerializeField, DisplayName("ブースト表示")]
    protected GameObject gmoBoostObject;
    [SerializeField, DisplayName("ブースト値")]
    protected Text numText;

    /// <summary>
    /// Setting the value also updates the label.
    /// </summary>
    public int Boost
    {
        set
        {
            boost = value;
            numText.SetLabel(boost);
        }

        get
        {
            return boost;
        }
    }

    public void SetAction(System.Action action)
    {
        button.SetBtnInit(action, true);
    }

    private int boost = 0;
    private Sprite srcSprite = null;
    private bool forceDispBoostObj = false;

    public void InitSetting(int boostValue, MstEventData data = null)
    {
        Boost = boostValue;

        imgBtnEventItem.Init();
        imgEventItem.Init();
        forceDispBoostObj = false;

        // Captures the button icon's original sprite once, before any image is loaded over it, so
        // later calls can restore it.
        if (null == srcSprite)
        {
            srcSprite = imgBtnEventItem.GetSprite();
        }

        // Lives that do not consume event items show the current live ticket if the user holds
        // one, otherwise the original sprite.
        if (null == data || false == data.isLiveConsumeEventItem)
        {
            UserScheduleItemData itemData = Cache.user.currentLiveTicket;
            if (null != itemData && true == itemData.hasItem)
            {
                imgEventItem.LoadImageName(itemData.itemData.imageName);
                //チケット使用できる場合は表示をBoostに変更
                forceDispBoostObj = true;
                gmoBoostObject.SafeActive(true);
            }
            else
            {
                imgEventItem.SetSprite(srcSprite);
            }

            imgBtnEventItem.SetSprite(srcSprite);
        }
        else
        {
            // Both icons load the same image, built from the event id.
            imgBtnEventItem.LoadImageName(string.Format(DEFINE_FILE.EVENT.EVENT_ITEM_PATH_FORMAT, data.eventId));
            imgEventItem.LoadImageName(string.Format(DEFINE_FILE.EVENT.EVENT_ITEM_PATH_FORMAT, data.eventId));
        }
    }

    public override void Enable()
    {
        button.Enable();
        gmoBoostObject.SafeActive(true);
    }

    public override void Disable()
    {
        button.Disable();
        // When a ticket has forced the boost display on, disabling keeps it visible and resets the
        // multiplier to 1 instead of hiding it.
        if (false == forceDispBoostObj)
        {
            gmoBoostObject.SafeActive(false);
        }
        else
        {
            Boost = 1;
        }
    }
}
