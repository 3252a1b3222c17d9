/*
 * Fills one row of the event list. The first Init stores the event record and tap callback, loads
 * an icon picked by event id and state, sets the ribbon through SetRibbon, and writes a period
 * label. The dates in that label depend on the state and on whether a ranking reward is set. The
 * second Init loads a banner from a resource name and wires the button straight to a plain
 * callback. OnButtonAction hands the stored record back to the callback given to the first Init.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// イベント一覧のView.
/// </summary>
public class EventListDataView : PrefabBehaviour
{
    //================================================================================
    // UI
    //================================================================================
    [SerializeField]
    private GameImageView image = null;
    [SerializeField][DisplayName("開催日時")]
    private Text termText = null;
    [SerializeField][DisplayName("開催期間リボン")]
    private GameObject pinkRibbon = null;
    [SerializeField][DisplayName("交換,結果発表,集計中期間リボン")]
    private GameObject blueRibbon = null;
    [SerializeField][DisplayName("リボン文言")]
    private Text textRibbon= null;
    [SerializeField][DisplayName("ボタン")]
    private ButtonComponent button= null;
    [SerializeField][DisplayName("イベント名(Editorのみ)")]
    private Text eventName = null;
    /// <summary>
    /// Shown only when Init receives isReward as true, and hidden otherwise.
    /// </summary>
    [SerializeField][DisplayName("バッジ")]
    private GameObject gmoBadge = null;

    //================================================================================
    // メンバ変数
    //================================================================================
    Action<MstEventData> action = null;
    private MstEventData mdata;


	/// <summary>
	/// Init the specified _mdata.
	/// </summary>
	/// <param name="_mdata">Mdata.</param>
    public void Init(MstEventData _mdata, bool isReward, Action<MstEventData> _action)
    {
        // Must be stored before SetRibbon and before any tap, since both SetRibbon and
        // OnButtonAction read the fields rather than the parameters.
        mdata = _mdata;
        action = _action;
        button.SetBtnInit(OnButtonAction);
        gmoBadge.SafeActive(isReward);

        // The row is switched on for a non-null record; this method has no branch that switches it
        // off.
        if (_mdata != null) {
            gameObject.SafeActive(true);
        }

        // The icon name combines the event id with the numeric state, so each state of one event
        // can load a different icon.
        this.image.LoadImageName(string.Format(DEFINE_FILE.EVENT.EVENT_HOME_ICON_FORMAT, mdata.eventId, (int)mdata.state));
		SetRibbon();

        // The ranking-reward split of the period applies only to live item events; every other
        // event type takes the simpler branch below.
        bool isSetRankingReward = mdata.eventType == AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT && Cache.mst.IsSetEventRankingReward(mdata.eventId);
        
		DateTime startFrom = _mdata.startFrom;
		DateTime closeFrom = _mdata.closeFrom;
        // With a ranking reward, START shows startFrom to endFrom, END shows endFrom to
        // resultFrom, and RESULT shows resultFrom to closeFrom. Any other state keeps the defaults
        // startFrom to closeFrom.
        if (isSetRankingReward) {
            if (mdata.state == AppDefine.EVENT_STATUS.START) {
                startFrom = mdata.startFrom;
                closeFrom = mdata.endFrom;
            } else if (mdata.state == AppDefine.EVENT_STATUS.END) {
                startFrom = mdata.endFrom;
                closeFrom = mdata.resultFrom;
            } else if (mdata.state == AppDefine.EVENT_STATUS.RESULT)
            {
                startFrom = mdata.resultFrom;
                closeFrom = mdata.closeFrom;
            }
        } else { 
		    // Without a ranking reward only START is singled out. END, RESULT and any other state
		    // all show endFrom to closeFrom as one period.
		    if (mdata.state == AppDefine.EVENT_STATUS.START) {
			    startFrom = mdata.startFrom;
			    closeFrom = mdata.endFrom;
		    }
		    else {
			    startFrom = mdata.endFrom;
			    closeFrom = mdata.closeFrom;
		    }
		}
        // Month and day are not padded, but hour and minute are padded to two digits. For example,
        // 3/5 9:05 to 3/12 23:59 becomes "3/5 09:05 〜 3/12 23:59まで".
        termText.SetLabel(string.Format("{0}/{1} {2:D2}:{3:D2} 〜 {4}/{5} {6:D2}:{7:D2}まで", startFrom.Month, startFrom.Day, startFrom.Hour, startFrom.Minute,
			                                closeFrom.Month, closeFrom.Day, closeFrom.Hour, closeFrom.Minute));

        eventName.SafeActive(false);
    }

    public void Init(string resourceName, Action action)
    {
        // An empty name skips the load, so the image view keeps whatever it already showed.
        if (resourceName != string.Empty)
        {
            image.LoadImageName(string.Format(DEFINE_FILE.ACHIEVEMENT.ACHIEVEMENT_LIMITED_BANNER, resourceName));   
        }

        button.SetBtnInit(action);
    }

    /// <summary>
    /// リボン設定.
    /// </summary>
    void SetRibbon()
    {
        // Both ribbons are hidden first, so START, END and RESULT each show exactly one ribbon,
        // and any other state shows none.
        pinkRibbon.SafeActive(false);
        blueRibbon.SafeActive(false);
        bool isSetRankingReward = Cache.mst.IsSetEventRankingReward(mdata.eventId);
        switch (mdata.state)
        {
            case AppDefine.EVENT_STATUS.START:
                pinkRibbon.SafeActive(true);
                textRibbon.SetLabel("開催期間");
                break;
            case AppDefine.EVENT_STATUS.END:
                blueRibbon.SafeActive(true);
                // The ranking-reward check here has no event-type filter, so the live item event
                // type is tested again on this line.
                string termEnd = (mdata.eventType == AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT && isSetRankingReward) ? "集計期間" : "交換期間";
                textRibbon.SetLabel(termEnd);
                break;
            case AppDefine.EVENT_STATUS.RESULT:
                blueRibbon.SafeActive(true);
                string termResult = (mdata.eventType == AppDefine.EVENT_TYPE.LIVE_ITEM_EVENT && isSetRankingReward) ? "結果発表" : "交換期間";
                textRibbon.SetLabel(termResult);
                break;
        }
    }


    void OnButtonAction()
    {
        // Passes the record stored by the first Init, not a copy made at tap time.
        action (mdata);
    }
}
