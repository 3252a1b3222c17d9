/// <summary>
/// Declares one operation that hands a string to an implementer.
/// </summary>
interface IHyphenation
{
    void SetText(string str);
}
