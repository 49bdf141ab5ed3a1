// Stand-in of the RPG Map Editor asset's AutoTileMapData: one map's size and per-tile collision.
// JSON shape (Resources): {"width": 3, "height": 2, "collision": [0,0,1, 0,4,0]}
// collision holds one eTileCollisionType value per tile, row by row from the top row, left to right
// (index x + y * width); 0 passable, 4 overlay (passable), any other value blocks.
using UnityEngine;

namespace CreativeSpore.RpgMapEditor
{
	public class AutoTileMapData : ScriptableObject
	{
		public int width;
		public int height;
		public int[] collision;
	}
}
