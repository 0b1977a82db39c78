using System;
using UnityEngine;

/// <summary>
/// Owns the game state. ChangeState moves to the target and raises onGameStateTransition once for
/// each step, after the state is set:
/// Startup -> Idle (Main, at boot); Idle -> Playing; Playing -> Paused -> Resuming -> Playing;
/// Playing -> SaveMe (a death, see SaveMe) -> Resurrecting -> Playing (revived) or -> Ended;
/// Playing -> Ended; Ended -> Idle; Playing -> RestartingTutorial -> Playing.
/// Resurrecting and RestartingTutorial are passed through at once. Any other change is ignored.
/// </summary>
public class GameStateManager : MonoBehaviour
{
	public static Action<GameStateTransition> onGameStateTransition;

	private static GameStateManager _instance;
	public static GameStateManager instance
	{
		get { return _instance; }
	}

	private static GameState _state = GameState.Startup;
	public static GameState state
	{
		get { return _state; }
	}

	void Awake()
	{
		_instance = this;
		_state = GameState.Startup;
	}

	public void ChangeState(GameState target)
	{
		switch (_state)
		{
			case GameState.Startup:
				if (target == GameState.Idle) { Go(GameState.Idle, GameStateTransition.Startup_To_Idle); return; }
				break;

			case GameState.Idle:
				if (target == GameState.Playing) { Go(GameState.Playing, GameStateTransition.Idle_To_Playing); return; }
				break;

			case GameState.Playing:
				if (target == GameState.Paused) { Go(GameState.Paused, GameStateTransition.Playing_To_Paused); return; }
				if (target == GameState.SaveMe) { Go(GameState.SaveMe, GameStateTransition.Playing_To_SaveMe); return; }
				if (target == GameState.Ended) { Go(GameState.Ended, GameStateTransition.Playing_To_Ended); return; }
				if (target == GameState.RestartingTutorial)
				{
					Go(GameState.RestartingTutorial, GameStateTransition.Playing_To_RestartingTutorial);
					// Unless a handler has moved the state on meanwhile.
					if (_state == GameState.RestartingTutorial) Go(GameState.Playing, GameStateTransition.RestartingTutorial_To_Playing);
					return;
				}
				break;

			case GameState.Paused:
				if (target == GameState.Resuming) { Go(GameState.Resuming, GameStateTransition.Paused_To_Resuming); return; }
				break;

			case GameState.Resuming:
				if (target == GameState.Playing) { Go(GameState.Playing, GameStateTransition.Resuming_To_Playing); return; }
				break;

			case GameState.SaveMe:
				if (target == GameState.Playing || target == GameState.Resurrecting)
				{
					Go(GameState.Resurrecting, GameStateTransition.SaveMe_To_Resurrecting);
					if (_state == GameState.Resurrecting) Go(GameState.Playing, GameStateTransition.Resurrecting_To_Playing);
					return;
				}
				if (target == GameState.Ended) { Go(GameState.Ended, GameStateTransition.SaveMe_To_Ended); return; }
				break;

			case GameState.Ended:
				if (target == GameState.Idle) { Go(GameState.Idle, GameStateTransition.Ended_To_Idle); return; }
				break;
		}

		Debug.LogWarning("GameStateManager: no change from " + _state + " to " + target);
	}

	private void Go(GameState to, GameStateTransition transition)
	{
		_state = to;

		if (onGameStateTransition != null)
		{
			onGameStateTransition(transition);
		}
	}
}
