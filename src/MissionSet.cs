using System;

/// <summary>
/// The live set of three missions that Missions fills in SetupMissions. The set's index is the
/// saved current set, so moving PersistentData.missions.currentSet moves the set.
/// </summary>
[Serializable]
public class MissionSet
{
	/// <summary>
	/// One mission of the set: what it asks (type), how its value is judged (targetRule and the
	/// value fields), over how many runs (gameCountRule, numSingleGamesRequired,
	/// singleGameRepeatRule), its Text keys, and its state in the live set.
	/// </summary>
	[Serializable]
	public class Mission
	{
		/// <summary>
		/// The slot, 0 to 2, which is also the key of the mission's saved state.
		/// </summary>
		public int index;

		public MissionType type;
		public MissionTargetRule targetRule;
		public int thresholdValue;
		public int rangeMinValue;
		public int rangeMaxValue;
		public int exactValue;
		public MissionGameCountRule gameCountRule;
		public int numSingleGamesRequired;
		public MissionSingleGameRepeatRule singleGameRepeatRule;
		public string desc1;
		public string desc2;

		public bool completed;
		/// <summary>
		/// Nuts to pay to skip the mission.
		/// </summary>
		public int skipCost;

		/// <summary>
		/// Back to a blank mission in the given slot, so a new set keeps nothing of the old one.
		/// </summary>
		public void Reset(int index)
		{
			this.index = index;
			type = default(MissionType);
			targetRule = MissionTargetRule.None;
			thresholdValue = 0;
			rangeMinValue = 0;
			rangeMaxValue = 0;
			exactValue = 0;
			gameCountRule = MissionGameCountRule.Any;
			numSingleGamesRequired = 1;
			singleGameRepeatRule = MissionSingleGameRepeatRule.None;
			desc1 = string.Empty;
			desc2 = string.Empty;
			completed = false;
			skipCost = 0;
		}

		/// <summary>
		/// Threshold: value at least thresholdValue; Range: rangeMinValue to rangeMaxValue, both
		/// included; Exact: value equal to exactValue. A mission without a rule is never hit by a
		/// value.
		/// </summary>
		public bool IsTargetHit(int value)
		{
			switch (targetRule)
			{
			case MissionTargetRule.Threshold:
				return value >= thresholdValue;
			case MissionTargetRule.Range:
				return value >= rangeMinValue && value <= rangeMaxValue;
			case MissionTargetRule.Exact:
				return value == exactValue;
			}
			return false;
		}
	}

	/// <summary>
	/// Zero-based: set number index + 1 on the first pass.
	/// </summary>
	public int index
	{
		get { return PersistentData.missions.currentSet; }
	}

	/// <summary>
	/// Always three, slots A, B and C.
	/// </summary>
	public Mission[] missions = { new Mission(), new Mission(), new Mission() };
}
