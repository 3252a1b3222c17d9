using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Syrobex;
using Xunit;

/// <summary>
/// The shop screens, opened from the running program: SHOP_TOP asks the server stand-in for
/// gacha/exchange/top and shows its manager (chara 102 of the master data set), who says one of the
/// master data's shop lines (voice type 1303) in the talk window. The billing stand-in answers
/// unpaid; nothing is bought with money. The jewel shop (JEWEL_SHOP) sells the master data's item
/// packs (m_shop_item of shop type 3) for jewels.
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

	[Fact]
	public void AJewelShopPackIsBoughtWithJewels()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			RunningGame.Open("JEWEL_SHOP");
			PlayerLoop.RunFrames(60);
			// m_shop_item 2: an AP drink (m_item 101001) for 100 jewels.
			Player.Host.Tap(GashaScreenTests.Field<ButtonComponent>(Row(2), "btnBuy"));
			GashaScreenTests.Decide<StoneConsumptionModalController>();
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is JewelShopResultModalController, 1200));

			Assert.Equal(2900, user.stone);
			Assert.Equal(1, user.consumableItems[101001]);
			// The row's purchases left (buy_count_max 5), as the answer's lineup row tells.
			Assert.Equal("4", GashaScreenTests.Field<Text>(Row(2), "txtRestNum").text);
		});
	}

	/// <summary>The jewel shop's row of an m_shop_item.</summary>
	static JewelShopListDataView Row(int shopItemId)
	{
		return Object.FindObjectsOfType<JewelShopListDataView>().Single(v => GashaScreenTests.Field<UserJewelShopData>(v, "userJewelData")?.jewelShopId == shopItemId);
	}
}
