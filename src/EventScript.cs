using GameDataHeader;

/// <summary>
/// イベントスクリプトの定義
/// </summary>
public class EventScript
{
	/// <summary>
	/// システム値の名前（消費確認 UI の値の種類）
	/// </summary>
	public enum eSYSNAME
	{
		ADS = GDH.A_HERO_POINT,		// 広告で貯める★（ヒーローポイント）
	}
}
