// Stand-in for UnityEngine (Unity 4.6 API): yield instructions and the coroutine scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;   // the wait starts each time the instance is yielded
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal AsyncOperation() { }
		/// <summary>
		/// isDone is always true and progress always 1 here, while Unity reports a load still under
		/// way; a coroutine yielding an AsyncOperation therefore resumes on the next frame.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, Fixed, Child, Until }
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal Wait wait;
		internal int yieldFrame;
		internal double deadline;
		internal Func<bool> until;
		internal List<Coroutine> waiters;
		internal Coroutine() { }
	}

	// One list of running coroutines in start order; each belongs to (and dies with) its MonoBehaviour.
	internal static class Scheduler
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();

		internal static bool CanStart(MonoBehaviour mb)
		{
			if (mb.m_destroyed || mb.m_gameObject == null) return false;
			if (mb.m_gameObject.activeInHierarchy) return true;
			Debug.LogWarning("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!", mb);
			return false;
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: the routine is null.", owner); return null; }
			if (!CanStart(owner)) return null;
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			running.Add(c);
			Step(c);
			return c;
		}

		static bool Alive(Coroutine c) { return !c.owner.m_destroyed && c.owner.m_gameObject.activeInHierarchy; }

		// Runs the routine up to its next yield and records what it waits for.
		internal static void Step(Coroutine c)
		{
			while (!c.done)
			{
				if (!Alive(c)) { c.done = true; return; }
				bool more;
				try { more = c.routine.MoveNext(); }
				catch (Exception e) { Finish(c); StandIn.HandleException(e); return; }
				if (c.done) return;   // stopped from inside
				if (!more) { Finish(c); return; }
				object y = c.routine.Current;
				c.yieldFrame = Time.frameCount;
				c.wait = Coroutine.Wait.Frame;
				if (y is Coroutine child)
				{
					if (child.done) continue;
					c.wait = Coroutine.Wait.Child;
					(child.waiters ?? (child.waiters = new List<Coroutine>())).Add(c);
				}
				else if (y is WaitForSeconds w) { c.wait = Coroutine.Wait.Seconds; c.deadline = Time.s_time + w.m_Seconds; }
				else if (y is WaitForFixedUpdate) c.wait = Coroutine.Wait.Fixed;
				else if (y is WWW www) { c.wait = Coroutine.Wait.Until; c.until = () => www.isDone; }
				else if (y is AsyncOperation op) { c.wait = Coroutine.Wait.Until; c.until = () => op.isDone; }
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			var w = c.waiters;
			c.waiters = null;
			if (w != null) foreach (var p in w) if (!p.done && p.wait == Coroutine.Wait.Child) Step(p);
		}

		// Resumes the coroutines whose wait is over; fixed=true is the WaitForFixedUpdate point before Update.
		internal static void Resume(bool fixedPhase)
		{
			int frame = Time.frameCount;
			foreach (var c in running.ToArray())
			{
				if (c.done) continue;
				if (!Alive(c)) { c.done = true; continue; }
				if (c.yieldFrame >= frame) continue;
				bool ready;
				switch (c.wait)
				{
					// This fixed point comes exactly once per frame here, while Unity resumes
					// WaitForFixedUpdate after each physics step, of which a frame can have none
					// or several.
					case Coroutine.Wait.Fixed: ready = fixedPhase; break;
					case Coroutine.Wait.Frame: ready = !fixedPhase; break;
					case Coroutine.Wait.Seconds: ready = !fixedPhase && Time.s_time >= c.deadline - 1e-6; break;
					case Coroutine.Wait.Until: ready = !fixedPhase && c.until(); break;
					default: ready = false; break;
				}
				if (ready) Step(c);
			}
			running.RemoveAll(c => c.done);
		}

		// Stops the owner's coroutines: by method name, by routine, or all when both are null.
		internal static void Stop(MonoBehaviour owner, string methodName, IEnumerator routine)
		{
			foreach (var c in running)
				if (ReferenceEquals(c.owner, owner) && !c.done
					&& (methodName == null || c.methodName == methodName)
					&& (routine == null || ReferenceEquals(c.routine, routine)))
					c.done = true;
		}

		internal static void Clear() { foreach (var c in running) c.done = true; running.Clear(); }
	}
}
