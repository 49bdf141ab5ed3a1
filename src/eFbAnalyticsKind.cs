/// <summary>
/// FbAnalytics.AnalyticsSend で送るイベントの種類
/// </summary>
public enum eFbAnalyticsKind
{
	Screenshot,		// スクリーンショット
}
