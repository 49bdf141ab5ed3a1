// Stand-in of the Unity engine's UI graphics: nothing is drawn; colours and sprites are kept.
namespace UnityEngine
{
	public class Sprite : Object { }
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}
}
