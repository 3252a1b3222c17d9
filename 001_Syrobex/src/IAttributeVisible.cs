/// <summary>
/// インスペクタ拡張の属性のうち、プロパティを表示するか決めるもの（AttributeVariable が集める）.
/// </summary>
public interface IAttributeVisible
{
}
