using System;
using System.Collections.Generic;
using Prime31;

/// <summary>
/// The game's scores of the player and their Facebook friends, as Facebook keeps them for the app.
/// Refresh asks for them again; onScoresUpdated brings the new list.
/// </summary>
public static class SocialScores
{
	public class Score
	{
		public string id;
		public string name;
		public int score;
	}

	public static Action<List<Score>> onScoresUpdated;

	/// <summary>
	/// The last list received, best first.
	/// </summary>
	public static List<Score> scores = new List<Score>();

	/// <summary>
	/// Does nothing until the player has signed in to Facebook.
	/// </summary>
	public static void Refresh()
	{
		if (FacebookMe.instance == null || !FacebookMe.instance.valid)
		{
			return;
		}

		Toolbox.Coroutines.surrogate.StartCoroutine(FacebookHelper.GraphRequest("app/scores", HTTPVerb.GET, null, (result, error, o) =>
		{
			var dic = o as IDictionary<string, object>;
			if (result != FacebookHelper.GraphRequestResult.Success || dic == null)
			{
				return;
			}

			var list = new List<Score>();
			foreach (FB.Score s in new FB.ScoreList(dic))
			{
				list.Add(new Score { id = s.userId, name = s.userName, score = s.val });
			}
			list.Sort((a, b) => b.score.CompareTo(a.score));
			scores = list;

			if (onScoresUpdated != null)
			{
				onScoresUpdated(scores);
			}
		}));
	}
}
