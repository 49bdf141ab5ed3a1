/// <summary>
/// ボタン点滅の種類（ButtonFlashManager へ int で渡す。名前を使うコードはない）
/// </summary>
public enum eFlashKind
{
}
