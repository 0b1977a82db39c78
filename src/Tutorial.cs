using System;
using Toolbox;
using UnityEngine;

/// <summary>
/// The first run. Activate (HomeTab, before the run starts) makes ChunkManager build the
/// tutorial's chunks, StartTutorial then Tutorial, and shows TutorialUI. A death while it is active
/// restarts it from the beginning (SaveMe changes to GameState.RestartingTutorial). Leaving the
/// Tutorial chunk completes it: the save records it, the run goes on as a normal one, and
/// onActiveStateChanged(false) completes its achievement.
/// Its steps, one at a time on TutorialUI: a move for each of the overlay's keys (left, right, up
/// to jump, down to duck), shown with its text, key and arrow until the player makes it; then one
/// shield boost is granted and the player is asked to use it.
/// </summary>
public class Tutorial : MonoBehaviour
{
	public static Action<bool> onActiveStateChanged;
	public static Action onRestartFromBeginning;

	// The string of each step; the last is the shield's.
	static readonly string[] StepTexts = { "tutorial_left", "tutorial_right", "tutorial_jump", "tutorial_duck", "tutorial_shield" };
	const int ShieldStep = 4;
	int _step;

	private static Tutorial _instance;
	public static Tutorial instance
	{
		get { return _instance; }
	}

	public bool isActive
	{
		get;
		private set;
	}

	/// <summary>
	/// Restarts from the beginning since the last Activate.
	/// </summary>
	public int restartCount
	{
		get;
		private set;
	}

	void Awake()
	{
		_instance = this;

		GameStateManager.onGameStateTransition += OnGameStateTransition;
		ChunkManager.onPlayerCarDidExitChunk += OnPlayerCarDidExitChunk;
		GameInput.onSwipeAvailable += OnSwipeAvailable;
		PlayerCar.onEvent += OnPlayerCarEvent;
	}

	void OnDestroy()
	{
		GameStateManager.onGameStateTransition -= OnGameStateTransition;
		ChunkManager.onPlayerCarDidExitChunk -= OnPlayerCarDidExitChunk;
		GameInput.onSwipeAvailable -= OnSwipeAvailable;
		PlayerCar.onEvent -= OnPlayerCarEvent;
	}

	public void Activate()
	{
		restartCount = 0;
		SetActive(true);
		ShowStep(0);
	}

	void ShowStep(int s)
	{
		_step = s;
		TutorialUI ui = TutorialUI.instance;
		UIHelper.SetText(ui.text, Text.Get(StepTexts[s]));
		ui.keyLeft.visible = s == 0;
		ui.keyRight.visible = s == 1;
		ui.keyUp.visible = s == 2;
		ui.keyDown.visible = s == 3;
		ui.arrow.visible = s < ShieldStep;

		if (s == ShieldStep)
		{
			BoostsManager.instance.IncreaseCount(BoostType.IndestructableCar, 1);
		}
	}

	void OnSwipeAvailable(GameInput.SwipeVerticalDirection vertical, GameInput.SwipeHorizontalDirection horizontal)
	{
		if (isActive && ((_step == 0 && horizontal == GameInput.SwipeHorizontalDirection.Left) || (_step == 1 && horizontal == GameInput.SwipeHorizontalDirection.Right)))
		{
			ShowStep(_step + 1);
		}
	}

	void OnPlayerCarEvent(PlayerCarEvent e)
	{
		if (isActive && ((_step == 2 && e == PlayerCarEvent.Jump) || (_step == 3 && e == PlayerCarEvent.Duck)))
		{
			ShowStep(_step + 1);
		}
	}

	void SetActive(bool active)
	{
		isActive = active;
		TutorialUI.instance.gameObject.SetActive(active);

		if (onActiveStateChanged != null)
		{
			onActiveStateChanged(active);
		}
	}

	void OnGameStateTransition(GameStateTransition transition)
	{
		if (transition == GameStateTransition.Playing_To_RestartingTutorial && isActive)
		{
			++restartCount;
			ShowStep(0);

			if (onRestartFromBeginning != null)
			{
				onRestartFromBeginning();
			}
		}
	}

	void OnPlayerCarDidExitChunk(Chunk exited, Chunk entered)
	{
		if (isActive && exited.type == ChunkType.Tutorial)
		{
			PersistentData.lifetime.completedTutorial = true;
			PersistentData.instance.Save();
			SetActive(false);
		}
	}
}
