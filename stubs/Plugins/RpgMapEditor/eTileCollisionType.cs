// Stand-in of the RPG Map Editor asset's eTileCollisionType: what a tile does to a walker.
namespace CreativeSpore.RpgMapEditor
{
	public enum eTileCollisionType
	{
		PASSABLE = 0,
		/// <summary>Blocks; also the answer outside the map.</summary>
		BLOCK = 1,
		OVERLAY = 4
	}
}
