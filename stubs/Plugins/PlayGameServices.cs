// Stand-in for the Prime31 Play Game Services plugin (PlayGameServices): sign-in always succeeds; no network.
public static class PlayGameServices
{
	// Record of calls, for tests: set by authenticate().
	public static bool authenticated;

	public static void authenticate()
	{
		authenticated = true;
	}
}
