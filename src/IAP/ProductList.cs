/*
 * A List<Product> under its own name, adding no members.
 */
using System.Collections.Generic;

namespace IAP
{
	public class ProductList : List<Product>
	{
	}
}
