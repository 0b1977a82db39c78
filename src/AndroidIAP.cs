/*
 * An empty abstract layer between IAPSystem and Android store adapters such as AmaznIAP.
 */
using Prime31;
using UnityEngine;


public abstract class AndroidIAP : IAPSystem
{
	#region IAPSystem
	#endregion
}
