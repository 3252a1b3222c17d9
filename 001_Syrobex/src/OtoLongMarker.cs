/// <summary>
/// ロングノーツのマーカー（プレハブに付ける）
/// </summary>
public class OtoLongMarker : OtoSpanningNoteMarker
{
}
