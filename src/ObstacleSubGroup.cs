/*
 * A marker whose placeholders, nut groups and pickups are removed together.
 */
using UnityEngine;

public class ObstacleSubGroup : MyMonoBehaviour 
{
	protected override void Awake ()
	{
		base.Awake ();
	}
}
