// Stand-in for the Unity engine: UI graphics, texts and images. Nothing is drawn.
namespace UnityEngine.UI
{
	/// <summary>
	/// Unset, each graphic here gets its own new Material; Unity returns the shared default
	/// material.
	/// </summary>
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		Material instance;

		public Material material { get => instance ??= new Material(); set => instance = value; }

		public RectTransform rectTransform => transform as RectTransform;
	}

	public class Text : Graphic
	{
		public string text;
	}

	public class Image : Graphic
	{
	}
}
