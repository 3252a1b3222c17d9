/// <summary>
/// インスペクタ拡張の属性のうち、プロパティを描く前に描くもの（AttributeVariable が集める）.
/// </summary>
public interface IAttributeBeforeDrawing
{
}
