/// <summary>
/// ボタンの種類（ButtonController.ActionType。名前を使うコードはない）
/// </summary>
public enum eButtonType
{
}
