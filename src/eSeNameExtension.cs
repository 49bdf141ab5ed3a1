/// <summary>
/// SE 名の拡張メソッド
/// </summary>
public static class eSeNameExtension
{
	/// <summary>
	/// AudioManager に渡す SE 名（メンバー名）を返す
	/// </summary>
	public static string GetName(this AUDIO.eSeName _e)
	{
		return _e.ToString();
	}
}
