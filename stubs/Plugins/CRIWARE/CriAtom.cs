// Stand-in for CRIWARE ADX2 (CRI Atom): CriAtom's cue sheet list, CriAtomCueSheet, CriAtomEx,
// CriAtomExPlayback and CriAtomExLatencyEstimator. Nothing is loaded or played: a cue sheet is its
// name and file names. The estimator has no sound device to measure, so it is done at once with a
// latency of 0 ms.
using System.Collections.Generic;
using UnityEngine;

public class CriAtomCueSheet
{
	public string name;
	public string acbFile;
	public string awbFile;
}

public class CriAtom : MonoBehaviour
{
	static readonly List<CriAtomCueSheet> cueSheets = new List<CriAtomCueSheet>();

	/// <summary>Adds the sheet, or gives the one of that name already added.</summary>
	public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile, CriFsBinder binder = null)
	{
		var sheet = GetCueSheet(name);
		if (sheet == null)
		{
			sheet = new CriAtomCueSheet { name = name, acbFile = acbFile, awbFile = awbFile };
			cueSheets.Add(sheet);
		}
		return sheet;
	}

	public static void RemoveCueSheet(string name) { cueSheets.RemoveAll(s => s.name == name); }

	public static CriAtomCueSheet GetCueSheet(string name) { return cueSheets.Find(s => s.name == name); }
}

public static class CriAtomEx
{
	/// <summary>No ACF is held by the stand-in, so there is nothing to release.</summary>
	public static void UnregisterAcf() { }
}

/// <summary>One start of a cue: what was asked to play (CriAtomSource.Started lists them).</summary>
public struct CriAtomExPlayback
{
	public readonly string cueSheet;
	public readonly string cueName;
	public readonly float volume;

	public CriAtomExPlayback(string cueSheet, string cueName, float volume)
	{
		this.cueSheet = cueSheet;
		this.cueName = cueName;
		this.volume = volume;
	}
}

public static class CriAtomExLatencyEstimator
{
	public enum Status { Stop, Processing, Done, Error }

	public struct EstimatorInfo
	{
		public Status status;
		public uint estimated_latency;
	}

	static EstimatorInfo info;

	public static void InitializeModule() { info = new EstimatorInfo { status = Status.Done, estimated_latency = 0 }; }

	public static void FinalizeModule() { info = new EstimatorInfo { status = Status.Stop }; }

	public static EstimatorInfo GetCurrentInfo() { return info; }
}
