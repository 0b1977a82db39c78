using System;
using UnityEngine;

/// <summary>
/// The progress multiplier that scales points: its saved value (PersistentData.progress.multiplier)
/// grows with mission sets, garage items and collection rewards. During a run the +5 boost adds
/// 5 once used, and the x2 powerup doubles the lot while active.
/// </summary>
public class Multiplier : MonoBehaviour
{
	/// <summary>
	/// (from, to) whenever the current value changes.
	/// </summary>
	public static Action<int, int> onChanged;

	private static Multiplier _instance;
	public static Multiplier instance {
		get { return _instance; }
	}

	// The value last announced through onChanged.
	private int _current;

	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		_current = GetCurrent();
	}

	/// <summary>
	/// The run's boosts come and go with the run, so the value is checked every frame.
	/// </summary>
	void Update()
	{
		Announce();
	}

	public int GetCurrent()
	{
		int current = PersistentData.progress.multiplier;

		if (IsInRun()) {
			if (CurrentGame.instance.plus5) {
				current += 5;
			}
			if (PowerupManager.instance.IsActive(PowerupType.MultiplierTimes2)) {
				current *= 2;
			}
		}

		return current;
	}

	/// <summary>
	/// The highest saved value there is to reach: 1 to start, one for each mission set but the
	/// last, one for each garage item that gives a step, and the collection packs' rewards.
	/// </summary>
	public int GetMax()
	{
		int max = 1 + (Missions.NumMissionSets - 1);

		foreach (ConfigData_Garage_Item item in Config.garage.items) {
			if (item.multiplier) {
				max += 1;
			}
		}

		foreach (ConfigData_Collection_Pack pack in Config.collection.packList) {
			switch (pack.rewardType)
			{
				case Collection.RewardType.IncrementMultiplierBy1: max += 1; break;
				case Collection.RewardType.IncrementMultiplierBy3: max += 3; break;
				case Collection.RewardType.IncrementMultiplierBy5: max += 5; break;
			}
		}

		return max;
	}

	/// <summary>
	/// Raises the saved value; saving is left to the caller.
	/// </summary>
	public void Increment(int amount = 1)
	{
		PersistentData.progress.multiplier += amount;
		Announce();
	}

	void Announce()
	{
		int current = GetCurrent();
		if (current != _current) {
			int from = _current;
			_current = current;
			if (onChanged != null) {
				onChanged(from, current);
			}
		}
	}

	static bool IsInRun()
	{
		switch (GameStateManager.state)
		{
			case GameState.Playing:
			case GameState.Paused:
			case GameState.Resuming:
			case GameState.SaveMe:
			case GameState.Resurrecting:
				return true;
		}
		return false;
	}
}
