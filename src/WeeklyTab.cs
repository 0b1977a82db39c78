/*
 * Weekly tab; each override just calls the UITab version.
 */
using UnityEngine;

public class WeeklyTab : UITab
{
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
	}
	
	public override void Show()
	{
		base.Show();
	}
}
