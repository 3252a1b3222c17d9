/*
 * Optionally loads an event's collection-item image into an OtoStageConf as a sprite, then returns
 * the conf through a callback. When the event does not collect items, the callback runs at once
 * with the conf unchanged.
 */
using System;
using UnityEngine;

public class MusicInterfaceGetEvent
{
    private OtoStageConf mConf;
    private Action<OtoStageConf> retAction;

    public MusicInterfaceGetEvent()
    {
    }

    public void GetEventData(Action<OtoStageConf> callback, OtoStageConf conf, MstEventLiveInfo eventInfo)
    {
        if (eventInfo != null && eventInfo.isCollectEventItem)
        {
            this.mConf = conf;
            this.retAction = callback;
            AppDebug.Log("GetEventData:LoadEventItem:" + eventInfo.eventId, "Develop");
            string path = string.Format(DEFINE_FILE.EVENT.EVENT_ITEM_PATH_FORMAT, eventInfo.eventId);
            ImageAccess access = new ImageAccess(path, new Action<ImageAccess, Texture2D>(this.SuccessedImageAccess), new Action<Access>(this.FailedImageAccess), false);
            AppMgrs.access.AccessSet(access, Access.LOADER_TYPE.DownloadProgress);
        }
        else
        {
            callback.Invoke(conf);
        }
    }

    /// <summary>
    /// Success and failure both invoke the callback and clear mConf, so the caller always gets the
    /// conf back; a null texture leaves getEventItemSprite untouched.
    /// </summary>
    private void SuccessedImageAccess(ImageAccess access, Texture2D texture)
    {
        if (texture != null)
        {
            this.mConf.getEventItemSprite = Sprite.Create(texture, new Rect(0f, 0f, (float)texture.width, (float)texture.height), new Vector2(0.5f, 0.5f), 100f);
        }
        this.retAction.Invoke(this.mConf);
        this.mConf = null;
    }

    private void FailedImageAccess(Access access)
    {
        this.retAction.Invoke(this.mConf);
        this.mConf = null;
    }
}
