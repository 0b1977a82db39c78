using UnityEngine;

/// <summary>
/// The call-to-action overlay. Nothing in the game shows it, so it stays hidden; the results
/// screen waits for it to be hidden before offering the Nut Doubler.
/// </summary>
public class CTA : MonoBehaviour
{
	private static CTA _instance;
	public static CTA instance {
		get { return _instance; }
	}

	public bool hidden {
		get; private set;
	}

	void Awake()
	{
		_instance = this;
		hidden = true;
	}
}
