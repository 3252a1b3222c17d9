/*
 * Checks AppDebug's per-tag lowest-level filter and the log text it keeps for a log screen. The
 * test restores the shared static filter and buffers afterwards.
 */
using Xunit;

public class AppDebugTests
{
	[Fact]
	public void TagsAreFilteredByTheirLowestLevelAndKeptForTheLogScreen()
	{
		AppDebug.filter["AppData"] = AppDebug.LogLevel.Warning;
		AppDebug.filter["Todo"] = AppDebug.LogLevel.None;
		try
		{
			Assert.False(AppDebug.IsLog("AppData", AppDebug.LogLevel.Log));
			Assert.True(AppDebug.IsLog("AppData", AppDebug.LogLevel.Error));
			// A tag with no filter entry logs at every level.
			Assert.True(AppDebug.IsLog("Async", AppDebug.LogLevel.Log));
			Assert.False(AppDebug.IsLog("Todo", AppDebug.LogLevel.Error));

			AppDebug.Log("dump", "AppData");
			AppDebug.LogWarning("slow", "AppData");
			AppDebug.LogError("broken", AppDebug.FILTER.Develop);
			AppDebug.Log("untagged");
			AppDebug.LogError("never", "Todo");

			// Only the warning line remains for AppData, because the Log line is below the tag's
			// Warning level.
			Assert.Equal("[AppData] slow", AppDebug.GetLogText(AppDebug.LogLevel.Log, "AppData"));
			// Other tests may log under Develop at the same time, so only these lines are looked for.
			Assert.Contains("[Develop] untagged", AppDebug.GetLogText(AppDebug.LogLevel.Log, AppDebug.DEVELOP_TAG));
			Assert.Contains("[Develop] broken", AppDebug.GetLogText(AppDebug.LogLevel.Warning, "Develop"));
			Assert.DoesNotContain("untagged", AppDebug.GetLogText(AppDebug.LogLevel.Warning, "Develop"));
			Assert.Equal(string.Empty, AppDebug.GetLogText(AppDebug.LogLevel.Log, "Todo"));

			AppDebug.ResetLogText("AppData");
			Assert.Equal(string.Empty, AppDebug.GetLogText(AppDebug.LogLevel.Log, "AppData"));
		}
		finally
		{
			// The filter and buffers are static, so they are cleared even when an assertion fails,
			// and other tests don't see this test's settings.
			AppDebug.filter.Clear();
			AppDebug.ResetLogText("AppData");
			AppDebug.ResetLogText("Develop");
		}
	}
}
