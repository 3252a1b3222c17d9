using System.Linq;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The live group from the running program: the song select (LIVE_MUSIC_SELECT) with a live the
/// server stand-in lets the user play shows the default stage, the live spot of the master data
/// with the lowest order number (m_live_spot 102, named in m_map_spot).
/// </summary>
[Collection("PlayerLoop")]
public class LiveScreenTests
{
	[Fact]
	public void TheSongSelectShowsTheFirstStageOfTheMasterData()
	{
		RunningGame.Run((server, lines) =>
		{
			server.FindUser(LoginManager.GetUuid()).lives.Add(1001);

			RunningGame.Open("LIVE_MUSIC_SELECT");

			var spot = UnityEngine.Object.FindObjectOfType<SpotDataView>();
			Assert.Equal("川辺の舞台", spot.GetComponentsInChildren<Text>().Single(t => t.name == "txtName" && t.transform.parent == spot.transform).text);
		});
	}
}
