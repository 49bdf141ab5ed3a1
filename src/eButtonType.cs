/// <summary>
/// ボタンの種類（ButtonController.ActionType。UIManager が Yes/No ボタンを見分ける）
/// </summary>
public enum eButtonType
{
	Normal,
	Yes,
	No,
}
