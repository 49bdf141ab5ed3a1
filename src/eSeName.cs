namespace AUDIO
{
	/// <summary>
	/// SE 名（メンバー名がそのまま AudioManager に渡すアセット名）
	/// none はデータの未設定値 -1（OriginalGameData.TableSE の初期値）と同じ
	/// </summary>
	public enum eSeName
	{
		none = -1,

		// SeList の各項目の SE
		se_talk_start,				// 会話の最初
		se_talk_now,				// 会話中
		se_player_map_collision,	// MainPlayer と Map の衝突
		se_button_default,			// ボタンのデフォルト
		se_encount,					// エンカウント
		se_damage,					// ダメージ
		se_window_scale_limit,		// ウィンドウ拡縮の限界
		se_cansel,					// キャンセル
		se_camera,					// カメラ
		se_escape,					// 逃走
		se_shop,					// ショップ
		se_level_up,				// レベルアップ
		se_recovary,				// 回復
		se_get,						// 入手
		se_cursor,					// カーソル
	}
}
