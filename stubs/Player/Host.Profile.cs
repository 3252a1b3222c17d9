// The host's part for the character profile (APARTMENT_PROFILE, CmnCharaProfilePanelController):
// the clip event of its Animator. A tab (profile, voices, secrets, affinity) sets the trigger
// "switch", whose clip calls AnimationSwitchDetail to show that tab's view; the host takes the
// trigger and sends the event, as the animator's transition and clip do.
namespace Player
{
	public static partial class Host
	{
		[HostParts]
		static void ProfileParts()
		{
			ClipEnd<CmnCharaProfilePanelController>("AnimationSwitchDetail", "switch");
		}
	}
}
