using System.Collections;

/// <summary>
/// Several tasks driven as one: created stopped, and Run, Pause, Resume, Kill and Destroy apply to
/// every task in the group.
/// </summary>
public class TaskGroup
{
	private Task[] _tasks;

	public TaskGroup(params IEnumerator[] routines)
	{
		_tasks = new Task[routines.Length];
		for (int i = 0; i < routines.Length; ++i) {
			_tasks[i] = Task.Create(routines[i], null);
		}
	}

	public void Run()
	{
		for (int i = 0; i < _tasks.Length; ++i) {
			_tasks[i].Run();
		}
	}

	public void Pause()
	{
		for (int i = 0; i < _tasks.Length; ++i) {
			_tasks[i].Pause();
		}
	}

	public void Resume()
	{
		for (int i = 0; i < _tasks.Length; ++i) {
			_tasks[i].Resume();
		}
	}

	public void Kill()
	{
		for (int i = 0; i < _tasks.Length; ++i) {
			_tasks[i].Kill();
		}
	}

	/// <summary>
	/// Stops every task for good; the group does nothing afterwards.
	/// </summary>
	public void Destroy()
	{
		for (int i = 0; i < _tasks.Length; ++i) {
			Task.Destroy(_tasks[i]);
		}
		_tasks = new Task[0];
	}
}
