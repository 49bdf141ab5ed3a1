// Stand-in of the RPG Map Editor asset's eAnimDir: the four facings, in the character sheet's row order.
namespace CreativeSpore.RpgMapEditor
{
	public enum eAnimDir
	{
		Down,
		Left,
		Right,
		Up
	}
}
