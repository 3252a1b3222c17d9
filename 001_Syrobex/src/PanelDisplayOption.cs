/// <summary>
/// Panel display option.
/// </summary>
public class PanelDisplayOption : DisplayOption
{
	public string panelName;

	/// <summary>
	/// Initializes a new instance of the <see cref="PanelDisplayOption"/> class.
	/// </summary>
	public PanelDisplayOption() : base()
	{
		InitPreLoadBase();
		this.preDownload.AddMustFiles();
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PanelDisplayOption"/> class.
	/// </summary>
	/// <param name="param">Parameter.</param>
	public PanelDisplayOption(AppData param) : base(string.Empty, param)
	{
		InitPreLoadBase();
		this.preDownload.AddMustFiles();
	}

	/// <summary>
	/// This constructor skips InitPreLoadBase and AddMustFiles, so only the name and prefab path
	/// come from the setting.
	/// </summary>
	public PanelDisplayOption(Syrobex.PageDisplayOptionSetting.PageOption option) : base()
	{
		this.panelName = option.name;
		this._prefabPath = option.prefabPath;
	}
}
