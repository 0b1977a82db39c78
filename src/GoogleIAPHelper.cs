/*
 * Restores earlier in-app purchases and consumes the consumable ones. Start registers a
 * restore-completion handler and a readiness check. When a restore succeeds, each restored product
 * ID found in the shop grants its car, boost or ad removal and saves at once, and each consumable
 * ID is queued. The next Update turns the queue into a single consumeProducts call.
 */
using UnityEngine;

public class GoogleIAPHelper : MonoBehaviour
{
	// Singleton instance
	static GoogleIAPHelper _instance;
	public static GoogleIAPHelper instance
	{
		get {
			return _instance;
		}
	}

	// Local things
	bool thingsToConsume;
	/// <summary>
	/// Filled by OnRestorePurchases and read by Update, which builds the list of product IDs to
	/// consume from it.
	/// </summary>
	IAP.TransactionList tList;
	string[] productsToConsume;
	// the TransactionList may contain duplicate products so we need another container to hold processed unique items

	void Awake ()
	{
		_instance = this;
	}

	void Start ()
	{
		GoogleV2IAP.SetRestoreTransactionsCompletionHandler(OnRestorePurchases);
		GoogleV2IAP.SetReadyToRestoreAction(AreWeReadyToRestore);

		thingsToConsume = false;
		tList = new IAP.TransactionList();
	}

	void Update ()
	{
		// Consumption happens on a later frame, not inside the restore callback.
		if (thingsToConsume) {
			productsToConsume = new string[tList.Count];
			for (int i = 0; i < tList.Count; i++) {
				string pid = tList[i].productId;
				productsToConsume[i] = pid;
				Debug.Log ("Consume " + pid);
			}
			if (productsToConsume.Length > 0) {
				GoogleIAB.consumeProducts(productsToConsume);
			}
			thingsToConsume = false;
		}
	}

	/// <summary>
	/// A restored car is only marked owned. NutDoubler is added only while its count is zero, and
	/// RemoveAds only acts while ads are on, so restoring twice grants nothing extra.
	/// </summary>
	void OnRestorePurchases (bool success, IAP.TransactionList transactionList)
	{  
		Debug.Log ("Restore - OnRestorePurchases - success = " + success);
		if (success) {
			for (int i = 0; i < transactionList.Count; i++) {
				string pid = transactionList [i].productId;
				if (!string.IsNullOrEmpty (pid)) { //sanity check

					// Call the Shop system to restore any IAP purchases on this device         
					// At the moment the IAPs include only cars and boosts but the setting below should have no effect if they add more items
					ConfigData_Shop_Item iap = Shop.instance.FindRestorableIAPItemWithProductId (pid);
					if(iap != null) {
						//the product might be removed from store so IagProduct would turn out to be null above, check out Shop.cs -> ProcessIAPconfig()
					
						if (iap.product.IsSameAs("rts.iap.car.stigrolls")) {
							Garage.instance.SetCarOwned (PlayerCarId.StigRolls);
							PersistentData.instance.Save (true);
						}

						if (iap.product.IsSameAs ("rts.iap.car.stigmustang")) {
							Garage.instance.SetCarOwned (PlayerCarId.StigMustang);
							PersistentData.instance.Save (true);
						}

						if (iap.product.IsSameAs ("rts.iap.car.stigviper")) {
							Garage.instance.SetCarOwned(PlayerCarId.StigViper);
							PersistentData.instance.Save(true);
						}
						if (iap.product.IsSameAs("rts.car.stigconcept")) {
							Garage.instance.SetCarOwned(PlayerCarId.StigVulcano);
							PersistentData.instance.Save(true);
						}
						if (iap.product.IsSameAs ("rts.iap.car.stigescalator")) {
							Garage.instance.SetCarOwned(PlayerCarId.StigEscalator);
							PersistentData.instance.Save(true);
						}
						if (iap.product.IsSameAs("rts.iap.car.present")) { // xmas painted
							Garage.instance.SetCarOwned(PlayerCarId.XmasWrap);
							PersistentData.instance.Save(true);  
						}
						if (iap.product.IsSameAs("rts.iap.car.stigzebra")) { // stig in zebra
							Garage.instance.SetCarOwned(PlayerCarId.StigZebra);
							PersistentData.instance.Save(true);  
						}
						if (iap.product.IsSameAs("rts.iap.car.stigmarina")) { // stig in marine
							Garage.instance.SetCarOwned(PlayerCarId.StigMarina);
							PersistentData.instance.Save(true);  
						}
						if (iap.product.IsSameAs("rts.iap.car.agriyob")) { // agri yob
							Garage.instance.SetCarOwned(PlayerCarId.Impreza);
							PersistentData.instance.Save(true);  
						}
						if (iap.product.IsSameAs("rts.iap.car.arcticpickup")) { // arctic pickup
							Garage.instance.SetCarOwned(PlayerCarId.ArcticHilux);
							PersistentData.instance.Save(true);
						}
						if (iap.product.IsSameAs("rts.iap.car.maseratty")) { // maseratty
							Garage.instance.SetCarOwned(PlayerCarId.ClassicSupercar);
							PersistentData.instance.Save(true);
						}
						if (iap.product.IsSameAs("rts.iap.car.whitepickup")) { // white pickup
							Garage.instance.SetCarOwned(PlayerCarId.DodgeRam);
							PersistentData.instance.Save(true);
						}
						if (iap.product.IsSameAs("rts.iap.car.geoff")) {
							Garage.instance.SetCarOwned(PlayerCarId.Hammerhead);
							PersistentData.instance.Save(true);
						}

						// Boosts and ad removal are matched on the config item's id, not on the
						// store product ID.
						if (iap.id.IsSameAs ("NutDoubler") && BoostsManager.instance.GetCount(BoostType.NutDoubler) == 0) {
							//no need to buy a second boost
							BoostsManager.instance.IncreaseCount (BoostType.NutDoubler, 1);
							PersistentData.instance.Save (true); // save this
						}

						if (iap.id.IsSameAs ("RemoveAds") && PersistentData.misc.adsEnabled) {
							PersistentData.misc.adsEnabled = false; 
							PersistentData.instance.Save (true);
						}
					}

					// For now we assume those cars are bought because we know which IAP transactions were restored
					if( IsProductConsumable(pid) ) {
						IAP.Transaction t = new IAP.Transaction();
						t.productId = pid;
						// Each restored transaction queues one unit, so a product restored twice
						// appears twice in the list.
						t.quantity = 1; // can be either hard set to 1 cause consumption is done one by one
						tList.Add(t);
						thingsToConsume = true;
					}
				}
			}

		}
	}

	/// <summary>
	/// Registered in Start as the restore-readiness check; it reports false until the
	/// PersistentData, BoostsManager and Shop singletons all exist.
	/// </summary>
	bool AreWeReadyToRestore ()
	{
		if (PersistentData.instance == null)
			return false;
		if (BoostsManager.instance == null)
			return false;
		if (Shop.instance == null)
			return false;
		return true;
	}

	/// <summary>
	/// The two named IDs are compared case-insensitively, but the "car" test is case-sensitive and
	/// matches anywhere in the ID, so any such ID is non-consumable; every other ID counts as
	/// consumable.
	/// </summary>
	public bool IsProductConsumable(string pid)
	{
		Debug.Log ("IsProductConsumable " + pid);
		if (string.Compare(pid, "rts.iap.special.removeads", true) == 0) return false;
		if (string.Compare(pid, "rts.iap.special.stigsdoubler", true) == 0) return false;
		if (pid.Contains ("car")) return false;
		return true;
	}
}
