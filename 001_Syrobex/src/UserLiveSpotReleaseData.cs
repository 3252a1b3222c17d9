/*
 * Holds a map spot's release state for the user, built from a server response: spot id, release
 * end, permanence, and the new and force flags. restTime, isPastRestTime and nextTime compare the
 * stored times with AppDateTime.Now on every read. mstSpotData resolves the spot through the
 * master spot table.
 */
using System;

public class UserLiveSpotReleaseData : BaseUserData
{
    public UserLiveSpotReleaseData( AppData appData )
    {
        UpdateData( appData );
    }

    /// <summary>
    /// 施設STマスタID
    /// </summary>
    public int mapSpotId { get; private set; }

    /// <summary>
    /// 解放終了日時
    /// </summary>
    public DateTime releaseEndDate { get; private set; }

    /// <summary>
    /// 恒久利用可能フラグ
    /// true：利用可能, false：利用不可
    /// </summary>
    public bool isPermanent { get; private set; }

    /// <summary>
    /// 新着フラグ
    /// </summary>
    public bool isNew { get; set; }

    /// <summary>
    /// 強制解放ユーザーかどうか
    /// </summary>
    public bool isForce { get; set; }

    /// <summary>
    /// 次回解放タイミング
    /// </summary>
    public DateTime nexReleaseTime { get; set; }

    /// <summary>
    /// 解放終了日時までの残り日時を返す
    /// </summary>
    public TimeSpan restTime
    {
        get
        {
            // Turns negative once the end time has passed; isPermanent is not consulted here.
            return releaseEndDate.Subtract( AppDateTime.Now );
        }
    }

    /// <summary>
    /// 制限時間を過ぎているかどうかを返す
    /// </summary>
    public bool isPastRestTime { get { return AppDateTime.IsPast( releaseEndDate ); } }

    /// <summary>
    /// 次回解放タイミングの残り日時を返す
    /// </summary>
    public TimeSpan nextTime { get { return nexReleaseTime.Subtract( AppDateTime.Now ); } }

    /// <summary>
    /// 施設座標マスタ
    /// </summary>
    public MstMapSpotData mstSpotData { get { return Cache.mst.spotData[ mapSpotId ]; } }

    /// <summary>
    /// データ更新
    /// </summary>
    public override void UpdateData( AppData appData )
    {
        appData.GetData( "map_spot_id", val => { this.mapSpotId = (int)val; } );
        appData.GetData( "release_end_time", val => { this.releaseEndDate = (DateTime)val; } );
        appData.GetData( "permanent_flg", val => { this.isPermanent = (bool)val; } );
        appData.GetData( "is_new", val => { this.isNew = (bool)val; } );
        appData.GetData( "is_force_release", val => { this.isForce = (bool)val; } );
    }
}
