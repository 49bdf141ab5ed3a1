// Stand-in of the Unity engine's Sprite and SpriteRenderer: nothing is drawn; a sprite keeps its texture, rect,
// pivot and pixels per unit, from which a renderer's bounds are worked out.
namespace UnityEngine
{
	public class Sprite : Object
	{
		const float DefaultPixelsPerUnit = 100f;

		Texture2D m_texture;
		Rect m_rect;
		Vector2 m_pivot;	// as a fraction of the rect
		float m_pixelsPerUnit;

		/// <summary>A blank sprite of 100x100 pixels (missing art). Unity has no public constructor;
		/// this one is kept for the stand-ins that make blank sprites.</summary>
		public Sprite() : this(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f), DefaultPixelsPerUnit) { }

		Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			m_texture = texture;
			m_rect = rect;
			m_pivot = pivot;
			m_pixelsPerUnit = pixelsPerUnit;
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, DefaultPixelsPerUnit);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite(texture, rect, pivot, pixelsPerUnit);
		}

		public Texture2D texture { get { return m_texture; } }

		public Rect rect { get { return m_rect; } }

		public float pixelsPerUnit { get { return m_pixelsPerUnit; } }

		internal Vector2 normalizedPivot { get { return m_pivot; } }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }

		public Color color { get; set; } = Color.white;

		/// <summary>The world box of the sprite: its size in units (pixels / pixelsPerUnit) scaled by the
		/// transform, placed by its pivot (the transform's rotation is not applied).</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 position = transform.position;
				if (sprite == null) return new Bounds(position, Vector3.zero);
				Vector3 scale = transform.lossyScale;
				float w = sprite.rect.width / sprite.pixelsPerUnit, h = sprite.rect.height / sprite.pixelsPerUnit;
				Vector2 pivot = sprite.normalizedPivot;
				var centre = new Vector3((0.5f - pivot.x) * w * scale.x, (0.5f - pivot.y) * h * scale.y, 0f);
				return new Bounds(position + centre, new Vector3(Mathf.Abs(w * scale.x), Mathf.Abs(h * scale.y), 0f));
			}
		}
	}
}
