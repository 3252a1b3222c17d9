
/*
 * Serializable background settings with inspector labels: background type, blur switch, and
 * gradient colour, which defaults to gray.
 */
#pragma warning disable 0414
[System.Serializable]
public class BackGroundOption
{
	[DisplayName("背景タイプ")] public AppDefine.BG_TYPE bgType;
	[DisplayName("ぼかしon/off")] public bool useBlour;
	[DisplayName("[デフォ時]グラデ背景色")] public AppDefine.BG_COLOR_TYPE colorType = AppDefine.BG_COLOR_TYPE.GRAY;
}
#pragma warning restore 0414
