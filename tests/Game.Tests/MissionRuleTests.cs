using UnityEngine;
using Xunit;

/// <summary>
/// The rules the mission sets rest on: the target a run's value must hit, and over how many runs a mission
/// is judged (Missions' single-game count and consecutive repeat rules).
/// </summary>
public class MissionRuleTests
{
	[Fact]
	public void ARangeMissionIsJudgedOnTheRunsFinalValueAndTakesItsTopEnd()
	{
		ProgressionTests.Boot();
		// Set 13, slot C: collect between 100 and 120 nuts in one run.
		ProgressionTests.SetMissionSet(13);
		foreach (int nuts in new[] { 121, 120 })
		{
			ProgressionTests.Run();
			for (int i = 0; i < nuts; i++)
				ProgressionTests.Game("OnNutCollected");
			ProgressionTests.End();
			Assert.Equal(nuts == 120, PersistentData.missions.m2.completed);
		}
		Assert.Empty(StandIn.exceptions);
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
