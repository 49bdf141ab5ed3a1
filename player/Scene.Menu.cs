/*
 * Builds the menu scene: a MenuScene and a MenuSliderMethod share the root. Each menu canvas under
 * MenuUI is wired in turn with its buttons, texts, gauges and sliders, and most are then hidden.
 * MenuScene receives templates, sprites, colors and per-row button images through Engine.Set,
 * while slider events go straight to MenuSliderMethod handlers. The help buttons and pages are
 * generated from MENU_HELP. The skill list and ★ dialog builders are also called by the battle
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UserUI;

/* メニューシーン：トップ、回復、ステータス、装備、技一覧、設定、深部設定、ヘルプ、★消費確認
 */
public static partial class Scenes
{
	public const string MENU = "Scenes/MenuScene";

	/// <summary>Help topics (title, page text); the last one is the permission page hidden below Android 6.</summary>
	static readonly string[,] MENU_HELP = {
		{ "移动", "点击画面即可移动。" },
		{ "战斗", "选择指令与敌人战斗。" },
		{ "装备", "在状态画面中更换武器和防具。" },
		{ "权限", "请允许存储权限。" },
	};

	static void Menu()
	{
		GameObject scene = new GameObject( "MenuScene" );
		MenuScene menu = scene.AddComponent<MenuScene>();
		Engine.Set( menu, "sceneKind", UserScene.eSceneKind.Menu );
		// The slider component sits on the scene root and is passed to both config builders, whose
		// sliders call its methods directly.
		MenuSliderMethod slider = scene.AddComponent<MenuSliderMethod>();

		GameObject ui = GameObject.Placeholder( "MenuUI" );
		MenuTop( menu, ui );
		MenuRecovary( ui );
		MenuStatus( ui );
		MenuEquip( menu, ui );
		MenuConfig( slider, ui );
		MenuDeepConfig( menu, slider, ui );
		MenuHelp( menu, scene, ui );
		MenuSkillList( ui );
		MenuHeroPoint( ui );
		// The capture canvas is present in the menu tree but is only switched off.
		Child( ui, eUIKind.Canvas_Capture.ToString() ).SetActive( false );
	}

	/* トップ：パーティ、HP、ゴールド、★、プレイ時間、章
	 */
	static void MenuTop( MenuScene _menu, GameObject _ui )
	{
		GameObject top = Child( _ui, eUIKind.Canvas_Menu_Top.ToString() );
		// Two gauges on this canvas get MenuHpBar's 200 by 20 size: the party HP mask and the
		// chapter progress back. MenuHpBar casts the found Transform to RectTransform, so the path
		// must exist and be a UI node.
		MenuHpBar( top, "PlayerSpace/PlayerImage/StatusSpace/HpFrame/HpBack/HpMask" );
		// PlayTimeText is the Text created here, not an existing component looked up.
		Engine.Set( _menu, "PlayTimeText", Child( top, "PlayerSpace/PlayerImage/StatusSpace/PlayTime" ).AddComponent<Text>() );
		Button( top, "BackButton", eButtonUniquType.Back );
		Button( top, "ButtonSpace/RecovaryButton", eButtonUniquType.Menu_Recovary );
		Button( top, "ButtonSpace/StatusButton", eButtonUniquType.Menu_Status );
		Button( top, "ButtonSpace/ConfigButton", eButtonUniquType.Menu_Config );
		Button( top, "ChapterSpace/TextSpace/NowChapter/Left", eButtonUniquType.Menu_Chapter_Left );
		Button( top, "ChapterSpace/TextSpace/NowChapter/Right", eButtonUniquType.Menu_Chapter_Right );
		MenuHpBar( top, "ChapterSpace/TextSpace/GaugeBack" );

		// 章の一行（番号の絵２桁と本文）と番号の絵 0..9
		GameObject chapter = Child( _ui, "Prefabs/ChapterNode" );
		// The chapter row template lives under MenuUI/Prefabs. Number_0 and Number_1 are its two
		// digit images, drawn from the ten StoryNumberSprite entries.
		chapter.AddComponent<Image>();
		Child( chapter, "Number_0" ).AddComponent<Image>();
		Child( chapter, "Number_1" ).AddComponent<Image>();
		Child( chapter, "Text" ).AddComponent<Text>();
		Engine.Set( _menu, "ChapterPrefab", chapter );
		Engine.Set( _menu, "ChapterMarginH", 10f );
		// These ten digit sprites are unnamed, unlike the sets that Sprites makes for battle.
		Sprite[] numbers = new Sprite[ 10 ];
		for( int i = 0; i < numbers.Length; i++ ){
			numbers[ i ] = new Sprite();
		}
		Engine.Set( _menu, "StoryNumberSprite", numbers );
		Engine.Set( _menu, "GameTitleString", "勇者之旅" );
	}

	/* HP などのゲージ：枠の幅（満タンの時の幅）
	 */
	static void MenuHpBar( GameObject _canvas, string _path )
	{
		((RectTransform)_canvas.transform.Find( _path )).sizeDelta = new Vector2( 200f, 20f );
	}

	/* 回復：回復薬１個で最大HPの２割、★１個で全回復
	 */
	static void MenuRecovary( GameObject _ui )
	{
		GameObject rec = Child( _ui, eUIKind.Canvas_Menu_Recovary.ToString() );
		// The recovery window's HP mask gets the same 200 by 20 full width as the top menu.
		MenuHpBar( rec, "Window/HpFrame/HpBack/HpMask" );
		Button( rec, "Window/SingleButton", eButtonUniquType.Menu_Recovary_Signle );
		Button( rec, "Window/HeroButton", eButtonUniquType.Menu_Recovary_Hero );
		Button( rec, "Window/BackButton", eButtonUniquType.Back );
		rec.SetActive( false );
	}

	/* ステータス：４人分の能力、武器・防具・技のボタン（グループ番号が並び順）
	 */
	static void MenuStatus( GameObject _ui )
	{
		GameObject status = Child( _ui, eUIKind.Canvas_Menu_Status.ToString() );
		// GroupNumber is the member index. For example, Player3's SKButton gets Menu_Status_Sk
		// with group 2.
		for( int i = 0; i < 4; i++ ){
			string path = "PlayerSpace/Player" + ( i + 1 ) + "/ButtonSpace/";
			Button( status, path + "ATButton", eButtonUniquType.Menu_Status_At ).GroupNumber = i;
			Button( status, path + "DFButton", eButtonUniquType.Menu_Status_Df ).GroupNumber = i;
			Button( status, path + "SKButton", eButtonUniquType.Menu_Status_Sk ).GroupNumber = i;
		}
		Button( status, "BackButton", eButtonUniquType.Back );
		status.SetActive( false );
	}

	/* 装備：今の装備と選んだ装備、能力の増減、装備できる物のリスト
	 */
	static void MenuEquip( MenuScene _menu, GameObject _ui )
	{
		GameObject equip = Child( _ui, eUIKind.Canvas_Menu_Equip.ToString() );
		// Only Player1's three change fields are styled, each with a Text and a CircleOutline.
		foreach( string n in new[]{ "HPChange", "ATChange", "DFChange" } ){
			Child( equip, "PlayerSpace/Player1/" + n ).AddComponent<Text>();
			Child( equip, "PlayerSpace/Player1/" + n ).AddComponent<CircleOutline>();
		}
		Child( equip, "PlayerSpace/Scroll/ScrollView/Content" ).AddComponent<ScrollWeaponList>();
		Button( equip, "BackButton", eButtonUniquType.Back );
		// Two arrow sprites, then two color pairs: light blue with a dark blue edge for increases,
		// and red with a dark red edge for decreases.
		Engine.Set( _menu, "ArrowSprite", new Sprite[]{ new Sprite(), new Sprite() } );
		Engine.Set( _menu, "EquipUpColor", new Color( 0.3f, 0.8f, 1f, 1f ) );
		Engine.Set( _menu, "EquipUpEdgeColor", new Color( 0f, 0.2f, 0.5f, 1f ) );
		Engine.Set( _menu, "EquipDownColor", new Color( 1f, 0.3f, 0.3f, 1f ) );
		Engine.Set( _menu, "EquipDownEdgeColor", new Color( 0.5f, 0f, 0f, 1f ) );
		equip.SetActive( false );
	}

	/* 設定：BGM・SE の音量、バージョン、EULA、ヘルプ、深部設定、お問い合わせ、タイトルへ
	 */
	static void MenuConfig( MenuSliderMethod _slider, GameObject _ui )
	{
		GameObject config = Child( _ui, eUIKind.Canvas_Menu_Config.ToString() );
		MenuSlider( config, "Window/SliderSpace/BgmVol/Slider", _slider.BgmVolumeChange );
		MenuSlider( config, "Window/SliderSpace/SeVol/Slider", _slider.SeVolumeChange );
		Button( config, "Window/Version", eButtonUniquType.Menu_Version );
		Child( config, "Window/Version/Text" ).AddComponent<Text>();
		Button( config, "Window/ButtonSpace/Eula", eButtonUniquType.Menu_Eula );
		Button( config, "Window/ButtonSpace/Help", eButtonUniquType.Menu_Help );
		Button( config, "Window/ButtonSpace/DeepSetting", eButtonUniquType.Menu_DeppSetting );
		Button( config, "Window/ButtonSpace/Otoiawase", eButtonUniquType.Menu_Otoiawase );
		Button( config, "Window/ButtonSpace/TitleBack", eButtonUniquType.Menu_TitleBack );
		Button( config, "BackButton", eButtonUniquType.Back );
		YesNo( config, "CheckTitleBack/Window/ButtonSpace" );
		// The title-back confirmation is nested inside the config canvas and is hidden separately
		// from it.
		config.transform.Find( "CheckTitleBack" ).gameObject.SetActive( false );
		config.SetActive( false );
	}

	/// <summary>
	/// Adds a Slider at _path and subscribes _action to its onValueChanged. A new Slider keeps the
	/// default 0..1 range, so the handler receives values in that range.
	/// </summary>
	static void MenuSlider( GameObject _canvas, string _path, UnityAction<float> _action )
	{
		Slider slider = Child( _canvas, _path ).AddComponent<Slider>();
		slider.onValueChanged.AddListener( _action );
	}

	/* 深部設定：ミニマップ・パッドの透明度、パッドの大きさ、フレームレート、向き変更時間、
	 * 戦闘会話の速さ、通知、ハードキー（行ごとのボタン：グループ番号が設定の種類、選択番号が値）
	 */
	static void MenuDeepConfig( MenuScene _menu, MenuSliderMethod _slider, GameObject _ui )
	{
		GameObject deep = Child( _ui, eUIKind.Canvas_Menu_DeepConfig.ToString() );
		const string content = "Window/ScrollView/Viewport/Content/";
		// Rows are laid out in 600 by 80 cells, with 10 units between rows.
		GridLayoutGroup grid = Child( deep, "Window/ScrollView/Viewport/Content" ).AddComponent<GridLayoutGroup>();
		grid.cellSize = new Vector2( 600f, 80f );
		grid.spacing = new Vector2( 0f, 10f );
		MenuSlider( deep, content + "MapAlpha/Slider", _slider.MiniMapAlphaChange );
		MenuSlider( deep, content + "PadAlpha/Slider", _slider.PadAlphaChange );
		// rows and counts are parallel arrays: counts[k] is how many numbered buttons rows[k] has.
		// For example, kind 1 is FPSMode with 2 buttons. Its Buttons/0 and Buttons/1 get
		// GroupNumber 1 and SelectNumber 0 and 1, and their Images go to MenuScene as
		// FPSModeButtonImg.
		string[] rows = { "PadSize", "FPSMode", "DirTime", "TalkTime", "FCM", "HK" };
		int[] counts = { 4, 2, 4, 4, 2, 2 };
		for( int kind = 0; kind < rows.Length; kind++ ){
			Image[] images = new Image[ counts[ kind ] ];
			for( int i = 0; i < images.Length; i++ ){
				ButtonController button = Button( deep, content + rows[ kind ] + "/Buttons/" + i, eButtonUniquType.None );
				button.GroupNumber = kind;
				button.SelectNumber = i;
				// This is the Image that Button just added to the node.
				images[ i ] = button.GetComponent<Image>();
			}
			Engine.Set( _menu, rows[ kind ] + "ButtonImg", images );
		}
		Button( deep, "BackButton", eButtonUniquType.Back );
		deep.SetActive( false );
	}

	/* ヘルプ：項目の選択（選択番号がページ）とページ
	 */
	static void MenuHelp( MenuScene _menu, GameObject _scene, GameObject _ui )
	{
		GameObject select = Child( _ui, eUIKind.Canvas_HelpSelect.ToString() );
		// count follows MENU_HELP's rows, so adding a row adds a button, a title and a page. The
		// last row's button is always HelpSelPermit and the others are Help0, Help1 and so on;
		// with 4 rows that gives Help0 to Help2 and HelpSelPermit.
		int count = MENU_HELP.GetLength( 0 );
		string[] titles = new string[ count ];
		GameObject[] pages = new GameObject[ count ];
		for( int i = 0; i < count; i++ ){
			string name = ( i == count - 1 ) ? "HelpSelPermit" : "Help" + i;
			Button( select, "Window/Content/" + name, eButtonUniquType.None ).SelectNumber = i;
			titles[ i ] = MENU_HELP[ i, 0 ];
			// Each page template is found at MenuUI/Prefabs/HelpPage<i> and gets its body text
			// from column 1 of the row.
			GameObject page = Child( _ui, "Prefabs/HelpPage" + i );
			Child( page, "Text" ).AddComponent<Text>().text = MENU_HELP[ i, 1 ];
			pages[ i ] = page;
		}
		// HelpTitle[i] and HelpPageContent[i] line up with the button whose SelectNumber is i.
		Engine.Set( _menu, "HelpTitle", titles );
		Engine.Set( _menu, "HelpPageContent", pages );
		Button( select, "BackButton", eButtonUniquType.Back );
		select.SetActive( false );

		GameObject page2 = Child( _ui, eUIKind.Canvas_HelpPage.ToString() );
		// The single page canvas gets a ScrollRect on Window/ScrollView.
		page2.transform.Find( "Window/ScrollView" ).gameObject.AddComponent<ScrollRect>();
		Button( page2, "BackButton", eButtonUniquType.Back );
		page2.SetActive( false );
	}

	/* 技一覧（戦闘と同じキャンバス）
	 */
	static void MenuSkillList( GameObject _ui )
	{
		// Menu and Battle both call this, each on its own UI tree, so both trees must contain
		// Canvas_Battle_Skill with these paths.
		GameObject skill = Child( _ui, eUIKind.Canvas_Battle_Skill.ToString() );
		Child( skill, "Base/Image/Player" ).AddComponent<Image>();
		Child( skill, "Base/Image/List/ScrollView/Content" ).AddComponent<ScrollSkillList>();
		Button( skill, "Base/BackButton", eButtonUniquType.Back );
		skill.SetActive( false );
	}

	/* ★消費の確認（はい＝選択番号 0、いいえ＝1）と★の入手
	 */
	static void MenuHeroPoint( GameObject _ui )
	{
		// Menu, Battle and FieldUI all call this. ConsumeCheckUI sits on the canvas object itself.
		GameObject hero = Child( _ui, eUIKind.Canvas_HeroPoint.ToString() );
		hero.AddComponent<ConsumeCheckUI>();
		Button( hero, "Window/Yes", eButtonUniquType.None ).SelectNumber = 0;
		Button( hero, "Window/No", eButtonUniquType.None ).SelectNumber = 1;
		Button( hero, "ShowOnly/Yes", eButtonUniquType.None ).SelectNumber = 0;
		Button( hero, "ShowOnly/No", eButtonUniquType.None ).SelectNumber = 1;
		Button( hero, "Shop/Charge", eButtonUniquType.HeroPointCharge );
		Button( hero, "Shop/Buy", eButtonUniquType.Billing_Check );
		Button( hero, "Shop/Shop", eButtonUniquType.Billing_Shop );
		YesNo( hero, "ShopDialog/ButtonSpace" );
		// キャンバスは有効（読み込み時に初期化される）、中の窓は ConsumeCheckUI.Set が出す
		foreach( string n in new[]{ "Window", "ShowOnly", "Shop", "ShopDialog" } ){
			// Only these inner windows are hidden; the Canvas_HeroPoint object itself stays
			// active.
			Child( hero, n ).SetActive( false );
		}
	}
}
