/// <summary>
/// Whether this build is the live one or a test one (analytics tagged as test, SDK logging kept,
/// achievement ids handed to the control panel, "T" in the Stats version). The shipped build is
/// live; a test build or a test sets isLive to false.
/// </summary>
public static class LiveOrTest
{
	public static bool isLive = true;

	public static bool isTest {
		get { return !isLive; }
	}
}
