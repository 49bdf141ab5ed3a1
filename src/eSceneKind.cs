namespace UserScene
{
	/// <summary>
	/// シーンの種類（SceneManager への登録キー）
	/// </summary>
	public enum eSceneKind
	{
		Init,
		Title,
		Field,
		Battle,
		Menu,
	}
}
