using UnityEngine;
using UnityEngine.UI;

/* 各シーンが持つ内容：シーンに必要なクラスを作り、インスペクタの値を設定する
 */
public static class Scenes
{
	public const string LOGO = "Scenes/LogoScene";

	public static void Register()
	{
		Engine.RegisterScene( LOGO, Logo );
	}

	/* ロゴシーン：ロゴ２枚と背景、常駐のシステムオブジェクト
	 */
	static void Logo()
	{
		GameObject system = new GameObject( "System" );
		Object.DontDestroyOnLoad( system );
		system.AddComponent<LoadingManager>();

		GameObject canvas = GameObject.Placeholder( "LogoCanvas" );
		LogoScene logo = canvas.AddComponent<LogoScene>();
		// 表示時間（0..1）の前半でフェードイン、後半でフェードアウト
		Engine.Set( logo, "LogoAlphaMotion", new AnimationCurve( new Keyframe( 0f, 0f, 2f, 2f ), new Keyframe( 0.5f, 1f, 2f, -2f ), new Keyframe( 1f, 0f, -2f, -2f ) ) );
		foreach( string n in new[]{ "PriritecLogo", "HitpointLogo" } ){
			canvas.transform.Find( n ).gameObject.SetActive( false );
		}
	}
}
