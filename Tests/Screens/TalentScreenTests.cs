using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Syrobex;
using Xunit;

/// <summary>
/// The talent group from the running program: the unit top (TALENT_TOP) centres the user's main
/// unit of the units the server stand-in holds, and pages between them by swipe and by its arrows; each change a player makes of units, cards and
/// growth boards, and of the home's and the profile's card, is kept by the server and shown.
/// </summary>
[Collection("PlayerLoop")]
public class TalentScreenTests
{
	[Fact]
	public void ACardIsPlacedInAUnitSlotAndTakenOut()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			RunningGame.Open("TALENT_TOP");
			PlayerLoop.RunFrames(30);
			Assert.Equal("1/3", RunningGame.TextOf("txtPageNo"));
			Assert.Equal("青葉 春", SlotText(3));

			PlaceInSlot(1);
			Assert.Equal(1030101, user.unitCards[1][1]);
			Assert.Equal("紅谷 秋", SlotText(1));

			// The card tapped again in its own slot leaves it.
			PlaceInSlot(1);
			Assert.False(user.unitCards[1].ContainsKey(1));
			Assert.Equal("", SlotText(1));
			Assert.Empty(Slot(1).GetComponentsInChildren<Text>().Where(t => !string.IsNullOrEmpty(t.text)).Select(t => t.name + ": " + t.text));

			// The main unit's centre card is not taken out: a notice, nothing sent.
			Player.Host.Tap(Slot(3).btnView);
			WaitForPage("TALENT_CARD_DATA");
			PlayerLoop.RunFrames(30);
			Player.Host.Tap(Object.FindObjectsOfType<CardListDataView>().Single(v => v.myData?.cardId == 1010101).btnView);
			PlayerLoop.RunFrames(60);
			Assert.Single(Object.FindObjectsOfType<ModalController>());
			Assert.Equal(2, server.Received.Count(r => r.StartsWith("unit/edit/positionSingle")));
			Assert.Equal(1010101, user.unitCards[1][3]);
		});
	}

	[Fact]
	public void TheUnitIsRenamed()
	{
		RunningGame.Run((server, lines) =>
		{
			var top = (TalentTopPanelController)RunningGame.Open("TALENT_TOP");
			PlayerLoop.RunFrames(30);
			Player.Host.Tap(top.btnUnitNameButton);
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<UnitNameChangeModalController>() != null, 300));
			PlayerLoop.RunFrames(30);
			var modal = Object.FindObjectOfType<UnitNameChangeModalController>();
			// A name over ten characters is refused as a set's name is (m_text Error 3003).
			modal.inpUnitName.text = "とても長い名前のユニットです";
			Player.Host.Tap(modal.GetComponentsInChildren<ButtonComponent>().Single(b => b.name == "decideButton"));
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.LastOrDefault() is ButtonStandardModalController m && m.displayed, 300));
			Assert.Equal("文字数が上限を超えています。", ((ButtonStandardModalController)AppMgrs.modal.currentModalCtrl.Last()).message.Replace("\n", ""));
			PlayerLoop.RunFrames(30);
			Player.Host.Tap(AppMgrs.modal.currentModalCtrl.Last().GetComponentsInChildren<ButtonComponent>().First(b => b.gameObject.activeInHierarchy));
			PlayerLoop.RunFrames(60);
			Player.Host.Tap(top.btnUnitNameButton);
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<UnitNameChangeModalController>() != null, 300));
			PlayerLoop.RunFrames(30);
			modal = Object.FindObjectOfType<UnitNameChangeModalController>();
			modal.inpUnitName.text = "一軍";
			Player.Host.Tap(modal.GetComponentsInChildren<ButtonComponent>().Single(b => b.name == "decideButton"));
			PlayerLoop.RunFrames(120);

			Assert.Equal("一軍", server.FindUser(LoginManager.GetUuid()).units[0]);
			Assert.Equal("一軍", top.txtUnitName.text);
			// Right after the edit (the unit list rebuilt) the arrows page one unit at a time.
			Player.Host.Tap(Arrow(top, "RightButton"));
			PlayerLoop.RunFrames(60);
			Assert.Equal("2/3", RunningGame.TextOf("txtPageNo"));
			Player.Host.Tap(Arrow(top, "LeftButton"));
			PlayerLoop.RunFrames(60);
			Assert.Equal("1/3", RunningGame.TextOf("txtPageNo"));
			RunningGame.Open("HOME_TOP");
			top = (TalentTopPanelController)RunningGame.Open("TALENT_TOP");
			PlayerLoop.RunFrames(30);
			Assert.Equal("一軍", top.txtUnitName.text);
		});
	}

	[Fact]
	public void AnotherUnitIsAutoSetAndMadeTheMainUnit()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			var top = (TalentTopPanelController)RunningGame.Open("TALENT_TOP");
			PlayerLoop.RunFrames(30);
			Assert.False(top.btnMainChangeButton.enabled);
			Player.Host.Swipe(top.dataViewList.scrollRect, new Vector2(-150, 0));
			PlayerLoop.RunFrames(60);
			Assert.Equal("2/3", RunningGame.TextOf("txtPageNo"));

			// By a group (its toggle, by its label) none of whose cards the user holds: refused with its notice, nothing sent.
			AutoSetBy("見本組二");
			Assert.Equal("ユニットに入れられるカードがありません。", RunningGame.TextOf("txtMessage").Replace("\n", ""));
			Assert.DoesNotContain(server.Received, r => r.StartsWith("unit/edit/position"));
			Player.Host.Tap(AppMgrs.modal.currentModalCtrl.Last().GetComponentsInChildren<ButtonComponent>().Single(b => b.gameObject.activeInHierarchy));
			PlayerLoop.RunFrames(60);

			// The empty unit filled by the auto setting by group 1 (strongest first: both centres), then made the main unit.
			AutoSetBy("見本組");
			Assert.True(user.unitCards[2].ContainsKey(3) && user.unitCards[2].ContainsKey(4));
			Assert.NotEqual("", SlotText(4, 2));
			Player.Host.Tap(top.btnMainChangeButton);
			PlayerLoop.RunFrames(120);
			Assert.Equal(2, user.mainUnit);
			Assert.False(top.btnMainChangeButton.enabled);

			// Back later: the new main unit is shown first; paged left by the arrow, the first unit is no longer the main unit (it may be made main again); paged right, the main unit again.
			RunningGame.Open("HOME_TOP");
			top = (TalentTopPanelController)RunningGame.Open("TALENT_TOP");
			PlayerLoop.RunFrames(30);
			Assert.Equal("2/3", RunningGame.TextOf("txtPageNo"));
			Player.Host.Tap(Arrow(top, "LeftButton"));
			PlayerLoop.RunFrames(60);
			Assert.Equal("1/3", RunningGame.TextOf("txtPageNo"));
			Assert.True(top.btnMainChangeButton.enabled);
			Player.Host.Tap(Arrow(top, "RightButton"));
			PlayerLoop.RunFrames(60);
			Assert.Equal("2/3", RunningGame.TextOf("txtPageNo"));
			Assert.False(top.btnMainChangeButton.enabled);
		});
	}

	[Fact]
	public void TheLayoutIsChangedByDraggingACard()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			var top = (TalentTopPanelController)RunningGame.Open("TALENT_TOP");
			PlayerLoop.RunFrames(30);
			Player.Host.Tap(top.btnPositionChangeButton);
			WaitForPage("TALENT_LAYOUT_CHANGE");
			PlayerLoop.RunFrames(30);
			var layout = PageManager.Instance.currentPanelCtrl;
			var views = (System.Collections.Generic.List<PositionChangeDataView>)Field(layout, "posChangeDataViewList");

			// The centre card on the left (position 3) dropped on the right centre (position 4): the two change places.
			Player.Host.Drag(views[2].buttonComponent, views[3].transform.position);
			PlayerLoop.RunFrames(60);
			Player.Host.Tap((Component)Field(layout, "enterButton"));
			WaitForPage("TALENT_TOP");
			PlayerLoop.RunFrames(30);
			Assert.Equal(1020101, user.unitCards[1][3]);
			Assert.Equal(1010101, user.unitCards[1][4]);
			Assert.Equal("青葉 春", SlotText(4));
		});
	}

	static Button Arrow(TalentTopPanelController top, string name)
	{
		return top.GetComponentsInChildren<Button>().Single(b => b.name == name);
	}

	[Fact]
	public void AGrowthBoardPanelIsReleasedForItsItemsAndStaysReleased()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			var board = RunningGame.Open("TALENT_GROWTH_BOARD", 1010101);
			PlayerLoop.RunFrames(60);
			// The birthstone list shows the held three, no 「誕生石を所持していません。」.
			Player.Host.Tap((Component)Field(board, "btnItemList"));
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<OtherItemListView>() != null, 300));
			var stones = Object.FindObjectOfType<ItemListModalController>();
			Assert.Equal(new[] { "1月の誕生石（SS）", "3" }, new[] { "txtItemName", "txtItemNum" }.Select(name => Object.FindObjectOfType<OtherItemListView>().GetComponentsInChildren<Text>().First(t => t.name == name).text));
			Assert.DoesNotContain("誕生石を所持していません。", stones.GetComponentsInChildren<Text>().Select(t => t.text));
			LiveScreenTests.TapModal<ItemListModalController>("閉じる");
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.Count == 0, 300));
			PlayerLoop.RunFrames(30);
			var check = TapPanel(1);
			Assert.Equal("1月の誕生石（SS） 3/2", check.GetComponentsInChildren<Text>().Single(t => t.name == "txtCost").text);
			// Its effect, LOVE +10: the card's LOVE before -> after.
			Assert.Equal(new[] { "100", "110" }, new[] { "txtBeforeParam", "txtAfterParam" }.Select(name => check.GetComponentsInChildren<Text>().Single(t => t.name == name).text));
			Player.Host.Tap(RunningGame.Buttons(check)["アイテムで解放"]);
			PlayerLoop.RunFrames(300);
			Assert.Equal(1, user.growthItems[401001]);
			Assert.Contains(1, user.cardStates[1010101].panels[1]);
			// The release's show over, the board list opens.
			Assert.NotNull(BoardRelease(board, 2));

			// Back on the board later: the panel is released (nothing left to decide), its items spent.
			var list = Object.FindObjectOfType<ReleaseBoardListModalController>();
			Player.Host.Tap((Component)Field(list, "cancelButton"));
			Assert.True(PlayerLoop.RunUntil(() => list == null, 300));
			RunningGame.Open("TALENT_TOP");
			RunningGame.Open("TALENT_GROWTH_BOARD", 1010101);
			PlayerLoop.RunFrames(60);
			check = TapPanel(1);
			Assert.Equal("1月の誕生石（SS） 1/2", check.GetComponentsInChildren<Text>().Single(t => t.name == "txtCost").text);
			Assert.DoesNotContain("アイテムで解放", RunningGame.Buttons(check).Keys);
			// The card's detail shows its LOVE raised by the panel's 10.
			LiveScreenTests.TapModal<GrowthBoardReleaseModalController>("閉じる");
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.Count == 0, 300));
			RunningGame.Open("TALENT_TOP");
			OpenCardDetail(1010101);
			Assert.Equal("110", RunningGame.TextOf("txtRedParam"));
		});
	}

	[Fact]
	public void TheNextGrowthBoardIsReleasedForItsItem()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			var board = RunningGame.Open("TALENT_GROWTH_BOARD", 1010101);
			PlayerLoop.RunFrames(60);
			Player.Host.Tap(BoardRelease(board, 2));
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<GrowthBoardReleaseModalController>() != null, 300));
			PlayerLoop.RunFrames(30);
			var check = Object.FindObjectOfType<GrowthBoardReleaseModalController>();
			Assert.Equal("1月の誕生石（SS） 3/1", check.GetComponentsInChildren<Text>().Single(t => t.name == "txtCost").text);
			Player.Host.Tap(RunningGame.Buttons(check)["解放する"]);
			PlayerLoop.RunFrames(300);
			Assert.Equal(2, user.cardStates[1010101].boards);
			Assert.Equal(2, user.growthItems[401001]);

			// Back on the board later: the second board is open (nothing to release in the board list).
			RunningGame.Open("TALENT_TOP");
			board = RunningGame.Open("TALENT_GROWTH_BOARD", 1010101);
			PlayerLoop.RunFrames(60);
			Assert.False(BoardRelease(board, 2).gameObject.activeSelf);

			// Panel 2 tapped before panel 1 offers both; ジュエルで解放 releases both for the jewels of their prices (0 and 100).
			var list = Object.FindObjectOfType<ReleaseBoardListModalController>();
			Player.Host.Tap((Component)Field(list, "cancelButton"));
			Assert.True(PlayerLoop.RunUntil(() => list == null, 300));
			PlayerLoop.RunFrames(60);
			check = TapPanel(2);
			Assert.Equal("見本のパネル2\n見本のパネル", check.message);
			Player.Host.Tap(RunningGame.Buttons(check)["ジュエルで解放"]);
			Assert.True(PlayerLoop.RunUntil(() => user.cardStates[1010101].panels.TryGetValue(1, out var released) && released.Count == 2, 600), "the two panels were not released");
			PlayerLoop.RunFrames(300);
			Assert.Equal(2900, user.stone);
			check = TapPanel(2);   // released: its description, nothing to release
			Assert.Equal(("見本のパネル2の説明", false), (check.message, RunningGame.Buttons(check).ContainsKey("ジュエルで解放")));

			// Panel 20, a rank-up, released for its 100 jewels: character 1 reaches rank 2, whose rank-up reward (50 jewels) is held and marked in the rank modal.
			RunningGame.TapLabel(check, "閉じる");
			Assert.True(PlayerLoop.RunUntil(() => check == null, 300));
			check = TapPanel(20);
			Player.Host.Tap(RunningGame.Buttons(check)["ジュエルで解放"]);
			PlayerLoop.RunFrames(300);
			Assert.Equal(2850, user.stone);
			Player.Host.Tap((Component)Field(board, "btnTalentRank"));
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<CharaRankModalController>() != null, 300));
			PlayerLoop.RunFrames(30);
			var rank = Object.FindObjectOfType<CharaRankModalController>();
			Assert.Equal("2", ((Text)Field(Field(rank, "bonusView"), "txtCurrentRank")).text);
			RunningGame.TapLabel(rank, "ランクアップ報酬");
			Assert.Equal(new[] { ("ランク 2", true), ("ランク 3", false) }, rank.GetComponentsInChildren<CharaRankRewardDataView>().Select(v => (((Text)Field(v, "TextRank")).text, ((GameObject)Field(v, "gmoGetMark")).activeSelf)));

			// Another card's second board (board 7) completed by its one panel: the complete effect ends in コンプリート報酬, its pieces and jewels held; its reward list lists them.
			RunningGame.TapLabel(rank, "閉じる");
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.Count == 0, 300));
			RunningGame.Open("TALENT_TOP");
			board = CompleteBoard(1030101, 30);
			Assert.Equal(new[] { "見本のピース", "ジュエル" }, RewardNames(ShownModal<GetItemListModalController>("コンプリート報酬")));
			Assert.Equal((8, 2800), (user.consumableItems[4001001], user.stone));
			LiveScreenTests.TapModal<GetItemListModalController>("閉じる");
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.Count == 0, 300));
			PlayerLoop.RunFrames(30);
			Player.Host.Tap((Component)Field(board, "btnCompleteItemList"));
			Assert.Equal(new[] { "見本のピース", "ジュエル" }, RewardNames(ShownModal<CompleteItemListModalController>("コンプリート報酬一覧")));
			LiveScreenTests.TapModal<CompleteItemListModalController>("閉じる");
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.Count == 0, 300));

			// A board whose reward is an awakening (board 8 of 1020101): the arousal plays to コンプリート報酬 (覚醒), then the page's back leaves it; the card's detail shows it awakened, in its awakened costume.
			RunningGame.Open("TALENT_TOP");
			CompleteBoard(1020101, 31);
			Assert.Equal(new[] { "覚醒" }, RewardNames(ShownModal<GetItemListModalController>("コンプリート報酬")));
			LiveScreenTests.TapModal<GetItemListModalController>("閉じる");
			Assert.True(PlayerLoop.RunUntil(() => AppMgrs.modal.currentModalCtrl.Count == 0, 300));
			PlayerLoop.RunFrames(30);
			RunningGame.TapLater(RunningGame.Field<ButtonComponent>(AppSceneManager.CurrentScene<AppScene>().headerCtrl, "backButton"));
			WaitForPage("TALENT_TOP");
			OpenCardDetail(1020101);
			Assert.True(Costume(1).buttonComponent.State);
			Assert.Equal((1, 202), (user.cardStates[1020101].awakening, user.cardStates[1020101].costume));
		});
	}

	/// <summary>Opens the card's growth board, releases its second board (解放する) and that board's panel for jewels; the board page.</summary>
	static PanelController CompleteBoard(int card, int panel)
	{
		var board = RunningGame.Open("TALENT_GROWTH_BOARD", card);
		PlayerLoop.RunFrames(60);
		Player.Host.Tap(BoardRelease(board, 2));
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<GrowthBoardReleaseModalController>() != null, 300));
		PlayerLoop.RunFrames(30);
		Player.Host.Tap(RunningGame.Buttons(Object.FindObjectOfType<GrowthBoardReleaseModalController>())["解放する"]);
		PlayerLoop.RunFrames(300);
		Player.Host.Tap(RunningGame.Buttons(TapPanel(panel))["ジュエルで解放"]);
		return board;
	}

	/// <summary>Waits for the modal of that type and title; the modal.</summary>
	internal static ModalController ShownModal<T>(string title) where T : ModalController
	{
		var modal = ApartmentScreenTests.TopModal<T>();
		Assert.Equal(title, modal.title);
		return modal;
	}

	/// <summary>The reward rows' names a modal lists.</summary>
	internal static string[] RewardNames(ModalController modal)
	{
		return modal.GetComponentsInChildren<Text>().Where(t => t.name == "txtItemName").Select(t => t.text).ToArray();
	}

	/// <summary>Opens the growth board's board list; the release button (解放) of the row of the board released in that order.</summary>
	static ButtonComponent BoardRelease(PanelController board, int order)
	{
		Player.Host.Tap((Component)Field(board, "btnReleaseBoardList"));
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<ReleaseBoardListModalController>() != null, 300));
		PlayerLoop.RunFrames(30);
		var row = Object.FindObjectsOfType<ReleaseBoardItemView>().Single(r => ((Text)Field(r, "txtOrder")).text == order.ToString());
		return row.GetComponentsInChildren<ButtonComponent>(true).Single(b => b.GetComponentsInChildren<Text>(true).Any(t => t.text == "解放"));
	}

	[Fact]
	public void TheCardsLuckIsRaisedForItsItems()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			var detail = OpenCardDetail(1010101);
			Player.Host.Tap(RunningGame.Buttons(detail)["オシャレ"]);
			PlayerLoop.RunFrames(10);
			Assert.Equal("0/10", RunningGame.TextOf("txtNowFashionable"));
			foreach (var button in new[] { "＋", "＋", "決定" })
			{
				Player.Host.Tap(RunningGame.Buttons(detail)[button]);
				PlayerLoop.RunFrames(30);
			}
			PlayerLoop.RunFrames(120);
			Assert.Equal("2/10", RunningGame.TextOf("txtNowFashionable"));
			Assert.Equal(2, user.cardStates[1010101].luck);
			Assert.Equal(3, user.consumableItems[4001001]);

			// Another card's luck tab (1020101, its own luck item in m_card) shows its luck.
			RunningGame.Open("TALENT_TOP");
			detail = OpenCardDetail(1020101);
			Player.Host.Tap(RunningGame.Buttons(detail)["オシャレ"]);
			PlayerLoop.RunFrames(10);
			Assert.Equal("0/10", RunningGame.TextOf("txtNowFashionable"));
		});
	}

	[Fact]
	public void TheAwakenedCardsCostumeIsChanged()
	{
		RunningGame.Run((server, lines) =>
		{
			// An unawakened card's awakened costume tab is greyed: tapped, its grey image takes the touch; the tab stays unmarked, nothing is sent and no refusal shows.
			OpenCardDetail(1020101);
			Player.Host.Tap(Costume(1).buttonComponent);
			PlayerLoop.RunFrames(120);
			Assert.Equal((true, false, false, false), (Costume(0).buttonComponent.State, Costume(1).buttonComponent.State, server.Received.Contains("card/costume/change"), ModalMonoManager.IsExist));
			RunningGame.Open("TALENT_TOP");
			OpenCardDetail(1030101);
			Assert.True(Costume(1).buttonComponent.State);
			Player.Host.Tap(Costume(0).buttonComponent);
			PlayerLoop.RunFrames(120);
			Assert.Equal(301, server.FindUser(LoginManager.GetUuid()).cardStates[1030101].costume);

			// Back later: the card wears its first costume.
			RunningGame.Open("TALENT_TOP");
			OpenCardDetail(1030101);
			Assert.True(Costume(0).buttonComponent.State);
			Assert.False(Costume(1).buttonComponent.State);
		});
	}

	static CardCostumeChangeButton Costume(int no)
	{
		return Object.FindObjectsOfType<CardCostumeChangeButton>().Single(b => b.costumeNo == no);
	}

	/// <summary>Opens the card list and taps the card; its detail.</summary>
	static PanelController OpenCardDetail(int card)
	{
		RunningGame.Open("TALENT_CARD_DATA", AppDefine.CARD_PAGE_STATE.CARD_LIST);
		PlayerLoop.RunFrames(30);
		Player.Host.Tap(Object.FindObjectsOfType<CardListDataView>().Single(v => v.myData?.cardId == card).btnView);
		WaitForPage("TALENT_CARD_DETAIL");
		PlayerLoop.RunFrames(30);
		return PageManager.Instance.currentPanelCtrl;
	}

	[Fact]
	public void TheCardGalleryListsTheHeldCards()
	{
		RunningGame.Run((server, lines) =>
		{
			var gallery = RunningGame.Open("GALLERY");
			Player.Host.Tap((Component)Field(gallery, "btnCard"));
			WaitForPage("CARD_GALLERY");
			PlayerLoop.RunFrames(30);
			var listed = Object.FindObjectsOfType<CardListDataView>().Select(v => v.myData.cardId).ToList();
			Assert.Contains(1010101, listed);
			Assert.Contains(1030101, listed);
			// Sorted by the sort/filter modal's キュート順: the held cards by their red parameter first.
			Assert.Equal("レア順", RunningGame.TextOf("txtSort"));
			SortFilterBy("キュート順");
			Assert.Equal("キュート順", RunningGame.TextOf("txtSort"));
			Assert.Equal(new[] { 1030101, 1010101, 1020101 }, ListedCards().Take(3));
			// Filtered by group: the group of the three characters (見本組) left out, none of their cards is listed.
			SortFilterBy("見本組");
			Assert.Empty(ListedCards());
		});
	}

	[Fact]
	public void TheHomesWelcomeCardIsChosen()
	{
		RunningGame.Run((server, lines) =>
		{
			var home = RunningGame.Open("HOME_TOP");
			Assert.False(((Component)Field(home, "welcomeCharaView")).gameObject.activeSelf);
			var list = RunningGame.Open("HOME_TALENT_LIST");
			PlayerLoop.RunFrames(30);
			Player.Host.Tap(Object.FindObjectsOfType<CardListDataView>().Single(v => v.myData?.cardId == 1030101).btnView);
			PlayerLoop.RunFrames(30);
			Player.Host.Tap((Component)Field(list, "btnOK"));
			PlayerLoop.RunFrames(60);
			// The welcome is told in a modal; closing it goes back home.
			Player.Host.Tap(Object.FindObjectsOfType<ModalController>().Single().GetComponentsInChildren<ButtonComponent>().Single(b => b.gameObject.activeInHierarchy));
			PlayerLoop.RunFrames(300);
			Assert.Equal("HOME_TOP", PageManager.Instance.currentPanelCtrl.panelDispOpt.panelName);

			Assert.Equal(1030101, server.FindUser(LoginManager.GetUuid()).welcomeLeft);
			Assert.True(((Component)Field(PageManager.Instance.currentPanelCtrl, "welcomeCharaView")).gameObject.activeSelf);
			// Home's option view, back from the talent list, lists the user's home background (m_background_item 700101).
			Assert.Equal("白い部屋", ((Text)Field(Object.FindObjectsOfType<HomeOptionBackgroundDataView>().Single(), "txtItemName")).text);
			// Its character (3) greets on arriving; tapped once its talk window has closed, it says one of its home voices (ms_voice 9, 12, 15) and shows its line.
			var homeLines = new Dictionary<string, string> { { "c03_310101", "おかえり、遅かったね" }, { "c03_313101", "次のステージも任せて" }, { "c03_314101", "やっと来たね" } };
			var talk = (TalkWindowView)Field(Field(PageManager.Instance.currentPanelCtrl, "welcomeCharaView"), "talkWindowView");
			Assert.True(PlayerLoop.RunUntil(() => !talk.IsEnable, 1200));
			Assert.Contains(CriAtomSource.Started, p => homeLines.ContainsKey(p.cueName));
			int greeted = CriAtomSource.Started.Count;
			Player.Host.Tap((Component)Field(PageManager.Instance.currentPanelCtrl, "charaButton"));
			PlayerLoop.RunFrames(10);
			var said = CriAtomSource.Started.Skip(greeted).Single();
			Assert.Equal("c03_voice_031", said.cueSheet);
			Assert.True(PlayerLoop.RunUntil(() => ((Text)Field(talk, "messageText")).text.Replace("\n", "") == homeLines[said.cueName], 600));
			// The welcome card's character (3) speaks the option's sound tab's voice preview: its voice of type 5201 (ms_voice 6).
			RunningGame.Open("OPTION");
			Player.Host.Tap(RunningGame.Buttons(PageManager.Instance.currentPanelCtrl)["サウンド"]);
			PlayerLoop.RunFrames(10);
			int heard = CriAtomSource.Started.Count;
			Player.Host.Tap(RunningGame.Buttons(Object.FindObjectOfType<SoundOptionView>())["voice 再生"]);
			Assert.Equal(new[] { ("c03_voice_050", "c03_520101") }, CriAtomSource.Started.Skip(heard).Select(p => (p.cueSheet, p.cueName)));
		});
	}

	[Fact]
	public void TheProfilesFavouriteCardIsChosen()
	{
		RunningGame.Run((server, lines) =>
		{
			var profile = RunningGame.Open("USER_PROFILE");
			Player.Host.Tap((Component)Field(profile, "btnCard"));
			PlayerLoop.RunFrames(30);
			Player.Host.Tap((Component)Field(profile, "btnCardBottom"));
			WaitForPage("FAVORITE_CARD_SELECT");
			PlayerLoop.RunFrames(30);
			Player.Host.Tap(Object.FindObjectsOfType<CardListDataView>().Single(v => v.myData?.cardId == 1030101).btnView);
			PlayerLoop.RunFrames(60);
			Player.Host.Tap(Object.FindObjectsOfType<ModalController>().Single().GetComponentsInChildren<ButtonComponent>().Single(b => b.name == "decideButton"));
			PlayerLoop.RunFrames(300);

			Assert.Equal(1030101, server.FindUser(LoginManager.GetUuid()).favoriteCard);
			Assert.Equal("USER_PROFILE", PageManager.Instance.currentPanelCtrl.panelDispOpt.panelName);
			Assert.Equal("紅谷 秋", RunningGame.TextOf("txtCharaName"));
		});
	}

	/// <summary>Taps the growth board's panel; the release check modal it opens.</summary>
	static GrowthBoardReleaseModalController TapPanel(int no)
	{
		var panel = Object.FindObjectsOfType<GrowthBoardPanelDataView>().Single(p => p.gameObject.activeInHierarchy && ((MstGrowthBoardPanelData)Field(p, "panelData"))?.panelIndex == no);
		Player.Host.Tap((Component)Field(panel, "btnComponent"));
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<GrowthBoardReleaseModalController>() != null, 300));
		PlayerLoop.RunFrames(30);
		return Object.FindObjectOfType<GrowthBoardReleaseModalController>();
	}

	static object Field(object target, string name)
	{
		return target.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(target);
	}

	static void WaitForPage(string page)
	{
		Assert.True(PlayerLoop.RunUntil(() => !PageManager.IsProcess() && PageManager.Instance.currentPanelCtrl?.panelDispOpt.panelName == page, 600), page + " did not open");
	}

	static CardListDataView Slot(int no, int unitId = 1)
	{
		var unit = Object.FindObjectsOfType<UnitDataView>().Single(v => v.unitData.unitId == unitId);
		return unit.GetComponentsInChildren<CardListDataView>().Single(v => v.transform.parent.name == "unitCardDataViewParentList" + (no - 1));
	}

	static string SlotText(int no, int unitId = 1)
	{
		var name = Slot(no, unitId).GetComponentsInChildren<Text>(true).Single(t => t.name == "txtCharaName");
		return name.gameObject.activeInHierarchy ? name.text ?? "" : "";
	}

	/// <summary>Opens the unit top's auto setting, taps the group's toggle by its label and decides.</summary>
	static void AutoSetBy(string group)
	{
		Player.Host.Tap(Object.FindObjectOfType<TalentTopPanelController>().btnAutoSettingButton);
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<AutoSettingModalController>() != null, 300));
		PlayerLoop.RunFrames(30);
		var modal = Object.FindObjectOfType<AutoSettingModalController>();
		Player.Host.Tap(modal.GetComponentsInChildren<Text>().Single(t => t.text == group).GetComponentInParent<Toggle>());
		System.Threading.Thread.Sleep(150);
		Player.Host.Tap(modal.GetComponentsInChildren<ButtonComponent>().Single(b => b.name == "decideButton"));
		PlayerLoop.RunFrames(120);
	}

	static int[] ListedCards()
	{
		return Object.FindObjectsOfType<CardListDataView>().Where(v => v.myData != null && v.gameObject.activeInHierarchy).OrderByDescending(v => v.transform.position.y).ThenBy(v => v.transform.position.x).Select(v => v.myData.cardId).ToArray();
	}

	/// <summary>Opens the card list's sort/filter modal, taps what is labelled so (a sort's button, a group's toggle) and decides.</summary>
	static void SortFilterBy(string label)
	{
		Player.Host.Tap((Component)Field(Object.FindObjectOfType<TalentListDataView>(), "btnSortFilterButton"));
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<CardSortFilterModalController>() != null, 300));
		PlayerLoop.RunFrames(30);
		var modal = Object.FindObjectOfType<CardSortFilterModalController>();
		var labelled = modal.GetComponentsInChildren<Text>().Single(t => t.text == label);
		Player.Host.Tap(labelled.GetComponentInParent<CharaGroupDataView>()?.toggle ?? (Component)labelled.GetComponentInParent<ButtonComponent>());
		PlayerLoop.RunFrames(30);
		// A moment after the last tap: ButtonComponent drops a tap within 0.1 s of real time of another.
		System.Threading.Thread.Sleep(150);
		Player.Host.Tap(modal.GetComponentsInChildren<ButtonComponent>().Single(b => b.name == "decideButton"));
		PlayerLoop.RunFrames(60);
	}

	/// <summary>Taps the main unit's slot, then the spare card (1030101) in the card list, and waits for the unit top again.</summary>
	internal static void PlaceInSlot(int no)
	{
		Player.Host.Tap(Slot(no).btnView);
		WaitForPage("TALENT_CARD_DATA");
		PlayerLoop.RunFrames(30);
		Player.Host.Tap(Object.FindObjectsOfType<CardListDataView>().Single(v => v.myData?.cardId == 1030101).btnView);
		WaitForPage("TALENT_TOP");
		PlayerLoop.RunFrames(30);
	}
}
