/*
 * Builds the field scene: a FieldScene root with a tile map loaded from Resources, a player
 * character, parent nodes for spawned objects, a camera following the player, and the field UI
 * with its capture panel. Spawnable templates are built under a separate FieldPrefabs root kept
 * inactive. FieldScene receives references to these templates and to the parents through
 * Engine.Set. Node, Character and MapObject compose each character-like template: a Sprite child,
 * a Shadow under it, and a DirectionalAnimation drawing through the sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using CreativeSpore.RpgMapEditor;
using UserUI;

/* フィールドシーン：マップ、主人公、カメラ、フィールドの UI（キャラクター管理は常駐のシステムオブジェクト）
 * プレハブ（仲間、NPC、宝箱、落ちているアイテム、扉、パネル、マップイベント、エンカウント、ガイドの矢印、感情アイコン）は
 * 無効なルート "FieldPrefabs" の下に置く（起きずに、複製されたものだけが動く）。
 * マップは src/Resources/map、キャラクターのアニメは CharaAnime（make_maps.py が書く）。
 */
public static partial class Scenes
{
	public const string FIELD = "Scenes/FieldScene";

	static void Field()
	{
		GameObject root = new GameObject( "FieldScene" );
		FieldScene field = root.AddComponent<FieldScene>();
		Engine.Set( field, "sceneKind", UserScene.eSceneKind.Field );

		// マップ（左上が原点）
		GameObject map = Node( root, "Map" );
		AutoTileMap tileMap = map.AddComponent<AutoTileMap>();
		Engine.Set( field, "mapData", tileMap );
		// Resources.Load returns null when map/TileSetData or map/MapData is absent, and that null
		// is what FieldScene then receives.
		Engine.Set( field, "tileSetSC", Resources.Load<TileSetData>( "map/TileSetData" ) );
		Engine.Set( field, "MapDataSC", Resources.Load<MapData>( "map/MapData" ) );
		// アイテムボタンのリストで同じアイテムをもう一度押すとクイックアイテムにする
		Engine.Set( field, "IsItemCanSelect", true );

		// 主人公と、キャラクターの親
		GameObject player = Character( Node( root, "Player" ) );
		// 移動スクリプト（インスペクタのメニューで付けておくもの）
		player.AddComponent<BaseCharacterMove>();
		// The player pairs BaseCharacterMove with MainPlayerController, and the sub-player
		// template pairs it with SubPlayerController. The NPC template gets neither.
		player.AddComponent<MainPlayerController>();
		Engine.Set( field, "mainPlayer", player.transform );
		// Each row pairs a FieldScene member name with a child created under the root. For
		// example, the first row makes SubPlayers and hands its transform over as subPlayerParent.
		// Adding a parent means adding a row here.
		string[,] parents = { { "subPlayerParent", "SubPlayers" }, { "npcParent", "NPCs" }, { "eventerParent", "Eventers" }, { "encParent", "Encounts" }, { "guideParent", "Guides" } };
		for( int i = 0; i < parents.GetLength( 0 ); i++ ){
			Engine.Set( field, parents[i, 0], Node( root, parents[i, 1] ).transform );
		}

		// プレハブ
		GameObject prefabs = new GameObject( "FieldPrefabs" );
		// Disabling the root before any template is added keeps the components added below from
		// waking. This root is not parented to FieldScene.
		prefabs.SetActive( false );
		GameObject sub = Character( Node( prefabs, "SubPlayer" ) );
		sub.AddComponent<BaseCharacterMove>();
		sub.AddComponent<SubPlayerController>();
		// The Find result is the same object as sub; lookup and local variable refer to one
		// template.
		Engine.Set( field, "subPlayerPrefab", prefabs.transform.Find( "SubPlayer" ).gameObject );
		GameObject npc = Character( Node( prefabs, "NPC" ) );
		npc.AddComponent<NonPlayerController>();
		npc.AddComponent<IsoSpriteController>();
		Engine.Set( field, "npcPrefab", npc );
		Engine.Set( field, "treasurePrefab", MapObject<TreasureController>( prefabs, "Treasure", "obj_chest" ) );
		Engine.Set( field, "fieldItemPrefab", MapObject<FieldItemController>( prefabs, "FieldItem", "obj_item" ) );
		Engine.Set( field, "gatePrefab", MapObject<GateController>( prefabs, "Gate", "obj_gate" ) );
		// The panel reuses the obj_gate animation and, like the NPC template, also gets an
		// IsoSpriteController.
		GameObject panel = MapObject<PanelController>( prefabs, "Panel", "obj_gate" );
		panel.AddComponent<IsoSpriteController>();
		Engine.Set( field, "panelPrefab", panel );
		// The eventer, encounter and guide templates have no Sprite child or DirectionalAnimation;
		// each is a bare node with one component.
		Node( prefabs, "Eventer" ).AddComponent<FiledEventer>();
		Engine.Set( field, "eventerPrefab", prefabs.transform.Find( "Eventer" ).gameObject );
		Node( prefabs, "EncountTable" ).AddComponent<EncountTable>();
		Engine.Set( field, "encountTabPre", prefabs.transform.Find( "EncountTable" ).gameObject );
		Node( prefabs, "EncountData" ).AddComponent<EncountData>();
		Engine.Set( field, "encountDataPre", prefabs.transform.Find( "EncountData" ).gameObject );
		Node( prefabs, "Guide" ).AddComponent<SpriteRenderer>();
		Engine.Set( field, "guidePregab", prefabs.transform.Find( "Guide" ).gameObject );
		GameObject emotion = Node( prefabs, "Emotion" );
		emotion.AddComponent<SpriteRenderer>();
		emotion.AddComponent<EmotionController>();
		Engine.Set( field, "emotionPrefab", emotion );

		// カメラ：主人公を追い、マップの中に収める
		GameObject camera = new GameObject( "Main Camera" );
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		// MoveCamera tracks the same player transform that FieldScene receives as mainPlayer.
		MoveCamera move = camera.AddComponent<MoveCamera>();
		move.Zoom = 4f;
		move.TrakingSetting.TargetObject = player.transform;

		// FieldUI must build the FieldUI tree before FieldCapture looks it up with
		// Engine.FindPath, so these two calls must stay in this order.
		FieldUI( field );
		FieldCapture();
	}

	/* フィールドの UI（キャンバスの名前は UserUI.eUIKind）
	 */
	static void FieldUI( FieldScene _field )
	{
		GameObject ui = GameObject.Placeholder( "FieldUI" );

		GameObject top = Child( ui, eUIKind.Canvas_Field.ToString() );
		top.AddComponent<CanvasGroup>();
		Button( top, "ItemMenu", eButtonUniquType.Filed_Menu );
		Button( top, "ItemButton", eButtonUniquType.Filed_Item );
		Child( top, "ItemButton/Item" ).AddComponent<Image>();
		Button( top, "MiniMap/Button", eButtonUniquType.Filed_Minimap_Chapter );
		Button( top, "GuideButton", eButtonUniquType.Field_Guide );
		Button( top, "PadChangeButton", eButtonUniquType.Filed_PadChange );
		Button( top, "AdsButton", eButtonUniquType.Field_Ads );
		Button( top, "FrontCheckButton", eButtonUniquType.Filed_FrontCheck );
		Child( top, "MiniMap" ).AddComponent<CanvasGroup>();
		Child( top, "Chapter" ).AddComponent<CanvasGroup>();
		// Chapter fills the same three parts for this window and for the big map's Window.
		Chapter( top, "Chapter/Window" );
		// ミニマップ：地図の絵（親がマスク）、主人公の印、宝箱・扉の印の元（隠しておく）
		GameObject minimap = Node( Child( top, "MiniMap/Frame/Mask" ), "MiniMap" );
		// The Image on the new MiniMap node is both the map picture and SelfImage. Player and Icon
		// are created as its children, so they move with it inside the mask.
		Image self = minimap.AddComponent<Image>();
		MinimapController mini = minimap.AddComponent<MinimapController>();
		Engine.Set( mini, "SelfImage", self );
		Engine.Set( mini, "PlayerImage", Node( minimap, "Player" ).AddComponent<Image>() );
		GameObject icon = Node( minimap, "Icon" );
		Engine.Set( mini, "OtherIcon", icon.AddComponent<Image>() );
		icon.SetActive( false );
		Child( top, "TimerIcon" ).AddComponent<Image>();
		Child( top, "TimerIcon/SecondIcon" ).AddComponent<Image>();
		Child( top, "StarCount/Text" ).AddComponent<Text>();

		// パッド
		GameObject pad = Child( ui, eUIKind.Canvas_Pad.ToString() );
		// The pad canvas gets its NGUIPadController here, and the same component goes to
		// FieldScene as padCtrl.
		Engine.Set( _field, "padCtrl", pad.AddComponent<NGUIPadController>() );
		// パッド切り替えボタンの絵（システム設定の番号順）
		Engine.Set( _field, "PadChangeSprite", new[]{ Resources.Load<Sprite>( "UI/pad_free" ), Resources.Load<Sprite>( "UI/pad_fixed" ) } );

		// 大きい地図：章と進み具合、地図と主人公の印、閉じるボタン
		GameObject big = Child( ui, eUIKind.Canvas_BigMap.ToString() );
		Chapter( big, "Window" );
		// The big map reuses the MiniMap and Player node names, but gets only plain Images and no
		// MinimapController.
		Child( big, "Frame/Mask/MiniMap" ).AddComponent<Image>();
		Child( big, "Frame/Mask/MiniMap/Player" ).AddComponent<Image>();
		Button( big, "Back", eButtonUniquType.Back );
		big.SetActive( false );

		// ショップ：行のリスト、個数と確認、所持金、閉じるボタン
		GameObject shop = Child( ui, eUIKind.Canvas_Shop.ToString() );
		Child( shop, "ScrollView/Content" ).AddComponent<ScrollShopList>();
		Button( shop, "Back", eButtonUniquType.Back );
		Button( shop, "Check/Count/Up", eButtonUniquType.Shop_Up );
		Button( shop, "Check/Count/Down", eButtonUniquType.Shop_Down );
		YesNo( shop, "Button" );
		// There are seven text fields: the gold total, the count and item name in Check, and the
		// four Window detail fields (Name, Text, Count, Have) also used by the battle item list.
		foreach( string text in new[]{ "Frame/Gold", "Check/Count/Number", "Check/Item/Name", "Window/Name", "Window/Text", "Window/Count", "Window/Have" } ){
			Child( shop, text ).AddComponent<Text>();
		}
		shop.SetActive( false );

		// タイトルへ戻る確認
		GameObject back = Child( ui, eUIKind.Canvas_Field_TitleBack.ToString() );
		YesNo( back, "Window/ButtonSpace" );
		back.SetActive( false );

		// レビューのお願い（ゲームクリアの後）
		GameObject review = Child( ui, eUIKind.Canvas_Review.ToString() );
		YesNo( review, "Window/ButtonSpace" );
		// The review canvas holds two dialogs, each with its own Yes and No pair.
		YesNo( review, "CheckWindow/ButtonSpace" );
		review.SetActive( false );

		// エンカウントの光と暗転：画面幅 1334 の帯（高さは FieldScene が画面の縦横比から決める）
		Image encount = Child( ui, "Canvas_Encount/Effect" ).AddComponent<Image>();
		( (RectTransform)encount.transform ).sizeDelta = new Vector2( 1334f, 750f );
		// The effect starts hidden, and FieldScene gets the Image itself as EncEffectImage.
		encount.gameObject.SetActive( false );
		Engine.Set( _field, "EncEffectImage", encount );

		Child( ui, eUIKind.Canvas_WorldSpace.ToString() + "/GetItem" ).AddComponent<WorldSpaceUI>();
		// In the field this canvas is only switched off; its contents are wired by BattleItemList.
		Child( ui, eUIKind.Canvas_List_Item.ToString() ).SetActive( false );
		MenuHeroPoint( ui );
		// スクリプトのリザルト（6031）：戦闘と同じ窓
		BattleResult( ui );
	}

	/* 章の表示：章の名前、進み具合のゲージ、ヒントの文
	 */
	static void Chapter( GameObject _canvas, string _path )
	{
		// Paths are relative to _path. For example, Chapter( big, "Window" ) reaches
		// Window/Up/Chapter.
		Child( _canvas, _path + "/Up/Chapter" ).AddComponent<Text>();
		Child( _canvas, _path + "/Up/GaugeBack/GaugeFront" ).AddComponent<Image>();
		Child( _canvas, _path + "/Down/ScrollText" ).AddComponent<ScrollText>();
	}

	/// <summary>
	/// Passing false to SetParent leaves local position, rotation and scale at their defaults
	/// instead of keeping a world placement.
	/// </summary>
	static GameObject Node( GameObject _parent, string _name )
	{
		GameObject obj = new GameObject( _name );
		obj.transform.SetParent( _parent.transform, false );
		return obj;
	}

	/* キャラクターの形：絵（子の Sprite）と影（Sprite/Shadow）、向きのアニメ
	 */
	static GameObject Character( GameObject _obj )
	{
		// Shadow is a child of Sprite, not of _obj, so it follows the sprite object's transform.
		SpriteRenderer sprite = Node( _obj, "Sprite" ).AddComponent<SpriteRenderer>();
		Node( sprite.gameObject, "Shadow" ).AddComponent<SpriteRenderer>();
		// The animation sits on _obj but draws through the Sprite child's renderer. MapObject sets
		// its controller afterwards.
		DirectionalAnimation anim = _obj.AddComponent<DirectionalAnimation>();
		anim.TargetSpriteRenderer = sprite;
		return _obj;
	}

	/* マップ上の物（宝箱・アイテム・扉）：絵は CharaAnime/<_anime>（下向き：閉じている、上向き：開いている）
	 */
	static GameObject MapObject<T>( GameObject _parent, string _name, string _anime ) where T : Component
	{
		GameObject obj = Character( Node( _parent, _name ) );
		// If the CharaAnime asset is missing, Resources.Load yields null and the controller is
		// left null.
		obj.GetComponent<DirectionalAnimation>().DirectionalAnimController = Resources.Load<DirectionalAnimationController>( "CharaAnime/" + _anime );
		// T is added last. For example, MapObject<GateController>( prefabs, "Gate", "obj_gate" )
		// gives Gate/Sprite/Shadow, a DirectionalAnimation using CharaAnime/obj_gate, and then a
		// GateController.
		obj.AddComponent<T>();
		return obj;
	}
}
