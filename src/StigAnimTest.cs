/*
 * At start, samples the neutral vehicle pose and plays rock animations; a context menu plays a
 * start-line clip.
 */
using UnityEngine;


public class StigAnimTest : MySingletonMonoBehaviour<StigAnimTest>
{	
	public CarGfx carGfx;
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	void Start()
	{
		carGfx.vehicleAnimation.Sample("Neutral", 0f, 1f);
		carGfx.chassisAnimation.Play("ChassisRock");
		carGfx.helmetAnimation.Play("HelmetRock");
		
	}
	
	[ContextMenu("Test1")]
	void Test1()
	{
		animation.Play("StigStartLine");
	}
}
