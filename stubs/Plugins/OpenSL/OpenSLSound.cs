// Stand-in for the OpenSL ES sound plug-in (OpenSLSound, Android low-latency sound effects). It
// plays nothing: Loaded holds the sounds loaded (name to path) and Played each play of a loaded
// sound with its volume, for a test to read back.
using System.Collections.Generic;

public class OpenSLSound
{
	public static readonly Dictionary<string, string> Loaded = new Dictionary<string, string>();
	public static readonly List<(string name, float volume)> Played = new List<(string, float)>();

	public static OpenSLSound SetupPlugin() { return new OpenSLSound(); }

	public void LoadSE(string name, string path) { Loaded[name] = path; }

	public void PlaySE(string name, float volume)
	{
		if (Loaded.ContainsKey(name)) Played.Add((name, volume));
	}

	public void ReleaseSE(string name) { Loaded.Remove(name); }
}
