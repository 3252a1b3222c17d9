
/// <summary>
/// Takes OtoLogic period and note events; implementations decide how markers appear.
/// </summary>
public interface IMarkerManager
{
    /// <summary>
    /// 現在の区間情報の設定
    /// </summary>
    void SetPeriodEvent(OtoPeriodEvent period);

    /// <summary>
    /// 要マーカーの追加
    /// </summary>
    void AddMarker(OtoNoteEvent note, int linenumber, int onlineFrom);
}
