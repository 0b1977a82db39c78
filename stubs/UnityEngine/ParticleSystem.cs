// Stand-in for UnityEngine (Unity 4.6 API): ParticleSystem data holder with timed playback and a kept particle array.
using System;

namespace UnityEngine
{
	// Nothing is simulated. Play runs for `duration` seconds of game time (Time.time) times
	// playbackSpeed unless `loop`; duration 0 (the default here, for blank placeholder art) ends
	// after the frame it started in.
	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
			public float size;
			public Color32 color;
			public float lifetime;
			public float startLifetime;
			public float rotation;
			public float angularVelocity;
		}

		Particle[] _particles = new Particle[0];
		int _count;
		bool _playing, _paused;
		float _start, _pausedAt;
		int _frame;

		public float duration { get; set; }
		public bool loop;
		public bool playOnAwake;
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public float startDelay;
		public float startLifetime = 5f;
		public float startSpeed = 5f;
		public float startSize = 1f;
		public Color startColor = new Color(1f, 1f, 1f, 1f);
		public float playbackSpeed = 1f;
		public int maxParticles = 1000;

		public int particleCount { get { return _count; } }
		float Elapsed { get { return (_paused ? _pausedAt : Time.time - _start) * playbackSpeed; } }

		public bool isPlaying
		{
			get
			{
				if (!_playing || _paused) return false;
				if (loop) return true;
				return duration > 0f ? Elapsed < duration : Time.frameCount == _frame;
			}
		}
		public bool isPaused { get { return _playing && _paused; } }
		public bool isStopped { get { return !isPlaying && !isPaused; } }

		public float time
		{
			get { if (!_playing) return 0f; float e = Elapsed; return duration > 0f ? (loop ? e % duration : Mathf.Min(e, duration)) : 0f; }
			set { float t = playbackSpeed != 0f ? value / playbackSpeed : 0f; if (_paused) _pausedAt = t; else _start = Time.time - t; }
		}

		void Each(bool withChildren, Action<ParticleSystem> f)
		{
			f(this);
			if (withChildren)
				foreach (var ps in GetComponentsInChildren<ParticleSystem>())
					if (!ReferenceEquals(ps, this)) f(ps);
		}

		public void Play(bool withChildren = true) { Each(withChildren, ps => ps.PlayOne()); }
		public void Stop(bool withChildren = true) { Each(withChildren, ps => { ps._playing = false; ps._paused = false; }); }
		public void Pause(bool withChildren = true) { Each(withChildren, ps => { if (ps._playing && !ps._paused) { ps._pausedAt = Time.time - ps._start; ps._paused = true; } }); }
		public void Clear(bool withChildren = true) { Each(withChildren, ps => ps._count = 0); }

		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			Each(withChildren, ps =>
			{
				if (restart) ps._count = 0;
				ps._playing = true; ps._paused = true;
				ps._pausedAt = (restart ? 0f : ps._pausedAt) + t;
				ps._frame = Time.frameCount;
			});
		}

		void PlayOne()
		{
			float from = _paused ? _pausedAt : 0f;
			_playing = true; _paused = false;
			_start = Time.time - from;
			_frame = Time.frameCount;
		}

		public void Emit(int count)
		{
			int n = Mathf.Min(_count + Mathf.Max(count, 0), maxParticles);
			var a = new Particle[n];
			Array.Copy(_particles, a, _count);
			// New particles all start at the origin, moving along +z at startSpeed. Unity spreads
			// them out by the emitter's shape and randomness.
			for (int i = _count; i < n; i++)
				a[i] = new Particle { position = Vector3.zero, velocity = new Vector3(0f, 0f, startSpeed), size = startSize,
					color = new Color32(B(startColor.r), B(startColor.g), B(startColor.b), B(startColor.a)), lifetime = startLifetime, startLifetime = startLifetime };
			_particles = a;
			_count = n;
		}

		static byte B(float v) { return (byte)Mathf.Clamp(v * 255f + 0.5f, 0f, 255f); }

		public int GetParticles(Particle[] particles)
		{
			int n = Mathf.Min(_count, particles.Length);
			Array.Copy(_particles, particles, n);
			return n;
		}

		// A new array each time, so a cloned system never shares its particles with the original.
		public void SetParticles(Particle[] particles, int size)
		{
			int n = Mathf.Min(Mathf.Min(size, particles.Length), maxParticles);
			var a = new Particle[n];
			Array.Copy(particles, a, n);
			_particles = a;
			_count = n;
		}
	}
}
