/// <summary>
/// Format strings and labels for the panel mission screen; {0} and {1} are string.Format slots.
/// MESSAGE_UPGRADE_PANEL and RELEASE_MESSAGE match the formats PanelMissionController fills with
/// level labels, and several others match literals it writes inline.
/// </summary>
public class PanelMissionMessage
{
	public const string PANELMISSION_CHALANGE = "{0}のミッションを達成すると{1}がGETできますよ！";

	public const string PANELMISSION_COMPLETE = "おめでとうございます！\nパネルミッション{0}コンプリート達成です！";

	public const string PANELMISSION_RECIVED = "パネルミッション{0}へ挑戦してみましょう！";

	public const string PANELMISSION_NEXT_LEVEL = "まずはパネルミッション{0}をコンプリートして{1}へ挑戦してくださいね！";

	public const string COMPLETE_BUTTON_NORMAL = "コンプリート報酬を受取る";

	public const string COMPLETE_BUTTON_RECIVED = "コンプリート報酬受取済み";

	public const string MESSAGE_NORMAL = "パネルを押して詳細を確認してね！";

	public const string MESSAGE_COMPLETE = "パネルミッションコンプリート達成！！";

	public const string MESSAGE_UPGRADE_PANEL = "パネルミッション{0}";

	public const string RELEASE_MESSAGE = "パネルミッション{0}のコンプリート報酬受取で解放";

	public const string RECIVE_PANEL_MISSION = "パネルミッションクリア報酬獲得";

	public const string RECIVE_COMPLETE = "パネルミッションコンプリート報酬獲得";
}
