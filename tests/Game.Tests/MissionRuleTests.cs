using UnityEngine;
using Xunit;

/// <summary>
/// The rules the mission sets rest on: the target (MissionSet.Mission.IsTargetHit and Reset), and over how
/// many runs a mission is judged (Missions' single-game count and consecutive repeat rules).
/// </summary>
public class MissionRuleTests
{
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
	public void SingleGameMissionsTakeOneHitARunAndAConsecutiveStreakStartsOverAfterAMiss()
	{
		ProgressionTests.Boot();
		// Set 17, slot A: duel the away car in 3 consecutive runs. Set 1's slot A would be "play 3 runs".
		ProgressionTests.SetMissionSet(17);
		var duel = new GameObject("duel");
		duel.SetActive(false);
		Chunk begin = duel.AddComponent<Chunk>();
		begin.type = ChunkType.StigBegin;
		var state = PersistentData.missions.m0;

		ProgressionTests.Run();
		ProgressionTests.Game("OnPlayerCarDidExitChunk", begin, begin);
		ProgressionTests.Game("OnPlayerCarDidExitChunk", begin, begin);
		Assert.Equal(2, state.currentGame);
		ProgressionTests.End();

		ProgressionTests.Run();
		ProgressionTests.End();
		Assert.Equal(1, state.currentGame);
		Assert.False(state.completed);
		// Slot B, 20 runs in a day, is counted over any runs: two so far.
		Assert.Equal(2, PersistentData.missions.m1.int0);
		Assert.Empty(StandIn.exceptions);
	}
}
