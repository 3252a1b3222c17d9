using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ApartmentScreenTests;

/// <summary>
/// The character profile (APARTMENT_PROFILE) from the running program, opened from a room's focus
/// as a new user (Host.StartServer: character 1 in room 1, a card of it held) does: its profile,
/// its voice heard and a secret read, both kept by the server and shown so when the other menu's
/// group list opens it again, and a locked secret's release condition.
/// </summary>
[Collection("PlayerLoop")]
public class CharaProfileTests
{
	[Fact]
	public void AVoiceHeardAndASecretReadOnTheProfileAreKept()
	{
		RunningGame.Run((server, lines) =>
		{
			OpenRoom(1);
			TapField(Syrobex.PageManager.Instance.currentPanelCtrl, "profileButton");
			var page = Shown();
			// Character 1's profile rows (ms_chara_profile) on its first tab.
			Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.name == "value" && t.text == "4月1日");
			Assert.True(((GameObject)Field(page, "gmoVoiceNew")).activeSelf);
			Assert.True(((GameObject)Field(page, "gmoSecretNew")).activeSelf);

			// Its rank (キャラランク): rank 1 of m_chara_rank, a bonus row for rank 2, and the rank-up rewards by rank.
			RunningGame.TapLabel(page, "キャラランク");
			var rank = TopModal<CharaRankModalController>();
			Assert.Equal("1", ((Text)Field(Field(rank, "bonusView"), "txtCurrentRank")).text);
			Assert.Equal(2, rank.GetComponentsInChildren<CharaRankBonusDataView>().Length);
			RunningGame.TapLabel(rank, "ランクアップ報酬");
			Assert.Equal(new[] { "ランク 2", "ランク 3" }, rank.GetComponentsInChildren<CharaRankRewardDataView>().Select(v => ((Text)Field(v, "TextRank")).text));
			RunningGame.TapLabel(rank, "閉じる");

			// Its profile voice (ms_voice 1, released by its card), new, played.
			TapField(page, "voiceButton");
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<CharaVoiceListView>().Length == 1, 600));
			TapField(Object.FindObjectOfType<CharaVoiceListView>(), "button");

			// Its secrets: one released from the start, one released by its card, new, read (one more locked).
			var secret = Secret(page);
			Assert.True(((GameObject)Field(secret, "gmoNew")).activeInHierarchy);
			RunningGame.TapLabel(secret, "読む");
			Assert.Equal("朝の発声練習は屋上で、と決めている", RunningGame.TextOf("txtContent"));

			// Back closes the secret, back again (a moment later: two taps within 0.2 s are a double tap) leaves the page, which tells the server.
			var header = Object.FindObjectOfType<AppHeaderController>();
			TapField(header, "backButton");
			PlayerLoop.RunFrames(30);
			TapField(header, "backButton");
			Assert.True(PlayerLoop.RunUntil(() => server.Received.Contains("chara/profile/readvoice") && Page() == "APARTMENT_FOCUS_ROOM", 1200));
			var user = server.FindUser(LoginManager.GetUuid());
			Assert.Contains(10102, user.profilesRead);
			Assert.Contains(1, user.voicesHeard);

			// Opened again, from the other menu's group list (CHARA_PROFILE: group 1's members), nothing is new.
			var top = RunningGame.Open("OTHER_TOP");
			PlayerLoop.RunFrames(10);
			Player.Host.Tap(((ButtonComponent[])Field(top, "menuButtonArray"))[11]); // its CharaProfile button
			Assert.True(PlayerLoop.RunUntil(() => Page() == "CHARA_PROFILE" && Object.FindObjectsOfType<GroupCharactorDataView>().Length == 3, 1200));
			TapField(Object.FindObjectsOfType<GroupCharactorDataView>().Single(v => (int)Field(v, "charaId") == 1), "buttonComponent");
			page = Shown();
			Assert.False(((GameObject)Field(page, "gmoVoiceNew")).activeSelf);
			Assert.False(((GameObject)Field(page, "gmoSecretNew")).activeSelf);
			Assert.False(((GameObject)Field(Secret(page), "gmoNew")).activeSelf);

			// The locked secret's row shows its release condition only (no 読む); its condition: chara rank 3 (m_chara_rank's rank-up reward releases it), the character at rank 1; 閉じる.
			var locked = Object.FindObjectsOfType<CharaSecretListView>().Single(v => ((Text)Field(v, "titleText")).text == "屋上の約束");
			Assert.Equal(new[] { "解放条件" }, RunningGame.Buttons(locked).Keys);
			RunningGame.TapLabel(locked, "解放条件");
			var condition = TopModal<CharaProfileReleasConditonModalController>();
			Assert.Equal(new[] { "1", "キャラクター", "青葉 春", "キャラランク3で解放されます。" }, new[] { "txtCharaRank", "txtNameTitle", "txtName", "txtConditon" }.Select(f => ((Text)Field(condition, f)).text));
			RunningGame.TapLabel(condition, "閉じる");
			Assert.True(PlayerLoop.RunUntil(() => !ModalMonoManager.IsExist, 300));
		});
	}

	/// <summary>The character's profile, once shown.</summary>
	static PanelController Shown()
	{
		Assert.True(PlayerLoop.RunUntil(() => Page() == "APARTMENT_PROFILE", 1200));
		PlayerLoop.RunFrames(60);
		return Syrobex.PageManager.Instance.currentPanelCtrl;
	}

	/// <summary>The profile's secrets tab (three for character 1), and on it the secret released by the character's card.</summary>
	static CharaSecretListView Secret(PanelController page)
	{
		TapField(page, "secretButton");
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<CharaSecretListView>().Length == 3, 600));
		return Object.FindObjectsOfType<CharaSecretListView>().Single(v => ((Text)Field(v, "titleText")).text == "早起きの理由");
	}
}
