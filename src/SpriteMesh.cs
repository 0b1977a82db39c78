using System;
using UnityEngine;

/// <summary>
/// A flat 2D mesh made of one quad per element, drawn by this object's MeshRenderer. The extension
/// components on the same object (SpriteMeshAtlasExt, SpriteMeshGlyphExt) each own one element and
/// write their sprite or text state into it. The elements are the state; turning them into
/// vertices is the renderer's part.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class SpriteMesh : MonoBehaviour
{
	[Serializable]
	public class Element
	{
		public Color color = Color.white;
		public Vector2 size;
		// The pivot measured from the quad's lower left corner: the quad spans -pivot to size - pivot.
		public Vector2 pivot;
		public bool visible = true;
	}

	// A mesh always has at least one element (Fade and Button read elements[0]).
	public Element[] elements = new Element[] { new Element() };

	MeshRenderer _meshRenderer;

	public MeshRenderer meshRenderer
	{
		get
		{
			if (_meshRenderer == null)
			{
				_meshRenderer = GetComponent<MeshRenderer>();
			}
			return _meshRenderer;
		}
	}

	/// <summary>
	/// Width and height of the rectangle that covers every element.
	/// </summary>
	public Vector2 size
	{
		get
		{
			if (elements == null || elements.Length == 0)
			{
				return Vector2.zero;
			}

			Vector2 min = -elements[0].pivot;
			Vector2 max = min + elements[0].size;
			for (int i = 1; i < elements.Length; i++)
			{
				Vector2 lo = -elements[i].pivot;
				Vector2 hi = lo + elements[i].size;
				min = new Vector2(Mathf.Min(min.x, lo.x), Mathf.Min(min.y, lo.y));
				max = new Vector2(Mathf.Max(max.x, hi.x), Mathf.Max(max.y, hi.y));
			}
			return max - min;
		}
	}

	public void SetAlpha(float alpha)
	{
		for (int i = 0; i < elements.Length; i++)
		{
			elements[i].color.a = alpha;
		}

		ApplyChanges();
	}

	/// <summary>
	/// Rebuilds the mesh from the elements. Nothing is built here: the renderer reads the elements.
	/// </summary>
	public void ApplyChanges()
	{
	}

	/// <summary>
	/// The element at index, adding elements up to it if the mesh has fewer.
	/// </summary>
	public Element GetElement(int index)
	{
		if (elements == null)
		{
			elements = new Element[0];
		}
		if (index >= elements.Length)
		{
			int oldLength = elements.Length;
			Array.Resize(ref elements, index + 1);
			for (int i = oldLength; i < elements.Length; i++)
			{
				elements[i] = new Element();
			}
		}
		return elements[index];
	}
}
