using UnityEngine;

public enum NotificationType
{
    Unknown,
    MissionComplete,
    MissionSetComplete,
    AchievementComplete,
    DailyChallengeProgress,
    DailyChallengeComplete,
    MissionHint,
	WeeklyChallengeProgress,
    WeeklyChallengeComplete,
	/// <summary>
	/// The spanners notification is raised by the video reward grant in MidasTab.
	/// </summary>
	Spanners,
}
