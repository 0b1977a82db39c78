// Stand-in for UnityEngine (Unity 4.6 API): legacy Animation, AnimationState/Clip/Event/Curve, Animator (data holders, timed playback).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }
	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1, BasedOnClipBounds = 2, BasedOnUserBounds = 3 }

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		public SendMessageOptions messageOptions;
	}

	public sealed class AnimationClip : Object
	{
		readonly List<AnimationEvent> _events = new List<AnimationEvent>();
		float _length;
		public float length { get { return _length; } }
		public float frameRate = 60f;
		public WrapMode wrapMode;
		public AnimationEvent[] events { get { return _events.ToArray(); } }
		public void AddEvent(AnimationEvent evt) { _events.Add(evt); }
		// The clip's length is the last key time of its curves, as in Unity; blank clips have length 0.
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			// Only the curve's last key time is used here, and the path, type, property name and
			// curve values are dropped, whereas Unity keeps the curve to animate that property.
			if (curve != null && curve.length > 0) _length = Mathf.Max(_length, curve[curve.length - 1].time);
		}
	}

	public sealed class AnimationState
	{
		internal Animation owner;
		internal int playFrame = -1;
		float _time, _speed = 1f, _synced;
		bool _enabled;

		public string name;
		public AnimationClip clip;
		public float weight;
		public WrapMode wrapMode;
		public int layer;
		public AnimationBlendMode blendMode;

		public float length { get { return clip != null ? clip.length : 0f; } }
		public bool enabled { get { return _enabled; } set { Sync(); if (value && !_enabled) playFrame = Time.frameCount; _enabled = value; } }
		public float time { get { Sync(); return _time; } set { Sync(); _time = value; } }
		public float speed { get { return _speed; } set { Sync(); _speed = value; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public float normalizedSpeed { get { return length > 0f ? _speed / length : 0f; } set { speed = value * length; } }

		// Advances the state's time lazily from game time (Time.time) since it was last read.
		void Sync()
		{
			float now = Time.time;
			if (_enabled) _time += (now - _synced) * _speed;
			_synced = now;
		}

		WrapMode EffectiveWrap { get { return wrapMode != WrapMode.Default || owner == null ? wrapMode : owner.wrapMode; } }

		internal bool Running
		{
			get
			{
				if (!_enabled) return false;
				WrapMode w = EffectiveWrap;
				if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
				float t = time;
				if (length <= 0f) return Time.frameCount == playFrame;
				return _speed >= 0f ? t < length : t > 0f;
			}
		}

		// Game time at which a non-looping state reached its end.
		internal float EndTime { get { Sync(); return _speed != 0f ? _synced + ((_speed > 0f ? length : 0f) - _time) / _speed : _synced; } }

		internal void Begin(float startTime)
		{
			_enabled = true; weight = 1f; _time = 0f;
			_synced = Mathf.Min(startTime, Time.time);
			playFrame = Time.frameCount;
			firedUpTo = -1f;
			if (clip != null && clip.events.Length > 0 && !Animation.s_withEvents.Contains(this)) Animation.s_withEvents.Add(this);
		}

		// Clip time up to which the clip's events have been sent.
		internal float firedUpTo = -1f;

		internal void Halt() { _enabled = false; _time = 0f; _synced = Time.time; }

		internal AnimationState CopyFor(Animation a)
		{
			var s = (AnimationState)MemberwiseClone();
			s.owner = a;
			return s;
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> _states = new List<AnimationState>();
		List<AnimationState> _queue = new List<AnimationState>();

		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		/// <summary>
		/// cullingType is stored but never read, so playback runs the same whatever it is, unlike
		/// Unity, where BasedOnRenderers pauses animation while no renderer is visible.
		/// </summary>
		public AnimationCullingType cullingType;

		// A cloned component shares its original's lists: give it its own states.
		List<AnimationState> States
		{
			get
			{
				if (_states.Count > 0 && !ReferenceEquals(_states[0].owner, this))
				{
					var old = _states;
					_states = old.ConvertAll(s => s.CopyFor(this));
					_queue = _queue.ConvertAll(s => old.IndexOf(s) >= 0 ? _states[old.IndexOf(s)] : s.CopyFor(this));
				}
				return _states;
			}
		}

		AnimationState Find(string name)
		{
			foreach (var s in States) if (s.name == name) return s;
			if (clip != null && clip.name == name) { AddClip(clip, name); return Find(name); }
			return null;
		}

		public AnimationState this[string name] { get { return Find(name); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			States.Add(new AnimationState { owner = this, name = newName, clip = clip, wrapMode = clip != null ? clip.wrapMode : WrapMode.Default });
		}

		public void RemoveClip(string clipName) { States.RemoveAll(s => s.name == clipName); }
		public AnimationClip GetClip(string name) { var s = Find(name); return s != null ? s.clip : null; }
		public int GetClipCount() { return States.Count; }

		// Ends states whose time has run out and starts queued ones in their place.
		void Advance()
		{
			bool any = false;
			float end = float.MinValue;
			foreach (var s in States)
			{
				if (s.Running) { any = true; continue; }
				if (s.enabled) { end = Mathf.Max(end, s.EndTime); s.Halt(); }
			}
			while (!any && _queue.Count > 0)
			{
				var next = _queue[0];
				_queue.RemoveAt(0);
				next.Begin(end == float.MinValue ? Time.time : end);
				any = next.Running;
				if (!any) { end = next.EndTime; next.Halt(); }
			}
		}

		public bool isPlaying { get { Advance(); foreach (var s in States) if (s.Running) return true; return false; } }
		public bool IsPlaying(string name) { Advance(); var s = Find(name); return s != null && s.Running; }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(PlayMode mode) { return clip != null && Play(clip.name, mode); }
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			var state = Find(animation);
			if (state == null) return false;
			foreach (var s in States)
				if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) s.Halt();
			_queue.Clear();
			state.Begin(Time.time);
			return true;
		}

		/// <summary>
		/// fadeLength is ignored and the switch is instant, exactly as Play, whereas Unity blends
		/// the weights over fadeLength seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(animation, mode); }

		public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
		{
			var state = Find(animation);
			if (state == null) return null;
			if (queue == QueueMode.PlayNow || !isPlaying) Play(animation, mode);
			else _queue.Add(state);
			return state;
		}

		public void Stop() { _queue.Clear(); foreach (var s in States) s.Halt(); }
		public void Stop(string name) { var s = Find(name); if (s != null) s.Halt(); _queue.Remove(s); }
		public void Rewind() { foreach (var s in States) s.time = 0f; }
		public void Rewind(string name) { var s = Find(name); if (s != null) s.time = 0f; }
		/// <summary>
		/// Does nothing here, whereas Unity applies every enabled state's pose at its current time
		/// to the object.
		/// </summary>
		public void Sample() { }

		public IEnumerator GetEnumerator() { return new List<AnimationState>(States).GetEnumerator(); }

		// Playing states whose clips have events; once a frame (after Update) the events their time has passed are sent
		// to the animated object's scripts, with the parameter their receiving method takes, as Unity does.
		internal static readonly List<AnimationState> s_withEvents = new List<AnimationState>();

		internal static void SendEvents()
		{
			foreach (var s in s_withEvents.ToArray())
			{
				Animation a = s.owner;
				if (a == null || a.m_destroyed || (!s.enabled && s.firedUpTo >= s.length)) { s_withEvents.Remove(s); continue; }
				if (!a.gameObject.activeInHierarchy) continue;
				bool ended = !a.IsPlaying(s.name);
				float upTo = ended ? s.length : s.time;
				foreach (var e in s.clip.events)
					if (e.time > s.firedUpTo && e.time <= upTo)
						foreach (var c in a.gameObject.GetComponents<MonoBehaviour>())
							foreach (var m in Messages.Find(c.GetType(), e.functionName))
							{
								var ps = m.GetParameters();
								Type t = ps.Length == 0 ? null : ps[0].ParameterType;
								object value = t == null ? null : t == typeof(int) ? e.intParameter : t == typeof(float) ? e.floatParameter
									: t == typeof(string) ? e.stringParameter : t == typeof(AnimationEvent) ? (object)e : e.objectReferenceParameter;
								Messages.Call(m, c, value);
								break;
							}
				s.firedUpTo = upTo;
				if (ended) s_withEvents.Remove(s);
			}
		}
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public int tangentMode;
		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; tangentMode = 0;
		}
	}

	[Serializable]
	public sealed class AnimationCurve
	{
		List<Keyframe> _keys = new List<Keyframe>();
		public WrapMode preWrapMode, postWrapMode;

		public AnimationCurve(params Keyframe[] keys) { if (keys != null) this.keys = keys; }

		public Keyframe[] keys
		{
			get { return _keys.ToArray(); }
			set { _keys = new List<Keyframe>(value); _keys.Sort((a, b) => a.time.CompareTo(b.time)); }
		}
		public int length { get { return _keys.Count; } }
		public Keyframe this[int index] { get { return _keys[index]; } }

		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
		public int AddKey(Keyframe key)
		{
			int i = _keys.FindIndex(k => k.time >= key.time);
			if (i >= 0 && _keys[i].time == key.time) return -1;
			if (i < 0) i = _keys.Count;
			_keys.Insert(i, key);
			return i;
		}

		// Cubic Hermite between neighbouring keys, clamped outside the key range.
		public float Evaluate(float time)
		{
			int n = _keys.Count;
			if (n == 0) return 0f;
			// preWrapMode and postWrapMode are never read, so a time outside the keys always gives
			// the end key's value, whereas Unity loops or ping-pongs there when those modes ask
			// for it.
			if (time <= _keys[0].time) return _keys[0].value;
			if (time >= _keys[n - 1].time) return _keys[n - 1].value;
			int i = 1;
			while (_keys[i].time < time) i++;
			Keyframe a = _keys[i - 1], b = _keys[i];
			float dt = b.time - a.time, s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
				+ (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float t = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}
	}

	public sealed class Animator : Behaviour
	{
		readonly HashSet<int> _triggers = new HashSet<int>();
		public float speed = 1f;
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		/// <summary>
		/// The id is only stored and nothing here reads it, whereas Unity fires the matching
		/// state-machine transitions.
		/// </summary>
		public void SetTrigger(int id) { _triggers.Add(id); }
		/// <summary>
		/// Empty body, so no state is played, unlike Unity, which switches the layer to the named
		/// state.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }

		// A stable (not per-process) hash of the name.
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name ?? "") h = (h ^ c) * 16777619;
			return (int)h;
		}
	}
}
