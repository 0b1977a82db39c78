using System;

/// <summary>
/// Skipping a mission: the player pays the mission's skip cost in nuts and the mission completes
/// as skipped. Without enough nuts the store's offer of more nuts comes first.
/// </summary>
public static class MissionsHelper
{
	/// <summary>
	/// onDone runs once the mission is completed; it doesn't run when the player can't or won't pay.
	/// </summary>
	public static void SkipMission(int index, Action onDone)
	{
		int cost = Missions.instance.missionSet.missions[index].skipCost;

		Action skip = delegate
		{
			Missions.instance.SetMissionCompleted(index, true);

			if (onDone != null)
			{
				onDone();
			}
		};

		if (Currency.instance.nuts >= cost)
		{
			Currency.instance.DecreaseBy(CurrencyType.Nuts, cost);
			PersistentData.instance.Save(true);
			skip();
		}
		else
		{
			// The offer buys nuts and takes the cost itself when the purchase succeeds.
			IAPHelper.NotEnoughCurrencyCTAPopup(CurrencyType.Nuts, cost, result =>
			{
				if (result)
				{
					skip();
				}
			});
		}
	}
}
