using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Pool of scenery props, indexed by type for random picks.
/// </summary>
public class SceneryPropPool : PropPool <SceneryProp>
{
	private Dictionary <SceneryPropType, List <SceneryProp>> _dictionary;

	private static SceneryPropPool _instance = null;
	public static SceneryPropPool instance { get { return  _instance; } }

	protected override void Awake ()
	{
		base.Awake ();
		_instance = this;
	}

  protected override void Start () {
		base.Start ();

		List <SceneryPropType> sceneryPropTypes = ((SceneryPropType []) Enum.GetValues (typeof (SceneryPropType)))
			.Where(v => (v != SceneryPropType.Unknown))
			.ToList ();
		_dictionary = new Dictionary<SceneryPropType, List<SceneryProp>> (sceneryPropTypes.Count);
		foreach (SceneryPropType sceneryPropType in sceneryPropTypes) {
			_dictionary.Add(sceneryPropType, new List<SceneryProp>());
		}

		// Props of type Unknown are found only by id, through a placeholder's allowed props.
		foreach (SceneryProp sceneryProp in _props) {
			if (sceneryProp.type != SceneryPropType.Unknown) {
				_dictionary[sceneryProp.type].Add(sceneryProp);
			}
		}
	}

	public SceneryProp FindSceneryProp (int id) {
		for (int i = _props.Count, pIdx = 0; pIdx < i; ++pIdx) {
			SceneryProp prop = _props [pIdx];

			if (prop.isInPool && id == prop.id) {
				prop.pooled.isInPool = false;

				return prop;
			}
		}

		return null;
	}

	/// <summary>
	/// Searches from a random index and wraps round, so each prop of the type is checked once; null
	/// when none is free.
	/// </summary>
	public SceneryProp FindSceneryProp (SceneryPropType sceneryPropType) {
		List <SceneryProp> currentList = _dictionary [sceneryPropType];

		int listCount = currentList.Count;
		int startIndex = UnityEngine.Random.Range (0, listCount);

		for (int i = 0; i < listCount; ++i) {
			SceneryProp prop = currentList [startIndex++];

			if (prop.isInPool) {
				prop.pooled.isInPool = false;

				return prop;
			}

			if (startIndex == listCount) {
				startIndex = 0;
			}
		}

		return null;
	}
}
