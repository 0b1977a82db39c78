/// <summary>
/// How far ShopIAP has got with fetching the store's products.
/// </summary>
public enum ShopIAPCacheState
{
	NotCached,
	Caching,
	ProductsAvailable,
	Failed
}
