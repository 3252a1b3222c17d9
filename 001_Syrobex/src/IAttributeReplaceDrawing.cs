/// <summary>
/// インスペクタ拡張の属性のうち、プロパティの描き方を置き換えるもの（AttributeVariable が集める）.
/// </summary>
public interface IAttributeReplaceDrawing
{
}
