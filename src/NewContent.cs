using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tells the Home screen when the garage offers items the player has not been shown yet (cars or
/// drivers added by a newer config), and takes the player to them. The ids shown so far are kept
/// in the save (PersistentData.garage.seenItems); the items there at the first check count as seen.
/// </summary>
public class NewContent : MonoBehaviour
{
	private static NewContent _instance;
	public static NewContent instance {
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}

	public bool CanShowAlert()
	{
		List<string> seen = PersistentData.garage.seenItems;

		if (seen.Count == 0) {
			MarkAllSeen();
			return false;
		}

		return GetOfferedItems().Exists(item => !seen.Contains(item.id));
	}

	/// <summary>
	/// Counts the new items as seen and opens the garage.
	/// </summary>
	public void GoToNewContent()
	{
		MarkAllSeen();
		UI.instance.Forward(UI.instance.meScreen, UI.Id.Garage);
	}

	void MarkAllSeen()
	{
		List<string> seen = PersistentData.garage.seenItems;
		foreach (ConfigData_Garage_Item item in GetOfferedItems()) {
			if (!seen.Contains(item.id)) {
				seen.Add(item.id);
			}
		}
		PersistentData.instance.Save(true);
	}

	/// <summary>
	/// The items the garage shows to everyone: not coming soon, not promotional, not expired.
	/// </summary>
	static List<ConfigData_Garage_Item> GetOfferedItems()
	{
		return Config.garage.items.FindAll(item => !item.comingSoon && !item.promo && !item.hasExpired);
	}
}
