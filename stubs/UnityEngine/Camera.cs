// Stand-in for UnityEngine (Unity 4.6 API): Camera with real screen/viewport/world projection, Screen, Ray.
using System;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }

	public struct Ray
	{
		Vector3 _direction;
		public Vector3 origin;
		public Vector3 direction
		{
			get { return _direction; }
			set { float m = (float)Math.Sqrt(value.x * value.x + value.y * value.y + value.z * value.z); _direction = m > 0f ? new Vector3(value.x / m, value.y / m, value.z / m) : value; }
		}
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _direction = direction; this.direction = direction; }
		public Vector3 GetPoint(float distance) { return origin + _direction * distance; }
	}

	// Screen size in pixels, portrait 1536x2048 unless the host sets it.
	public sealed class Screen
	{
		public static int width { get; set; } = 1536;
		public static int height { get; set; } = 2048;
		public static float dpi { get; set; } = 320f;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static int sleepTimeout { get; set; } = -2;
	}

	// The camera looks along its transform's forward (+z local); screen points are in pixels of
	// Screen.width x Screen.height, origin at the bottom left, z = distance in front of the camera.
	public sealed class Camera : Behaviour
	{
		float _aspect = -1f;

		public bool orthographic;
		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		/// <summary>
		/// depth, cullingMask, clearFlags and backgroundColor are only stored because nothing is
		/// drawn here, whereas Unity renders its cameras in depth order using them.
		/// </summary>
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		public float aspect
		{
			get { if (_aspect > 0f) return _aspect; Rect r = pixelRect; return r.height > 0f ? r.width / r.height : 1f; }
			set { _aspect = value; }
		}
		public void ResetAspect() { _aspect = -1f; }

		public static Camera[] allCameras
		{
			get { return Array.FindAll(Array.ConvertAll(FindObjectsOfType(typeof(Camera)), o => (Camera)o), c => c.enabled && c.gameObject.activeInHierarchy); }
		}

		float HalfHeight(float z) { return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Math.PI / 360.0); }

		public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }

		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			float h = HalfHeight(p.z), w = h * aspect;
			return transform.position + transform.rotation * new Vector3((p.x * 2f - 1f) * w, (p.y * 2f - 1f) * h, p.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(l.z), w = h * aspect;
			return h != 0f ? new Vector3((l.x / w + 1f) * 0.5f, (l.y / h + 1f) * 0.5f, l.z) : new Vector3(0.5f, 0.5f, l.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 o = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			return new Ray(o, orthographic ? transform.rotation * new Vector3(0f, 0f, 1f) : o - transform.position);
		}
	}
}
