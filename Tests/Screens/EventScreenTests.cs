using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The events group from the running program. EVENT_TOP picks the event running in the master data
/// (event 1, a box event) and shows its top view (event/004/top): the user's points in the event (none yet),
/// the name of the item the event's box takes (m_event_box, m_item), and the first visit's
/// event/init. Its box gasha, reached by the top's button once the top's show clip has played:
/// a draw spends one of the new user's event balls and takes one lot out of the box (m_gacha_box
/// 1001's first box: 10 lots), which the page counts once the player closes the draw's result.
/// SUGOROKU_TOP's dice (event 2) spends the dice's AP and the piece on the map goes to the cell
/// the server moved the user to.
/// </summary>
[Collection("PlayerLoop")]
public class EventScreenTests
{
	[Fact]
	public void TheEventTopShowsTheRunningEventWithTheNewUsersPoints()
	{
		RunningGame.Run((server, lines) =>
		{
			RunningGame.Open("EVENT_TOP");
			Assert.Equal("0", RunningGame.TextOf("txtEventPtSum"));
			Assert.Equal("イベントボール", RunningGame.TextOf("txtEventItemName"));
			Assert.True(PlayerLoop.RunUntil(() => server.Received.Contains("event/init"), 600), "event/init was not asked");
		});
	}

	[Fact]
	public void ADrawOfTheBoxGashaTakesALotOutOfTheBox()
	{
		RunningGame.Run((server, lines) =>
		{
			RunningGame.Open("EVENT_TOP");
			var top = Object.FindObjectOfType<BoxGashaEventBase>();
			Assert.True(PlayerLoop.RunUntil(() => !top.cantTransition, 600), "the box event's top stayed locked");
			Player.Host.Tap(Field<ButtonComponent>(top, "boxGashaButton"));
			Assert.True(PlayerLoop.RunUntil(() => !Syrobex.PageManager.IsProcess() && Syrobex.PageManager.Instance.currentPanelCtrl?.panelDispOpt.panelName == "EVENT_GASHA", 1200), "EVENT_GASHA did not open");
			Assert.Equal("10/10", RunningGame.TextOf("totalStockText"));

			Player.Host.Tap(Field<ButtonComponent>(Object.FindObjectOfType<EventGashaTopView>(), "oneButton"));
			Assert.True(PlayerLoop.RunUntil(() => server.Received.Contains("event/gacha/box/roll"), 600), "the draw was not sent");
			PlayerLoop.RunFrames(60);
			Player.Host.Tap(Field<ButtonComponent>(Object.FindObjectOfType<EventGashaResultView>(), "closeButton"));
			PlayerLoop.RunFrames(30);

			Assert.Equal("9/10", RunningGame.TextOf("totalStockText"));
			Assert.Equal(29, server.FindUser(LoginManager.GetUuid()).eventItems[810001]);
		});
	}

	[Fact]
	public void TheDiceMovesThePieceAsFarAsTheServerThrew()
	{
		RunningGame.Run((server, lines) =>
		{
			var panel = RunningGame.Open("SUGOROKU_TOP");
			PlayerLoop.RunFrames(120);
			Player.Host.Tap(Field<ButtonComponent>(panel, "diceButton"));
			Assert.True(PlayerLoop.RunUntil(() => server.Received.Contains("event/002/dice"), 600), "the dice was not thrown");
			PlayerLoop.RunFrames(600);

			var user = server.FindUser(LoginManager.GetUuid());
			Assert.Equal(49, user.ap);
			Assert.Equal(user.sugoroku[2].cell, Field<int>(Object.FindObjectOfType<SugorokuMapView>(), "pos"));
			Assert.InRange(user.sugoroku[2].cell, 1, 6);
		});
	}

	static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
	}
}
