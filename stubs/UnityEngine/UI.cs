// Stand-in of the Unity engine's UI graphics and layout: nothing is drawn; colours, sprites, texts and sizes are kept.
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;

		public bool raycastTarget { get; set; } = true;

		public RectTransform rectTransform { get { return (RectTransform)transform; } }

		public virtual void SetNativeSize() { }
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }

		/// <summary>The rect takes the sprite's size (a canvas of 100 reference pixels per unit).</summary>
		public override void SetNativeSize()
		{
			if (sprite == null) return;
			float scale = 100f / sprite.pixelsPerUnit;
			rectTransform.sizeDelta = new Vector2(sprite.rect.width * scale, sprite.rect.height * scale);
		}
	}

	public class Text : Graphic
	{
		// Rich text tags take no room.
		static readonly Regex RichTag = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>");

		string m_Text = "";

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
		public HorizontalWrapMode horizontalOverflow { get; set; } = HorizontalWrapMode.Wrap;
		public VerticalWrapMode verticalOverflow { get; set; } = VerticalWrapMode.Truncate;
		public float lineSpacing { get; set; } = 1f;
		public bool alignByGeometry { get; set; }
		public bool resizeTextForBestFit { get; set; }

		/// <summary>The longest line's width: a full-width character is fontSize wide, an ASCII or
		/// half-width one half of it (no font is loaded, so no wrapping).</summary>
		public float preferredWidth
		{
			get { return Lines().Select(Width).DefaultIfEmpty(0f).Max() * fontSize; }
		}

		/// <summary>One line of fontSize times lineSpacing for each line of the text.</summary>
		public float preferredHeight
		{
			get { return Lines().Length * fontSize * lineSpacing; }
		}

		string[] Lines()
		{
			string s = RichTag.Replace(m_Text, "");
			return s.Length == 0 ? new string[0] : s.Split('\n');
		}

		static float Width(string line)
		{
			float w = 0f;
			foreach (char c in line) w += c < 0x80 || (c >= 0xFF61 && c <= 0xFF9F) ? 0.5f : 1f;
			return w;
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content { get; set; }
	}

	public class GridLayoutGroup : MonoBehaviour
	{
		public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
		public Vector2 spacing { get; set; } = new Vector2(0f, 0f);
	}
}

namespace UnityEngine.UI
{
	/// <summary>A text or image shadow effect: its colour and offset are kept, nothing is drawn.</summary>
	public class Shadow : MonoBehaviour
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
		public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
	}
}
