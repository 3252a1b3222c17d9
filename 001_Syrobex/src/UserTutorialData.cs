
/// <summary>
/// Returns TreeData.Map as its data; UpdateData ignores what it receives.
/// </summary>
public class UserTutorialData : BaseUserData
{
    public override AppData appData
	{
		get
		{
			var appData = TreeData.Map;
			return appData;
		}
	}
    public override void UpdateData(AppData appData)
    {
    }
}
