using UnityEngine;

/// <summary>
/// A line of bitmap-font text in one element of the SpriteMesh on this object, with its own colour
/// and visibility. Writing text or color shows after ApplyChanges (SetText and SetColor apply at
/// once); visible shows at once.
/// </summary>
[RequireComponent(typeof(SpriteMesh))]
public class SpriteMeshGlyphExt : MonoBehaviour
{
	public string text = "";
	// A field, so callers can write color.a.
	public Color color = Color.white;
	// Which of the SpriteMesh's elements this one draws.
	public int elementIndex;

	[SerializeField] bool _visible = true;

	SpriteMesh _spriteMesh;

	SpriteMesh spriteMesh
	{
		get
		{
			if (_spriteMesh == null)
			{
				_spriteMesh = GetComponent<SpriteMesh>();
			}
			return _spriteMesh;
		}
	}

	public bool visible
	{
		get { return _visible; }
		set
		{
			_visible = value;
			spriteMesh.GetElement(elementIndex).visible = value;
			spriteMesh.ApplyChanges();
		}
	}

	void Awake()
	{
		ApplyChanges();
	}

	public void SetText(string s)
	{
		text = s;
		ApplyChanges();
	}

	public void SetText(string format, params object[] args)
	{
		SetText(string.Format(format, args));
	}

	/// <summary>
	/// Any other value (a number...) is shown through its own formatting.
	/// </summary>
	public void SetText(object obj)
	{
		SetText(string.Format("{0}", obj));
	}

	public void SetColor(Color c)
	{
		color = c;
		ApplyChanges();
	}

	public void ApplyChanges()
	{
		SpriteMesh.Element element = spriteMesh.GetElement(elementIndex);
		element.color = color;
		element.visible = _visible;
		spriteMesh.ApplyChanges();
	}
}
