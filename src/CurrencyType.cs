/// <summary>
/// The two currencies: nuts, earned in runs and spent in the Pitstop and garage, and spanners,
/// spent to be saved in a run.
/// </summary>
public enum CurrencyType
{
	Nuts,
	Spanners
}
