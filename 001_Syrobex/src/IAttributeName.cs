/// <summary>
/// インスペクタ拡張の属性のうち、プロパティの表示名を決めるもの（AttributeVariable が集める）.
/// </summary>
public interface IAttributeName
{
}
