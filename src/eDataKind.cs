using SaveDataHeader;

/// <summary>
/// セーブデータの種類（SDH.SD_KIND_* と同じ値）
/// </summary>
public enum eDataKind
{
	// 共通ファイル
	SysData		= SDH.SD_KIND_SYS,			// システム情報

	// オリジナルファイル
	User		= SDH.SD_KIND_USER,			// ユーザー情報
	Event		= SDH.SD_KIND_FLAG,			// フラグ
	Party		= SDH.SD_KIND_PARTY,		// パーティ情報
	Chara		= SDH.SD_KIND_CHAR,			// キャラ情報
	Item		= SDH.SD_KIND_ITEM,			// アイテム情報
	Name		= SDH.SD_KIND_NAME,			// 各種呼び名
	Treasure	= SDH.SD_KIND_TREASURE,		// 宝箱座標情報
	FieldItem	= SDH.SD_KIND_FIELD_ITEM,	// フィールドアイテム設置座標情報
	Gate		= SDH.SD_KIND_GATE,			// ゴールド獲得型の除門の情報
	Hrps		= SDH.SD_KIND_HRP,			// 謎の歴史ページ情報
	GameClear	= SDH.SD_KIND_GAME_CLEAR,	// クリアフラグ
	Panel		= SDH.SD_KIND_PANEL,		// 特定条件でたたかれたパネル
	All			= SDH.SD_KIND_ORIGINAL_ALL,	// 全データ
}
