/*
 * Scales the alpha of every SpriteMesh under this object by one factor, relative to the alpha each
 * had when first scanned. The scan happens lazily on the first SetAlpha, and the whole fade is
 * skipped unless DeviceSpecific.fadeUI is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Fade : MonoBehaviour
{
	private bool _initialised;
	
	private List<SpriteMesh> _spriteMeshes;
	private int _numSpriteMeshes;
	
	private Dictionary<SpriteMesh, float> _baseAlphaMap;

	//-------------------------------------------------------------------------
	public void SetBaseAlpha(SpriteMesh spriteMesh, float alpha)
	{
		if(_initialised)
		{
			// Calls made before the first SetAlpha are dropped, because the map does not exist
			// yet.
			_baseAlphaMap[spriteMesh] = alpha;
		}
	}
	
	//-------------------------------------------------------------------------
	public void SetAlpha(float alpha)
	{
		if(DeviceSpecific.fadeUI)
		{
			if(!_initialised)
			{
				Init();
			}
			
			for(int i = 0; i < _numSpriteMeshes; i++)
			{
				SpriteMesh spriteMesh = _spriteMeshes[i];
				
				float baseAlpha = _baseAlphaMap[spriteMesh];
				
				// Example: a base alpha of 0.8 with a fade alpha of 0.5 sets 0.4.
				float a = baseAlpha * alpha;
				
				UIHelper.SetAlpha(spriteMesh, a);
			}
		}
	}
	
	//-------------------------------------------------------------------------
	private void Init()
	{
		// Inactive children are included; meshes added after this scan are never faded.
		SpriteMesh[] temp = GetComponentsInChildren<SpriteMesh>(true);
		
		_spriteMeshes = temp.ToList();
		
		_numSpriteMeshes = _spriteMeshes.Count;
		
		_baseAlphaMap = new Dictionary<SpriteMesh, float>(_numSpriteMeshes);
		
		for(int i = 0; i < _numSpriteMeshes; i++)
		{
			SpriteMesh spriteMesh = _spriteMeshes[i];
			
			// The base alpha is read from the first element's colour, so each mesh needs at least
			// one element.
			float baseAlpha = spriteMesh.elements[0].color.a;
			
			_baseAlphaMap.Add(spriteMesh, baseAlpha);
		}
		
		_initialised = true;
	}
}
