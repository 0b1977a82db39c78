/*
 * Exercises the Tweak and Watch attributes on plain fields, auto-properties and methods, and
 * ensures a Tweaker and a Watcher exist on the same object. Tweak options name their enable check
 * and completion callback by string, so those methods must keep matching names and parameter
 * types.
 */
using UnityEngine;
using Common.Support;

public class TweakTest : MonoBehaviour
{
	#region TESTS

	public GUISkin tweakerSkin;
	public GUIStyle watcherStyle;
	
	public enum Direction
	{
		North,
		South,
		East,
		West
	}
	[Watch]
	public Direction direction;
	
	#region ATTRIBUTES
	
	[Tweak]
	[Watch]
	bool flag = false;
	[Tweak]
	[Watch]
	int count = 123;
	[Watch]
	[Tweak]
	float weight = 6.789f;
	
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
	
	#region PROPERTIES
	
	/// <summary>
	/// Group 5 is shared with the count and weight properties and Dump.
	/// </summary>
	[Watch]
	[Tweak(false, IsEnabled="CanSetFlagProperty", Label="Flag OFF", Group=5)]
	[Tweak(true, IsEnabled="CanSetFlagProperty", Label="Flag ON", Group=5)]
	bool flagProperty { get; set; }
	/// <summary>
	/// The option equal to the current value returns false, so only the other state can be chosen.
	/// </summary>
	bool CanSetFlagProperty(bool b) { return flagProperty != b; }
	
	[Watch]
	[Tweak(666, IsEnabled="CanSetCountProperty", Label="The Devil's Number", Group=5)]
	[Tweak(999, IsEnabled="CanSetCountProperty", Label="Emergency Phone Number", Group=5)]
	[Tweak(43, IsEnabled="CanSetCountProperty", Label="My Age", Group=5)]
	int countProperty { get; set; }
	/// <summary>
	/// Same rule as the flag: picking 666 disables the 666 option until another value is set.
	/// </summary>
	bool CanSetCountProperty(int i) { return countProperty != i; }
	
	[Watch]
	[Tweak(10.0f, Label="Light Weight", Group=5, OnDone="OnDoneWeightProperty")]
	[Tweak(1000.0f, Label="Heavy Weight", Group=5, OnDone="OnDoneWeightProperty")]
	float weightProperty { get; set; }
	/// <summary>
	/// Receives the weight value that was applied, for example 10 or 1000.
	/// </summary>
	void OnDoneWeightProperty(float w) { MonoBehaviour.print("OnDoneWeightProperty " + w); }
	
	[Watch]
	[Tweak(Label="Integer Property")]
	int intProperty { get; set; }
	
	[Watch]
	string now { get { return System.DateTime.Now.ToString(); } }
	[Watch]
	float timeSinceLevelLoad { get { return Time.timeSinceLevelLoad; } }
	[Watch]
	float deltaTime { get { return Time.deltaTime; } }
	[Watch]
	int frameCount { get { return Time.frameCount; } }
	/// <summary>
	/// Derived from the last frame time and truncated: a 0.02 second frame gives 50.
	/// </summary>
	[Watch]
	int fps { get { return (int)(1.0f / this.deltaTime); } }
	
	#endregion
	
	#region METHODS
	
	[Tweak(Label="Dump", Group=5, OnDone="OnDoneDump")]
	void Dump()
	{
		MonoBehaviour.print(direction);
		MonoBehaviour.print(flag);
		MonoBehaviour.print(count);
		MonoBehaviour.print(weight);
		MonoBehaviour.print(flagProperty);
		MonoBehaviour.print(countProperty);
		MonoBehaviour.print(weightProperty);
	}
	void OnDoneDump()
	{
		MonoBehaviour.print("OnDoneDump");
	}
	
	/// <summary>
	/// Group 2 holds the four direction choices; the current direction's option is disabled by
	/// CanSetDirection.
	/// </summary>
	[Tweak(Direction.North, Label="North", IsEnabled="CanSetDirection", Group=2)]
	[Tweak(Direction.South, Label="South", IsEnabled="CanSetDirection", Group=2)]
	[Tweak(Direction.East, Label="East", IsEnabled="CanSetDirection", Group=2)]
	[Tweak(Direction.West, Label="West", IsEnabled="CanSetDirection", Group=2)]
	void SetDirection(Direction d)
	{
		direction = d;
	}
	bool CanSetDirection(Direction d) { return direction != d; }
	
	#endregion
	
	#endregion
}
