/*
 * Wraps Android Java calls made through Unity's JNI bridge to get the OS API level, the target
 * SDK, storage permission and mount state, and the app's internal and external directory paths.
 * Most queries go through processActivity, which borrows the current UnityPlayer activity for the
 * length of one callback. Path lookups also go through getPath, which turns a returned Java File
 * into an absolute path string. Values are cached in static fields on first success, and the
 * external paths are looked up only when writeableExternalStorage allows it. GetLog joins the
 * state and path values into one text block.
 */
using System;
using UnityEngine;

/// <summary>
/// Api lv19以上では外部ストレージの書き込みに__WRITE_EXTERNAL_STORAGE__不要。
/// 逆に言えばそれ未満だと書き込みチェックが必要。
/// </summary>
public static class AndroidUtil {

    /// <summary>
    /// API lv 19 = Android 4.4 KitKat。
    /// </summary>
    const int VERSION_CODE_K = 19;

    /// <summary>
    /// API lv 23 = Android 6.0 Marshmallow。
    /// </summary>
    const int VERSION_CODE_M = 23;

    /// <summary>
    /// Androidにおいて PERMISSION_GRANTED はこの値。
    /// </summary>
    const int PERMISSION_GRANTED = 0;

    /// <summary>
    /// キャッシュ。
    /// </summary>
    static string _internalCachePath = null;
    static string _externalFilesPath = null;
    static string _externalCachePath = null;

    /// <summary>
    /// キャッシュ用。
    /// </summary>
    static int _apiLevel = 0;
    /// <summary>
    /// Zero stands for "not yet read". SDK_INT is never zero on a device, so the Java query runs
    /// once and later reads return the cached value.
    /// </summary>
    public static int apiLevel
    {
        get
        {
            if (_apiLevel == 0)
            {
                using (AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION"))
                {
                    _apiLevel = version.GetStatic<int>("SDK_INT");
                }
            }
            return _apiLevel;
        }
    }

    /// <summary>
    /// キャッシュ用。
    /// </summary>
    static int _targetSdkVersion = 0;
    public static int targetSdkVersion
    {
        get
        {
            // If the Java field itself holds zero, the cache never fills and every read queries
            // the activity again.
            if (_targetSdkVersion == 0)
            {
                processActivity((activity) =>
                {
                    using (AndroidJavaObject applicationInfo = activity.Call<AndroidJavaObject>("getApplicationInfo"))
                    {
                        _targetSdkVersion = applicationInfo.Get<int>("targetSdkVersion");
                    }
                });
            }
            return _targetSdkVersion;
        }
    }

    /// <summary>
    /// 外部ストレージ書き込み可能か。
    /// </summary>
    public static bool writeableExternalStorage
    {
        get
        {
            // Api lv 19 以上はパーミッションチェック不要。
            if (AndroidUtil.apiLevel >= VERSION_CODE_K)
            {
                return true;
            }

            // そうでない場合はパーミッションチェックが必要。
            if (AndroidUtil.getExternalStorageState() == "mounted" &&
                AndroidUtil.checkSelfPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE)) {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 外部ストレージ読み込み可能か。
    /// </summary>
    public static bool readableExternalStorage
    {
        get
        {
            // Api lv 19 以上はパーミッションチェック不要。
            if (apiLevel >= VERSION_CODE_K)
            {
                return true;
            }

            var state = AndroidUtil.getExternalStorageState();

            // そうでない場合はパーミッションチェックが必要。
            if (state == "mounted" || state == "mounted_ro")
            {
                if (AndroidUtil.checkSelfPermission("android.permission.READ_EXTERNAL_STORAGE") ||
                    AndroidUtil.checkSelfPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE))
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Android内部ストレージにおける アプリケーションのフォルダへのパス。 /data/data以下のそいつ。
    /// </summary>
    public static string internalFilesPath
    {
        get
        {
            // A null result from getPath leaves the cache empty, so the next read tries the Java
            // call again.
            if (_internalFilesPath == null)
            {
                _internalFilesPath = getPath((activity) =>
                    activity.Call<AndroidJavaObject>("getFilesDir")
                );
            }
            return _internalFilesPath;
        }
    }
    static string _internalFilesPath = null;

    /// <summary>
    /// Android内部ストレージにおける アプリケーションのキャッシュフォルダへのパス。 /data/data以下のそいつ。
    /// ユーザーによるキャッシュクリアが実行された場合、実行された時点で保存されていたファイルは即時削除される。
    /// </summary>
    public static string internalCachePath
    {
        get
        {
            if (_internalCachePath == null)
            {
                _internalCachePath = getPath((activity) =>
                    activity.Call<AndroidJavaObject>("getCacheDir")
                );
            }
            return _internalCachePath;
        }
    }

    /// <summary>
    /// Android外部ストレージにおける アプリケーションフォルダへのパス。 /XXX/Android/data/ 以下のそいつ。
    /// アプリアンインストールするまで削除されないし、ユーザーからアクセスしやすくしたりもできる。
    /// </summary>
    public static string externalFilesPath
    {
        get
        {
            // The path is cached only after a non-null lookup. While storage is not writable this
            // returns null and asks again on every read.
            if (_externalFilesPath == null && AndroidUtil.writeableExternalStorage)
            {
                _externalFilesPath = getPath((activity) =>
                    activity.Call<AndroidJavaObject>("getExternalFilesDir", null)
                );
            }
            return _externalFilesPath;
        }
    }

    /// <summary>
    /// Android外部ストレージにおける アプリケーションのキャッシュフォルダへのパス。 /XXX/Android/data/ 以下のそいつ。
    /// ユーザーによるキャッシュクリアが実行された場合、実行された時点で保存されていたファイルは即時削除される。
    /// </summary>
    public static string externalCachePath
    {
        get
        {
            if (_externalCachePath == null && AndroidUtil.writeableExternalStorage)
            {
                _externalCachePath = getPath((activity) =>
                    activity.Call<AndroidJavaObject>("getExternalCacheDir")
                );
            }
            return _externalCachePath;
        }
    }

    /// <summary>
    /// 許可の外枠処理。
    /// </summary>
    public static bool checkSelfPermission(AndroidPermission permission)
    {
        // Builds the full permission name from the enum member name. For example,
        // WRITE_EXTERNAL_STORAGE becomes "android.permission.WRITE_EXTERNAL_STORAGE".
        return AndroidUtil.checkSelfPermission("android.permission." + permission.ToString());
    }

    /// <summary>
    /// 許可をチェック。
    /// </summary>
    public static bool checkSelfPermission(string permission)
    {
        bool result = false;

        // From level 23 on, the permission is checked on the activity itself. Older levels ask the
        // PackageManager for this app's package, named by Application.identifier. processActivity
        // runs its callback synchronously, so result is set before it is returned.
        if (apiLevel >= VERSION_CODE_M)
        {
            processActivity((activity) =>
            {
                result = activity.Call<int>("checkSelfPermission", permission) == PERMISSION_GRANTED;
            });
        }
        else
        {
            processActivity((activity) =>
            {
                using (AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager"))
                {
                    result = packageManager.Call<int>("checkPermission", permission, Application.identifier) == PERMISSION_GRANTED;
                }
            });
        }
        return result;
    }

    /// <summary>
    /// 外部ストレージを使用できる状態か取得。
    /// </summary>
    public static string getExternalStorageState()
    {
        using (AndroidJavaClass environment = new AndroidJavaClass("android.os.Environment"))
        {
            return environment.CallStatic<string>("getExternalStorageState");
        }
    }

    /// <summary>
    /// 外部ストレージがエミュレートかどうか。
    /// </summary>
    public static bool isExternalStorageEmulated()
    {
        using (AndroidJavaClass environment = new AndroidJavaClass("android.os.Environment"))
        {
            return environment.CallStatic<bool>("isExternalStorageEmulated");
        }
    }

    /// <summary>
    /// カレントアクティビティを取得して処理する。
    /// </summary>
    static void processActivity(System.Action<AndroidJavaObject> func)
    {
        // Both the class handle and the activity reference are disposed when the callback returns,
        // so the callback must not keep the activity object beyond its own run.
        using (AndroidJavaClass unityActivityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = unityActivityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                func(activity);
            }
        }
    }

    /// <summary>
    /// Runs func against the current activity and returns the File's absolute path. It returns null
    /// if func yields null, which the using block accepts.
    /// </summary>
    static string getPath(Func<AndroidJavaObject, AndroidJavaObject> func)
    {
        string path = null;
        processActivity((activity) =>
        {
            using (AndroidJavaObject file = func(activity))
            {
                if (file != null)
                {
                    path = file.Call<string>("getAbsolutePath");
                }
            }
        });
        return path;
    }

    public static string GetLog()
    {
        // Each value is followed by a blank line. The boolean becomes "True" or "False" through
        // its default string conversion.
        string text = string.Empty;
        text += "true\n";
        text = text + AndroidUtil.getExternalStorageState() + "\n\n";
        text = text + AndroidUtil.isExternalStorageEmulated() + "\n\n";
        text = text + AndroidUtil.internalCachePath + "\n\n";
        text = text + AndroidUtil.internalFilesPath + "\n\n";
        text = text + AndroidUtil.externalCachePath + "\n\n";
        return text + AndroidUtil.externalFilesPath + "\n\n";
    }
}
