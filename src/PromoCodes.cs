/*
 * Lets the player type a promo code and checks it against the configured list, the saved list of
 * used codes and the code's optional date window. If it passes, the code is recorded as used and
 * its rewards are granted. Used codes persist as one space-separated string in lifetime data.
 * GiveRewards appends the code to it, grants each nonzero reward, saves and shows a summary alert.
 */
using System;
using System.Text;
using Toolbox;
using UnityEngine;
using Object = UnityEngine.Object;

public class PromoCodes : MyMonoBehaviour
{
	public static PromoCodes instance
	{
		get;
		private set;
	}
	
	public static Action<string> onCodeAccepted;

	protected override void Awake()
	{
		base.Awake();
		instance = this;
	}

	/// <summary>
	/// Matches whole codes of the space-separated list, so a code contained in a longer used code
	/// does not count as used.
	/// </summary>
	public bool HasCodeBeenUsed(string code)
	{
		return !String.IsNullOrEmpty(PersistentData.lifetime.promoCodesUsed) && Array.IndexOf(PersistentData.lifetime.promoCodesUsed.Split(' '), code.ToLower()) >= 0;
	}
	
	public void EnterCode()
	{
		TextEntry.instance.Show(Text.Get("enter_promo_code"), String.Empty, String.Empty, text =>
		{
			// A null result does nothing.
			if (text != null)
			{
				// The entered text is lowercased before it is compared with the configured codes.
				string codeEntered = text.ToLower();
				ConfigData_PromoCodes configData = Config.promoCodes;
				ConfigData_PromoCodes_PromoCode promoCode = configData.promoCodeList.FindFirstOrDefault(pc => pc.code == codeEntered);

				if (promoCode != null)
				{
					if (HasCodeBeenUsed(promoCode.code))
					{
						Alert.instance.Show(Text.Get("failure"), Text.Get("already_used_code"), "Ok");
					}
					else
					{
						bool isValid = true;
						// A date whose Ticks is 0 is the default DateTime and counts as no start
						// limit; the end date is treated the same way.
						if (promoCode.startDate.Ticks > 0)
						{
							DateTime codeStart = promoCode.startDate;
							if (DateTime.Now < codeStart)
							{
								isValid = false;
								Alert.instance.Show(Text.Get("failure"), Text.Get("promo_code_not_yet"), "Ok");
							}
						}
						if (isValid && promoCode.endDate.Ticks > 0)
						{
							// One day is added, so an end date at midnight stays valid through
							// that whole day.
							DateTime codeEnd = promoCode.endDate.AddDays(1);
							if (DateTime.Now > codeEnd)
							{
								isValid = false;
								Alert.instance.Show(Text.Get("failure"), Text.Get("promo_code_expired"), "Ok");
							}
						}

						if (isValid)
						{
							if (onCodeAccepted != null)
							{
								// onCodeAccepted fires before any rewards are granted.
								onCodeAccepted(codeEntered);
							}
							GiveRewards(promoCode);
						}
					}
				}
				else
				{
					Alert.instance.Show(Text.Get("failure"), Text.Get("unknown_code"), "Ok");
				}
			}
			else
			{
			}
		});
	}
	
	// Internal
	
	private void GiveRewards(ConfigData_PromoCodes_PromoCode promoCode)
	{
		StringBuilder sb = new StringBuilder();
		// The code is recorded before the rewards, and everything is written in the single save at
		// the end.
		if (String.IsNullOrEmpty(PersistentData.lifetime.promoCodesUsed))
		{
			sb.Append(promoCode.code);
		}
		else
		{
			sb.Append(PersistentData.lifetime.promoCodesUsed);
			sb.Append(" ");
			sb.Append(promoCode.code);
		}

		PersistentData.lifetime.promoCodesUsed = sb.ToString();
		
		sb = new StringBuilder();
		if (!String.IsNullOrEmpty(promoCode.message))
			sb.AppendLine(Text.Get(promoCode.message));
		sb.AppendLine();
		sb.Append(Text.Get("you_received"));
		
		// A driverId of 0 means the code grants no driver.
		if (promoCode.driverId != 0)
		{
			Garage.instance.SetDriverOwned(promoCode.driverId);
			sb.AppendFormat("\n{0} Helmet", promoCode.driverId.ToString());
		}
		
		if (promoCode.nutQty > 0)
		{
			Currency.instance.IncreaseBy(CurrencyType.Nuts, promoCode.nutQty);
			sb.AppendFormat("\n{0}x {1}", promoCode.nutQty, Text.Get("nuts"));
		}
		
		if (promoCode.spannerQty > 0)
		{
			Currency.instance.IncreaseBy(CurrencyType.Spanners, promoCode.spannerQty);
			sb.AppendFormat("\n{0}x {1}", promoCode.spannerQty, Text.Get("spanners"));
		}
		
		if (promoCode.shieldQty > 0)
		{
			BoostsManager.instance.IncreaseCount(BoostType.IndestructableCar, promoCode.shieldQty);
			sb.AppendFormat("\n{0}x {1}", promoCode.shieldQty, Text.Get("ind_car"));
		}
		
		if (promoCode.plus5Qty > 0)
		{
			BoostsManager.instance.IncreaseCount(BoostType.MultiplierPlus5, promoCode.plus5Qty);
			sb.AppendFormat("\n{0}x {1}", promoCode.plus5Qty, Text.Get("multiplier_plus5"));
		}

		PersistentData.instance.Save(true);
		
		Alert.instance.Show(Text.Get("congratulations"), sb.ToString(), "Ok");
	}
}
