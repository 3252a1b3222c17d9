/*
 * Plays Android sound effects through two backends, an OpenSL plugin object and a Java SoundPool
 * controller reached through JNI, and also triggers device vibration. Static fields hold both
 * backends plus a list of the names loaded into each, so that InitAndroidSe must run before
 * LoadAndroidSe or PlayAndroidSe, which use soundController with no null check. The OpenSL methods
 * return quietly while that plugin is not set up. DeleteAndroidSe releases every loaded sound and
 * resets the lists, and InitAndroidSe calls it first.
 */
using UnityEngine;
using System.Collections.Generic;
public class AndroidBinding
{
    public static void vibrate(int msec)
    {
        // Gets the current activity from UnityPlayer's static field and asks it for the "vibrator"
        // system service; each JNI reference is disposed afterwards.
        AndroidJavaObject unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        AndroidJavaObject context = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
        AndroidJavaObject myVibrator = context.Call<AndroidJavaObject> ("getSystemService", "vibrator");
        myVibrator.Call ("vibrate",msec);
        myVibrator.Dispose ();
        context.Dispose ();
        unityPlayer.Dispose ();
    }
    
    /// <summary>
    /// 同時再生するSEの数を指定して、SEの再生環境を初期化する。
    /// </summary>
    /// <param name="seNum">同時に利用する音の数</param>
    public static void InitAndroidSe(int seNum)
    {
		// Runs first so sounds from an earlier init are released and their names dropped. Each
		// backend is created only while its field is null.
		DeleteAndroidSe();
        if (soundOpenSL == null)
        {
            loadedOpenSLSeList = new List<string>();
            soundOpenSL = OpenSLSound.SetupPlugin ();
        }
        if (soundController == null)
        {
            loadedSoundControllSeList = new List<string>();
            soundController = new AndroidJavaObject ("com.UnityAPI.Sound.SoundPoolController");
            soundController.Call ("Init", seNum);
        }
    }
    /// <summary>
    /// 名前付けして、音を読み込む。
    /// </summary>
    public static void LoadAndroidSe(string name,string path)
    {
        // The name is the key: loading a known name again with another path is skipped.
        if (!loadedSoundControllSeList.Contains(name))
        {
            soundController.Call ("LoadSe", name, path);
            loadedSoundControllSeList.Add(name);
        }
    }
    /// <summary>
    /// 名前付けして、音を読み込む。
    /// </summary>
    public static void LoadOpenSLSe(string name, string path)
    {
        if (soundOpenSL == null)
        {
            return;
        }
        if (!loadedOpenSLSeList.Contains(name))
        {
            soundOpenSL.LoadSE(name, path);
            loadedOpenSLSeList.Add(name);
        }
    }
    /// <summary>
    /// 音を再生する。
    /// </summary>
    public static void PlayAndroidSe(string name,float volume)
    {
        // A volume of zero or less skips the Java call entirely.
        if (volume > 0)
        {
            soundController.Call ("PlaySe", name, volume);
        }
    }
    /// <summary>
    /// 音を再生する。
    /// </summary>
    public static void PlayOpenSLSe(string name, float volume)
    {
        if (soundOpenSL == null)
        {
            return;
        }
        if (volume > 0)
        {
            soundOpenSL.PlaySE(name,volume);
        }
    }

    /// <summary>
    /// 音を解放する。
    /// </summary>
    public static void ReleaseOpenSLSe(string name)
    {
        if (soundOpenSL == null)
        {
            return;
        }
        soundOpenSL.ReleaseSE(name);
        // The name is removed from the list only after the plugin has been asked to release it.
        if(loadedOpenSLSeList != null && loadedOpenSLSeList.Contains(name))
        {
            loadedOpenSLSeList.Remove(name);
        }
    }

    public static void DeleteAndroidSe()
    {
        Debug.Log("DeletesoundOpenSL");
        if (soundOpenSL != null)
        {
            foreach (string name in loadedOpenSLSeList)
            {
                soundOpenSL.ReleaseSE(name);
            }
            // A new list replaces the old one after the loop, so the list is not changed while it
            // is being iterated.
            loadedOpenSLSeList = new List<string>();
        }
        Debug.Log("DeletesoundController");
        if (soundController != null)
        {
            // The name list is reset after this call, so later loads go to the controller again.
            soundController.Call("Deleat");
            loadedSoundControllSeList = new List<string>();
        }
    }

    private static OpenSLSound soundOpenSL = null;
    private static List<string> loadedOpenSLSeList = new List<string>();
    private static List<string> loadedSoundControllSeList = new List<string>();
    private static AndroidJavaObject soundController;


}
