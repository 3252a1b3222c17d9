/// <summary>
/// ボーナスのノーツ。取り逃しても MISS にならない（判定されず消える）。
/// </summary>
public class OtoBonusMarker : OtoPinpointNoteMarker
{
}
