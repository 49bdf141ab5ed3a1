/// <summary>
/// ハードキーの入力状態
/// </summary>
public enum eHardKeyInput
{
	Down,		// 押した瞬間
}
