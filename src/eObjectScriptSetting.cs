/// <summary>
/// DontDestoryCreator.GetScriptableObject で取る設定アセットの番号
/// </summary>
public enum eObjectScriptSetting
{
	eOSS_GAME_BILLING,	// BillingSC
	eOSS_GAME_EULA,		// EulaLibSC
}
