using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The Android bindings against the device stand-in; one class, so the device's settings are not shared between tests at once.</summary>
public class AndroidTests
{
	public AndroidTests()
	{
		AndroidJavaObject.Calls.Clear();
		OpenSLSound.Loaded.Clear();
		OpenSLSound.Played.Clear();
	}

	[Fact]
	public void SoundEffectIsLoadedOnceAndPlayedWithItsVolume()
	{
		// As OtoGameSeAndroid does: init for its sounds, load each by key, play by key.
		AndroidBinding.InitAndroidSe(8);
		AndroidBinding.LoadOpenSLSe("GREAT", "temp/se_great.ogg");
		AndroidBinding.LoadOpenSLSe("GREAT", "temp/other.ogg");
		AndroidBinding.PlayOpenSLSe("GREAT", 0.8f);
		AndroidBinding.PlayOpenSLSe("GREAT", 0f);
		AndroidBinding.LoadAndroidSe("TAP", "temp/se_tap.ogg");
		AndroidBinding.LoadAndroidSe("TAP", "temp/se_tap.ogg");
		AndroidBinding.PlayAndroidSe("TAP", 0.5f);
		AndroidBinding.PlayAndroidSe("TAP", 0f);

		Assert.Equal("temp/se_great.ogg", OpenSLSound.Loaded["GREAT"]);
		Assert.Equal(new[] { ("GREAT", 0.8f) }, OpenSLSound.Played);
		var pool = AndroidJavaObject.Calls.Where(c => c.className == "com.UnityAPI.Sound.SoundPoolController").Select(c => c.member + " " + string.Join(",", c.args)).ToArray();
		Assert.Equal(new[] { "<init> ", "Init 8", "LoadSe TAP,temp/se_tap.ogg", "PlaySe TAP,0.5" }, pool);

		AndroidBinding.DeleteAndroidSe();
		Assert.Empty(OpenSLSound.Loaded);
		Assert.Equal("Deleat", AndroidJavaObject.Calls.Last().member);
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
	public void BatteryManagerReportsTheDeviceBattery()
	{
		AndroidJavaObject.BatteryLevel = 42;
		AndroidJavaObject.PluggedStatus = 2;

		Assert.Equal(42, BatteryManager.GetBatteryInfo());
		Assert.Equal(2, BatteryManager.GetPluggedStatus());
		AndroidJavaObject.BatteryLevel = 100;
		AndroidJavaObject.PluggedStatus = 0;
	}

	/// <summary>AndroidUtil reads the level once a process; zeroing its cache reads the device again, as a new process would.</summary>
	static void SetApiLevel(int level)
	{
		AndroidJavaObject.SdkInt = level;
		typeof(AndroidUtil).GetField("_apiLevel", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
	}
}
