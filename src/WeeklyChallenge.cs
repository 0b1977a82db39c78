using UnityEngine;
using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// The weekly challenge: collect numHelmetsRequired helmet pickups in runs during one week (Monday
/// to Sunday) to win a special mystery box, which the score screen hands out. Helmets count only
/// for the week they are collected in.
/// </summary>
public class WeeklyChallenge : MonoBehaviour
{
	private static WeeklyChallenge _instance;
	public static WeeklyChallenge instance { get { return _instance; } }

	/// <summary>
	/// The zero-based index of the weekly challenge just completed (0 for the first).
	/// </summary>
	public static Action<int> onCompleted;

	public int numHelmetsRequired = 5;

	/// <summary>
	/// Chance that a pickup spot holds a helmet while this week's challenge is open.
	/// </summary>
	public float helmetChance = 0.05f;

	private bool _ready;

	void Awake()
	{
		_instance = this;
	}

	IEnumerator Start()
	{
		yield return StartCoroutine(PersistentData.instance.WaitForLoad());

		Pickup.onCollected += OnPickupCollected;
		_ready = true;
	}

	void OnDestroy()
	{
		Pickup.onCollected -= OnPickupCollected;
	}

	public bool IsComplete()
	{
		UpdateWeek();
		return PersistentData.weeklyChallenge.helmetsCollected >= numHelmetsRequired;
	}

	public bool CanSpawnPickup()
	{
		return _ready && !IsComplete() && UnityEngine.Random.value < helmetChance;
	}

	/// <summary>
	/// A new week starts the helmet count again.
	/// </summary>
	void UpdateWeek()
	{
		var data = PersistentData.weeklyChallenge;
		DateTime now = MyDateTime.Now;
		int week = now.Year * 100 + CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(now, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
		if (data.week != week)
		{
			data.week = week;
			data.helmetsCollected = 0;
		}
	}

	void OnPickupCollected(Pickup pickup)
	{
		if (pickup.type != PickupType.StigHelmet || IsComplete())
		{
			return;
		}

		var data = PersistentData.weeklyChallenge;
		++data.helmetsCollected;

		if (data.helmetsCollected < numHelmetsRequired)
		{
			Notification.instance.AddPendingNotification(NotificationType.WeeklyChallengeProgress, Text.Get("*_of_*_helmets", data.helmetsCollected, numHelmetsRequired));
			PersistentData.instance.Save(false);
			return;
		}

		++data.numCompleted;
		Notification.instance.AddPendingNotification(NotificationType.WeeklyChallengeComplete, string.Empty);
		PersistentData.instance.Save(true);

		if (onCompleted != null)
		{
			onCompleted(data.numCompleted - 1);
		}
	}
}
