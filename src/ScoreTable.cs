using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The table of scores to race: the player's best and the best of their friends (SocialScores),
/// highest first. The friends list shows it, and the HUD and the save-me box pick the next score
/// above the run's points from it.
/// </summary>
public class ScoreTable : MonoBehaviour
{
	public class TableEntry
	{
		public string name;
		public int score;
		/// <summary>
		/// True for a friend's entry, false for the player's own.
		/// </summary>
		public bool social;
		/// <summary>
		/// The Facebook id of the entry's player (the Play Games id of the player's own entry when
		/// signed in to Play Games only); empty for the player's own entry while not signed in.
		/// </summary>
		public string socialId;
	}

	private static ScoreTable _instance;
	public static ScoreTable instance { get { return _instance; } }

	public static Action onTableUpdated;

	public List<TableEntry> tableEntryList = new List<TableEntry>();

	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		SocialScores.onScoresUpdated += OnScoresUpdated;
		FacebookMe.onBecameValid += UpdateTable;
	}

	void OnDestroy()
	{
		SocialScores.onScoresUpdated -= OnScoresUpdated;
		FacebookMe.onBecameValid -= UpdateTable;
	}

	/// <summary>
	/// Rebuilds the table at once with the player's best, and asks for the friends' scores again;
	/// the table is rebuilt once more when they come.
	/// </summary>
	public void UpdateTable()
	{
		BuildTable();
		SocialScores.Refresh();
	}

	/// <summary>
	/// The lowest entry above score, or null if none is higher.
	/// </summary>
	public TableEntry FindNextHigherScore(int score)
	{
		for (int i = tableEntryList.Count - 1; i >= 0; i--)
		{
			if (tableEntryList[i].score > score)
			{
				return tableEntryList[i];
			}
		}
		return null;
	}

	void OnScoresUpdated(List<SocialScores.Score> scores)
	{
		BuildTable();
	}

	void BuildTable()
	{
		bool facebook = FacebookMe.instance != null && FacebookMe.instance.valid;
		// Without Facebook, the player signed in to Play Games is known by their Play Games id.
		bool playGames = !facebook && SocialGamingManager.system.IsAuthenticated();

		var me = new TableEntry();
		me.name = facebook ? FacebookMe.instance.meName : Text.Get("me");
		me.score = PersistentData.lifetime.maxScore;
		me.social = false;
		me.socialId = facebook ? FacebookMe.instance.meId : playGames ? PlayGameServices.getLocalPlayerInfo().playerId : string.Empty;

		tableEntryList.Clear();
		tableEntryList.Add(me);
		if (facebook)
		{
			foreach (SocialScores.Score s in SocialScores.scores)
			{
				// The player's own entry is their best on this device.
				if (s.id == me.socialId)
				{
					continue;
				}
				var entry = new TableEntry();
				entry.name = s.name;
				entry.score = s.score;
				entry.social = true;
				entry.socialId = s.id;
				tableEntryList.Add(entry);
			}
		}
		tableEntryList.Sort((a, b) => b.score.CompareTo(a.score));
		// The pictures come later, through ProfilePictureCache.onCached; each is asked for once.
		foreach (TableEntry entry in tableEntryList)
		{
			if (entry.socialId.Length > 0)
			{
				ProfilePictureCache.instance.RequestPicture(facebook ? ProfilePictureSource.Facebook : ProfilePictureSource.SocialGaming, entry.socialId);
			}
		}

		if (onTableUpdated != null)
		{
			onTableUpdated();
		}
	}
}
