using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The start level's start: begins the data download when the level has a DataDownload (Config waits
/// for it), waits for Config, loads the save (those waiting on the load, like Missions, read Config),
/// loads the game's level (its screens read Config and the save in Start), moves the game from
/// Startup to Idle, then sets isStartDone and raises onStartDone.
/// </summary>
public class Main : MonoBehaviour
{
	public static bool isStartDone;
	public static Action onStartDone;

	/// <summary>The game's level: the UI and the run's world.</summary>
	public string gameLevel = "Game";

	void Awake()
	{
		isStartDone = false;
	}

	IEnumerator Start()
	{
		if (DataDownload.instance != null)
		{
			DataDownload.instance.BeginDownload(LiveOrTest.isLive);
		}

		yield return StartCoroutine(Config.instance.WaitUntilInitialised());

		PersistentData.instance.Load();

		Toolbox.SceneLoad.BeginAsyncLoad(gameLevel);
		yield return StartCoroutine(Toolbox.SceneLoad.WaitForLoadToFinish());

		// Two frames more, so objects that subscribe in Start after waiting for the load or for a
		// frame (Missions, Analytics...) see Startup_To_Idle and onStartDone.
		yield return null;
		yield return null;

		GameStateManager.instance.ChangeState(GameState.Idle);

		isStartDone = true;

		if (onStartDone != null)
		{
			onStartDone();
		}
	}
}
