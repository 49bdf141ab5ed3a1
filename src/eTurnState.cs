using TitleSceneHedaer;

/// <summary>
/// タイトルシーンのターン状態（TSH.TURN_* と同じ値）
/// </summary>
public enum eTurnState
{
	Top				= TSH.TURN_TOP,				// トップ
	NewGameCheck	= TSH.TURN_NEW_GAME_CHECK,	// ニューゲーム
	NameInput		= TSH.TURN_NAME_INPUT,		// 名前入力
	NameCheck		= TSH.TURN_NAME_CHECK,		// 名前確認
	EulaCheck		= TSH.TURN_EULA_CHECK,		// Eula確認
	NewGamePlus		= TSH.TURN_NEW_GAME_PLUS,	// NewGamePlus
	ExitCheck		= TSH.TURN_EXIT_CHECK,		// 終了確認
	Facebook		= TSH.TURN_FACE_BOOK,		// フェイスブック
	PermissionCheck	= TSH.TURN_PERMISSION,		// パーミッション確認
}
