using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class GlyphDesignerDataAsset : MyScriptableObject
{
	[Serializable]
	public class Element
	{
		public int id;
		public float w;
		public float h;
		public float xOffset;
		public float yOffset;
		public float xAdvance;
		public Vector2 uvMin;
		public Vector2 uvMax;
	}

	public string info;
	public int lineHeight;
	public int baseValue;
	public string imageFile;
	
	// standard list of ints used to store ids
	// smallest id to largest for binary search
	// associated index in the array is the index in 'elements' array
	[SerializeField]
	private List<int> _ids = null;
	
	[SerializeField]
	private Element[] elements = null;
	
	/// <summary>
	/// number of element
	/// </summary>
	public int Count()
	{
		return elements.Length;
	}
	
	/// <summary>
	/// get element from index
	/// </summary>
	public Element GetElement(int index)
	{
		return elements[index];
	}
	
	/// <summary>
	/// find element in array
	/// note - if not found an error is logged and the first element is returned
	/// </summary>
	public Element FindElement(char c)
	{
		Element retVal = null;
		int id = c;
		// BinarySearch needs _ids sorted ascending and kept in step with elements index for index;
		// otherwise the wrong glyph or a miss comes back.
		int index = _ids.BinarySearch(id);
		if (index >= 0)
		{
			retVal = elements[index];
		}
		else
		{
			//couldn't find element 'id'
			Debug.LogError("Cannot find element " + id);
			// A missing character falls back to the first glyph, so elements must not be empty.
			retVal = elements[0];
		}
		return retVal;
	}
	
	protected override void OnEnable()
	{
		base.OnEnable ();
	}
}
