/*
 * Keeps an event-only item: it runs the base item update, then adds the event id when "event_id"
 * is present.
 */
using UnityEngine;

/**
 * イベント専用アイテム
 *
 **/
public class UserEventItemData : UserItemDataBase
{
    public int eventId { get; private set; }

    public UserEventItemData()
    {
    }

    /**
     * appdataからセットする
     */
    public override void UpdateData(AppData appData)
    {
        base.UpdateData(appData);
        appData.GetData("event_id", (val) => this.eventId = (int)val);
    }
}
