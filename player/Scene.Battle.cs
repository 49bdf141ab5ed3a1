/*
 * Builds the battle scene in code: a BattleScene component on a new root gets its values through
 * Engine.Set. The BattleUI tree is then walked by path, and each node gets the components and
 * button ids that the scene scripts expect. Templates for numbers, enemies and state icons sit
 * under a disabled Prefabs holder made by Prefab. Effect data is written once into the
 * EffectManager on the persistent System object. Most panels are switched off after setup. The
 * skill list and ★ dialog come from builders shared with Menu().
 */
using UnityEngine;
using UnityEngine.UI;
using UserUI;

/* 戦闘シーン：背景、敵、HP ゲージ、コマンド、会話・コメント、ダメージ数字、技・アイテムリスト、
 * 逃走、ゲームオーバー、リザルト、★消費確認。エフェクトのデータは常駐の EffectManager に渡す。
 */
public static partial class Scenes
{
	/// <summary>
	/// Register passes this name with Battle to Engine.RegisterScene, so this string is the key
	/// that selects this builder.
	/// </summary>
	public const string BATTLE = "Scenes/BattleScene";

	// エフェクトの種類の数（戦闘が使う番号は 130 まで）
	const int BATTLE_EFFECT_COUNT = 131;

	static void Battle()
	{
		GameObject scene = new GameObject( "BattleScene" );
		BattleScene battle = scene.AddComponent<BattleScene>();
		Engine.Set( battle, "sceneKind", UserScene.eSceneKind.Battle );
		// Each digit set holds ten sprites named set_0 to set_9. The miss set holds a single
		// sprite, missNum_0.
		Engine.Set( battle, "normalNumSprite", Sprites( "normalNum", 10 ) );
		Engine.Set( battle, "healNumSprite", Sprites( "healNum", 10 ) );
		Engine.Set( battle, "criticalNumSprite", Sprites( "criticalNum", 10 ) );
		Engine.Set( battle, "elementNumSprite", Sprites( "elementNum", 10 ) );
		Engine.Set( battle, "missNumSprite", Sprites( "missNum", 1 ) );
		Engine.Set( battle, "stateIconNumSprite", Sprites( "stateIconNum", 10 ) );
		// gaugeNumPrefab and stateIconPrefab are templates under the hidden Prefabs child of the
		// scene root. The state icon template also gets an Image on its Number child.
		Engine.Set( battle, "gaugeNumPrefab", Prefab( scene, "GaugeDigit" ) );
		GameObject stateIcon = Prefab( scene, "StateIcon" );
		Child( stateIcon, "Number" ).AddComponent<Image>();
		Engine.Set( battle, "stateIconPrefab", stateIcon );
		// 窓とコマンドの移動（１秒あたり。コマンドは 300 動く）
		Engine.Set( battle, "windowInSpeed", 2000f );
		// 光る時間（0..1）の前半で明るく、後半で戻る
		Engine.Set( battle, "FlashCurve", new AnimationCurve( new Keyframe( 0f, 0f ), new Keyframe( 0.5f, 1f ), new Keyframe( 1f, 0f ) ) );

		// The MainCamera tag lets Camera.main return this camera.
		GameObject camera = new GameObject( "Main Camera" );
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();

		// This is called every time the battle scene is built. It fills the EffectManager only
		// while its data or view is still null, so later battles reuse the first set.
		BattleEffectData();

		// Every Child path used below must exist under this tree, because Child throws on a
		// missing one.
		GameObject ui = GameObject.Placeholder( "BattleUI" );
		BattleField( scene, ui );
		// 敵の HP は敵が出る時に表示する
		BattleState( ui, eUIKind.Canvas_Battle_EnemyState ).SetActive( false );
		// Both sides share the same gauge layout. Only the player's canvas gets an extra Canvas
		// component and stays active.
		BattleState( ui, eUIKind.Canvas_Battle_PlayerState ).AddComponent<Canvas>();
		BattlePlayer( ui );
		BattleCommand( ui );
		BattleWindows( ui );
		BattleDamage( scene, ui );
		BattleItemList( ui );
		// MenuSkillList and MenuHeroPoint are shared with Menu(), so a change to either affects
		// both scenes.
		MenuSkillList( ui );
		BattleLose( ui );
		BattleResult( ui );
		MenuHeroPoint( ui );
		// The debug and capture canvases exist in the battle tree but are switched off here
		// without wiring their contents.
		Child( ui, eUIKind.Canvas_BattleDebug.ToString() ).SetActive( false );
		Child( ui, eUIKind.Canvas_Capture.ToString() ).SetActive( false );
	}

	/* 背景と敵：敵は EnemyCreator が敵の数だけ作る（子は敵だけ。影は EnemyShadow の下へ）
	 */
	static void BattleField( GameObject _scene, GameObject _ui )
	{
		Child( _ui, eUIKind.Canvas_Battle_BackGround + "/BackImage" ).AddComponent<Image>();

		GameObject parent = Child( _ui, eUIKind.Canvas_Battle_EnemyParent.ToString() );
		// Plain creates Canvas_Battle_Enemy fresh under EnemyImage, so the enemy list starts empty
		// and holds only what EnemyCreator adds.
		GameObject enemy = Plain( Child( parent, "EnemyImage" ), eUIKind.Canvas_Battle_Enemy.ToString() );
		EnemyCreator creator = enemy.AddComponent<EnemyCreator>();
		enemy.AddComponent<EnemyMoveController>();
		GameObject prefab = Prefab( _scene, "EnemyPrefab" );
		Child( prefab, "Shadow" ).AddComponent<Image>();
		creator.EnemyPrefab = prefab;
		Engine.Set( creator, "EnemyShadowParent", Child( parent, "EnemyShadow" ).transform );
		// The node is left inactive at build time, so Start and Update of EnemyCreator and
		// EnemyMoveController do not run until something activates it.
		enemy.SetActive( false );
	}

	/* HP ゲージ：数値、最大値、バー（幅がゲージの長さ）、ダメージの帯、状態アイコン
	 */
	static GameObject BattleState( GameObject _ui, eUIKind _kind )
	{
		GameObject canvas = Child( _ui, _kind.ToString() );
		// The current and maximum HP numbers each get their own GaugeNumberCreator.
		Child( canvas, "Group1/HitPointNumber" ).AddComponent<GaugeNumberCreator>();
		Child( canvas, "Group1/HitPointNumberMax" ).AddComponent<GaugeNumberCreator>();
		( (RectTransform)Child( canvas, "Group1/BarBack/BarRect" ).transform ).sizeDelta = new Vector2( 400f, 24f );
		Child( canvas, "Group1/BarBack/BarRect/BarFront" ).AddComponent<Image>();
		Child( canvas, "Group1/BarBack/BarRect/BarFront/BarDamage" ).AddComponent<Image>();
		Child( canvas, "Group1/BarBack/StateArea" ).AddComponent<StateIconCreator>();
		// The canvas is returned so the caller can hide it or add a Canvas to it.
		return canvas;
	}

	/* パーティの顔：押すとその並びの技リスト（コマンド入力が始まると CanvasBattlePlayer_Front へ移る）
	 */
	static void BattlePlayer( GameObject _ui )
	{
		GameObject player = Child( _ui, eUIKind.Canvas_Battle_Player.ToString() );
		// Entry i is the button id for Player(i+1). The loop bound 4 must match this array's
		// length and the number of Player nodes.
		eButtonUniquType[] skill = { eButtonUniquType.Battle_Skill_1, eButtonUniquType.Battle_Skill_2, eButtonUniquType.Battle_Skill_3, eButtonUniquType.Battle_Skill_4 };
		for( int i = 0; i < 4; i++ ){
			Button( player, "Group1/Player" + ( i + 1 ), skill[ i ] );
		}
		Child( _ui, eUIKind.CanvasBattlePlayer_Front.ToString() ).AddComponent<Canvas>();
	}

	/* コマンド：攻撃・防御（Group1）、アイテム・逃走・自動（Group2）、★クリティカル（Group4）
	 */
	static void BattleCommand( GameObject _ui )
	{
		GameObject command = Child( _ui, eUIKind.Canvas_Battle_Command.ToString() );
		Button( command, "Group1/AttackButton", eButtonUniquType.Battle_Attack );
		Button( command, "Group1/GuardButton", eButtonUniquType.Battle_Guard );
		Button( command, "Group2/ItemButton", eButtonUniquType.Battle_Item );
		Button( command, "Group2/EscapeButton", eButtonUniquType.Battle_Escape );
		Button( command, "Group2/AutoButton", eButtonUniquType.Battle_Auto );
		Child( command, "Group2/AutoButton/Text" ).AddComponent<Text>().text = "自动";
		Button( command, "Group4/Hero", eButtonUniquType.Battle_Hero );
		Child( command, "Group3" );
	}

	/* 会話窓、コメント窓、逃走の確認
	 */
	static void BattleWindows( GameObject _ui )
	{
		GameObject talk = Child( _ui, eUIKind.Canvas_Battle_Talk.ToString() );
		Child( talk, "Window/Name" ).AddComponent<Text>();
		Child( talk, "Window/Text" ).AddComponent<Text>();
		Child( talk, "Window/Icon" ).AddComponent<Image>();
		Child( talk, "Window/WindowMain" ).AddComponent<ShowScaleChangeUI>();
		talk.SetActive( false );

		GameObject comment = Child( _ui, eUIKind.Canvas_Battle_Comment.ToString() );
		Child( comment, "Window" ).AddComponent<ShowScaleChangeUI>();
		Child( comment, "Window/Message" ).AddComponent<Text>();
		comment.SetActive( false );

		GameObject escape = Child( _ui, eUIKind.Canvas_Battle_EscapeWindow.ToString() );
		Child( escape, "Image/Text" ).AddComponent<Text>();
		escape.SetActive( false );
		// The escape confirmation is split over two canvases: the message window, and a separate
		// button canvas whose ButtonSpace holds the Yes and No buttons. Both start hidden.
		GameObject escapeButton = Child( _ui, eUIKind.Canvas_Battle_EscapeButton.ToString() );
		YesNo( escapeButton, "ButtonSpace" );
		escapeButton.SetActive( false );
	}

	/* ダメージ数字：数字１つ分の入れ物と桁、動き（0 ダメージ、1 ミス）
	 */
	static void BattleDamage( GameObject _scene, GameObject _ui )
	{
		// View is created with Plain, so BattleNumberCreator starts on an empty node. The
		// NumberView and NumberRoot templates come from the hidden Prefabs holder of the scene
		// root.
		GameObject view = Plain( Child( _ui, eUIKind.Canvas_Battle_Damage.ToString() ), "View" );
		BattleNumberCreator creator = view.AddComponent<BattleNumberCreator>();
		creator.NumberView = Prefab( _scene, "NumberView" );
		GameObject root = Prefab( _scene, "NumberRoot" );
		// Only the root template carries BattleNumberRoot. NumberView is a bare Image template.
		root.AddComponent<BattleNumberRoot>();
		creator.NumberRoot = root;
		// The damage motion rises 60 units; the miss motion has a rise of 0, so it stays in place
		// and only fades.
		Engine.Set( creator, "MotionCtrl", new[]{ NumberMotion( 60f ), NumberMotion( 0f ) } );
	}

	/* 数字の動き：0.8 秒で _rise だけ上がり、最後に消える
	 */
	static BattleNumberMotionCtrl NumberMotion( float _rise )
	{
		// MoveYDiff sets the rise along the 0→1 Y curve. The X and scale curves are flat at 0 and
		// 1, so the number neither drifts sideways nor grows. Alpha holds 1 until 0.8 on the curve
		// and reaches 0 at 1, so the fade takes only the last fifth of the motion.
		return new BattleNumberMotionCtrl {
			PlayTime = 0.8f,
			MoveXCurve = Line( 0f, 0f ),
			MoveYDiff = _rise,
			MoveYCurve = Line( 0f, 1f ),
			MarginX = 40f,
			IsAlphaUse = true,
			AlphaCurve = new AnimationCurve( new Keyframe( 0f, 1f ), new Keyframe( 0.8f, 1f ), new Keyframe( 1f, 0f ) ),
			SizeWidth = 48f,
			SizeHeight = 64f,
			ScaleXCurve = Line( 1f, 1f ),
			ScaleYCurve = Line( 1f, 1f ),
		};
	}

	/* アイテムリスト：行を押すと選択、もう一度押すと使うかの確認（はい・いいえ）
	 */
	static void BattleItemList( GameObject _ui )
	{
		GameObject item = Child( _ui, eUIKind.Canvas_List_Item.ToString() );
		Child( item, "ScrollView/Content" ).AddComponent<ScrollItemList>();
		// These are four detail fields of the item window, the same set the field shop's Window
		// uses.
		foreach( string t in new[]{ "Name", "Text", "Count", "Have" } ){
			Child( item, "Window/" + t ).AddComponent<Text>();
		}
		YesNo( item, "Button" );
		Button( item, "BackWindow/BackButton", eButtonUniquType.Back );
		item.SetActive( false );
	}

	/* ゲームオーバー：Tips、復活（★）・リトライ・タイトルへ、確認窓
	 */
	static void BattleLose( GameObject _ui )
	{
		GameObject lose = Child( _ui, eUIKind.Canvas_Battle_GameOver.ToString() );
		Child( lose, "Tips/Rect/Text" ).AddComponent<ScrollText>();
		lose.SetActive( false );

		GameObject button = Child( _ui, eUIKind.Canvas_Battle_GameOver_Button.ToString() );
		Button( button, "Revival", eButtonUniquType.Battle_Revial );
		Button( button, "Retry", eButtonUniquType.Battle_Retry );
		Button( button, "Back", eButtonUniquType.Battle_Lose_Back );
		Child( button, "Check/Window/Message" ).AddComponent<Text>();
		// YesNo gives Check/Window/Yes and No their Image, Button and controller. The next lines
		// add a Text to each one's Text child, which no other YesNo dialog here gets.
		YesNo( button, "Check/Window" );
		Child( button, "Check/Window/Yes/Text" ).AddComponent<Text>();
		Child( button, "Check/Window/No/Text" ).AddComponent<Text>();
		button.SetActive( false );
	}

	/* リザルト：題（0 戦闘、1 フィールド）、４人分の EXP バー、ゴールド・EXP、ドロップ、★でもう一度
	 */
	static void BattleResult( GameObject _ui )
	{
		GameObject result = Child( _ui, eUIKind.Canvas_Battle_Result.ToString() );
		ResultUIController ctrl = result.AddComponent<ResultUIController>();
		// There are two title sprites, Title_0 and Title_1, one for each of the two callers,
		// Battle() and FieldUI().
		Engine.Set( ctrl, "TitleSprite", Sprites( "Title", 2 ) );
		Child( result, "Window/Tips/Rect/ScrollText" ).AddComponent<ScrollText>();
		Button( result, "Window/Hero", eButtonUniquType.Result_Hero );
		result.SetActive( false );
	}

	/* 常駐の EffectManager のデータ（まだ無ければ）：どの番号も同じ空のエフェクト
	 */
	static void BattleEffectData()
	{
		// SystemObject adds an EffectManager to the DontDestroyOnLoad System object that the logo
		// scene builds.
		EffectManager effect = EffectManager.Instance;
		// If either field is still null, both are rebuilt. Once both are set, every later battle
		// keeps them.
		if( effect.EffectDataSC != null && effect.EffectView != null ){
			return;
		}
		// Both templates go under a hidden Prefabs child of the manager's own object, so they
		// persist with it across scene loads.
		GameObject view = Prefab( effect.gameObject, "EffectView" );
		GameObject prefab = Prefab( effect.gameObject, "EffectPrefab" );
		prefab.AddComponent<Script_SpriteStudio_Root>();
		// data : [1] アニメ番号、[2] 速さ（%）、[3] 戦闘の大きさ（1/1000）、[4] フィールドの大きさ（1/10000）、
		// [5] レイヤー、[6] 奥行き（1/10000）、[7] プレハブ番号
		sEffectData[] list = new sEffectData[ BATTLE_EFFECT_COUNT ];
		// Index 0 of every entry holds its own number i (0 to 130), and the other values are
		// shared. Following the layout above, that is animation 0, speed 100 %, battle size
		// 1000/1000 = 1, field size 10000/10000 = 1, layer 0, depth 0 and prefab number 0. Prefab
		// 0 is the only prefab in effectList.
		for( int i = 0; i < list.Length; i++ ){
			list[ i ].data = new int[]{ i, 0, 100, 1000, 10000, 0, 0, 0 };
		}
		EffectData data = ScriptableObject.CreateInstance<EffectData>();
		Engine.Set( data, "effectList", new[]{ prefab } );
		Engine.Set( data, "effectDataList", list );
		effect.EffectView = view;
		effect.EffectDataSC = data;
		// ViewLayerList gets four entries, all 0f, the default of a new float array.
		Engine.Set( effect, "ViewLayerList", new float[ 4 ] );
	}

	//------------------------------------------------------------
	// 部品

	/* 0..1 で _from から _to への直線
	 */
	static AnimationCurve Line( float _from, float _to )
	{
		return new AnimationCurve( new Keyframe( 0f, _from ), new Keyframe( 1f, _to ) );
	}

	/* 空の絵の組：名前は組と番号（"normalNum_7"）なので、dump で数字が読める
	 */
	static Sprite[] Sprites( string _set, int _count )
	{
		// Entry i is named set_i; for example, Sprites( "healNum", 10 ) yields healNum_0 to
		// healNum_9.
		Sprite[] list = new Sprite[ _count ];
		for( int i = 0; i < _count; i++ ){
			list[ i ] = new Sprite();
			list[ i ].name = _set + "_" + i;
		}
		return list;
	}

	/* 置いたままの空のオブジェクト（プレースホルダーでないので、付けた部品が子を足さない）
	 */
	static GameObject Plain( GameObject _parent, string _name )
	{
		// Its body is identical to Node in the field builder. Passing false to SetParent gives the
		// child default local position, rotation and scale.
		GameObject obj = new GameObject( _name );
		obj.transform.SetParent( _parent.transform, false );
		return obj;
	}

	/* プレハブの代わり：Image のオブジェクトを、隠した "Prefabs" の下に置く（複製は表示される）
	 */
	static GameObject Prefab( GameObject _parent, string _name )
	{
		// Only direct children are searched. If several are named Prefabs, the last match wins.
		Transform holder = null;
		foreach( Transform t in _parent.transform ){
			if( t.name == "Prefabs" ){
				holder = t;
			}
		}
		// The first call on a parent creates the holder; later calls reuse it, so all templates of
		// one parent share it.
		if( holder == null ){
			holder = new GameObject( "Prefabs" ).transform;
			holder.SetParent( _parent.transform, false );
			// The inactive holder keeps its templates' components from waking. Each template
			// itself stays active, which is why a clone placed elsewhere is active.
			holder.gameObject.SetActive( false );
		}
		GameObject obj = GameObject.Placeholder( _name );
		obj.transform.SetParent( holder, false );
		// Every template starts with an Image, and callers add more parts below it, as the enemy
		// and state icon templates do.
		obj.AddComponent<Image>();
		return obj;
	}
}
