/// <summary>
/// How fast a moving obstacle prop goes (MoveSpeeds gives the factor of each); Unknown leaves it
/// standing.
/// </summary>
public enum ObstaclePropMoveSpeed
{
	Unknown = 0,
	Slow,
	Fast,
	Train,
	MovingAwayMedium,
	MovingAwayFast,
	MovingTowardsMedium,
	MovingTowardsFast
}
