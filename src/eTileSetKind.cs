/// <summary>
/// タイルセットの種類（配列の添字なので 0 から隙間なく並べる）
/// </summary>
public enum eTileSetKind
{
	Noon,
	Night,
}
