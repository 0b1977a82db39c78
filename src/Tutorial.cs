using System;
using UnityEngine;

/// <summary>
/// The first run. Activate (HomeTab, before the run starts) makes ChunkManager build the
/// tutorial's chunks, StartTutorial then Tutorial, and shows TutorialUI. A death while it is active
/// restarts it from the beginning (SaveMe changes to GameState.RestartingTutorial). Leaving the
/// Tutorial chunk completes it: the save records it, the run goes on as a normal one, and
/// onActiveStateChanged(false) completes its achievement.
/// </summary>
public class Tutorial : MonoBehaviour
{
	public static Action<bool> onActiveStateChanged;
	public static Action onRestartFromBeginning;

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
	}

	public void Activate()
	{
		restartCount = 0;
		SetActive(true);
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
