using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ApartmentScreenTests;

/// <summary>
/// The studio from the running program, as a new user (Host.StartServer: two wooden chairs and a
/// round table to place, the plain background) plays it by taps: a piece placed and the layout
/// saved, answered by studio/top on coming back from the apartment it was left for; a layout registered as a studio set and loaded back;
/// a character set in the studio, registered as a character set and loaded back; another install's studio
/// visited by ID, at random and from the friend list, liked, the like in both installs' histories. The taps, fields
/// and modals are read as the apartment's tests read them.
/// </summary>
[Collection("PlayerLoop")]
public class StudioScreenTests
{
	[Fact]
	public void AStudioPiecePlacedAndSavedStandsThereOnComingBack()
	{
		RunningGame.Run((server, lines) =>
		{
			var studio = PlaceTheChair(fromApartment: true);
			// The edit confirmed: the layout is saved.
			TapField(Field(studio, "studioEditRoom"), "btnEditConfilm");
			Assert.True(PlayerLoop.RunUntil(() => server.Received.Contains("studio/layout/set/save"), 600));
			var saved = server.FindUser(LoginManager.GetUuid()).studio.pieces.Single();
			Assert.Equal((10000101, 0, 6, 3), (saved.itemId, saved.baseLayoutNo, saved.x, saved.y));

			// Left by the header's back for the apartment it was opened from (its scene made again), and opened again from there: studio/top answers the saved layout, the chair stands where it was put.
			PlayerLoop.RunFrames(30);
			RunningGame.TapLater(RunningGame.Field<ButtonComponent>(AppSceneManager.CurrentScene<AppScene>().headerCtrl, "backButton"));
			Assert.True(PlayerLoop.RunUntil(() => Page() == "APARTMENT_TOP", 1200));
			Assert.Equal("Lv.1", RunningGame.TextOf("levelText"));
			PlayerLoop.RunFrames(60);
			TapField(Syrobex.PageManager.Instance.currentPanelCtrl, "studioButton");
			Assert.True(PlayerLoop.RunUntil(() => Page() == "STUDIO_TOP", 1200));
			studio = Syrobex.PageManager.Instance.currentPanelCtrl;
			Assert.True(PlayerLoop.RunUntil(() => Pieces(studio) == "10000101@5,2", 600));
		});
	}

	[Fact]
	public void AStudioPieceDraggedToAnotherCellIsSavedThere()
	{
		RunningGame.Run((server, lines) =>
		{
			var studio = PlaceTheChair();
			// The chair dragged two cells (86 units each) to the right of the middle, then a row (40 units) towards the front, decided and the edit confirmed.
			var floor = (Transform)Field(studio, "trnFloorRoot");
			var chair = floor.GetComponentsInChildren<StudioObjectImageView>().Single();
			Player.Host.DragPiece(chair, floor.TransformPoint(chair.transform.localPosition + new Vector3(2 * 86, 0f, 0f)));
			Assert.True(PlayerLoop.RunUntil(() => Pieces(studio) == "10000101@7,2", 300));
			Player.Host.DragPiece(chair, floor.TransformPoint(chair.transform.localPosition + new Vector3(0f, -40f, 0f)));
			Assert.True(PlayerLoop.RunUntil(() => Pieces(studio) == "10000101@7,1", 300));
			// The chosen chair's 詳細: its name, size and count placed; 閉じる.
			RunningGame.TapLabel((Component)Field(studio, "studioEditRoom"), "詳細");
			var detail = TopModal<StudioItemModalController>();
			Assert.Equal(new[] { "木の椅子", "1" }, new[] { "txtName", "txtSettingNum" }.Select(f => ((Text)Field(detail, f)).text));
			RunningGame.TapLabel(detail, "閉じる");
			Assert.True(PlayerLoop.RunUntil(() => !ModalMonoManager.IsExist, 300));
			TapField(Field(studio, "studioEditRoom"), "btnEditDecide");
			TapField(Field(studio, "studioEditRoom"), "btnEditConfilm");
			Assert.True(PlayerLoop.RunUntil(() => server.Received.Contains("studio/layout/set/save"), 600));
			var saved = server.FindUser(LoginManager.GetUuid()).studio.pieces.Single();
			Assert.Equal((8, 2), (saved.x, saved.y));
		});
	}

	[Fact]
	public void AStudioSetSavedIsLoadedBackOntoTheStudio()
	{
		RunningGame.Run((server, lines) =>
		{
			var studio = PlaceTheChair();

			// The chair's layout registered as the first studio set (its icon captured, confirmed), then the studio cleared.
			TapField(SetView(studio, 1), "btnSaveSet");
			TapField(TopModal<StudioFurnitureSetConfilmModalController>(), "decideButton");
			TapField(TopModal<ButtonStandardModalController>(), "cancelButton");
			Assert.Equal(10000101, server.FindUser(LoginManager.GetUuid()).studioSets[1].pieces.Single().itemId);
			RunningGame.TapLater(RunningGame.Buttons(TopModal<StudioFurnitureSetModalController>())["閉じる"]);
			PlayerLoop.RunFrames(10);
			RunningGame.TapLabel(studio, "全部片付ける");
			TapField(TopModal<ButtonStandardModalController>(), "decideButton");
			Assert.True(PlayerLoop.RunUntil(() => Pieces(studio) == "", 300));

			// Loaded back from the set list (studio/layout/set/get): the chair stands where it stood.
			TapField(SetView(studio, 1), "btnLoadSet");
			TapField(TopModal<StudioFurnitureSetConfilmModalController>(), "decideButton");
			Assert.True(PlayerLoop.RunUntil(() => Pieces(studio) == "10000101@5,2", 600));
		});
	}

	[Fact]
	public void ACharacterSetSavedInThePhotoModeIsLoadedBackIntoTheStudio()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			var studio = RunningGame.Open("STUDIO_TOP");
			PlayerLoop.RunFrames(60);
			// The new user's first character chosen to stand in the studio (studio/chara/edit/member keeps it, in its uniform).
			ToggleChara(studio, "キャラクター", 1);
			Assert.True(PlayerLoop.RunUntil(() => StudioCharas() == "1" && user.studioCharas.charas.Count == 1, 600));
			Assert.Equal((1, 101), (user.studioCharas.charas[0].chara, user.studioCharas.charas[0].costume));

			// In the photo mode, registered as the first character set, then taken out of the studio.
			RunningGame.TapLabel(studio, "撮影");
			Assert.True(PlayerLoop.RunUntil(() => Field(studio, "studioState").ToString() == "PHOTO", 300));
			PlayerLoop.RunFrames(60);
			TapField(CharaSetView(studio, 1), "btnSaveSet");
			TapField(TopModal<StudioCharaSetConfilmModalController>(), "decideButton");
			TapField(TopModal<ButtonStandardModalController>(), "cancelButton");
			Assert.Equal(1, user.studioCharaSets[1].charas.Single().chara);
			RunningGame.TapLater(RunningGame.Buttons(TopModal<StudioCharaSetModalController>())["閉じる"]);
			PlayerLoop.RunFrames(10);
			ToggleChara(studio, "キャラクター", 1);
			Assert.True(PlayerLoop.RunUntil(() => StudioCharas() == "" && user.studioCharas.charas.Count == 0, 600));

			// The set loaded (studio/chara/set/load): the character stands in the studio again.
			TapField(CharaSetView(studio, 1), "btnLoadSet");
			TapField(TopModal<StudioCharaSetConfilmModalController>(), "decideButton");
			Assert.True(PlayerLoop.RunUntil(() => StudioCharas() == "1", 600));
			Assert.Equal(1, user.studioCharas.charas.Single().chara);

			// The character's menu shows only while it is chosen (touched), and goes by its キャンセル.
			var menu = (Component)Field(studio, "studioEditChara");
			PlayerLoop.RunFrames(30);
			Assert.DoesNotContain("モーション", RunningGame.Buttons(menu).Keys);
			Player.Host.Tap(StudioManager.instance.GetStudioCharaList().Single());
			PlayerLoop.RunFrames(10);
			Assert.Contains("モーション", RunningGame.Buttons(menu).Keys);
			RunningGame.TapLabel(menu, "キャンセル");
			Assert.DoesNotContain("モーション", RunningGame.Buttons(menu).Keys);

			// The photo (シャッター): studio/capture/index counts it, 撮影完了 shows the studio captured with the post's words; its post (はい) opens the post's URL with them (the engine's OpenURL), then 投稿完了.
			RunningGame.TapLabel(studio, "シャッター");
			var photo = TopModal<TwitterConfirmModalController>();
			Assert.True(PlayerLoop.RunUntil(() => ((RawImage)Field(photo, "imgCapture")).texture != null && user.studioPhotos == 1, 600));
			Assert.Equal(("撮影完了", "スタジオで撮影したよ！"), (((Text)Field(photo, "txtTitle")).text, ((InputField)Field(photo, "inputTweet")).text));
			LiveScreenTests.TapModal<TwitterConfirmModalController>("はい");
			Assert.Equal("https://twitter.com/intent/tweet?text=" + System.Uri.EscapeDataString("スタジオで撮影したよ！"), Application.OpenedUrls.Last());
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is ModalController m && m.displayed && m.title == "投稿完了", 600));
		});
	}

	[Fact]
	public void AStudioPieceExchangedForRecyclePointsIsHeldInTheStorage()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			var studio = RoomEdit();
			OnlyTheRoomEditsButtonsShow(studio);
			// The studio's shop lists the recycle shop's studio items: the round table (m_shop_recycle 2) for 40 of the new user's 100 recycle points.
			RunningGame.TapLabel(studio, "ショップ");
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<StudioFurnitureShopView>().Length == 1, 600));
			RunningGame.TapLater(RunningGame.Buttons(Object.FindObjectsOfType<StudioFurnitureShopView>().Single())["交換"]);
			ExchangeOne(TopModal<StudioFurnitureExchangeModalConroller>());
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is PresentReciveModalController, 1200));
			PlayerLoop.RunFrames(30);
			Assert.Equal("アイテムを交換しました！", RunningGame.TextOf("txtTitle"));
			Assert.Equal((60, 2), (user.consumableItems[601], user.furniture[10000102]));

			// The storage lists the two tables held.
			TapField(AppMgrs.modal.currentModalCtrl.Last(), "cancelButton");
			PlayerLoop.RunFrames(60);
			RunningGame.TapLabel(studio, "倉庫");
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<StudioFurnitureView>().Length == 2, 600));
			var table = Object.FindObjectsOfType<StudioFurnitureView>().Single(v => ((MstStudioFurnitureData)Field(v, "furniture")).itemId == 10000102);
			Assert.Equal("2", ((Text)Field(Field(table, "itemView"), "txtItemCount")).text);
		});
	}

	[Fact]
	public void AnotherInstallsStudioIsVisitedByEachWayAndLiked()
	{
		RunningGame.Run((server, lines) =>
		{
			string deviceA = System.Environment.GetEnvironmentVariable("UNITY_RUN_DIR");
			var a = server.FindUser(LoginManager.GetUuid());
			var studio = RunningGame.Open("STUDIO_TOP");
			PlayerLoop.RunFrames(60);
			ToggleChara(studio, "キャラクター", 1);
			Assert.True(PlayerLoop.RunUntil(() => a.studioCharas.charas.Count == 1, 600));

			// Another install: the ID search (its own check in words, then the player's code) visits the player's studio, its character standing there; liked (the like button then off), asked as a friend from the visit; its history's sent likes show the player.
			System.Environment.SetEnvironmentVariable("UNITY_RUN_DIR", System.IO.Path.Combine(System.IO.Directory.CreateTempSubdirectory().FullName, "game"));
			RunningGame.Restart(server);
			var b = server.FindUser(LoginManager.GetUuid());
			studio = RunningGame.Open("STUDIO_TOP");
			PlayerLoop.RunFrames(60);
			EnterVisitId(studio, "12345678");
			Assert.Equal("IDは9桁で入力してください。", TopModal<ButtonStandardModalController>().message.Replace("\n", ""));
			RunningGame.TapLabel(AppMgrs.modal.currentModalCtrl.Last(), "はい");
			EnterVisitId(studio, a.userCode);
			Assert.Equal(a.name + "さんのスタジオに遊びに行きますか？", TopModal<ButtonStandardModalController>().message.Replace("\n", ""));
			RunningGame.TapLabel(AppMgrs.modal.currentModalCtrl.Last(), "決定");
			var visited = Visited(studio, a.name);
			Assert.Equal("1", StudioCharas());
			RunningGame.TapLabel(studio, "いいね");
			Assert.Equal(a.name + "さんのスタジオにいいね！しました。", TopModal<ButtonStandardModalController>().message.Replace("\n", ""));
			RunningGame.TapLabel(AppMgrs.modal.currentModalCtrl.Last(), "閉じる");
			Assert.Equal(("1", false), (((Text)Field(visited, "txtGoodCount")).text, ((ButtonComponent)Field(studio, "btnLike")).State));
			Assert.Equal((a, 1), (b.likesSent.Single().other, a.likesReceived.Count));
			RunningGame.TapLabel(visited, "フレンド申請");
			RunningGame.TapLabel(TopModal<FriendActionModalController>(), "はい");
			RunningGame.TapLabel(TopModal<ButtonStandardModalController>(), "閉じる");
			Assert.Contains(a.userId, b.requestsSent);
			Assert.Equal(new[] { a.name }, History(studio, "送った履歴"));

			// The player's install: the like received shows on the badge and in the history; a random visit finds the other install, whose request is approved there; the friend list visits it too.
			System.Environment.SetEnvironmentVariable("UNITY_RUN_DIR", deviceA);
			RunningGame.Restart(server);
			studio = RunningGame.Open("STUDIO_TOP");
			PlayerLoop.RunFrames(60);
			Assert.Equal("1", ((Text)Field(studio, "txtNewGoodCnt")).text);
			Assert.Equal(new[] { b.name }, History(studio, "もらった履歴"));
			RunningGame.TapLabel(studio, "ランダム訪問");
			visited = Visited(studio, b.name);
			RunningGame.TapLabel(visited, "申請を\n承認");
			RunningGame.TapLabel(TopModal<FriendActionModalController>(), "はい");
			RunningGame.TapLabel(TopModal<ButtonStandardModalController>(), "閉じる");
			Assert.Contains(b.userId, a.friends);
			RunningGame.TapLabel(studio, "戻る");
			Assert.True(PlayerLoop.RunUntil(() => Field(studio, "studioState").ToString() == "NORMAL", 600));
			RunningGame.TapLabel(studio, "フレンド訪問");
			RunningGame.TapLabel(TopModal<StudioFriendListModalController>().GetComponentsInChildren<StudioFriendListView>().Single(), b.name);
			Assert.Equal(b.userId, Visited(studio, b.name).GetUserId().ToString());
		});
	}

	/// <summary>The ID search's input (ID検索): the ID typed and decided.</summary>
	static void EnterVisitId(PanelController studio, string id)
	{
		RunningGame.TapLabel(studio, "ID検索");
		var input = TopModal<TextInputModalController>();
		input.GetComponentInChildren<InputField>(true).text = id;
		RunningGame.TapLabel(input, "はい");
	}

	/// <summary>Waits for the visit of a user's studio: the visit's view shows its name.</summary>
	static StudioFriendListView Visited(PanelController studio, string name)
	{
		var view = (StudioFriendListView)Field(studio, "visitUserView");
		Assert.True(PlayerLoop.RunUntil(() => Field(studio, "studioState").ToString() == "VISIT_ROOM" && ((Text)Field(view, "txtPlayerName")).text == name, 1200));
		PlayerLoop.RunFrames(60);
		return view;
	}

	/// <summary>The like history (いいね履歴), its tab's rows (the users' names), closed after.</summary>
	static string[] History(PanelController studio, string tab)
	{
		RunningGame.TapLabel(studio, "いいね履歴");
		var history = TopModal<StudioGoodHitoryModalController>();
		RunningGame.TapLabel(history, tab);
		var list = (StudioGoodHistoryList)Field(history, tab == "送った履歴" ? "sendList" : "receiveList");
		Assert.True(PlayerLoop.RunUntil(() => list.GetComponentsInChildren<StudioFriendListView>().Length > 0, 600));
		var names = list.GetComponentsInChildren<StudioFriendListView>().Select(v => ((Text)Field(v, "txtPlayerName")).text).ToArray();
		RunningGame.TapLabel(history, "閉じる");
		PlayerLoop.RunFrames(30);
		return names;
	}

	/// <summary>In the room edit its own buttons show, not the top's, the photo mode's or the visit's.</summary>
	static void OnlyTheRoomEditsButtonsShow(PanelController studio)
	{
		Assert.True(((Component)Field(studio, "btnFurnitureStorage")).gameObject.activeInHierarchy);
		Assert.DoesNotContain(new[] { "btnRoomChange", "btnPhotoMode", "btnShop", "btnPhoto", "btnCharaSelect", "btnLike", "btnBackMyRoom" }, f => ((Component)Field(studio, f)).gameObject.activeInHierarchy);
	}

	/// <summary>The exchange's count stepped by its buttons' labels, up to two tables (as many as the 100 points buy: 20 left) and back to one (60 left), then exchanged (はい).</summary>
	static void ExchangeOne(StudioFurnitureExchangeModalConroller exchange)
	{
		foreach (var (button, count, left) in new[] { ("＋", "2", "20"), ("－", "1", "60") })
		{
			RunningGame.TapLater(RunningGame.Buttons(exchange)[button]);
			PlayerLoop.RunFrames(10);
			Assert.Equal((count, left), (((Text)Field(exchange, "txtExchangeItemNum")).text, ((Text)Field(exchange, "txtAfterItemNum")).text));
		}
		RunningGame.TapLater(RunningGame.Buttons(exchange)["はい"]);
		PlayerLoop.RunFrames(10);
	}

	/// <summary>Opens the character choice by a button of the studio (its label), taps the character's icon (chosen or not) and decides.</summary>
	static void ToggleChara(PanelController studio, string label, int charaId)
	{
		RunningGame.TapLabel(studio, label);
		var modal = TopModal<StudioCharaSelectModalController>();
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<StudioCharaIconView>().Length == 3, 300));
		TapField(Object.FindObjectsOfType<StudioCharaIconView>().Single(v => ((MstCharaData)Field(v, "mCharaData")).charaId == charaId), "btnSelect");
		TapField(modal, "decideButton");
	}

	/// <summary>The characters standing in the studio, by chara id.</summary>
	static string StudioCharas()
	{
		return string.Join(" ", StudioManager.instance.GetStudioCharaList().Select(c => c.mChara.charaId));
	}

	/// <summary>Opens the character set list of the photo mode and takes a set's row.</summary>
	static StudioCharaSetView CharaSetView(PanelController studio, int setNo)
	{
		RunningGame.TapLabel(studio, "キャラセット");
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<StudioCharaSetView>().Length == 3, 600));
		PlayerLoop.RunFrames(30);
		return Object.FindObjectsOfType<StudioCharaSetView>().Single(v => ((StudioCharaSetView.Data)Field(v, "charaSetData")).setNo == setNo);
	}

	/// <summary>STUDIO_TOP (fromApartment: opened by APARTMENT_TOP's studio button) -> the room edit -> the storage, which lists what the user holds of the floor's pieces (the chair and the table); the chair taken is put at the middle of the floor's 11 by 5 cells and decided.</summary>
	static PanelController PlaceTheChair(bool fromApartment = false)
	{
		var studio = RoomEdit(fromApartment);
		RunningGame.TapLabel(studio, "倉庫");
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<StudioFurnitureView>().Length == 2, 600));
		// The room edit's menu shows its item buttons only once a piece is chosen (the chair taken from the storage): decided by its 決定.
		var menu = (Component)Field(studio, "studioEditRoom");
		Assert.DoesNotContain("決定", RunningGame.Buttons(menu).Keys);
		RunningGame.TapLater(RunningGame.Buttons(Object.FindObjectsOfType<StudioFurnitureView>().Single(v => ((MstStudioFurnitureData)Field(v, "furniture")).itemId == 10000101))["決定"]);
		PlayerLoop.RunFrames(10);
		Assert.True(PlayerLoop.RunUntil(() => Pieces(studio) == "10000101@5,2", 600));
		RunningGame.TapLabel(menu, "決定");
		return studio;
	}

	/// <summary>STUDIO_TOP (fromApartment: opened by APARTMENT_TOP's studio button) -> the room edit.</summary>
	static PanelController RoomEdit(bool fromApartment = false)
	{
		if (fromApartment)
		{
			TapField(RunningGame.Open("APARTMENT_TOP"), "studioButton");
			Assert.True(PlayerLoop.RunUntil(() => Page() == "STUDIO_TOP", 1200));
		}
		var studio = fromApartment ? Syrobex.PageManager.Instance.currentPanelCtrl : RunningGame.Open("STUDIO_TOP");
		PlayerLoop.RunFrames(60);
		RunningGame.TapLabel(studio, "ルーム変更");
		Assert.True(PlayerLoop.RunUntil(() => Field(studio, "studioState").ToString() == "ROOM_EDIT", 300));
		PlayerLoop.RunFrames(60);
		return studio;
	}

	/// <summary>Opens the studio set list from the room edit and takes a set's row.</summary>
	static StudioFurnitureSetView SetView(PanelController studio, int setNo)
	{
		RunningGame.TapLabel(studio, "スタジオセット");
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<StudioFurnitureSetView>().Length == 3, 600));
		PlayerLoop.RunFrames(30);
		return Object.FindObjectsOfType<StudioFurnitureSetView>().Single(v => ((UserStudioFurniture)Field(v, "furnitureSetData")).furnitureSetId == setNo);
	}

	/// <summary>The pieces standing on the studio's floor: item@x,y of each.</summary>
	static string Pieces(PanelController studio)
	{
		return string.Join(" ", ((Transform)Field(studio, "trnFloorRoot")).GetComponentsInChildren<StudioObjectImageView>().Select(o => o.itemId + "@" + o.nowGridPos.x + "," + o.nowGridPos.y));
	}
}
