using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The start, as the Player runs it, in-process: from the Main scene through the splash, the login
/// against the server stand-in, the master data and the title to HOME_TOP opened by PageManager,
/// whose header shows the rank of the user the server created. Its own run folder, restored after.
/// </summary>
[Collection("PlayerLoop")]
public class StartTests
{
	[Fact]
	public void TheStartReachesTheHomePageWithTheServersUser()
	{
		string runDir = Environment.GetEnvironmentVariable("UNITY_RUN_DIR");
		string folder = Directory.CreateTempSubdirectory().FullName;
		Environment.SetEnvironmentVariable("UNITY_RUN_DIR", Path.Combine(folder, "game"));
		PlayerLoop.Reset();
		var server = Player.Host.StartServer(Path.Combine(folder, "server"));
		try
		{
			var lines = new List<string>();
			Assert.True(Player.Host.Run(server, 3000, "HOME_TOP", lines.Add), string.Join("\n", lines));
			Assert.Contains("  api auth/login/ answered by the server stand-in", lines);
			Assert.Contains(lines, l => l.StartsWith("page TITLE opened by PageManager"));

			var user = server.FindUser(LoginManager.GetUuid());
			Assert.Equal(user.userId, LoginManager.GetUserid());
			Assert.Equal("HOME_TOP", Syrobex.PageManager.Instance.currentPanelCtrl.panelDispOpt.panelName);
			Assert.Equal(user.rank.ToString(), UnityEngine.Object.FindObjectsOfType<Text>().Single(t => t.name == "txtRank").text);
			Assert.Equal(user.name, Cache.user.param.nickName);
		}
		finally
		{
			server.Stop();
			PlayerLoop.Reset();
			Environment.SetEnvironmentVariable("UNITY_RUN_DIR", runDir);
		}
	}
}
