/// <summary>
/// インスペクタ拡張の属性のうち、値の誤りを調べるもの（AttributeVariable が集める）.
/// </summary>
public interface IAttributeErrorCheck
{
}
