/// <summary>
/// Page display option; both constructors add nothing and ignore the AppData argument.
/// </summary>
public class LivePageDisplayOption : PageDisplayOption
{

	public LivePageDisplayOption()
		: base()
	{
	}

	public LivePageDisplayOption(AppData appData)
		: base()
	{
	}
}
