/*
 * A singleton pool of obstacle props. Start sorts each prop from the base pool's list into a
 * per-type list. Both lookups hand out a free prop and mark it taken, and they return null when
 * none fits.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Hashtable = System.Collections.Hashtable;
using Debug = UnityEngine.Debug;

public class ObstaclePropPool : PropPool <ObstacleProp>
{
	[SerializeField]
	private string[] analytics;


	private Dictionary <ObstaclePropType, List <ObstacleProp>> _dictionary;
	
	private static ObstaclePropPool _instance = null;
	public static ObstaclePropPool instance { get { return  _instance; } }

	protected override void Awake ()
	{
		base.Awake ();
		_instance = this;
	}

  protected override void Start () {
		base.Start ();
		
		List <ObstaclePropType> obstaclePropTypes = ((ObstaclePropType []) Enum.GetValues (typeof (ObstaclePropType)))
			.Where(v => (v != ObstaclePropType.Unknown))
			.ToList ();
		int numObstaclePropTypes = obstaclePropTypes.Count;
		_dictionary = new Dictionary<ObstaclePropType, List<ObstacleProp>> (numObstaclePropTypes);
		foreach (ObstaclePropType obstaclePropType in obstaclePropTypes) {
			_dictionary.Add(obstaclePropType, new List<ObstacleProp>());
		}

		foreach (ObstacleProp obstacleProp in _props) {
			ObstaclePropType type = obstacleProp.type;
			// Every pooled prop needs a type other than Unknown, since Unknown has no list and the
			// indexer would throw.
			List<ObstacleProp> obstaclePropsByType = _dictionary[type];
			obstaclePropsByType.Add(obstacleProp);
		}
	}

	public ObstacleProp FindObstacleProp (int id) {
		// Linear scan that returns the first free prop whose id matches.
		for (int i = _props.Count, pIdx = 0; pIdx < i; ++pIdx) {
			ObstacleProp prop = _props [pIdx];
			
			if (prop.isInPool && id == prop.id) {
				prop.pooled.isInPool = false;
				
				return prop;
			}
		}
			
		return null;
	}

	public ObstacleProp FindObstacleProp (ObstaclePropType obstaclePropType, bool isAbleToMove) {
		List <ObstacleProp> currentList = _dictionary [obstaclePropType];
		
		int listCount = currentList.Count;
		
		// A random start spreads use across the props; with 4 props and start 2 it checks 2, 3, 0,
		// 1. An empty list skips the loop and returns null.
		int startIndex = UnityEngine.Random.Range (0, listCount);
		
		for (int i = 0; i < listCount; ++i) {
			ObstacleProp prop = currentList [startIndex++];
			
			if (prop.isInPool) {
				// When a mover is needed only canMove props fit; otherwise any free prop does.
				if (isAbleToMove ? prop.canMove : true) {
					prop.pooled.isInPool = false;
					
					return prop;
				}
			}
			
			if (startIndex == listCount) {
				startIndex = 0;
			}
		}
		
		return null;
	}

  [ContextMenu("Toggle Gfx")]
	private void DevToggleGfx () {
		DevToggleGfxActive ();
	}
}
