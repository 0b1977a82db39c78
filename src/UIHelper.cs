/*
 * Static setters for sprite-mesh components, each ending with ApplyChanges so the mesh is rebuilt.
 * Most of them skip the write and rebuild when the value has not changed.
 */
using UnityEngine;

public static class UIHelper
{
	public static void SetElement(SpriteMeshAtlasExt ext, string s)
	{
		// CompareTo is called on s, so a null s throws here; the rebuild happens only when the
		// name differs.
		if (s.CompareTo(ext.elementName) != 0)
		{
			ext.elementName = s;
			ext.ApplyChanges();
		}
	}
	
	public static void SetAlpha(SpriteMeshAtlasExt ext, float alpha)
	{
		// Unlike the glyph version below, this always rebuilds, even when alpha is unchanged.
		ext.color.a = alpha;
		ext.ApplyChanges();
	}
	
	public static void SetText(SpriteMeshGlyphExt ext, string s)
	{	
		if (s != ext.text)
		{
			ext.text = s;
			ext.ApplyChanges();
		}
	}
	
	/// <summary>
	/// A string argument is used as a format, so SetText(label, "x{0}", 3) gives "x3". Any other
	/// object is converted, so SetText(label, 42) gives "42".
	/// </summary>
	public static void SetText(SpriteMeshGlyphExt ext, object obj, params object[] p)
	{		
		string s;
		
		if (obj is string)
		{
			s = string.Format((string)obj, p);
		}
		
		else
		{
			s = string.Format("{0}", obj);
		}
		
		SetText(ext, s);
	}
	
	public static void SetColor(SpriteMeshGlyphExt ext, Color c)
	{
		if (c != ext.color)
		{
			ext.color = c;
			ext.ApplyChanges();
		}
	}
	
	public static void SetAlpha(SpriteMeshGlyphExt ext, float alpha)
	{
		if (alpha != ext.color.a)
		{
			ext.color.a = alpha;
			ext.ApplyChanges();
		}
	}
	
	public static void SetRGB(SpriteMesh spriteMesh, float r, float g, float b)
	{
		// Only red, green and blue are set on each element; alpha is left unchanged, and the mesh
		// is rebuilt once after the loop.
		for (int i = 0, count = spriteMesh.elements.Length; i < count; i ++)
		{
			spriteMesh.elements[i].color.r = r;
			spriteMesh.elements[i].color.g = g;
			spriteMesh.elements[i].color.b = b;
		}
		
		spriteMesh.ApplyChanges();
	}
		
	public static void SetAlpha(SpriteMesh spriteMesh, float alpha)
	{
		for (int i = 0, count = spriteMesh.elements.Length; i < count; i ++)
		{
			spriteMesh.elements[i].color.a = alpha;
		}
		
		spriteMesh.ApplyChanges();
	}
	
	public static void SetColor(SpriteMesh spriteMesh, Color c)
	{
		for (int i = 0, count = spriteMesh.elements.Length; i < count; i ++)
		{
			spriteMesh.elements[i].color = c;
		}
		
		spriteMesh.ApplyChanges();
	}
	
	public static void SetCameraOnAllTouchBoxes(GameObject root, Camera camera)
	{
		// Only active TouchBoxes are found, because the default overload leaves out inactive
		// children.
		TouchBox[] touchBoxes = root.GetComponentsInChildren<TouchBox>();
		
		for (int i = 0; i < touchBoxes.Length; i ++)
		{
			touchBoxes[i].camera = camera;
		}
	}
}
