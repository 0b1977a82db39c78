using Xunit;

/// <summary>
/// The target rules the mission sets rest on (MissionSet.Mission.IsTargetHit and Reset).
/// </summary>
public class MissionRuleTests
{
	[Fact]
	public void ThresholdIsHitAtOrAboveTheValue()
	{
		var m = new MissionSet.Mission();
		m.Reset(0);
		m.targetRule = MissionTargetRule.Threshold;
		m.thresholdValue = 500;

		Assert.False(m.IsTargetHit(499));
		Assert.True(m.IsTargetHit(500));
		Assert.True(m.IsTargetHit(501));
	}

	[Fact]
	public void RangeIncludesBothEnds()
	{
		var m = new MissionSet.Mission();
		m.Reset(1);
		m.targetRule = MissionTargetRule.Range;
		m.rangeMinValue = 100;
		m.rangeMaxValue = 120;

		Assert.False(m.IsTargetHit(99));
		Assert.True(m.IsTargetHit(100));
		Assert.True(m.IsTargetHit(120));
		Assert.False(m.IsTargetHit(121));
	}

	[Fact]
	public void ExactNeedsTheValueItself()
	{
		var m = new MissionSet.Mission();
		m.Reset(2);
		m.targetRule = MissionTargetRule.Exact;
		m.exactValue = 200;

		Assert.False(m.IsTargetHit(199));
		Assert.True(m.IsTargetHit(200));
		Assert.False(m.IsTargetHit(201));
	}

	[Fact]
	public void ResetLeavesABlankMissionInItsSlot()
	{
		var m = new MissionSet.Mission();
		m.targetRule = MissionTargetRule.Range;
		m.rangeMinValue = 100;
		m.rangeMaxValue = 120;
		m.gameCountRule = MissionGameCountRule.Single;
		m.singleGameRepeatRule = MissionSingleGameRepeatRule.Consecutive;
		m.numSingleGamesRequired = 5;
		m.completed = true;

		m.Reset(2);

		Assert.Equal(2, m.index);
		Assert.Equal(MissionTargetRule.None, m.targetRule);
		Assert.Equal(MissionGameCountRule.Any, m.gameCountRule);
		Assert.Equal(MissionSingleGameRepeatRule.None, m.singleGameRepeatRule);
		Assert.Equal(1, m.numSingleGamesRequired);
		Assert.False(m.completed);
		Assert.False(m.IsTargetHit(110));
	}

	[Fact]
	public void ASetHoldsThreeMissions()
	{
		Assert.Equal(3, new MissionSet().missions.Length);
	}
}
