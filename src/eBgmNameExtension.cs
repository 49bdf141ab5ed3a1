/// <summary>
/// BGM 名の拡張メソッド
/// </summary>
public static class eBgmNameExtension
{
	/// <summary>
	/// AudioManager に渡す BGM 名（メンバー名）を返す
	/// </summary>
	public static string GetName(this AUDIO.eBgmName _e)
	{
		return _e.ToString();
	}
}
