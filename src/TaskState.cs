
/// <summary>
/// Where a Task is: Stopped (not started yet, finished, killed or destroyed), Paused or Running.
/// </summary>
public enum TaskState
{
	Stopped,
	Paused,
	Running
}
