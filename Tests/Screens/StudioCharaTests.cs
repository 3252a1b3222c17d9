using System.Linq;
using UnityEngine;
using Xunit;
using static ApartmentScreenTests;

/// <summary>
/// A studio character's detail (STUDIO_CHARA_DETAIL) from the running program, as a new user plays
/// it by taps: its character 1 (in its uniform 101, also holding its casual costume 102) set in the
/// studio, touched and its detail opened; the casual costume dropped on it and the casual pose (motion
/// 101, released for that costume) chosen, then decided: the studio's character wears them and the
/// server keeps them in the studio's characters, which studio/top answers on coming back.
/// </summary>
[Collection("PlayerLoop")]
public class StudioCharaTests
{
	[Fact]
	public void ACostumeAndMotionDecidedOnTheDetailAreWornInTheStudioAndKept()
	{
		RunningGame.Run((server, lines) =>
		{
			var user = server.FindUser(LoginManager.GetUuid());
			var studio = RunningGame.Open("STUDIO_TOP");
			PlayerLoop.RunFrames(60);
			RunningGame.TapLater(RunningGame.Buttons(studio)["キャラクター"]);
			PlayerLoop.RunFrames(10);
			var select = TopModal<StudioCharaSelectModalController>();
			Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectsOfType<StudioCharaIconView>().Length == 3, 300));
			TapField(Object.FindObjectsOfType<StudioCharaIconView>().Single(v => ((MstCharaData)Field(v, "mCharaData")).charaId == 1), "btnSelect");
			TapField(select, "decideButton");
			Assert.True(PlayerLoop.RunUntil(() => StudioManager.instance.GetStudioCharaList().Count == 1 && user.studioCharas.charas.Count == 1, 600));
			PlayerLoop.RunFrames(60);

			// The character touched (chosen) and its detail opened: its costumes (chara/costume) listed.
			var chara = StudioManager.instance.GetStudioCharaList().Single();
			Player.Host.Tap(chara);
			TapField(Field(studio, "studioEditChara"), "btnEditDetail");
			Assert.True(PlayerLoop.RunUntil(() => Page() == "STUDIO_CHARA_DETAIL" && Object.FindObjectsOfType<CostumeListView>().Length == 2, 1200));
			var detail = Syrobex.PageManager.Instance.currentPanelCtrl;
			var shown = (StudioChara)Field(detail, "studioChara");
			var costume = Object.FindObjectsOfType<CostumeListView>().Single(v => v.itemData.costumeId == 102);
			Player.Host.DragOnto(costume.gameObject, ((DataViewListScrollComponent)Field(detail, "itemDataViewList")).scrollRect, shown.gameObject);
			Assert.True(PlayerLoop.RunUntil(() => shown.mCostume.costumeId == 102, 600));

			// The motions released for the casual costume: the two common ones and its own pose.
			TapField(detail, "motionChangeButton");
			var motions = TopModal<StudioMotionSelectModalController>();
			var icons = motions.GetComponentsInChildren<StudioMotionIconView>();
			Assert.Equal(new[] { 1, 2, 101 }, icons.Select(v => ((MstMotionData)Field(v, "returnData")).motionId).OrderBy(id => id));
			TapField(icons.Single(v => ((MstMotionData)Field(v, "returnData")).motionId == 101), "iconButton");
			PlayerLoop.RunFrames(60);
			TapField(detail, "decideCharaButton");

			// Back in the studio its character wears the casual costume (its figure loaded) with the pose; the server keeps both.
			Assert.True(PlayerLoop.RunUntil(() => Page() == "STUDIO_TOP", 1200));
			PlayerLoop.RunFrames(10);
			Assert.Equal((102, 101), (chara.mCostume.costumeId, chara.photoMotionId));
			Assert.StartsWith("sd_chara_c01_0002", ((SDCharaView)Field(chara, "mySdChara")).name);
			Assert.Equal((1, 102, 101), user.studioCharas.charas.Single());

			// Left and opened again, studio/top answers the character so dressed.
			RunningGame.Open("HOME_TOP");
			RunningGame.Open("STUDIO_TOP");
			Assert.True(PlayerLoop.RunUntil(() => StudioManager.instance.GetStudioCharaList().SingleOrDefault() is StudioChara again && again.mCostume.costumeId == 102 && again.photoMotionId == 101, 600));
		});
	}
}
