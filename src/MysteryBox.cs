using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws the prizes of mystery boxes from the config's prize lists (Config.mysteryBox); a prize
/// listed more than once is that much likelier.
/// </summary>
public class MysteryBox : MonoBehaviour
{
	private static MysteryBox _instance;
	public static MysteryBox instance {
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// A prize picked at random from the special list or the normal one.
	/// </summary>
	public ConfigData_MysteryBox_Prize GetPrizeToAward(bool special)
	{
		List<ConfigData_MysteryBox_Prize> prizes = special ? Config.mysteryBox.specialPrizeList : Config.mysteryBox.prizeList;
		return Toolbox.RandomHelper.RandomElement(prizes);
	}
}
