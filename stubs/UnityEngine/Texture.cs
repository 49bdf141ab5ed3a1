// Stand-in of the Unity engine's textures: only the size is kept; LoadImage reads it from a PNG header.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Takes the image size from PNG data (pixels are not decoded); other data gives
		/// Unity's 8x8 error image and false.</summary>
		public bool LoadImage(byte[] data)
		{
			if (Png.ReadSize(data, out int w, out int h))
			{
				width = w;
				height = h;
				return true;
			}
			width = height = 8;
			return false;
		}

		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7
	}
}
