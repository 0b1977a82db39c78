/*
 * An empty marker that Prop finds among its children and exposes as gfx.
 */
using UnityEngine;

public class PropGfx : MonoBehaviour 
{
	private void Awake ()
	{
	}
}
