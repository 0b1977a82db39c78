/*
 * Looks up a powerup's config entry by type and returns the MegaNut reward for the saved MegaNut
 * level, which must index that entry's levels.
 */
using UnityEngine;

public class Powerups : MonoBehaviour
{
	// Instance
	
	private static Powerups _instance;
	public static Powerups instance
	{
		get
		{
			return _instance;
		}
	}

	// Internal
	
	private void Awake()
	{
		_instance = this;
	}

	// Public Interface

	public ConfigData_Powerups_Powerup GetPowerup(PowerupType type)
	{
		return Config.powerups.powerupList.FindFirstOrDefault(p => p.type == type);
	}

	public int GetMegaNutReward()
	{
		ConfigData_Powerups_Powerup powerup = GetPowerup(PowerupType.MegaNut);
		int level = PersistentData.boosts.megaNut;
		return powerup.levels[level].reward;
	}
}
