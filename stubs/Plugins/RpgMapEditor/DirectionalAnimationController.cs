// Stand-in of the RPG Map Editor asset's DirectionalAnimationController: animations with frames per facing.
// JSON shape (Resources "CharaAnime/<name>"):
// {"anims": [{"down": ["CharaAnime/hero_d0", "CharaAnime/hero_d1", "CharaAnime/hero_d2"], "left": [...], "right": [...], "up": [...]}]}
// Each frame is a sprite's Resources path (a blank sprite named after it while the art is absent).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CreativeSpore.RpgMapEditor
{
	public class DirectionalAnimationController : ScriptableObject
	{
		[Serializable]
		public class DirectionalAnim
		{
			public string[] down;
			public string[] left;
			public string[] right;
			public string[] up;
		}

		public DirectionalAnim[] anims;

		readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

		/// <summary>Frame <paramref name="frame"/> (wrapping) of animation <paramref name="anim"/> facing
		/// <paramref name="dir"/>; null when the animation or the facing has no frames.</summary>
		internal Sprite GetSprite(int anim, eAnimDir dir, int frame)
		{
			if (anims == null || anim < 0 || anim >= anims.Length || anims[anim] == null) return null;
			string[] frames = Frames(anims[anim], dir);
			if (frames == null || frames.Length == 0) return null;
			string path = frames[((frame % frames.Length) + frames.Length) % frames.Length];
			if (!sprites.TryGetValue(path, out Sprite sprite))
				sprites[path] = sprite = Resources.Load<Sprite>(path);
			return sprite;
		}

		static string[] Frames(DirectionalAnim a, eAnimDir dir)
		{
			switch (dir)
			{
				case eAnimDir.Left: return a.left;
				case eAnimDir.Right: return a.right;
				case eAnimDir.Up: return a.up;
				default: return a.down;
			}
		}
	}
}
