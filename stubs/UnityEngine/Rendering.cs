// Stand-in for UnityEngine (Unity 4.6 API): rendering data holders (Renderer, Material, Shader, Mesh, Texture, Light, Gizmos).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Rendering objects kept as plain data: materials hold properties in a dictionary, meshes hold
	/// copied arrays with triangles per submesh, and renderers and mesh filters give out per-owner
	/// copies on first access to material, materials or mesh. Nothing is drawn or uploaded.
	/// </summary>
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, ATC_RGB4 = 35, ATC_RGBA8 = 36, BGRA32 = 37 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16, ARGBInt = 17, RGInt = 18, RInt = 19 }

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> _found = new Dictionary<string, Shader>();

		// The same name always gives the same Shader, so shaders compare equal across materials.
		public static Shader Find(string name)
		{
			// An unknown name creates a new shader here, so Find never returns null; Unity returns
			// null for a shader it cannot find.
			Shader s;
			if (!_found.TryGetValue(name, out s)) _found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		Dictionary<string, object> _props = new Dictionary<string, object>();
		Material _propsOwner;
		internal Renderer instanceOwner;

		public Shader shader;
		public int renderQueue = -1;

		public Material(Shader shader) { this.shader = shader; name = ""; _propsOwner = this; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			_props = new Dictionary<string, object>(source._props);
			_propsOwner = this;
		}

		// A memberwise clone shares its original's property table: copy it before the first change.
		Dictionary<string, object> Props
		{
			get
			{
				if (!ReferenceEquals(_propsOwner, this)) { _props = new Dictionary<string, object>(_props); _propsOwner = this; }
				return _props;
			}
		}

		T Get<T>(string key, T fallback) { object v; return _props.TryGetValue(key, out v) && v is T ? (T)v : fallback; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		/// <summary>
		/// Always true in this stub; Unity reports whether the material's shader has that property.
		/// </summary>
		public bool HasProperty(string propertyName) { return true; }
		public void SetFloat(string propertyName, float value) { Props[propertyName] = value; }
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetColor(string propertyName, Color value) { Props[propertyName] = value; }
		public Color GetColor(string propertyName) { return Get(propertyName, new Color(1f, 1f, 1f, 1f)); }
		public void SetVector(string propertyName, Vector4 value) { Props[propertyName] = value; }
		public Vector4 GetVector(string propertyName) { return Get(propertyName, new Vector4(0f, 0f, 0f, 0f)); }
		public void SetTexture(string propertyName, Texture value) { Props[propertyName] = value; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { Props[propertyName + "#offset"] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "#offset", new Vector2(0f, 0f)); }
		public void SetTextureScale(string propertyName, Vector2 scale) { Props[propertyName + "#scale"] = scale; }
		public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "#scale", new Vector2(1f, 1f)); }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
	}

	public sealed class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format; name = "";
		}

		// Takes the size from a PNG header when there is one; the pixels are not kept.
		public bool LoadImage(byte[] data)
		{
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			}
			// Returns true for any input, even null or non-PNG data; Unity decodes the image into
			// the texture and returns false when it cannot.
			return true;
		}

		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
	}

	public sealed class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
		Vector2[] _uv = new Vector2[0], _uv2 = new Vector2[0];
		Color[] _colors = new Color[0];
		Color32[] _colors32 = new Color32[0];
		List<int[]> _subMeshes = new List<int[]> { new int[0] };

		public Mesh() { name = ""; }

		static T[] Copy<T>(T[] a) { return a != null ? (T[])a.Clone() : new T[0]; }

		public Vector3[] vertices { get { return Copy(_vertices); } set { _vertices = Copy(value); } }
		public Vector3[] normals { get { return Copy(_normals); } set { _normals = Copy(value); } }
		public Vector2[] uv { get { return Copy(_uv); } set { _uv = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(_uv2); } set { _uv2 = Copy(value); } }
		public Color[] colors { get { return Copy(_colors); } set { _colors = Copy(value); } }
		public Color32[] colors32 { get { return Copy(_colors32); } set { _colors32 = Copy(value); } }
		public int vertexCount { get { return _vertices.Length; } }
		public Bounds bounds { get; set; }

		public int subMeshCount
		{
			get { return _subMeshes.Count; }
			set { var l = new List<int[]>(); for (int i = 0; i < value; i++) l.Add(i < _subMeshes.Count ? _subMeshes[i] : new int[0]); _subMeshes = l; }
		}

		public int[] triangles
		{
			get { var all = new List<int>(); foreach (var t in _subMeshes) all.AddRange(t); return all.ToArray(); }
			set { _subMeshes = new List<int[]> { Copy(value) }; }
		}

		public int[] GetTriangles(int submesh) { return Copy(_subMeshes[submesh]); }
		public void SetTriangles(int[] triangles, int submesh)
		{
			var l = new List<int[]>(_subMeshes);
			while (l.Count <= submesh) l.Add(new int[0]);
			l[submesh] = Copy(triangles);
			_subMeshes = l;
		}

		public void Clear(bool keepVertexLayout = true)
		{
			_vertices = new Vector3[0]; _normals = new Vector3[0]; _uv = new Vector2[0]; _uv2 = new Vector2[0];
			_colors = new Color[0]; _colors32 = new Color32[0]; _subMeshes = new List<int[]> { new int[0] };
		}

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(_vertices[0], Vector3.zero);
			foreach (var v in _vertices) b.Encapsulate(v);
			bounds = b;
		}

		/// <summary>
		/// Only resizes the normals array to zero vectors when its length differs from the vertex
		/// count; Unity computes normals from the triangles.
		/// </summary>
		public void RecalculateNormals() { if (_normals.Length != _vertices.Length) _normals = new Vector3[_vertices.Length]; }
		public void MarkDynamic() { }

		// Arrays and the submesh list are only ever replaced, never changed in place, so sharing them is safe.
		internal Mesh Duplicate()
		{
			return new Mesh { name = name, _vertices = _vertices, _normals = _normals, _uv = _uv, _uv2 = _uv2,
				_colors = _colors, _colors32 = _colors32, _subMeshes = _subMeshes, bounds = bounds };
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh _mesh;
		MeshFilter _meshOwner;

		public Mesh sharedMesh { get { return _mesh; } set { _mesh = value; _meshOwner = null; } }

		// As in Unity: reading `mesh` gives this filter its own copy of the shared mesh.
		public Mesh mesh
		{
			get
			{
				if (!ReferenceEquals(_meshOwner, this))
				{
					if (_mesh == null) _mesh = new Mesh();
					else { _mesh = _mesh.Duplicate(); _mesh.name = _mesh.name + " Instance"; }
					_meshOwner = this;
				}
				return _mesh;
			}
			set { _mesh = value; _meshOwner = this; }
		}
	}

	public class Renderer : Component
	{
		Material[] _materials = new Material[0];

		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
		public int sortingOrder;

		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		/// <summary>
		/// A zero-size box at the transform position; Unity's Renderer.bounds encloses the rendered
		/// geometry in world space.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public Material[] sharedMaterials { get { return (Material[])_materials.Clone(); } set { _materials = value != null ? (Material[])value.Clone() : new Material[0]; } }

		public Material sharedMaterial
		{
			get { return _materials.Length > 0 ? _materials[0] : null; }
			set { if (_materials.Length == 0) _materials = new Material[1]; else _materials = (Material[])_materials.Clone(); _materials[0] = value; }
		}

		// As in Unity: reading `material(s)` gives this renderer its own copies of the shared materials.
		Material Own(Material m)
		{
			if (m == null || ReferenceEquals(m.instanceOwner, this)) return m;
			return new Material(m) { name = m.name + " (Instance)", instanceOwner = this };
		}

		public Material material
		{
			get { var m = Own(sharedMaterial); if (!ReferenceEquals(m, sharedMaterial)) sharedMaterial = m; return m; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get { _materials = Array.ConvertAll(_materials, Own); return (Material[])_materials.Clone(); }
			set { sharedMaterials = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public sealed class Light : Behaviour
	{
		public Color color = new Color(1f, 1f, 1f, 1f);
		public float intensity = 1f;
		public float range = 10f;
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; }
		public static Matrix4x4 matrix { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}
}
