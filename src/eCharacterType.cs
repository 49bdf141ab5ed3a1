/// <summary>
/// キャラクターの種類（int のまま渡すので定数クラス）
/// </summary>
public static class eCharacterType
{
	public const int Player = OriginalGameData.BT_ST_PLAYER;	// プレイヤー
}
