// Stand-in for the Unity engine: ParticleSystem and its renderer. No particle is simulated: Play
// starts the system, which is alive for the frame it started; a looping one (main.loop) stays alive
// until Stop. The modules (main, emission) write through to the system as Unity's do.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		[System.NonSerialized] bool m_Playing;
		[System.NonSerialized] int m_PlayFrame = -1;
		bool m_Loop;
		Color m_StartColor = Color.white;
		bool m_Emission = true;
		bool m_PlayOnAwake = true;

		public struct MinMaxGradient
		{
			public Color color { get; set; }
			public MinMaxGradient(Color color) { this.color = color; }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}

		public struct MainModule
		{
			readonly ParticleSystem m_System;
			internal MainModule(ParticleSystem system) { m_System = system; }
			public bool loop { get => m_System.m_Loop; set => m_System.m_Loop = value; }
			public bool playOnAwake { get => m_System.m_PlayOnAwake; set => m_System.m_PlayOnAwake = value; }
			public MinMaxGradient startColor { get => m_System.m_StartColor; set => m_System.m_StartColor = value.color; }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem m_System;
			internal EmissionModule(ParticleSystem system) { m_System = system; }
			public bool enabled { get => m_System.m_Emission; set => m_System.m_Emission = value; }
		}

		public MainModule main => new MainModule(this);
		public EmissionModule emission => new EmissionModule(this);

		public bool isPlaying => m_Playing && (m_Loop || Time.frameCount <= m_PlayFrame);
		public bool isStopped => !isPlaying;

		public void Play() { Play(true); }
		public void Play(bool withChildren) { m_Playing = true; m_PlayFrame = Time.frameCount; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { m_Playing = false; }
		/// <summary>Emits particles at once: nothing is simulated, so none stays alive.</summary>
		public void Emit(int count) { }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { }
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren) { return isPlaying; }
	}

	public class ParticleSystemRenderer : Renderer { }
}
