// Stand-in for the Prime31 Google IAB plugin (GoogleIAB): consuming products only records them; no network.
using System.Collections.Generic;

public static class GoogleIAB
{
	// Record of calls, for tests: every sku passed to consumeProducts, in order.
	public static List<string> consumedProducts = new List<string>();

	public static void consumeProducts( string[] skus )
	{
		consumedProducts.AddRange( skus );
	}
}
