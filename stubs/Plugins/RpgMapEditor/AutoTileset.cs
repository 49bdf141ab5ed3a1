// Stand-in of the RPG Map Editor asset's AutoTileset: a map's tile art, never drawn here (only its name).
// JSON shape (Resources): {}
using UnityEngine;

namespace CreativeSpore.RpgMapEditor
{
	public class AutoTileset : ScriptableObject
	{
	}
}
