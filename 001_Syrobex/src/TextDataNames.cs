/// <summary>
/// Gathers text category keys as compile-time string constants, so every caller uses the same
/// spelling.
/// </summary>
public static class TextDataNames
{
    /// <summary>
    /// Being const, each value is copied into calling code at compile time, so changing one takes
    /// effect only where callers are recompiled.
    /// </summary>
    public const string Common = "Common";
    public const string Download = "Download";
    public const string Error = "Error";
    public const string Apartment = "Apartment";
    public const string Gasha = "Gasha";
    public const string Map = "Map";
    public const string Home = "Home";
    public const string Talent = "Talent";
    public const string Drama = "Drama";
    public const string Live = "Live";
    public const string Friend = "Friend";
    public const string Shop = "Shop";
    public const string ShopBonus = "ShopBonus";
    public const string OtherPage = "OtherPage";
    public const string Tutorial = "Tutorial";
    /// <summary>
    /// The value is "Event", not the member name, so lookups through this constant use "Event".
    /// </summary>
    public const string EventText = "Event";
    public const string Studio = "Studio";
    public const string Meltanialand = "Meltanialand";
    /// <summary>ガシャ説明ページアコーディオンデータ</summary>
    public const string GashaConfirmedInformation = "GashaConfirmedInfo";
    /// <summary>ガシャ説明ページアコーディオンデータ</summary>
    public const string GashaAdditionalInformation = "GashaAdditionalInfo";
    /// <summary>おしらせポップアップ</summary>
    public const string TitleNotification = "Suport";
    /// <summary>デフォルト</summary>
    public const string Default = "Default";
}
