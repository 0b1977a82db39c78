using UnityEngine;

/// <summary>
/// The second chance of a run. A death while Playing (PlayerCar.onEvent HitDeath, not absorbed by
/// an active shield) moves the game to SaveMe, or restarts the tutorial while it is active; the
/// SaveMeBox then offers the revival. Paying (SaveMeBox.onSaveMeActivated) moves SaveMe to
/// Playing through Resurrecting; refusing is SaveMeBox's own ChangeState(Ended).
/// </summary>
public class SaveMe : MonoBehaviour
{
	private static SaveMe _instance;
	public static SaveMe instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// Spanners the first save-me of a run costs; each further one in the same run costs twice the
	/// one before (1, 2, 4...).
	/// </summary>
	public int firstCost = 1;

	/// <summary>
	/// Save-mes used in the current run.
	/// </summary>
	public int count { get; private set; }

	public int cost
	{
		get { return firstCost << Mathf.Min(count, 16); }
	}

	void Awake()
	{
		_instance = this;

		PlayerCar.onEvent += OnPlayerCarEvent;
		SaveMeBox.onSaveMeActivated += OnSaveMeActivated;
		GameStateManager.onGameStateTransition += OnGameStateTransition;
	}

	void OnDestroy()
	{
		PlayerCar.onEvent -= OnPlayerCarEvent;
		SaveMeBox.onSaveMeActivated -= OnSaveMeActivated;
		GameStateManager.onGameStateTransition -= OnGameStateTransition;
	}

	void OnPlayerCarEvent(PlayerCarEvent e)
	{
		if (e != PlayerCarEvent.HitDeath || GameStateManager.state != GameState.Playing || Shield.instance.isActive)
		{
			return;
		}

		if (Tutorial.instance.isActive)
		{
			GameStateManager.instance.ChangeState(GameState.RestartingTutorial);
		}
		else
		{
			GameStateManager.instance.ChangeState(GameState.SaveMe);
		}
	}

	void OnSaveMeActivated()
	{
		GameStateManager.instance.ChangeState(GameState.Playing);
	}

	void OnGameStateTransition(GameStateTransition transition)
	{
		switch (transition)
		{
			case GameStateTransition.Idle_To_Playing:
				count = 0;
				break;
			case GameStateTransition.SaveMe_To_Resurrecting:
				++count;
				break;
		}
	}
}
