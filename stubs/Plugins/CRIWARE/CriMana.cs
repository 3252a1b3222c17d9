// Stand-in for CRIWARE Sofdec2 (CRI Mana): CriMana.Player and CriManaMovieControllerForUI. No movie
// is decoded or shown: Play makes the player Playing, and as it has no frames to show it reaches
// PlayEnd on the controller's next Update (Stop ends it sooner). Player.Played lists the movie
// files played, for a test to read back.
using System.Collections.Generic;
using UnityEngine;

namespace CriMana
{
	public class Player
	{
		public enum Status { Stop, Dechead, WaitPrep, Prep, Ready, Playing, PlayEnd, Error }

		public enum SetMode { New, Append, AppendRepeatedly }

		/// <summary>The movie files played, in order.</summary>
		public static readonly List<string> Played = new List<string>();

		public Status status { get; private set; }

		public float volume { get; private set; } = 1f;

		string moviePath;

		public bool SetFile(CriFsBinder binder, string moviePath, SetMode setMode = SetMode.New)
		{
			this.moviePath = moviePath;
			return true;
		}

		public void SetVolume(float volume) { this.volume = volume; }

		public void Start()
		{
			Played.Add(moviePath);
			status = Status.Playing;
		}

		public void Stop() { status = Status.Stop; }

		/// <summary>A movie with no frames to show ends on the first update after it started.</summary>
		internal void Update()
		{
			if (status == Status.Playing) status = Status.PlayEnd;
		}
	}
}

public class CriManaMovieControllerForUI : MonoBehaviour
{
	public CriMana.Player player { get; } = new CriMana.Player();

	public void Play() { player.Start(); }

	void Update() { player.Update(); }
}
