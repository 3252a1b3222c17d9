/// <summary>
/// インスペクタ拡張の属性のうち、プロパティのツールチップを決めるもの（AttributeVariable が集める）.
/// </summary>
public interface IAttributeTooltip
{
}
