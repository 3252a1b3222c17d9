// The host's parts of the rewards screens (the login bonus modal, the present box, achievements, the
// item list): what their prefabs hold.
namespace Player
{
	public static partial class Host
	{
		/// <summary>The login bonus modal's stamps (Prefabs/LoginBonus/LoginStampView holds a LoginBonusStampDataView) and its talk window, hidden until the stamp's line is played (TalkWindowView types a line as it is shown); the item list's rows (Prefabs/Other/Parts/ItemListView holds an OtherItemListView).</summary>
		[HostParts]
		static void RewardsParts()
		{
			PrefabParts["LoginStampView"] = new[] { typeof(LoginBonusStampDataView) };
			HiddenParts["Prefabs/Modal/LoginBonus/LoginBonusModal"] = "talkView";
			PrefabParts["ItemListView"] = new[] { typeof(OtherItemListView) };
		}
	}
}
