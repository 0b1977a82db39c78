/// <summary>
/// An IAPSystem with public fields for restore product ids, and for request, purchase and restore:
/// whether each begins, how many frames to wait, and the result. Nothing here reads these fields.
/// </summary>
public class EditorIAP : IAPSystem
{
	#region IAPSystem

	public string[] restoreProducts;

	public bool requestBegin = true;

	public int requestWaitFrames = 60;

	public bool requestResult = true;

	public bool purchaseBegin = true;

	public int purchaseWaitFrames = 60;

	public IAP.PurchaseResult purchaseResult;

	public bool restoreBegin = true;

	public int restoreWaitFrames = 60;

	public bool restoreResult = true;

	public bool ProductsAreInvalid=false;

	#endregion
}
