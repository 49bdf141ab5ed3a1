/// <summary>
/// イベントデータを読むバイト数（HpLib_Event.ReadEvent の引数）
/// </summary>
public enum eEventDigit
{
	Number = 2,		// 数値（表データと同じ 2 バイト）
}
