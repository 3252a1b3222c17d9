/// <summary>
/// Carries card list panel options (position, page state, unit data), which the first constructor
/// sets with null and NONE defaults; the AppData constructor only passes its parameter to the base.
/// </summary>
public class TalentCardListPanelDisplayOption : PanelDisplayOption
{
	public AppDefine.CARD_PAGE_STATE pageState;

	public UserUnitPositionData posData;

	public UserUnitData userUnitData;

	public TalentCardListPanelDisplayOption(UserUnitPositionData posData = null, AppDefine.CARD_PAGE_STATE pageState = AppDefine.CARD_PAGE_STATE.NONE, UserUnitData unitData = null)
	{
		this.posData = posData;
		this.pageState = pageState;
		userUnitData = unitData;
	}

	public TalentCardListPanelDisplayOption(AppData param)
		: base(param)
	{
	}
}
