/*
 * Checks two Toolbox helpers outside the game scene: a text wad packs named texts into one string
 * and parses them back, and the coroutine waits run on the frame loop in scaled time.
 */
using System.Collections.Generic;
using Coroutines = Toolbox.Coroutines;
using TextWad = Toolbox.TextWad;
using UnityEngine;
using Xunit;

public class ToolboxTests
{
	class Host : MonoBehaviour { }

	[Fact]
	public void WadParsesBackAndRejectsAChangedText()
	{
		var texts = new Dictionary<string, string> { { "garage", "<a/>" }, { "strings", "x=1\ny=2" } };
		string wad = TextWad.CreateWad(texts).wad;

		var parsed = TextWad.ParseWad(wad);
		Assert.Equal("x=1\ny=2", parsed["strings"]);
		// Parsing adds a count entry, here 2 for the two texts.
		Assert.Equal("2", parsed["count"]);

		Assert.Null(TextWad.ParseWad(wad.Replace("<a/>", "<b/>")));
		// A changed wad parses to null, and a text holding a line of four # marks cannot be
		// packed.
		Assert.Null(TextWad.CreateWad(new Dictionary<string, string> { { "bad", "a\n####\nb" } }));
	}

	[Fact]
	public void WaitHelpersActOnTheFrameLoopInScaledTime()
	{
		StandIn.Reset();
		var host = new GameObject("host").AddComponent<Host>();
		bool done = false;
		host.StartCoroutine(Coroutines.WaitForSecondsThenDoAction(0.25f, () => done = true));
		StandIn.Frames(2, 0.1f);
		Assert.False(done);
		Time.timeScale = 0f;
		StandIn.Frames(5, 0.1f);
		Assert.False(done);
		Time.timeScale = 1f;
		// Two frames of 0.1 give 0.2, below 0.25; paused frames add nothing; one more frame
		// reaches 0.3 and runs the action.
		StandIn.Frame(0.1f);
		Assert.True(done);

		var ts = new List<float>();
		bool final = false;
		host.StartCoroutine(Coroutines.RepeatActionForDurationThenDoAction(0.2f, ts.Add, () => final = true));
		StandIn.Frames(4, 0.1f);
		// The action gets the elapsed fraction of 0.2: 0, then 0.1/0.2 = 0.5, then 1, after which
		// the final action runs.
		Assert.Equal(new[] { 0f, 0.5f, 1f }, ts);
		Assert.True(final);
	}
}
