// Stand-in for the Unity engine: renderers, cameras and the screen. Nothing is drawn.
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
		System.Collections.Generic.Dictionary<string, Color> colors = new System.Collections.Generic.Dictionary<string, Color>();

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

		public void SetColor(string property, Color value) => colors[property] = value;

		public Color GetColor(string property) => colors.TryGetValue(property, out Color value) ? value : new Color(0, 0, 0, 0);
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material instance;

		public Material material { get => instance ??= new Material(); set => instance = value; }

		/// <summary>
		/// Tests only the transform's position against the orthographic boxes of enabled cameras
		/// and ignores cullingMask; Unity uses the renderer's bounds.
		/// </summary>
		public bool isVisible => enabled && gameObject.activeInHierarchy && Object.FindObjectsOfType<Camera>().Any(c => c.enabled && c.Sees(transform.position));
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Vector2 size;
		public int sortingOrder;
		public bool flipY;
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor;
		public float orthographicSize = 5;
		public float aspect = 16f / 9;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

		internal bool Sees(Vector3 point)
		{
			Vector3 center = transform.position;
			return Mathf.Abs(point.x - center.x) <= orthographicSize * aspect && Mathf.Abs(point.y - center.y) <= orthographicSize;
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class LayerMask
	{
		static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		/// <summary>
		/// Knows only these built-in names; an unknown name sets the sign bit, where Unity skips
		/// it.
		/// </summary>
		public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << System.Array.IndexOf(builtIn, n));
	}
}
