/// <summary>
/// Prefab paths for the adventure screen. AdvMenuButtonComponent.OnOption opens
/// MODAL.ADV_OPTION_MODAL, and OnLog loads PARTS.MESSAGE_BOX once per backlog line.
/// </summary>
public class DEFINE_PREFAB_ADV
{
	public class MODAL
	{
		/// <summary>
		/// Static but not readonly, so unlike the PARTS paths it can be reassigned at run time.
		/// </summary>
		public static string ADV_OPTION_MODAL		= "Prefabs/Adventure/AdvOptionModal";
	}
	
	public class PARTS
	{
		public static readonly string ACTOR_CHARA				=	"Prefabs/Adventure/AdvCharaView";
		public static readonly string ADVENTURE_VIEWER			=	"Prefabs/Adventure/AdventureViewer";
		public static readonly string MESSAGE_BOX				=	"Prefabs/Adventure/AdvMessageDataView";
		public static readonly string ADV_TITLE_VIEW			=	"Prefabs/Adventure/AdvTitleView";
		public static readonly string ADV_TITLE_EVENT_VIEW		=	"Prefabs/Adventure/AdvEventTitleView";
		public static readonly string SELECT_CHOICE_MODAL		=	"Prefabs/Adventure/AdvSelectionModal";
		public static readonly string SELECT_CHOICE_BUTTON		=	"Prefabs/Adventure/AdvSelectionButton";
	}
}
