/*
 * Marks an ad under HouseAds, which matches it to a configured ad by GameObject name.
 */
using UnityEngine;

public class HouseAd : MonoBehaviour
{
	void Awake()
	{
	}
}
