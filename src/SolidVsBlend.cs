/*
 * Switches between a solid group and a blend group of sprites and shows a chosen number of them.
 * One button flips the group, the other steps the count, and both rebuild the labels and
 * visibility through Refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SolidVsBlend : MonoBehaviour
{
	private static SolidVsBlend _instance;
	public static SolidVsBlend instance { get { return _instance; } }

	public GameObject solidRoot;
	public SpriteMeshAtlasExt[] solidSprites;
	public GameObject blendRoot;
	public SpriteMeshAtlasExt[] blendSprites;

	public Button modeButton;
	public SpriteMeshGlyphExt modeButtonText;
	public Button countButton;
	public SpriteMeshGlyphExt countButtonText;

	public int maxCount = 8;
	bool _solid = true;
	int _count = 1;

	void Awake()
	{
		_instance = this;
		Application.targetFrameRate = 60;
	}

	void OnDestroy()
	{
		_instance = null;
	}

	IEnumerator Start()
	{
		modeButton.onTouchEnded += (Button a, MyTouch b) =>
		{
			_solid = ! _solid;
			Refresh();
		};

		countButton.onTouchEnded += (Button a, MyTouch b) =>
		{
			_count = GetNextCount();
			Refresh();
		};

		yield return null;
		Refresh();
	}

	int GetNextCount()
	{
		// Wraps back to 1 past maxCount: with maxCount 8, a count of 8 goes to 1.
		return _count + 1 > maxCount ? 1 : _count + 1;
	}

	void Refresh()
	{
		modeButtonText.text = string.Format("Change to {0}", _solid ? "blend" : "solid");
		modeButtonText.ApplyChanges();

		countButtonText.text = string.Format("Change from {0} to {1}", _count, GetNextCount());
		countButtonText.ApplyChanges();

		solidRoot.SetActive(_solid);
		blendRoot.SetActive(! _solid);
		// Both sprite arrays need at least maxCount entries; the first _count are shown, tinted
		// green when solid and red when blended.
		for (int i = 0; i < maxCount; ++i)
		{
			SpriteMeshAtlasExt sprite = _solid ? solidSprites[i] : blendSprites[i];
			sprite.gameObject.SetActive(i < _count);
			if (sprite.gameObject.activeInHierarchy)
			{
				sprite.color = _solid ? Color.green : Color.red;
				sprite.ApplyChanges();
			}
		}
	}
}
