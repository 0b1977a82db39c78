using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A coroutine that can be paused and resumed. Create only wraps the routine; nothing runs until
/// Run (or RunOrResume). While paused the task yields null each frame without advancing the
/// routine; whatever the routine yields (null, WaitForSeconds, a nested Coroutine...) is passed
/// on to the engine, so a pause takes effect once the current yield has completed.
/// </summary>
public class Task
{
	private IEnumerator _routine;
	private MonoBehaviour _host;
	private Action<TaskState> _onDone;
	private TaskState _state = TaskState.Stopped;
	// Bumped whenever the task ends, so a coroutine left over from an earlier run stops at its next
	// step instead of advancing the routine.
	private int _run;

	public TaskState state {
		get { return _state; }
	}

	/// <summary>
	/// Wraps routine in a stopped task. The coroutine runs on host, or on the shared Toolbox
	/// coroutine host when host is null.
	/// </summary>
	public static Task Create(IEnumerator routine, MonoBehaviour host = null)
	{
		return new Task(routine, host);
	}

	/// <summary>
	/// Stops the task without calling its completion callback and lets go of its routine; the
	/// task does nothing afterwards. Safe to call from the task's own completion callback.
	/// </summary>
	public static void Destroy(Task task)
	{
		if (task != null) {
			task.Destroy();
		}
	}

	private Task(IEnumerator routine, MonoBehaviour host)
	{
		_routine = routine;
		_host = host;
	}

	/// <summary>
	/// Starts a stopped task. onDone is called once when the routine finishes or the task is
	/// killed, with the task's state (Stopped by then). A task that is already running or paused
	/// is left alone.
	/// </summary>
	public void Run(Action<TaskState> onDone = null)
	{
		if ((_state != TaskState.Stopped) || (_routine == null)) {
			return;
		}

		MonoBehaviour host = _host;
		if (host == null) {
			host = Toolbox.Coroutines.surrogate;
		}

		_onDone = onDone;
		_state = TaskState.Running;
		host.StartCoroutine(RunCR(_run));
	}

	/// <summary>
	/// Pauses a running task; does nothing to a stopped or paused one.
	/// </summary>
	public void Pause()
	{
		if (_state == TaskState.Running) {
			_state = TaskState.Paused;
		}
	}

	/// <summary>
	/// Resumes a paused task where it left off; does nothing to a stopped or running one.
	/// </summary>
	public void Resume()
	{
		if (_state == TaskState.Paused) {
			_state = TaskState.Running;
		}
	}

	/// <summary>
	/// Ends a running or paused task and calls its completion callback (at once, before Kill
	/// returns). Does nothing to a stopped task.
	/// </summary>
	public void Kill()
	{
		if (_state != TaskState.Stopped) {
			End();
		}
	}

	/// <summary>
	/// A stopped task is run, a paused one continues, and one that is already running is left
	/// alone.
	/// </summary>
	public void RunOrResume()
	{
		if (_state == TaskState.Stopped) {
			Run(null);
		}
		else if (_state == TaskState.Paused) {
			Resume();
		}
	}

	/// <summary>
	/// Only a running task is paused, so calling this again is harmless.
	/// </summary>
	public void PauseIfRunning()
	{
		if (_state == TaskState.Running) {
			Pause();
		}
	}

	private void Destroy()
	{
		_run++;
		_state = TaskState.Stopped;
		_onDone = null;
		_routine = null;
		_host = null;
	}

	private void End()
	{
		_run++;
		_state = TaskState.Stopped;

		// Cleared before the call, so a callback that destroys or replaces this task is safe.
		Action<TaskState> onDone = _onDone;
		_onDone = null;
		if (onDone != null) {
			onDone(_state);
		}
	}

	private IEnumerator RunCR(int run)
	{
		while (run == _run) {
			if (_state == TaskState.Paused) {
				yield return null;
				continue;
			}

			bool more;
			try {
				more = _routine.MoveNext();
			}
			catch (Exception) {
				// The task ends like a finished one; the engine reports the exception as it would
				// for a plain coroutine.
				if (run == _run) {
					End();
				}
				throw;
			}

			// Killed or destroyed by the routine itself during that step.
			if (run != _run) {
				yield break;
			}

			if (!more) {
				End();
				yield break;
			}

			yield return _routine.Current;
		}
	}
}
