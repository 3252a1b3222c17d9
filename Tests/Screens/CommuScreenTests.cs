using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ApartmentScreenTests;

/// <summary>
/// The commu group's jobs from the running program, by taps: COMMU_TOP's sharing (a birthstone asked
/// for on one install, shared from another player's), the apartment's dormitory sets, a wish and
/// glitter, the character profile and an item used on a character, each kept by the server.
/// </summary>
[Collection("PlayerLoop")]
public class CommuScreenTests
{
	[Fact]
	public void AnotherPlayersAskForABirthstoneIsSharedAndRecorded()
	{
		RunningGame.Run((server, lines) =>
		{
			// The player asks for January's birthstone (SS: 3 of it, m_scrounge).
			string askerDevice = System.Environment.GetEnvironmentVariable("UNITY_RUN_DIR");
			var asker = server.FindUser(LoginManager.GetUuid());
			TapField(RunningGame.Open("COMMU_TOP"), "btnScrounge");
			TapField(Object.FindObjectsOfType<ScroungeItemDataView>().Single(), "btnRare1Item");
			TapField(TopModal<ScroungeItemCheckModalController>(), "decideButton");
			Assert.Equal("おねだりしました。", TopModal<ButtonStandardModalController>().message.Replace("\n", ""));

			// Another player's install: January's birthstone chosen, the player's ask is listed; one of the three it takes given.
			System.Environment.SetEnvironmentVariable("UNITY_RUN_DIR", System.IO.Path.Combine(System.IO.Directory.CreateTempSubdirectory().FullName, "game"));
			RunningGame.Restart(server);
			RunningGame.CloseLoginBonus();
			var sharer = server.FindUser(LoginManager.GetUuid());
			var top = RunningGame.Open("COMMU_TOP");
			TapField(top, "btnSelectBirthDayJewel");
			TapField(TopModal<ChangeCategoryModalController>().GetComponentInChildren<BirthdaySelectView>(), "btnSelect");
			Assert.True(PlayerLoop.RunUntil(() => Received() == "0", 600));
			TapField(Object.FindObjectsOfType<ScroungeListDataView>().Single(), "btnSend");
			var check = TopModal<HandoutCheckModalController>();
			ShareOne(check);
			var after = TopModal<HandoutAfterModalController>();
			Assert.Equal("Playerさんに1月の誕生石（SS）を1個おすそ分けしました。", ((Text)Field(after, "txtComment")).text);
			TapField(after, "cancelButton");
			Assert.Equal((2, 4, 2), (sharer.growthItems[401001], asker.growthItems[401001], sharer.contributionTotal));

			// The sharing history tab lists it, and only it (the ask list's row hidden with its tab).
			TapField(top, "btnHandOutHistry");
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<HistoryListDataView>().Length == 1, 600));
			var record = Object.FindObjectsOfType<HistoryListDataView>().Single();
			Assert.Equal(("Player", "1"), (((Text)Field(record, "txtPlayerName")).text, ((Text)Field(record, "txtItemNum")).text));
			Assert.Empty(Object.FindObjectsOfType<ScroungeListDataView>());

			// The sharing list again (from the home): the rest the ask takes (MAX: two) given, which fills it.
			RunningGame.Open("HOME_TOP");
			RunningGame.Open("COMMU_TOP");
			Assert.True(PlayerLoop.RunUntil(() => Received() == "1", 600));
			TapField(Object.FindObjectsOfType<ScroungeListDataView>().Single(), "btnSend");
			check = TopModal<HandoutCheckModalController>();
			RunningGame.TapLater(RunningGame.Buttons(check)["MAX"]);
			PlayerLoop.RunFrames(20);
			Assert.Equal("3/3", ((Text)Field(check, "txtGetItemCount")).text);
			RunningGame.TapLater(RunningGame.Buttons(check)["はい"]);
			TapField(TopModal<HandoutAfterModalController>(), "cancelButton");

			// The player's install: its next sharing top tells the ask is over, who gave what (the other player, three birthstones); closed, the ask may be sent anew.
			System.Environment.SetEnvironmentVariable("UNITY_RUN_DIR", askerDevice);
			RunningGame.Restart(server);
			top = RunningGame.Open("COMMU_TOP");
			var got = TopModal<ScroungeItemGetModalController>();
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<HandoutPeopleDataView>().Length == 1, 600));
			Assert.Equal(("1月の誕生石（SS）", "3", "Player"), (((Text)Field(got, "txtGetItemName")).text, ((Text)Field(got, "txtGetItemNum")).text, ((Text)Field(Object.FindObjectsOfType<HandoutPeopleDataView>().Single(), "txtHandoutPeople")).text));
			RunningGame.TapLabel(got, "閉じる");
			TapField(top, "btnScrounge");
			TapField(Object.FindObjectsOfType<ScroungeItemDataView>().Single(), "btnRare1Item");
			TapField(TopModal<ScroungeItemCheckModalController>(), "decideButton");
			Assert.Equal("おねだりしました。", TopModal<ButtonStandardModalController>().message.Replace("\n", ""));
			Assert.Equal((401001, 0), (asker.askItem, asker.askReceived));
		});
	}

	[Fact]
	public void ADormitorySetIsSavedRenamedAndApplied()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			// The set list from the room settings: three sets, the first empty; the rooms as they are (characters 1 and 2 in rooms 1 and 2) saved into it.
			var list = OpenSetList();
			Assert.Equal("1/3", RunningGame.TextOf("txtNum"));
			TapField(list, "btnSaveRoomSet");
			Assert.True(PlayerLoop.RunUntil(() => server.Received.Contains("dormitory/deck/set"), 600));
			TapField(TopModal<ButtonStandardModalController>(), "cancelButton");
			TapField(list, "btnRoomSetName");
			var rename = TopModal<RoomMapChangeNameModalController>();
			((InputField)Field(rename, "inpName")).text = "いつもの";
			TapField(rename, "decideButton");
			Assert.True(PlayerLoop.RunUntil(() => RunningGame.TextOf("txtRoomSetName") == "いつもの", 600));
			// Saving over it warns first; a swipe to the left centres the second set, still empty.
			TapField(list, "btnSaveRoomSet");
			var warning = TopModal<ButtonStandardModalController>();
			Assert.Contains("上書き", warning.message);
			TapField(warning, "cancelButton");
			Player.Host.Swipe(((Transform)Field(list, "trnRoomMapList")).parent, new Vector2(-Screen.width * 0.7f, 0f));
			Assert.True(PlayerLoop.RunUntil(() => RunningGame.TextOf("txtNum") == "2/3" && RunningGame.TextOf("txtRoomSetName") == "セット2", 600));
			Assert.True(((ButtonComponent)Field(list, "btnSaveRoomSet")).State);

			// Back to the apartment; character 3 moved into room 3 (the room page's assignment), then the set applied: the rooms are as saved, room 3 empty again.
			TapField(list, "btnBack");
			Assert.True(PlayerLoop.RunUntil(() => Page() == "APARTMENT_SETTING_ROOM", 1200));
			TapField(Syrobex.PageManager.Instance.currentPanelCtrl, "btnBack");
			Assert.True(PlayerLoop.RunUntil(() => Page() == "APARTMENT_TOP", 1200));
			TapField(Assign(OpenRoom(3), 3), "decideButton");
			Assert.True(PlayerLoop.RunUntil(() => user.rooms[3] == 3 && Page() == "APARTMENT_FOCUS_ROOM", 1200));
			list = OpenSetList();
			Assert.Equal("いつもの", RunningGame.TextOf("txtRoomSetName"));
			TapField(list, "btnApplyRoomSet");
			TapField(TopModal<ButtonStandardModalController>(), "decideButton");
			Assert.True(PlayerLoop.RunUntil(() => server.Received.Contains("dormitory/deck/apply") && !((GameObject)Field(list, "gmoCharaMovingCurtain")).activeSelf, 1200));
			Assert.Equal(new[] { 1, 2, 0 }, new[] { user.rooms[1], user.rooms[2], user.rooms[3] });
			Assert.Equal(0, Cache.user.GetUserRoomDataByNumber(3).charaId);
		});
	}

	[Fact]
	public void TheGlitterOfARoomWhoseResidentIsOutIsCollected()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			// Characters 1 and 2 go out: their rooms glitter; zoomed in, room 1 tapped collects its glitter.
			GoOut();
			var top = Syrobex.PageManager.Instance.currentPanelCtrl;
			PlayerLoop.RunFrames(60);
			TapField(top, "screenButton");
			PlayerLoop.RunFrames(200);
			var room = Object.FindObjectsOfType<ApartmentRoomView>().Single(r => r.RoomNumber == 1);
			Assert.True(room.isGlitter);
			TapField(room, "selectButton");
			Assert.Equal("1月の誕生石（SS）を見つけました！", ((Text)Field(TopModal<GetGlitterModalController>(), "txtMessage")).text);
			Assert.Equal((4, 1), (user.growthItems[401001], user.glitterCollected.Count));
			Assert.False(Cache.user.IsExistGlitter(1));
			Assert.True(Cache.user.IsExistGlitter(2));
		});
	}

	/// <summary>The sharing modal's count stepped by its buttons' labels: all that can be given (MAX: the three asked for, which the player holds), down to one, shared (はい).</summary>
	static void ShareOne(HandoutCheckModalController check)
	{
		foreach (var (button, count) in new[] { ("MAX", "3"), ("－", "2"), ("－", "1") })
		{
			RunningGame.TapLater(RunningGame.Buttons(check)[button]);
			PlayerLoop.RunFrames(20);   // a tap on the same button within 0.2 s would be its double tap
			Assert.Equal((count, count + "/3"), (((Text)Field(check, "txtHandoutCount")).text, ((Text)Field(check, "txtGetItemCount")).text));
		}
		RunningGame.TapLater(RunningGame.Buttons(check)["はい"]);
		PlayerLoop.RunFrames(10);
	}

	/// <summary>How many the one ask listed has received (null: not one listed).</summary>
	static string Received()
	{
		var rows = Object.FindObjectsOfType<ScroungeListDataView>();
		return rows.Length == 1 ? ((Text)Field(rows[0], "txtGetItem")).text : null;
	}

	/// <summary>The room settings (APARTMENT_TOP's map button; from a room's focus, opened as a page), then their set list (APARTMENT_SETTING_ROOM_LIST).</summary>
	static PanelController OpenSetList()
	{
		if (Page() == "APARTMENT_FOCUS_ROOM") RunningGame.Open("APARTMENT_SETTING_ROOM");
		else
		{
			TapField(RunningGame.Open("APARTMENT_TOP"), "mapButton");
			Assert.True(PlayerLoop.RunUntil(() => Page() == "APARTMENT_SETTING_ROOM", 1200));
		}
		TapField(Syrobex.PageManager.Instance.currentPanelCtrl, "btnRoomSettingList");
		Assert.True(PlayerLoop.RunUntil(() => Page() == "APARTMENT_SETTING_ROOM_LIST" && Object.FindObjectsOfType<ApartmentRoomMapDataView>().Length == 3, 1200));
		PlayerLoop.RunFrames(30);
		return Syrobex.PageManager.Instance.currentPanelCtrl;
	}
}
