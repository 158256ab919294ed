// Stand-in for the Unity engine: AudioClip, AudioSource, AudioSettings (no sound; playback position follows the DSP clock, here the engine's clock).

namespace UnityEngine
{
	public static class AudioSettings
	{
		/// <summary>
		/// Read from Time.realtimeSinceStartup here; Unity takes it from the audio system's sample
		/// clock.
		/// </summary>
		public static double dspTime => Time.realtimeSinceStartup;
	}

	public sealed class AudioClip : Object
	{
		AudioClip() { }
		public float length { get; }
	}

	public sealed class AudioSource : Behaviour
	{
		enum State { Stopped, Playing, Paused }
		State m_State;
		double m_Start;
		float m_PausedAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public int priority { get; set; } = 128;

		float Position => (float)((AudioSettings.dspTime - m_Start) * pitch);
		bool Finished => !loop && (clip == null || Position >= clip.length);

		public bool isPlaying => m_State == State.Playing && !Finished;
		public float time
		{
			get
			{
				if (m_State == State.Paused) return m_PausedAt;
				if (m_State == State.Stopped || clip == null || Position < 0f) return 0f;
				return loop && clip.length > 0f ? Position % clip.length : System.Math.Min(Position, clip.length);
			}
		}

		public void Play()
		{
			if (clip == null) return;
			m_Start = AudioSettings.dspTime - (m_State == State.Paused ? m_PausedAt / pitch : 0f);
			m_State = State.Playing;
		}
		public void PlayDelayed(float delay) { PlayScheduled(AudioSettings.dspTime + delay); }
		public void PlayScheduled(double time)
		{
			if (clip == null) return;
			m_Start = time;
			m_State = State.Playing;
		}
		public void SetScheduledStartTime(double time) { if (m_State == State.Playing) m_Start = time; }
		public void Stop() { m_State = State.Stopped; }
		public void Pause()
		{
			if (!isPlaying) return;
			m_PausedAt = time;
			m_State = State.Paused;
		}
	}
}
