// Stand-in for the Unity engine: AudioClip, AudioSource, AudioSettings and the mixer group. Nothing
// is heard: a clip keeps its samples and length, and a source keeps its settings and its playback
// position on the DSP clock (AudioSettings.dspTime, which runs with the player loop's real time).
// A source plays from Play (or a scheduled start) until Stop, its scheduled end, or until the clip's
// length has passed (a clip of length 0 plays for the frame it started); a looping one until Stop.
using System;
using System.Text;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }

	public static class AudioSettings
	{
		public static double dspTime => Time.realtimeSinceStartup;
	}

	public sealed class AudioClip : Object
	{
		float[] m_Data;

		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; }
		public float length => frequency > 0 ? (float)samples / frequency : 0f;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, m_Data = new float[lengthSamples * channels] };
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			Array.Copy(data, 0, m_Data, offsetSamples * channels, Math.Min(data.Length, m_Data.Length - offsetSamples * channels));
			return true;
		}

		public bool UnloadAudioData() { return true; }

		/// <summary>A clip for a sound file: samples and rate read from a WAV header; other formats are not decoded (length 0).</summary>
		internal static AudioClip FromFile(string name, byte[] bytes)
		{
			var clip = new AudioClip { name = name };
			if (bytes == null || bytes.Length < 12 || Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF" || Encoding.ASCII.GetString(bytes, 8, 4) != "WAVE") return clip;
			int blockAlign = 0;
			for (int i = 12; i + 8 <= bytes.Length; i += 8 + BitConverter.ToInt32(bytes, i + 4))
			{
				var id = Encoding.ASCII.GetString(bytes, i, 4);
				if (id == "fmt ") { clip.channels = BitConverter.ToInt16(bytes, i + 10); clip.frequency = BitConverter.ToInt32(bytes, i + 12); blockAlign = BitConverter.ToInt16(bytes, i + 20); }
				else if (id == "data" && blockAlign > 0) { clip.samples = BitConverter.ToInt32(bytes, i + 4) / blockAlign; break; }
			}
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		[NonSerialized] bool m_Playing, m_Paused;
		[NonSerialized] float m_Pos;
		[NonSerialized] double m_At, m_End = double.MaxValue;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool bypassEffects { get; set; }
		public float spatialBlend { get; set; }
		public float panStereo { get; set; }
		public float dopplerLevel { get; set; } = 1f;
		public float spread { get; set; }
		public int priority { get; set; } = 128;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }
		public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

		/// <summary>Seconds played since the position was last set, up to the scheduled end.</summary>
		float Position
		{
			get
			{
				if (!m_Playing || m_Paused) return m_Pos;
				var played = Math.Max(0.0, Math.Min(AudioSettings.dspTime, m_End) - m_At);
				return m_Pos + (float)played * pitch;
			}
		}

		public bool isPlaying => m_Playing && !m_Paused && AudioSettings.dspTime < m_End && (loop || clip == null || Position <= clip.length);

		public float time
		{
			get { var p = Position; return clip != null && clip.length > 0f ? (loop ? p % clip.length : Math.Min(p, clip.length)) : 0f; }
			set { m_Pos = value; m_At = AudioSettings.dspTime; }
		}

		public int timeSamples
		{
			get => clip != null ? (int)(time * clip.frequency) : 0;
			set => time = clip != null && clip.frequency > 0 ? (float)value / clip.frequency : 0f;
		}

		public void Play() { PlayScheduled(AudioSettings.dspTime); }

		public void PlayScheduled(double time)
		{
			if (isPlaying) m_Pos = 0f;
			m_Playing = true;
			m_Paused = false;
			m_At = time;
			m_End = double.MaxValue;
		}

		public void SetScheduledStartTime(double time) { m_Pos = Position; m_At = time; }

		public void SetScheduledEndTime(double time) { m_End = time; }

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		public void Stop() { m_Playing = m_Paused = false; m_Pos = 0f; }

		public void Pause() { m_Pos = Position; m_Paused = true; }

		/// <summary>The samples being played: silence.</summary>
		public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }
}
