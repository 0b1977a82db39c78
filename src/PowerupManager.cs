/*
 * Tracks which powerups are active during a run and when each one ends. Upgrade levels are kept in
 * persistent boosts data. Start builds one entry per configured type and subscribes to game-state,
 * pickup and tick events. A collected pickup calls Give, which activates or extends the entry with
 * an expiry tick taken from its level's duration. Each tick change then either expires the entry
 * through Reset and onPowerupExpired, or reports the ticks left. Transitions into and out of play
 * reset every entry, and static events let other components react to each change.
 */
using System;
using System.Collections.Generic;
using Common.Support;
using UnityEngine;

public class PowerupManager : MonoBehaviour, IControlPanelDrawer
{
	private int _numPowerups;
	private List<Powerup> _powerups;

	/// <summary>
	/// Highest level that GetNextLevel returns and the control panel accepts. Reset uses the saved
	/// level as an index into configPowerup.levels, so that list needs an entry for every level
	/// from 0 up to the saved one.
	/// </summary>
	public static readonly int MaxLevel = 5;

	/// <summary>
	/// Runtime state for one configured type. configLevel is filled only by Reset, so a level
	/// changed mid-run takes effect at the next reset.
	/// </summary>
	private class Powerup
	{
		public PowerupType type;
		public bool active;
		/// <summary>
		/// Game tick at which the powerup ends; zero means it never expires on its own. MegaNut is
		/// given for zero seconds, so it ends at the next tick and each one collected activates anew.
		/// </summary>
		public int expireAtTicks;
		public ConfigData_Powerups_Powerup configPowerup;
		public ConfigData_Powerups_Level configLevel;
		
		public Powerup()
		{
		}
		
		public void Reset()
		{
			active = false;
			expireAtTicks = 0;
			
			// Goes through the static instance, so Reset needs Awake to have run first.
			int currentLevel = PowerupManager.CurrentLevel(type);
			configLevel = configPowerup.levels[currentLevel];
		}
	}

	// Instance

	private static PowerupManager _instance;
	public static PowerupManager instance
	{
		get
		{
			return _instance;
		}
	}

	// Events

	public static Action<PowerupType, int> onPowerupLevelChanged;
	/// <summary>
	/// For activated and extended the int is the number of ticks just granted; for will-expire it
	/// is the number of ticks left.
	/// </summary>
	public static Action<PowerupType, int> onPowerupActivated;
	public static Action<PowerupType, int> onPowerupExtended;
	public static Action<PowerupType, int> onPowerupWillExpire;
	public static Action<PowerupType> onPowerupExpired;

	// Internal

	private void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// All setup finishes before the single yield. Handlers are subscribed here, so events raised
	/// before Start are not seen.
	/// </summary>
	private System.Collections.IEnumerator Start()
	{
		_numPowerups = Config.powerups.powerupList.Count;
		_powerups = new List<Powerup>(_numPowerups);
		for (int i = 0; i < _numPowerups; i++)
		{
			ConfigData_Powerups_Powerup configPowerup = Config.powerups.powerupList[i];
			PowerupType type = configPowerup.type;
			
			Powerup p = new Powerup();
			p.type = type;
			p.configPowerup = configPowerup;
			_powerups.Add(p);
		}
		
		GameStateManager.onGameStateTransition += OnGameStateTransition;
		Pickup.onCollected += OnPickupCollected;
		CurrentGame.onMetricChanged += OnMetricChanged;
		
		yield return null;
	}

	private void OnDestroy()
	{
		GameStateManager.onGameStateTransition -= OnGameStateTransition;
		Pickup.onCollected -= OnPickupCollected;
		CurrentGame.onMetricChanged -= OnMetricChanged;
	}

	// Public Interface

	public int GetLevel(PowerupType type)
	{
		PersistentDataRoot.Boosts boosts = PersistentData.boosts;
		switch (type)
		{
			case PowerupType.Hoover:
				return boosts.hoover;
			case PowerupType.MultiplierTimes2:
				return boosts.x2;
			case PowerupType.RocketRobin:
				return boosts.robin;
			case PowerupType.MegaNut:
				return boosts.megaNut;
		}
		
		return 0;
	}

	/// <summary>
	/// Writes the level into persistent boosts data without saving it. onPowerupLevelChanged fires
	/// even for a type that no case matches.
	/// </summary>
	public void SetLevel(PowerupType type, int level)
	{
		PersistentDataRoot.Boosts boosts = PersistentData.boosts;
		switch (type)
		{
			case PowerupType.Hoover:
				boosts.hoover = level;
				break;
			case PowerupType.MultiplierTimes2:
				boosts.x2 = level;
				break;
			case PowerupType.RocketRobin:
				boosts.robin = level;
				break;
			case PowerupType.MegaNut:
				boosts.megaNut = level;
				break;
		}
		
		if (onPowerupLevelChanged != null)
			onPowerupLevelChanged(type, level);
	}

	public int? GetNextLevel(PowerupType type)
	{
		// Level 4 gives 5; level 5 or above gives null.
		int level = GetLevel(type);
		if (level < MaxLevel)
			return level + 1;
		return null;
	}

	public bool IsActive(PowerupType type)
	{
		// The type must be in the config list, since GetPowerup returns null otherwise.
		Powerup powerup = GetPowerup(type);
		return powerup.active;
	}

	/// <summary>
	/// Counts configured types at or above level and, when an array is given, writes each match
	/// into it in config order. With levels 3, 1 and 4 and level 3, it returns 2 and fills types[0]
	/// and types[1].
	/// </summary>
	public int GetTypesAtLevelOrAbove(int level, PowerupType[] types = null)
	{
		int result = 0;
		for (int i = 0; i < _numPowerups; i++)
		{
			PowerupType type = _powerups[i].type;
			if (GetLevel(type) >= level)
			{
				if (types != null)
					types[result] = type;
				++result;
			}
		}
		return result;
	}

	// Event Handlers

	private void OnGameStateTransition(GameStateTransition transition)
	{
		// Entering play, reaching save-me and ending all clear active state and reload level
		// config; other transitions, such as pausing, leave timers untouched.
		switch (transition)
		{
			case GameStateTransition.Idle_To_Playing:
			case GameStateTransition.Playing_To_SaveMe:
			case GameStateTransition.Playing_To_Ended:
				for (int i = 0; i < _numPowerups; i++)
				{
					Powerup p = _powerups[i];
					p.Reset();
				}
				break;
		}
	}
	
	private void OnPickupCollected(Pickup p)
	{
		switch (p.type)
		{
			case PickupType.PowerupHoover:
				Give(PowerupType.Hoover);
				break;
			case PickupType.PowerupMultiplierTimes2:
				Give(PowerupType.MultiplierTimes2);
				break;
			case PickupType.PowerupRobin:
				Give(PowerupType.RocketRobin);
				break;
			case PickupType.PowerupMegaNut:
				Give(PowerupType.MegaNut);
				break;
			default:
				break;
		}
	}
	
	private void OnMetricChanged(CurrentGameMetric metric, int fromValue, int toValue, object context = null)
	{
		switch (metric)
		{
			case CurrentGameMetric.Ticks:
				for (int i = 0; i < _numPowerups; i++)
				{
					Powerup p = _powerups[i];
					// Zero expiry is skipped, so a powerup given with zero seconds at tick zero stays
					// active until the next reset.
					if (p.active && p.expireAtTicks > 0)
					{
						PowerupType type = p.type;
						// With expiry at 300 and the tick reaching 295, listeners get 5 ticks
						// left; at 300 or later the entry is reset.
						if (toValue >= p.expireAtTicks)
						{
							// Reset runs before the event, so a listener calling IsActive already
							// sees false.
							p.Reset();

							if (onPowerupExpired != null)
								onPowerupExpired(type);
						}
						else
						{
							int ticks = p.expireAtTicks - toValue;
							
							if (onPowerupWillExpire != null)
								onPowerupWillExpire(type, ticks);
						}
					}
				}
				break;
		}
	}

	// Internal
	
	private void Give(PowerupType type)
	{
		Powerup p = GetPowerup(type);

		// wasActive chooses between the extended and activated events. Either way the expiry is
		// set from the current tick rather than added to the time left.
		bool wasActive = p.active;
		p.active = true;
		
		int seconds = 0;
		switch (type)
		{
			case PowerupType.Hoover:
				seconds = p.configLevel.duration;
				break;
			case PowerupType.MultiplierTimes2:
				seconds = p.configLevel.duration;
				break;
			case PowerupType.RocketRobin:
				seconds = p.configLevel.duration;
				break;
			case PowerupType.MegaNut:
				seconds = 0;
				break;
			default:
				break;
		}
		// For example, 10 seconds at 30 ticks per second gives 300 ticks.
		int ticks = seconds * CurrentGame.NumTicksPerSecond;
		p.expireAtTicks = CurrentGame.instance.ticks + ticks;

		if (wasActive)
		{
			if (onPowerupExtended != null)
				onPowerupExtended(type, ticks);
		}
		else
		{
			if (onPowerupActivated != null)
				onPowerupActivated(type, ticks);
		}
	}
	
	/// <summary>
	/// Linear search by type; returns null for a type not in the config list.
	/// </summary>
	private Powerup GetPowerup(PowerupType type)
	{
		int count = _powerups.Count;
		for (int i = 0; i < count; i++)
		{
			Powerup p = _powerups[i];
			if (p.type == type)
				return p;
		}
		
		return null;
	}

	private static int CurrentLevel(PowerupType type)
	{
		return instance.GetLevel(type);
	}

	/// <summary>
	/// Debug panel covering three types, with MegaNut excluded. Reset All and Set Level are enabled
	/// only while idle, and Give only while playing with that type above level 0.
	/// </summary>
	void IControlPanelDrawer.Draw(Rect r)
	{
		const float w = 0.3f;
		const float h = 0.05f;
		
		PowerupType[] powerups = new PowerupType[] { PowerupType.Hoover, PowerupType.MultiplierTimes2, PowerupType.RocketRobin };
		
		GUI.enabled = GameStateManager.state == GameState.Idle;
		if (ControlPanelHelper.Button("Reset All", w, h))
		{
			for (int i = 0; i < powerups.Length; i++)
			{
				PowerupType p = powerups[i];
				SetLevel(p, 0);
			}
		}

		for (int i = 0; i < powerups.Length; i++)
		{
			PowerupType p = powerups[i];
			GUI.enabled = GameStateManager.state == GameState.Playing && PowerupManager.instance.GetLevel(p) > 0;
			if (ControlPanelHelper.Button(string.Format("Give {0}", p), w, h))
			{
				ControlPanel.instance.Hide();
				Give(p);
			}
		}

		for (int i = 0; i < powerups.Length; i++)
		{
			PowerupType p = powerups[i];

			GUILayout.BeginHorizontal();
			
			GUI.enabled = GameStateManager.state == GameState.Idle;

			int level = GetLevel(p);
			string text = String.Format("{0} ({1})", p, level);
			ControlPanelHelper.Box(text, w, h);

			// The field is keyed by the type's numeric value. Set Level is enabled only for an
			// integer from 0 to MaxLevel, and its label shows 0 while the text does not parse.
			string levelString = ControlPanelHelper.TextField((int)p, w, h);
			int parseLevel = 0;
			GUI.enabled = GUI.enabled && int.TryParse(levelString, out parseLevel) && parseLevel >= 0 && parseLevel <= MaxLevel;
			if (ControlPanelHelper.Button(String.Format("Set Level {0}", parseLevel), w, h))
			{
				SetLevel(p, parseLevel);
			}

			GUILayout.EndHorizontal();
		}
	}
}
