/// <summary>
/// インスペクタ拡張の属性のうち、プロパティを描いた後に描くもの（AttributeVariable が集める）.
/// </summary>
public interface IAttributeAfterDrawing
{
}
