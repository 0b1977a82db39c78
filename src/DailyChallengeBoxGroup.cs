/*
 * Holds the daily challenge boxes assigned in the inspector, with no behaviour of its own.
 */
using UnityEngine;

using Common;

public class DailyChallengeBoxGroup : MyMonoBehaviour
{
	public DailyChallengeBox[] boxes;
	
	protected override void Awake()
	{
		base.Awake();
	}
}
