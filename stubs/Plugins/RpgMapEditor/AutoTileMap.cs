// Stand-in of the RPG Map Editor asset's AutoTileMap: map size, cell size and per-tile collision.
// Nothing is drawn; the minimap is a blank sprite named after the map.
using System;
using UnityEngine;

namespace CreativeSpore.RpgMapEditor
{
	public class AutoTileMap : MonoBehaviour
	{
		public static AutoTileMap Instance { get; private set; }

		public AutoTileMapData MapData;
		public SpriteRenderer EditorMinimapRender;
		[SerializeField] AutoTileset tileset;

		/// <summary>Changing the tile set renews the minimap.</summary>
		public AutoTileset Tileset
		{
			get { return tileset; }
			set { tileset = value; RefreshMinimap(); }
		}

		/// <summary>A tile is 32 pixels at 133.33 pixels a unit; the game's own conversions use 0.24.</summary>
		public Vector2 CellSize { get { return new Vector2(0.24f, 0.24f); } }

		public int MapTileWidth { get { return MapData != null ? MapData.width : 0; } }

		public int MapTileHeight { get { return MapData != null ? MapData.height : 0; } }

		void Awake()
		{
			Instance = this;
			if (EditorMinimapRender == null)
			{
				var minimap = new GameObject("EditorMinimap");
				minimap.transform.SetParent(transform, false);
				EditorMinimapRender = minimap.AddComponent<SpriteRenderer>();
			}
			RefreshMinimap();
		}

		void OnDestroy()
		{
			if (Instance == this) Instance = null;
		}

		public void ChangeMapData(AutoTileMapData _data, AutoTileset _tileset)
		{
			MapData = _data;
			Tileset = _tileset;
		}

		/// <summary>The collision of the tile under a world position. The map's top-left corner is at the
		/// map's position; columns grow rightwards and rows downwards (y negative), so tile (x, y) covers
		/// x*0.24 .. (x+1)*0.24 and -(y+1)*0.24 .. -y*0.24. Outside the map everything blocks.</summary>
		public eTileCollisionType GetAutotileCollisionAtPosition(Vector3 vPos)
		{
			Vector3 local = vPos - transform.position;
			int x = (int)Math.Floor(local.x / CellSize.x);
			int y = (int)Math.Floor(-local.y / CellSize.y);
			if (MapData == null || MapData.collision == null || x < 0 || y < 0 || x >= MapTileWidth || y >= MapTileHeight)
				return eTileCollisionType.BLOCK;
			int index = x + y * MapTileWidth;
			if (index >= MapData.collision.Length) return eTileCollisionType.BLOCK;
			return (eTileCollisionType)MapData.collision[index];
		}

		void RefreshMinimap()
		{
			if (EditorMinimapRender == null) return;
			string name = "Minimap";
			if (MapData != null && MapData.name != "") name += " " + MapData.name;
			if (tileset != null && tileset.name != "") name += " " + tileset.name;
			EditorMinimapRender.sprite = new Sprite { name = name };
		}
	}
}
