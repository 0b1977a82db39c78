/// <summary>
/// Adds no members, so it behaves exactly like its AndroidIAP base.
/// </summary>
public class AmaznIAPV2 : AndroidIAP
{
}
