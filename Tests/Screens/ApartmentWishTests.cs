using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The apartment's wishes from the running program, as a new user (Host.StartServer: characters 1 and 2
/// living in rooms 1 and 2, 5 bouquets) plays it: a character wishes on its own as the game's hours pass
/// (GameTimeManager counts them on the real clock: 15 s of real time a game hour, m_define time_range x
/// update_elapsed_time), the player opens its room, goes back without granting, opens it again and grants
/// the wish, which the server keeps.
/// </summary>
[Collection("PlayerLoop")]
public class ApartmentWishTests
{
	[Fact]
	public void AWishGrantedWithABouquetIsThankedWithWhatTheServerGave()
	{
		RunningGame.Run((server, lines) =>
		{
			RunningGame.Open("APARTMENT_TOP");
			// Each game hour a resident may start wishing (its chance grows by 1/16 an hour): the player waits
			// until the wish's mark shows over one of them, as long as the residents' hours take on the real clock
			// (15 s a game hour; the residents sleep through the game's night, so up to a game day and more).
			var clock = System.Diagnostics.Stopwatch.StartNew();
			EmoticonView mark = null;
			while (mark == null && clock.Elapsed.TotalMinutes < 8)
			{
				PlayerLoop.RunFrame();
				mark = Object.FindObjectsOfType<EmoticonView>().FirstOrDefault(e => e.gameObject.activeInHierarchy);
			}
			Assert.NotNull(mark);
			var wisher = mark.GetComponentInParent<SDCharaView>();
			var room = ApartmentScreenTests.OpenRoom(Object.FindObjectsOfType<ApartmentRoomView>().Single(r => r.CurrentResident?.sdChara == wisher).RoomNumber);
			var focus = Syrobex.PageManager.Instance.currentPanelCtrl;
			// The wished item flies from the character's balloon to the focus page's wish button.
			Assert.True(PlayerLoop.RunUntil(() => ((ButtonComponent)ApartmentScreenTests.Field(focus, "requestButton")).State, 1200));

			// Back without granting: the top shows the wish over the room, and the room opens again on it.
			RunningGame.TapLater(RunningGame.Field<ButtonComponent>(AppSceneManager.CurrentScene<AppScene>().headerCtrl, "backButton"));
			Assert.True(PlayerLoop.RunUntil(() => ApartmentScreenTests.Page() == "APARTMENT_TOP", 1200));
			Assert.True(PlayerLoop.RunUntil(() => room.GetComponentsInChildren<ApartmentWishView>().Any(v => v.gameObject.activeInHierarchy), 600));
			ApartmentScreenTests.OpenRoom(room.RoomNumber);
			focus = Syrobex.PageManager.Instance.currentPanelCtrl;
			Assert.True(PlayerLoop.RunUntil(() => ((ButtonComponent)ApartmentScreenTests.Field(focus, "requestButton")).State, 1200));
			ApartmentScreenTests.TapField(focus, "requestButton");

			// Every wish of m_wish asks for one bouquet (1001001); the user holds 5.
			var wish = ApartmentScreenTests.TopModal<WishModalController>();
			string name = Cache.mst.GetCharaData(room.CurrentResident.charaId).charaNameFirst;
			Assert.Equal(name + "は花束がほしいみたい", ((Text)ApartmentScreenTests.Field(wish, "txtMessage")).text);
			Assert.Equal("5", ((Text)ApartmentScreenTests.Field(wish, "haveText")).text);
			Assert.Contains("あげない", RunningGame.Buttons(wish).Keys);
			System.Threading.Thread.Sleep(250);
			Player.Host.Tap(RunningGame.Buttons(wish)["あげる"]);

			// The character thanks the user with 10 ツキノスナ (601), which the server added to the 100 it held.
			var thanks = ApartmentScreenTests.TopModal<WishRewardModalController>();
			Assert.Equal("ツキノスナ×10", ((Text)ApartmentScreenTests.Field(thanks, "txtMessage")).text);
			var user = server.FindUser(LoginManager.GetUuid());
			Assert.Equal(4, user.communicationItems[1001001]);
			Assert.Equal(110, user.consumableItems[601]);
			Assert.Equal(30, user.charas[room.CurrentResident.charaId].closeness);
			Assert.Equal(110, Cache.user.GetUserItem(601).itemCount);
		});
	}
}
