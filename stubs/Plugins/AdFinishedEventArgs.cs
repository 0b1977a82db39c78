// Stand-in for the Vungle Unity SDK's ad-finished report (AdFinishedEventArgs).
public class AdFinishedEventArgs
{
	public double TimeWatched { get; set; }
	public double TotalDuration { get; set; }
}
