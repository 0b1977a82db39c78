using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The daily challenge: collect the day's cogs (Config.dailyChallenge.dayList[currentIndex].cogs)
/// in runs today to win the day's prize. Nuts are paid at once; mystery boxes are handed out by
/// the score screen. The next day moves on to the next day of the list, and the last (fifth) day
/// repeats from then on. Cogs count only for the day they are collected on.
/// </summary>
public class DailyChallenge : MonoBehaviour
{
	private static DailyChallenge _instance;
	public static DailyChallenge instance { get { return _instance; } }

	/// <summary>
	/// The index of the day that was completed.
	/// </summary>
	public static Action<int> onCompleted;

	/// <summary>
	/// Chance that a pickup spot holds a cog while today's challenge is open.
	/// </summary>
	public float cogChance = 0.25f;

	/// <summary>
	/// The day last completed, for the prize at the results.
	/// </summary>
	public int lastCompletedIndex { get; private set; }

	private bool _ready;

	void Awake()
	{
		_instance = this;
	}

	IEnumerator Start()
	{
		yield return StartCoroutine(PersistentData.instance.WaitForLoad());
		yield return StartCoroutine(Config.instance.WaitUntilInitialised());

		Pickup.onCollected += OnPickupCollected;
		lastCompletedIndex = PersistentData.dailyChallenge.currentIndex;
		_ready = true;
		UpdateDay();
	}

	void OnDestroy()
	{
		Pickup.onCollected -= OnPickupCollected;
	}

	void Update()
	{
		if (_ready)
		{
			UpdateDay();
		}
	}

	/// <summary>
	/// True once today's cogs are all collected, until midnight.
	/// </summary>
	public bool IsComplete()
	{
		return PersistentData.dailyChallenge.dayOfYearCompleted == MyDateTime.Now.DayOfYear;
	}

	public bool CanSpawnPickup()
	{
		return _ready && !IsComplete() && UnityEngine.Random.value < cogChance;
	}

	/// <summary>
	/// On a new day the cog count starts again, and a completed day moves the challenge on to the
	/// next day of the list.
	/// </summary>
	void UpdateDay()
	{
		var data = PersistentData.dailyChallenge;
		int today = MyDateTime.Now.DayOfYear;
		if (data.dayOfYear == today)
		{
			return;
		}

		if (data.dayOfYear != 0 && data.dayOfYearCompleted == data.dayOfYear && data.currentIndex < Config.dailyChallenge.dayList.Count - 1)
		{
			++data.currentIndex;
		}
		data.dayOfYear = today;
		data.cogsCollected = 0;
		PersistentData.instance.Save(false);
	}

	void OnPickupCollected(Pickup pickup)
	{
		if (pickup.type != PickupType.Cog || IsComplete())
		{
			return;
		}

		UpdateDay();

		var data = PersistentData.dailyChallenge;
		ConfigData_DailyChallenge_Day day = Config.dailyChallenge.dayList[data.currentIndex];

		++data.cogsCollected;

		if (data.cogsCollected < day.cogs)
		{
			Notification.instance.AddPendingNotification(NotificationType.DailyChallengeProgress, Text.Get("*_of_*_cogs", data.cogsCollected, day.cogs));
			PersistentData.instance.Save(false);
			return;
		}

		data.dayOfYearCompleted = data.dayOfYear;
		++data.numCompleted;
		lastCompletedIndex = data.currentIndex;

		// A string context shows the nuts won, none the mystery box.
		string nutsEarned = null;
		if (day.prize == DailyChallengePrize.Nuts)
		{
			Currency.instance.IncreaseBy(CurrencyType.Nuts, day.quantity);
			nutsEarned = day.quantity.ToString();
		}
		Notification.instance.AddPendingNotification(NotificationType.DailyChallengeComplete, string.Empty, nutsEarned);

		PersistentData.instance.Save(true);

		if (onCompleted != null)
		{
			onCompleted(lastCompletedIndex);
		}
	}
}
