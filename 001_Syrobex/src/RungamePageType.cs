/// <summary>
/// ランゲームから開くページ。名前がそのままページ名になる。
/// </summary>
public enum RungamePageType
{
	LAND_TOP,
	RUNGAME_UNIT_SELECT,
}
