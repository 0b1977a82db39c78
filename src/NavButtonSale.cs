/*
 * Shows the sale badge on a screen show only while Sale reports a sale running.
 */
using UnityEngine;

public class NavButtonSale : MonoBehaviour 
{
    public SpriteMeshAtlasExt icon;

	void Awake() 
    {
	}

    void Start() 
    { 
        gameObject.SetActive(false); 
    }

    public void OnScreenShow()
    {
        gameObject.SetActive(Sale.instance.isSaleOn);
    }
}
