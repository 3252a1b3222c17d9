using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Android bindings against the device stand-in; one class, so the device's settings are not shared between tests at once.</summary>
[Collection("PlayerLoop")]
public class AndroidTests
{
	public AndroidTests()
	{
		AndroidJavaObject.Calls.Clear();
		OpenSLSound.Loaded.Clear();
		OpenSLSound.Played.Clear();
	}

	[Fact]
	public void RhythmGameSoundEffectsAreLoadedOnceAndPlayedWithTheirVolume()
	{
		PlayerLoop.Reset();
		// The rhythm game's sound effects on Android: all loaded at start, a tap plays its judgement's sound.
		var se = new OtoGameSeAndroid(ScriptableObject.CreateInstance<OtoStageConf>());
		string folder = DEFINE_FILE.TEMP_PATH + DEFINE_FILE.RESOURCE_DIRS[DEFINE_FILE.RESOURCE_TYPE.MUSIC_SE] + "temp/";
		Assert.Equal(8, OpenSLSound.Loaded.Count);
		Assert.Equal(folder + "SE_Tap_Perfect.wav", OpenSLSound.Loaded["GREAT"]);
		Assert.Equal(folder + "SE_Tap_Miss.wav", OpenSLSound.Loaded["MISS"]);

		se.PlayTapSe(OtoJudge.QUALITY.JUST_PERFECT, 0.8f);
		se.PlayTapSe(OtoJudge.QUALITY.MISS, 0.8f);
		se.PlayTapSe(OtoJudge.QUALITY.GOOD, 0f);
		se.PlaySe(OtoGameSe.SE_TYPE.TAP, 0f);
		Assert.Equal(new[] { ("GREAT", 0.8f), ("MISS", 0.4f) }, OpenSLSound.Played);

		// A second stage loads them anew once the first stage's are released.
		se.DeleteSe();
		Assert.Empty(OpenSLSound.Loaded);
		new OtoGameSeAndroid(ScriptableObject.CreateInstance<OtoStageConf>());
		Assert.Equal(8, OpenSLSound.Loaded.Count);
	}

	[Fact]
	public void StorageChecksNeedPermissionOnlyBelowApiLevel19()
	{
		AndroidJavaObject.ExternalStorageState = "mounted_ro";
		AndroidJavaObject.GrantedPermissions.Add("android.permission.WRITE_EXTERNAL_STORAGE");
		SetApiLevel(18);
		Assert.False(AndroidUtil.writeableExternalStorage);
		Assert.True(AndroidUtil.readableExternalStorage);
		Assert.Contains(AndroidJavaObject.Calls, c => c.member == "checkPermission");

		AndroidJavaObject.GrantedPermissions.Clear();
		AndroidJavaObject.ExternalStorageState = "mounted";
		Assert.False(AndroidUtil.writeableExternalStorage);
		Assert.False(AndroidUtil.readableExternalStorage);

		AndroidJavaObject.ExternalStorageState = "removed";
		SetApiLevel(30);
		Assert.True(AndroidUtil.writeableExternalStorage);
		Assert.True(AndroidUtil.readableExternalStorage);
		AndroidJavaObject.ExternalStorageState = "mounted";
	}

	[Fact]
	public void HeaderShowsTheDeviceBatteryAndFollowsIt()
	{
		PlayerLoop.Reset();
		AndroidJavaObject.BatteryLevel = 42;
		AndroidJavaObject.PluggedStatus = 2;
		var header = Object.Instantiate(Resources.Load<HeaderDataView>("Prefabs/Header/HeaderDataView"));
		var gauge = Field<Image>(header, "imgBatteryGauge");
		var charge = Field<Image>(header, "imgBatteryCharge");

		// What the header controller calls when a page updates the header.
		header.HeaderDataSetting();
		Assert.Equal(0.42f, gauge.fillAmount);
		Assert.Equal(Color.white, gauge.color);
		Assert.True(charge.gameObject.activeSelf);

		// The header polls the device once a second: unplugged at 15 %, the gauge turns to the low colour.
		AndroidJavaObject.BatteryLevel = 15;
		AndroidJavaObject.PluggedStatus = 0;
		PlayerLoop.RunFrames(30);
		Assert.Equal(0.42f, gauge.fillAmount);
		Assert.True(PlayerLoop.RunUntil(() => gauge.fillAmount == 0.15f, 60));
		Assert.Equal(Color.red, gauge.color);
		Assert.False(charge.gameObject.activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
		AndroidJavaObject.BatteryLevel = 100;
	}

	static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
	}

	/// <summary>AndroidUtil reads the level once a process; zeroing its cache reads the device again, as a new process would.</summary>
	static void SetApiLevel(int level)
	{
		AndroidJavaObject.SdkInt = level;
		typeof(AndroidUtil).GetField("_apiLevel", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
	}
}
