/*
 * A List<Transaction> under its own name, adding no members.
 */
using System.Collections.Generic;

namespace IAP
{
	public class TransactionList : List<Transaction>
	{
	}
}
