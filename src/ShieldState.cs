/// <summary>
/// Shield's state: NotAvailable without boosts, Ready to be invoked, Active while it protects,
/// Ended while it cools down.
/// </summary>
public enum ShieldState
{
	NotAvailable,
	Ready,
	Active,
	Ended
}
