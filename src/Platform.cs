/*
 * Caches the ObstacleProp found through GetComponentAbove when it wakes.
 */
using UnityEngine;

public class Platform : MyMonoBehaviour 
{
	public ObstacleProp obstacleProp { get; private set; }

	protected override void Awake ()
	{
		base.Awake ();
		
		obstacleProp = this.GetComponentAbove <ObstacleProp>();
	}
}
