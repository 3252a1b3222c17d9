// Stand-in for the Spine runtime (spine-unity): SkeletonAnimation and its AnimationState with the
// TrackEntry of each track. No skeleton is loaded or drawn, so an animation has no length: one that
// does not loop completes (its Complete event fires) on the first update after it was set; a looping
// one stays on its track.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class TrackEntry
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);

		public event TrackEntryDelegate Complete;

		internal string animationName;
		internal bool loop;
		internal bool completed;

		internal void Update()
		{
			if (loop || completed) return;
			completed = true;
			Complete?.Invoke(this);
		}
	}

	public class AnimationState
	{
		readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			var entry = new TrackEntry { animationName = animationName, loop = loop };
			tracks[trackIndex] = entry;
			return entry;
		}

		/// <summary>Mixes the track out to no animation (the mix takes no time here).</summary>
		public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration) { return SetAnimation(trackIndex, "<empty>", false); }

		internal void Update()
		{
			foreach (var entry in new List<TrackEntry>(tracks.Values)) entry.Update();
		}
	}
}

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		[System.NonSerialized] Spine.AnimationState mState;

		public Spine.AnimationState state => mState ??= new Spine.AnimationState();

		void Update() { state.Update(); }
	}
}
