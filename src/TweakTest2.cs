/*
 * Marks int, float and string fields as watchable and tweakable, adds Tweaker and Watcher when
 * missing, and prints the fields from a Dump tweak.
 */
using UnityEngine;
using Common.Support;

public class TweakTest2 : MonoBehaviour
{
	#region TESTS2
	
	[Watch]
	[Tweak]
	int aaa = 1000000;
	
	[Watch]
	[Tweak]
	float bbb = 3.141592f;
	
	[Watch]
	[Tweak]
	string ccc = "Hello World!";
	
	#endregion
	
	#region GENERAL
	
	void Awake()
	{
		// add tweaker and watcher
		if (null == GetComponent<Tweaker>())
		{
			gameObject.AddComponent<Tweaker>();
		}
		if (null == GetComponent<Watcher>())
		{
			gameObject.AddComponent<Watcher>();
		}
	}
	
	void Start()
	{
	}
	
	#endregion
	
	#region METHODS
	
	[Tweak]
	void Dump()
	{
		MonoBehaviour.print(aaa);
		MonoBehaviour.print(bbb);
		MonoBehaviour.print(ccc);
	}
	
	#endregion
}
