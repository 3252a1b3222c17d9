// Stand-in for CRIWARE ADX2: CriAtomSource, the component that plays a cue of a cue sheet. It plays
// nothing but keeps cue sheet, cue name, volume, loop, pause and status, and its time (ms) runs with
// game time while it plays. A cue's length is not known without its ACB data: it is the seconds
// given in CueLengths under "sheet/cue" (0 when none is given), so a cue that does not loop reaches
// PlayEnd once its time passes that length; a looping cue plays until it is stopped.
// Started lists every Play with its cue sheet, cue name and volume, for a test to read back.
using System.Collections.Generic;
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
	public enum Status { Stop, Prep, Playing, PlayEnd, Error }

	/// <summary>Cue lengths in seconds under "sheet/cue", set by the host or a test.</summary>
	public static readonly Dictionary<string, float> CueLengths = new Dictionary<string, float>();

	/// <summary>Every Play of every source, in order.</summary>
	public static readonly List<CriAtomExPlayback> Started = new List<CriAtomExPlayback>();

	public string cueSheet = string.Empty;
	public string cueName = string.Empty;
	public bool playOnStart;
	public bool loop;
	public float volume = 1f;
	public bool androidUseLowLatencyVoicePool;

	/// <summary>Where the next Play starts, in ms; set while paused, the next unpause plays from it (as OtoCriAudoSource.Play replays after its Stop).</summary>
	public int startTime { get => start; set { start = value; replay = paused; } }
	int start;
	bool replay;

	/// <summary>Time of the current playback in ms.</summary>
	public long time { get; private set; }

	public Status status { get; private set; }

	bool paused;
	float timeMs;

	void Start()
	{
		if (playOnStart) Play();
	}

	public CriAtomExPlayback Play()
	{
		var playback = new CriAtomExPlayback(cueSheet, cueName, volume);
		Started.Add(playback);
		timeMs = startTime;
		time = startTime;
		paused = false;
		status = Status.Playing;
		return playback;
	}

	public void Stop() { status = Status.Stop; }

	public void Pause(bool sw)
	{
		if (!sw && replay) { timeMs = time = start; status = Status.Playing; }
		paused = sw;
		replay = false;
	}

	void Update()
	{
		if (status != Status.Playing || paused) return;
		timeMs += Time.deltaTime * 1000f;
		time = (long)timeMs;
		if (!loop)
		{
			CueLengths.TryGetValue(cueSheet + "/" + cueName, out var length);
			if (timeMs >= length * 1000f) status = Status.PlayEnd;
		}
	}
}
