using System.Collections;
using Common.Support;
using UnityEngine;

/// <summary>
/// One-per-scene component reachable as T.instance. The instance is registered in Awake, so a
/// subclass that returns before calling base.Awake() is never registered. A subclass sets
/// addTweaker before base.Awake() to get a Tweaker on its object, and calls Initialised() once
/// it is ready for use.
/// </summary>
public class MySingletonMonoBehaviour<T> : MyMonoBehaviour where T : MySingletonMonoBehaviour<T>
{
	// singleton -- init in Awake
	private static T _instance;
	public static T instance {
		get { return _instance; }
	}

	/// <summary>
	/// Set before base.Awake() to add a Common.Support.Tweaker component (once) to this object.
	/// </summary>
	protected bool addTweaker;

	private bool _initialised;

	protected override void Awake()
	{
		base.Awake();
		_instance = this as T;

		if (addTweaker && (null == GetComponent<Tweaker>())) {
			gameObject.AddComponent<Tweaker>();
		}
	}

	/// <summary>
	/// Called by the subclass when its set-up is complete; releases WaitUntilInitialised.
	/// </summary>
	protected void Initialised()
	{
		_initialised = true;
	}

	/// <summary>
	/// Yields a frame at a time until the subclass has called Initialised(); ends at once if it
	/// already has.
	/// </summary>
	public IEnumerator WaitUntilInitialised()
	{
		while (!_initialised) {
			yield return null;
		}
	}
}
