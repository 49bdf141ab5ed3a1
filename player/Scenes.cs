/*
 * Registers one builder per scene name. It holds the builders for the logo, init and title scenes,
 * plus the Child, Button and YesNo helpers that every builder uses. The logo builder also creates
 * the persistent System object with its managers, and other scenes rely on it; for example,
 * BattleEffectData reads EffectManager.Instance. Program loads LOGO first.
 */
using UnityEngine;
using UnityEngine.UI;
using UserLibrary;
using UserUI;

/* 各シーンが持つ内容：シーンに必要なクラスを作り、インスペクタの値を設定する
 * （シーンファイルとプレハブの代わり。足りない絵やオブジェクトは空のプレースホルダー）
 */
public static partial class Scenes
{
	public const string LOGO = "Scenes/LogoScene";
	public const string INIT = "Scenes/InitScene";
	public const string TITLE = "Scenes/TitleScene";

	/// <summary>The map a new game starts on (src/Resources/map).</summary>
	public const int START_MAP_ID = 2;

	/// <summary>
	/// Pairs each scene constant with its builder. BATTLE, FIELD and MENU are declared in the other
	/// partial parts of Scenes.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene( LOGO, Logo );
		Engine.RegisterScene( INIT, Init );
		Engine.RegisterScene( TITLE, Title );
		Engine.RegisterScene( FIELD, Field );
		Engine.RegisterScene( MENU, Menu );
		Engine.RegisterScene( BATTLE, Battle );
	}

	/* ロゴシーン：ロゴ２枚と背景、常駐のシステムオブジェクト
	 */
	static void Logo()
	{
		// SystemObject runs before the logo canvas is built, so the persistent managers already
		// exist when LogoScene is added.
		SystemObject();

		GameObject canvas = GameObject.Placeholder( "LogoCanvas" );
		// The alpha curve set next has tangents of 2 and -2, matching the slope between keys (1
		// over 0.5). Both halves are therefore straight ramps, giving alpha 0.5 at times 0.25 and
		// 0.75.
		LogoScene logo = canvas.AddComponent<LogoScene>();
		// 表示時間（0..1）の前半でフェードイン、後半でフェードアウト
		Engine.Set( logo, "LogoAlphaMotion", new AnimationCurve( new Keyframe( 0f, 0f, 2f, 2f ), new Keyframe( 0.5f, 1f, 2f, -2f ), new Keyframe( 1f, 0f, -2f, -2f ) ) );
		foreach( string n in new[]{ "PriritecLogo", "HitpointLogo" } ){
			canvas.transform.Find( n ).gameObject.SetActive( false );
		}
	}

	/* 常駐のシステムオブジェクト：どのシーンからも探されるシングルトンと共通のキャンバス
	 */
	static void SystemObject()
	{
		GameObject system = GameObject.Placeholder( "System" );
		// DontDestroyOnLoad keeps System and its children across scene loads. That is why
		// EffectManager's data and templates, built later by the battle builder, survive between
		// battles.
		Object.DontDestroyOnLoad( system );
		system.AddComponent<LoadingManager>();
		system.AddComponent<SceneManager>();
		system.AddComponent<SceneChangeManager>();
		system.AddComponent<DontDestoryCreator>();
		system.AddComponent<HpLib_GSystem>();
		system.AddComponent<OriginalGameData>();
		system.AddComponent<GEvent>();
		system.AddComponent<GMessage>();
		system.AddComponent<UIManager>();
		system.AddComponent<TouchManager>();
		system.AddComponent<HardKeyManager>();
		system.AddComponent<BgmList>();
		system.AddComponent<SeList>();
		system.AddComponent<DebugController>();
		system.AddComponent<FPSManager>();
		system.AddComponent<EffectManager>();
		system.AddComponent<CaptureManager>();
		system.AddComponent<ButtonFlashManager>();
		system.AddComponent<CharacterManager>();

		// フェード（画面を覆う黒）、会話ウィンドウ（名前、本文）、選択肢
		GameObject fade = Child( system, "Canvas_Fade" );
		fade.AddComponent<Image>();
		// Alpha 0 makes the fade cover start fully transparent.
		fade.AddComponent<CanvasGroup>().alpha = 0f;
		fade.AddComponent<FadeController>();
		GameObject talk = Child( system, "Canvas_Talk" );
		talk.AddComponent<Image>();
		Child( talk, "Name" ).AddComponent<Text>();
		Child( talk, "Message" ).AddComponent<Text>();
		talk.SetActive( false );
		Child( system, "Canvas_Select" ).SetActive( false );
		// The save icon canvas is built inside System, so it persists as well.
		SaveIcon( system );
	}

	/* 自動セーブ中のアイコン（４コマ）
	 */
	static void SaveIcon( GameObject _ui )
	{
		GameObject canvas = Child( _ui, eUIKind.Canvas_SaveIcon.ToString() );
		SaveIconController icon = canvas.AddComponent<SaveIconController>();
		Engine.Set( icon, "SelfImage", Child( canvas, "Icon" ).AddComponent<Image>() );
		Engine.Set( icon, "IconSprite", new Sprite[]{ new Sprite(), new Sprite(), new Sprite(), new Sprite() } );
	}

	/* 初期化シーン
	 */
	static void Init()
	{
		GameObject scene = new GameObject( "InitScene" );
		Engine.Set( scene.AddComponent<InitScene>(), "sceneKind", UserScene.eSceneKind.Init );
		// GetComponent returns the InitScene added on the line above, so both calls configure one
		// component.
		Engine.Set( scene.GetComponent<InitScene>(), "startMapID", START_MAP_ID );
	}

	/* タイトルシーン：タイトル画面、名前入力、各確認ウィンドウ
	 */
	static void Title()
	{
		GameObject scene = new GameObject( "TitleScene" );
		TitleScene title = scene.AddComponent<TitleScene>();
		Engine.Set( title, "sceneKind", UserScene.eSceneKind.Title );
		// タッチスクリーンの点滅（周期を 0..1 として）
		Engine.Set( title, "TouchScreenCurve", new AnimationCurve( new Keyframe( 0f, 1f ), new Keyframe( 0.5f, 0.2f ), new Keyframe( 1f, 1f ) ) );

		GameObject ui = GameObject.Placeholder( "TitleUI" );
		GameObject top = Child( ui, eUIKind.CanvasTitle.ToString() );
		Button( top, "ButtonSpace/NewGame", eButtonUniquType.Title_NewGame );
		Button( top, "ButtonSpace/Continue", eButtonUniquType.Title_Continue );
		Button( top, "ButtonSpace/NewGamePlus", eButtonUniquType.Title_NewGamePlus );
		Button( top, "ButtonSpace/Facebook", eButtonUniquType.Title_Facebook );
		top.transform.Find( "TouchScreen" ).gameObject.AddComponent<CanvasGroup>();

		GameObject name = Child( ui, eUIKind.CanvasTitle_NameInput.ToString() );
		Engine.Set( title, "NameField", name.transform.Find( "Window/NameField" ).gameObject.AddComponent<InputField>() );
		Button( name, "Window/ButtonSpace/Confirm", eButtonUniquType.Title_NameConfirm );
		YesNo( name, "Check/Window/ButtonSpace" );
		// The name confirmation lives inside the name canvas and is hidden separately.
		name.transform.Find( "Check" ).gameObject.SetActive( false );
		name.SetActive( false );

		GameObject check = Child( ui, eUIKind.CanvasTitle_NewGame_Check.ToString() );
		YesNo( check, "Window/ButtonSpace" );
		check.SetActive( false );

		GameObject eula = Child( ui, eUIKind.Canvas_Eula.ToString() );
		Button( eula, "Window/EulaCheck", eButtonUniquType.Eula_Check );
		YesNo( eula, "Window/ButtonSpace" );
		eula.SetActive( false );

		// NewGamePlus and ExitCheck share one layout, a Window/ButtonSpace Yes and No pair, so
		// they are built in one loop.
		foreach( eUIKind k in new[]{ eUIKind.Canvas_NewGamePlus, eUIKind.Canvas_Title_ExitCheck } ){
			GameObject dialog = Child( ui, k.ToString() );
			YesNo( dialog, "Window/ButtonSpace" );
			dialog.SetActive( false );
		}
		Child( ui, eUIKind.Canvas_Title_Facebook.ToString() ).SetActive( false );
		// 権限の確認（名前決定の後、保存の権限がない時）
		GameObject capture = Child( ui, eUIKind.Canvas_Capture.ToString() );
		// In the title tree only the permission dialog's buttons are wired; the rest of the
		// capture canvas is left as found.
		YesNo( capture, "PermissionCheck/Window/ButtonSpace" );
		capture.SetActive( false );
	}

	//------------------------------------------------------------
	// 部品

	static GameObject Child( GameObject _parent, string _path )
	{
		// Transform.Find follows slash-separated paths below _parent and returns null when a name
		// is missing. The .gameObject access then throws a NullReferenceException, so a wrong path
		// stops the scene build at this call.
		return _parent.transform.Find( _path ).gameObject;
	}

	/* ボタン：Button と、押されたことを UIManager に知らせる ButtonController
	 */
	static ButtonController Button( GameObject _canvas, string _path, eButtonUniquType _type, eButtonType _action = eButtonType.Normal )
	{
		// Each button node gets Image, Button and ButtonController, in that order. The controller
		// is returned so callers can set GroupNumber or SelectNumber. _action defaults to
		// eButtonType.Normal.
		GameObject obj = Child( _canvas, _path );
		obj.AddComponent<Image>();
		obj.AddComponent<Button>();
		ButtonController ctrl = obj.AddComponent<ButtonController>();
		ctrl.UniqueType = _type;
		ctrl.ActionType = _action;
		return ctrl;
	}

	static void YesNo( GameObject _canvas, string _path )
	{
		// Both buttons get eButtonUniquType.None, so they are told apart only by their Yes and No
		// action types.
		Button( _canvas, _path + "/Yes", eButtonUniquType.None, eButtonType.Yes );
		Button( _canvas, _path + "/No", eButtonUniquType.None, eButtonType.No );
	}
}
