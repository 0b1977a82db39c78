// Stand-in for UnityEngine (Unity 4.6 API): audio data holders with timed playback.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
	}

	// Playback time runs on game time (Time.time); a clip of length 0 ends after the frame it started in.
	public sealed class AudioSource : Behaviour
	{
		bool _playing, _paused;
		float _start, _pausedAt;
		int _frame;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public int priority = 128;

		float Length { get { return clip != null ? clip.length : 0f; } }
		/// <summary>
		/// Pitch never changes elapsed time here, whereas in Unity a pitch of 2 ends a clip in half
		/// its length.
		/// </summary>
		float Elapsed { get { return _paused ? _pausedAt : Time.time - _start; } }

		public bool isPlaying
		{
			get
			{
				if (!_playing || _paused) return false;
				if (loop) return true;
				return Length > 0f ? Elapsed < Length : Time.frameCount == _frame;
			}
		}

		public float time
		{
			get { if (!_playing) return 0f; float e = Elapsed; return Length > 0f ? (loop ? e % Length : Mathf.Min(e, Length)) : 0f; }
			set { if (_paused) _pausedAt = value; else _start = Time.time - value; }
		}

		public void Play()
		{
			if (clip == null) return;
			float from = _paused ? _pausedAt : 0f;
			_playing = true; _paused = false;
			_start = Time.time - from;
			_frame = Time.frameCount;
		}

		public void Play(ulong delay) { Play(); _start += delay / 44100f; }
		/// <summary>Stand-in only: the clips given to PlayOneShot, in order.</summary>
		public readonly System.Collections.Generic.List<AudioClip> oneShots = new System.Collections.Generic.List<AudioClip>();
		/// <summary>
		/// Records the clip only and ignores volumeScale, whereas Unity plays it once over the
		/// current sound.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { if (clip != null) oneShots.Add(clip); }
		public void Stop() { _playing = false; _paused = false; }
		public void Pause() { if (isPlaying) { _pausedAt = Elapsed; _paused = true; } }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
