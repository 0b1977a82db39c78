/// <summary>
/// Which of its obstacle group's three nut runs a NutLocatorGroup belongs to; the runs share the
/// group's probability roll for that run.
/// </summary>
public enum NutLocatorGroupRun
{
	Run1,
	Run2,
	Run3
}
