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
		RunningGame.Run((server, lines) =>
		{
			Assert.Contains("  api auth/login/ answered by the server stand-in", lines);
			Assert.Contains(lines, l => l.StartsWith("page TITLE opened by PageManager"));

			var user = server.FindUser(LoginManager.GetUuid());
			Assert.Equal(user.userId, LoginManager.GetUserid());
			Assert.Equal("HOME_TOP", Syrobex.PageManager.Instance.currentPanelCtrl.panelDispOpt.panelName);
			Assert.Equal(user.rank.ToString(), RunningGame.TextOf("txtRank"));
			Assert.Equal(user.name, Cache.user.param.nickName);

			// The fade root with no ChatFade (fade 4): the splash's load, its downloads still running, waits for them with no fade.
			var pages = Syrobex.PageManager.Instance;
			UnityEngine.Object.DestroyImmediate(RunningGame.Field<UnityEngine.GameObject>(pages, "m_FadeRoot").GetComponentInChildren<Syrobex.ChatFade>(true).gameObject);
			RunningGame.Field<System.Collections.Generic.Dictionary<int, Syrobex.FadeBase>>(pages, "m_CreatedFade").Remove(4);
			var splash = new UnityEngine.GameObject("splash");
			splash.SetActive(false);
			var load = (System.Collections.IEnumerator)typeof(SplashPanelController).GetMethod("Load", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(splash.AddComponent<SplashPanelController>(), null);
			Assert.True(load.MoveNext());
		});
	}
}
