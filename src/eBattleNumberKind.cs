/// <summary>
/// 戦闘の数値表示の種類（BattleNumberCreator は表示する数値をそのまま変換する）
/// </summary>
public enum eBattleNumberKind
{
	Damage = 0,		// ダメージ
	Miss = -999,	// ミス（BattleScene が渡す -999）
}
