/// <summary>
/// The achievements. The name is the social-gaming store's achievement id; the number keys the
/// achievement's saved progress, so values stay as they are and new ids go at the end.
/// </summary>
public enum AchievementId
{
	rts_ach_firststeps = 0,
	rts_ach_powerplayer = 1,
	rts_ach_boostup = 2,
	rts_ach_stickittothestig = 3,
	rts_ach_jumpingjack = 4,
	rts_ach_duck = 5,
	rts_ach_banker = 6,
	rts_ach_sucker = 7,
	rts_ach_helmetcollector = 8,
	rts_ach_centenarian = 9,
	rts_ach_onemillionclub = 10,
	rts_ach_tothemax = 11,
	rts_ach_racingwithmates = 12,
	rts_ach_savemesaveme = 13,
	rts_ach_competitor = 14,
	rts_ach_sevendaysprinter = 15,
	rts_ach_dailyworkout = 16,
	rts_ach_mrmultiplier = 17,
}
