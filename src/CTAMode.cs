/// <summary>
/// What a call-to-action offers; logged by name.
/// </summary>
public enum CTAMode
{
	Nuts,
	Spanners,
	NutDoubler
}
