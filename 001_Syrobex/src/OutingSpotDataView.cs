/*
 * Outing spot list entry that adds the spot's small background image and required-time text to the
 * base SpotDataView setup.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// お出かけスポットリストパーツクラス
/// </summary>
public class OutingSpotDataView : SpotDataView
{
    [SerializeField]
    private Text txtTimeValue;

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Init(MstMapSpotData data, System.Action<MstMapSpotData> _tapAction)
    {
        // The base setup runs first, then the image and time label are filled.
        base.Init(data, _tapAction);

        if (this.spotImageView != null)
        {
            this.spotImageView.LoadImageName(data.SmallBGImageResource);
        }
        
        //必要時間 
        if (data != null)
        {
            this.txtTimeValue.SetLabel(data.GetStrRequiedTime(1));
        }
    }
}
