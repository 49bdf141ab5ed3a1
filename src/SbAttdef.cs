/// <summary>
/// 敵データ（OriginalGameData.enemyData）の列定義
/// </summary>
public class SbAttdef
{
	/// <summary>
	/// enemyData の列番号（OriginalGameData.LoadEnemyData の読み込み位置）
	/// </summary>
	public enum enm
	{
		ENMD_MOVE					= 28,	// 動きの種類（EnemyMoveController）
		S_ROWOFTEX					= 29,	// 画像番号（OriginalTexture.EnemySprite）
		EASFC_CORRECTING_Y			= 30,	// Y 補正値（1/1000）
		EASFD_CORRECTING_SHADOW_Y	= 31,	// 影の Y 補正値（1/1000）
		EASFE_SHADOW_LEN			= 32,	// 影の長さ（1/1000）
	}
}
