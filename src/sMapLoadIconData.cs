/// <summary>
/// マップのアイコン 1 件（列は MapLoadData.LoadIconData）
/// </summary>
[System.Serializable]
public struct sMapLoadIconData
{
	public int[] data;
}
