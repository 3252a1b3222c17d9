using System.Linq;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The talent group from the running program: the unit top (TALENT_TOP) centres the main unit of
/// the units the server stand-in holds for the user and shows its number of all and its name (a
/// unit the server sends unnamed is named after its number).
/// </summary>
[Collection("PlayerLoop")]
public class TalentScreenTests
{
	[Fact]
	public void TheUnitTopShowsTheServersMainUnit()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			user.units.Add("二軍");

			var panel = RunningGame.Open("TALENT_TOP");

			Assert.Equal("1/2", RunningGame.TextOf("txtPageNo"));
			Assert.Equal("ユニット1", panel.GetComponentsInChildren<Text>().Single(t => t.name == "txtUnitName" && t.transform.parent == panel.transform).text);
		});
	}
}
