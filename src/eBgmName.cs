namespace AUDIO
{
	/// <summary>
	/// BGM 名（メンバー名がそのまま AudioManager に渡すアセット名）
	/// none はデータの未設定値 -1（OriginalGameData.TableBGM の初期値）と同じ
	/// </summary>
	public enum eBgmName
	{
		none = -1,

		bgm_title,					// タイトル（BgmList.TitleBgm）
		bgm_field,					// フィールド
		bgm_battle,					// 戦闘（OriginalGameData.TableBGM）
		bgm_result_jingle,			// 戦闘結果（BgmList.ResultJingle。名前に "jingle" を含む曲はフィールドで再開しない）
	}
}
