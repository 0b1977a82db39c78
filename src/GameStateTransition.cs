/// <summary>
/// One step of GameStateManager.ChangeState, named From_To_To and raised through
/// GameStateManager.onGameStateTransition.
/// </summary>
public enum GameStateTransition
{
	Startup_To_Idle,
	Idle_To_Playing,
	Playing_To_Paused,
	Paused_To_Resuming,
	Resuming_To_Playing,
	Playing_To_SaveMe,
	SaveMe_To_Resurrecting,
	Resurrecting_To_Playing,
	SaveMe_To_Ended,
	Playing_To_Ended,
	Ended_To_Idle,
	Playing_To_RestartingTutorial,
	RestartingTutorial_To_Playing,
}
