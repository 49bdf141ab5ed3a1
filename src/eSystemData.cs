/// <summary>
/// 呼び名データ（OriginalGameData.dataName）の添字
/// </summary>
public enum eSystemData
{
	NAME = 0,		// 主人公の名前
}
