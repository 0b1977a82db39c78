using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A pausable coroutine run on its owner. ready until Run is called (and again once the routine
/// has finished), then running or paused.
/// </summary>
public class Job
{
	private MonoBehaviour _owner;
	private Task _task;

	public bool ready {
		get { return (_task == null) || (_task.state == TaskState.Stopped); }
	}

	public bool running {
		get { return (_task != null) && (_task.state == TaskState.Running); }
	}

	public bool paused {
		get { return (_task != null) && (_task.state == TaskState.Paused); }
	}

	public Job(MonoBehaviour owner)
	{
		_owner = owner;
	}

	/// <summary>
	/// Starts routine on the owner; onDone is called when it finishes. A routine still running or
	/// paused from an earlier Run is dropped first.
	/// </summary>
	public void Run(IEnumerator routine, Action onDone = null)
	{
		if (_task != null) {
			Task.Destroy(_task);
		}

		Task task = Task.Create(routine, _owner);
		_task = task;
		task.Run(state => {
			if (_task == task) {
				_task = null;
			}
			if (onDone != null) {
				onDone();
			}
		});
	}

	public void Pause()
	{
		if (_task != null) {
			_task.Pause();
		}
	}

	public void Resume()
	{
		if (_task != null) {
			_task.Resume();
		}
	}
}
