/// <summary>
/// The game's state, owned by GameStateManager. Resurrecting and RestartingTutorial are passed
/// through on the way back to Playing.
/// </summary>
public enum GameState
{
	Startup,
	Idle,
	Playing,
	Paused,
	Resuming,
	SaveMe,
	Resurrecting,
	Ended,
	RestartingTutorial,
}
