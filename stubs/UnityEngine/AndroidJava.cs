// Stand-in for the Unity engine: AndroidJavaObject and AndroidJavaClass, the bridge to the Android
// device's Java classes. No device is behind it: the classes the game reaches answer plainly from
// settings a host or a test sets (API level, storage state, granted permissions, battery), the
// activity's folders are folders under the run folder, a StatFs measures the real disk, and the
// SoundPool controller, the vibrator and other calls without an answer are only recorded. Calls lists
// every construction ("<init>"), method call and field read (class name, member, arguments).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>android.os.Build$VERSION.SDK_INT (34 = Android 14) and the app's targetSdkVersion.</summary>
		public static int SdkInt { get; set; } = 34;
		public static int TargetSdkVersion { get; set; } = 34;
		/// <summary>Environment.getExternalStorageState ("mounted", "mounted_ro", "removed" ...) and isExternalStorageEmulated.</summary>
		public static string ExternalStorageState { get; set; } = "mounted";
		public static bool ExternalStorageEmulated { get; set; } = true;
		/// <summary>The permissions granted to the app, e.g. "android.permission.WRITE_EXTERNAL_STORAGE".</summary>
		public static readonly HashSet<string> GrantedPermissions = new HashSet<string>();
		/// <summary>The battery plug-in's answers: remaining percent, and 0 unplugged, 1 AC, 2 USB.</summary>
		public static int BatteryLevel { get; set; } = 100;
		public static int PluggedStatus { get; set; }
		public static readonly List<(string className, string member, object[] args)> Calls = new List<(string, string, object[])>();

		const int BlockSize = 4096;

		readonly string className;
		readonly object[] ctorArgs;
		/// <summary>What a returned object stands for: a java.io.File's path.</summary>
		readonly string value;

		public AndroidJavaObject(string className, params object[] args) : this(className, null, args ?? new object[1])
		{
			Record("<init>", ctorArgs);
		}

		private protected AndroidJavaObject(string className, string value, object[] args)
		{
			this.className = className;
			this.value = value;
			ctorArgs = args;
		}

		public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return As<T>(Invoke(methodName, args)); }
		public T CallStatic<T>(string methodName, params object[] args) { return As<T>(Invoke(methodName, args)); }
		public T Get<T>(string fieldName) { return As<T>(Invoke(fieldName, new object[0])); }
		public T GetStatic<T>(string fieldName) { return As<T>(Invoke(fieldName, new object[0])); }

		/// <summary>Releases the Java reference; the stand-in holds none.</summary>
		public void Dispose() { }

		static T As<T>(object v) { return v == null ? default : v is T t ? t : (T)Convert.ChangeType(v, typeof(T)); }

		void Record(string member, object[] args) { Calls.Add((className, member, args)); }

		static AndroidJavaObject Of(string className, string value = null) { return new AndroidJavaObject(className, value, new object[0]); }

		/// <summary>A folder under the run folder as a java.io.File (made, as Android makes the app's folders); null for an external folder while storage is not mounted.</summary>
		static AndroidJavaObject Dir(string path, bool external)
		{
			if (external && ExternalStorageState != "mounted") return null;
			var dir = Path.Combine(Application.RunFolder, path);
			Directory.CreateDirectory(dir);
			return Of("java.io.File", dir);
		}

		object Invoke(string member, object[] args)
		{
			// Unity passes a null argument array as one null argument.
			args = args ?? new object[1];
			Record(member, args);
			switch (member)
			{
				case "SDK_INT": return SdkInt;
				case "currentActivity": return Of("com.unity3d.player.UnityPlayerActivity");
				case "getSystemService": return Of((string)args[0] == "vibrator" ? "android.os.Vibrator" : (string)args[0]);
				case "getApplicationInfo": return Of("android.content.pm.ApplicationInfo");
				case "targetSdkVersion": return TargetSdkVersion;
				case "getFilesDir": return Dir("internal/files", false);
				case "getCacheDir": return Dir("internal/cache", false);
				case "getExternalFilesDir": return Dir("external/files", true);
				case "getExternalCacheDir": return Dir("external/cache", true);
				case "DIRECTORY_PICTURES": return "Pictures";
				case "getExternalStoragePublicDirectory": return Dir("external/public/" + args[0], true);
				case "getAbsolutePath": return value;
				case "getExternalStorageState": return ExternalStorageState;
				case "isExternalStorageEmulated": return ExternalStorageEmulated;
				case "getPackageManager": return Of("android.content.pm.PackageManager");
				case "checkSelfPermission":
					// Context.checkSelfPermission came with API 23 (Marshmallow).
					if (SdkInt < 23) throw new MissingMethodException(className, member);
					return GrantedPermissions.Contains((string)args[0]) ? 0 : -1;
				case "checkPermission": return GrantedPermissions.Contains((string)args[0]) && (string)args[1] == Application.identifier ? 0 : -1;
				case "getContentResolver": return Of("android.content.ContentResolver");
				case "getString": return (string)args[1] == "android_id" ? AndroidId() : null;
				case "getAvailableBlocksLong": return new DriveInfo((string)ctorArgs[0]).AvailableFreeSpace / BlockSize;
				case "getAvailableBlocks": return (int)Math.Min(int.MaxValue, new DriveInfo((string)ctorArgs[0]).AvailableFreeSpace / BlockSize);
				case "getBlockSizeLong": return (long)BlockSize;
				case "getBlockSize": return BlockSize;
				case "GetBatteryRemaining": return BatteryLevel;
				case "GetPluggedStatus": return PluggedStatus;
				default: return null;
			}
		}

		/// <summary>Settings.Secure.ANDROID_ID: 16 hex digits, made once for the run folder and kept there.</summary>
		static string AndroidId()
		{
			var file = Path.Combine(Application.RunFolder, "android_id");
			if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N").Substring(0, 16));
			return File.ReadAllText(file);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, null, new object[0]) { }
	}
}
