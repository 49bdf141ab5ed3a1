/// <summary>
/// DontDestoryCreator で作るオブジェクトの分類
/// </summary>
public enum eDontDestoryCreator
{
	Manager,	// マネージャー
	Library,	// ライブラリ
}
