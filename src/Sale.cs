using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A timed spanner sale: while it runs, spanner packs give saleSpannersPercent more. The sale comes
/// from the promotions config (saleStart, saleEnd) and is kept in the save (PersistentData.sale),
/// so a sale from a downloaded config lasts its time even if a later start reads an older one.
/// </summary>
public class Sale : MySingletonMonoBehaviour<Sale>
{
	IEnumerator Start()
	{
		yield return StartCoroutine(Config.instance.WaitUntilInitialised());
		yield return StartCoroutine(PersistentData.instance.WaitForLoad());

		var promotions = Config.promotions;
		var sale = PersistentData.sale;

		// A sale the save doesn't know yet replaces the one it has.
		if (promotions.saleEnd > promotions.saleStart && promotions.saleStart != sale.startTime) {
			sale.startTime = promotions.saleStart;
			sale.endTime = promotions.saleEnd;
			sale.spannersPercent = promotions.saleSpannersPercent;
			PersistentData.instance.Save(true);
		}

		Initialised();
	}

	public bool isSaleOn {
		get {
			var sale = PersistentData.sale;
			DateTime now = MyDateTime.Now;
			return sale.startTime <= now && now < sale.endTime;
		}
	}

	/// <summary>
	/// Zero when no sale is on.
	/// </summary>
	public TimeSpan timeRemaining {
		get { return isSaleOn ? PersistentData.sale.endTime - MyDateTime.Now : TimeSpan.Zero; }
	}

	/// <summary>
	/// Raises a spanner quantity by the sale's percentage while a sale is on; nuts are never on sale.
	/// </summary>
	public void AdjustQuantity(CurrencyType currencyType, ref int quantity)
	{
		if (currencyType == CurrencyType.Spanners && isSaleOn) {
			quantity += quantity * PersistentData.sale.spannersPercent / 100;
		}
	}
}
