using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The shop screens, opened from the running program: SHOP_TOP asks the server stand-in for
/// gacha/exchange/top and shows its manager (chara 102 of the master data set), who says one of the
/// master data's shop lines (voice type 1303) in the talk window. The billing stand-in answers
/// unpaid; nothing is bought.
/// </summary>
[Collection("PlayerLoop")]
public class ShopScreenTests
{
	[Fact]
	public void TheShopTopsManagerSaysAShopLineOfTheMasterData()
	{
		RunningGame.Run((server, lines) =>
		{
			RunningGame.Open("SHOP_TOP");
			Assert.Contains("gacha/exchange/top", server.Received);
			// m_chara row 102 and ms_voice row 1302, typed out a character at a time (broken to the window's width).
			const string line = "いらっしゃい、ゆっくり見ていってね";
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<Text>().Any(t => t.name == "messageText" && t.text.Replace("\n", "") == line), 600));
			Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.name == "nameText" && t.text == "灰原 雫");
		});
	}
}
