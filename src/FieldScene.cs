/*
 * Runs the field map scene: each frame, Update checks a series of gates (a scene change, map
 * loading, debug, screen capture, the post-load wait, fades, events) and then runs the turn state
 * in exData[I_TURN_STATE]. That state selects field movement (0), item list (1), shop (2), big map
 * (3) or review prompt (4). All scene state lives in the exData, exDataf and isEx slots inherited
 * from BaseScene, addressed by the index constants below. A map change goes SetMapChange, then
 * StartMapChange, then LoadMapChange and LoadingMapData under LoadingManager, which clear old
 * children, swap the tile map, place the party and run the map's eventers; the public Load*Data
 * methods build NPCs, eventers, treasures, items, gates and panels from GEvent record streams.
 * Leaving for battle, menu or title is requested through a flag that IsCheckSceneChange turns into
 * a ChangeScene coroutine, and HoldDataAllPrev rebuilds the field from the objects parked in
 * SceneChangeDataHold.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using CreativeSpore.RpgMapEditor;
using UserLibrary;

using System.Collections;
using System.Collections.Generic;
using System;

[DisallowMultipleComponent]
public class FieldScene : BaseScene
{
	#region Parameters
	/// <summary>
	/// Slot counts handed to InitEx for the int, float, flag and string arrays. Each must be one
	/// more than the highest index defined for it: I_TIMER_FLASH_SIGN is 18 so ints need 19,
	/// F_MENU_BUTTON_FAD is 3 so floats need 4, IS_MAP_MAIN_EVENT_END is 22 so flags need 23.
	/// Adding an index without raising its count overruns the array.
	/// </summary>
	const int EX_INT_LEN = 19;
	const int EX_FLOAT_LEN = 4;
	const int EX_IS_LEN = 23;
	const int EX_STR_LEN = 0;

#region 変数整数Index Value
	///< i - ショップ　チーム　カ・ウ・ント
	private const int I_SHOP_CH_COUNT = 0;
	///< i - ショップ　チーム　ゴールド
	private const int I_SHOP_CH_GOLD = 1;
	///< i - ショップ　チーム　ID
	private const int I_SHOP_CH_ID = 2;
	///< i - ショップ　チーム　MIN
	private const int I_SHOP_CH_MIN = 3;
	///< i - ショップ　チーム　最大
	private const int I_SHOP_CH_MAX = 4;
	///< i - ショップ　種類
	private const int I_SHOP_KIND = 5;
	///< i - マップ　変更　IDは
	private const int I_CHANGE_MAP_ID = 7;
	///< i - マップ　変更　Xの
	private const int I_CHANGE_MAP_X = 8;
	///< i - マップ　変更　Yの
	private const int I_CHANGE_MAP_Y = 9;
	///< i - マップ　変更　DIR
	private const int I_CHANGE_MAP_DIR = 10;
	///< i - ターン　テート
	private const int I_TURN_STATE = 11;
	///< i - 直面　変更　種類
	private const int I_CHANGE_SCENE_KIND = 12;
	///< i - 章別　IDは
	private const int I_CHAPTER_B_ID = 13;
	///< i - 章　　SMALL　IDは
	private const int I_CHAPTER_S_ID = 14;
	///< i - 直前の　ガイド　X
	private const int I_PREV_GUIDE_X = 15;
	///< i - 直前の　ガイド　Y
	private const int I_PREV_GUIDE_Y = 16;
	///< i - 項目　リスト　IDは
	private const int I_ITEM_LIST_ID = 17;
	/// <summary>
	/// Direction of the star timer flash in TimerProc: 1 while the colour rises toward
	/// TimerFlashMaxColor, -1 while it falls back to TimerDefaultColor.
	/// </summary>
	private const int I_TIMER_FLASH_SIGN = 18;
#endregion
#region 変数実際のIndex Value
	///< f - マップ　変更　ロード　時　 (＋　変更後)
	private const int F_MAP_CHANGE_AFTER_WAIT = 0;
	///< f - ガイド　エフェクトの　時間
	private const int F_GUIDE_EFF_TIME = 1;
	///< f - タイマー　点滅
	private const int F_TIMER_FLASH_TIME = 2;
	///< f - メニュー・ボタン　フェード
	private const int F_MENU_BUTTON_FAD = 3;
#endregion
#region フラグのIndex Value
	///< b - ショップ　表示中
	private const int IS_SHOP = 0;
	///< b - ショップ　タイト　購入
	private const int IS_SHOP_BUY = 1;
	///< b - ショップ　タイト　選択後
	private const int IS_SHOP_CHECK = 2;
	///< b - エンカウント
	private const int IS_ENCOUNT = 3;
	///< b - でのメニュー画面へ　画面
	private const int IS_MENU = 4;
	///< b - ロード　中
	private const int IS_LOADING = 5;
	///< b - マップ　ロード　中
	private const int IS_MAP_LOADING = 6;
	///< b - マップ　変更　後　OK
	private const int IS_MAP_CHANGE_AFTER = 7;
	///< b - 項目　リスト　有効　な　場合　オン
	private const int IS_ITEM_LIST = 8;
	///< b - パッド　ゼロ
	private const int IS_PAD_ZERO = 9;
	///< b - BIGマップ　使用
	private const int IS_BIG_MAP = 10;
	///< b - ガイドを　作成し　終わって　場合　オン
	private const int IS_GUIDE_CREATE = 11;
	///< b - A -STAR実行　完了まで　オン
	private const int IS_ASTAR_RUN = 12;
	///< b - ガイド　作動　オン
	private const int IS_GUIDE = 13;
	///< b - また　最初　イベント　有効
	private const int IS_NOW_START_EV = 14;
	///< b - タイトル　シーンへ
	private const int IS_TITLE = 15;
	///< b - パッド　補助待機
	private const int IS_PAD_WAIT = 16;
	///< b - レビュー　表示中
	private const int IS_REVIEW = 17;
	///< b - 1つ前の　フレーム　HRP　処理　フラグ
	private const int IS_HRP_PROC_PREV = 18;
	/// <summary>
	/// True while TimerProc is animating the star timer flash after a point is gained; cleared when
	/// the falling half reaches its end.
	/// </summary>
	private const int IS_TIMER_FLASH = 19;
	///< b - 「タイトル画面へユーザー・インターフェース選択可能
	private const int IS_TITLE_BACK_UI = 20;
	/// <summary>
	/// True while the review canvas shows its second window (CheckWindow) instead of the first
	/// review window; ReviewProc uses it to choose which Yes/No handling applies.
	/// </summary>
	private const int IS_REVIEW_TITLE_BACK = 21;
	///< b - マップ上のメディア　終了
	private const int IS_MAP_MAIN_EVENT_END = 22;
#endregion

#region その他
	/// <summary>
	/// Extra depth added to IsoSpriteController.AddZ for NPCs flagged with the under-layer option
	/// in LoadingCharaData and for every panel in LoadPanelData.
	/// </summary>
	const float UNDER_Z = 0.6f;
#endregion
#endregion
	#region フィールド
	/// <summary>
	/// Tile map whose data and tile set are replaced by ChangeMapData on each load; the walk grid,
	/// minimap, big map scale and player-to-icon mapping all read its size from here.
	/// </summary>
	[SerializeField, Header("----- Map Data -----")]
	private AutoTileMap mapData;
	[SerializeField]
	private TileSetData tileSetSC;
	/// <summary>
	/// Per-map load table. As used here, GetLoadData(id).data[1..3] give the spawn tile X, Y and
	/// direction, strData[1..3] name the eventers run on load and at map start ("-1" or empty means
	/// none), checkData[0..4] switch encounter data, treasures, field items, gates and panels on,
	/// and iconData feeds the big map.
	/// </summary>
	[SerializeField]
	public MapData MapDataSC;
	[SerializeField, Header("----- Main Player -----")]
	private Transform mainPlayer;
	[SerializeField, Header("----- Sub Player -----")]
	private Transform subPlayerParent;
	[SerializeField]
	private GameObject subPlayerPrefab;
	[SerializeField, Header("----- NPC -----")]
	private Transform npcParent;
	[SerializeField]
	private GameObject npcPrefab;
	[SerializeField]
	private GameObject treasurePrefab;
	[SerializeField]
	private GameObject fieldItemPrefab;
	[SerializeField]
	private GameObject gatePrefab;
	[SerializeField]
	private GameObject panelPrefab;
	[SerializeField, Header("----- Eventer -----")]
	private Transform eventerParent;
	[SerializeField]
	private GameObject eventerPrefab;
	[SerializeField, Header("----- Encount -----")]
	private Transform encParent;
	[SerializeField]
	private GameObject encountTabPre;
	[SerializeField]
	private GameObject encountDataPre;
	[SerializeField]
	private Image EncEffectImage;
	[SerializeField, Header("----- Guide -----")]
	private Transform guideParent;
	[SerializeField]
	private GameObject guidePregab;
	/// <summary>
	/// Sprite renderers of the guide arrows, kept index-aligned with GuidePosList; slot 0 holds
	/// null so arrow i matches path point i.
	/// </summary>
	private List<SpriteRenderer> GuideList = new List<SpriteRenderer>();
	/// <summary>
	/// Path tiles produced by AStar.Create. CreateGuide and ProcGuidePosition treat low indices as
	/// lying toward the goal and the tail as the player's end, trimming from the tail as the player
	/// walks along it.
	/// </summary>
	private List<AStar.sPoint> GuidePosList = new List<AStar.sPoint>();
	[SerializeField, Header("----- Emotion -----")]
	private GameObject emotionPrefab;
	[SerializeField, TooltipAttribute("パッドを制御しているオブジェクトをアタッチしてください。\n※PadControllerクラスが設定されている必要があります。"), Header("----- Pad ------")]
	private NGUIPadController padCtrl;
	[SerializeField]
	private Sprite[] PadChangeSprite;
	[SerializeField]
	private Sprite ItemSpriteNonSelect;
	[SerializeField]
	private bool IsItemCanSelect;
	/// <summary>
	/// Encounter transition settings used by EncountEffectFadeProc: flash colour and its fade-in,
	/// fade-out and hold times, then the colour and duration of the closing fade.
	/// </summary>
	[SerializeField]
	private Color EncFlashColor = new Color(1f, 1f, 1f, 0.5f);
	[SerializeField]
	private float EncFlashInTime = 0.05f;
	[SerializeField]
	private float EncFlashOutTime = 0.05f;
	[SerializeField]
	private float EncFlashWaitTime = 0.01f;
	[SerializeField]
	private Color EncFadeColor = new Color(0f, 0f, 0f, 1f);
	[SerializeField]
	private float EncFadeTime = 0.9f;
	/// <summary>
	/// Length in seconds of one guide arrow pulse; GuideEffectCurve maps the 0..1 phase of that
	/// pulse to the grey level applied to every arrow.
	/// </summary>
	[SerializeField]
	private float GuideEffectTime = 1f;
	[SerializeField]
	private AnimationCurve GuideEffectCurve = new AnimationCurve();
	/// <summary>
	/// Grey level used for the pad change button while the pad is in floating (non-fixed) mode;
	/// fixed mode uses 0.5.
	/// </summary>
	[SerializeField]
	private float NonFixedPadLight = 0.8f;
	/// <summary>
	/// Box that SetBigMap scales the minimap sprite into while keeping its aspect ratio.
	/// </summary>
	[SerializeField, Header("----- Big Map -----")]
	private float DefaultMaxSizeW = 1088.5f;
	[SerializeField]
	private float DefaultMaxSizeH = 557.1f;
	/// <summary>
	/// Star timer colours: idle, peak of the gain flash, and greyed out while no recording is
	/// running. TimerFlashSpeed is the duration in seconds of each half of the flash.
	/// </summary>
	[SerializeField, Header("----- Timer -----")]
	private Color TimerDefaultColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	[SerializeField]
	private Color TimerFlashMaxColor = new Color(0.62f, 0.62f, 0.62f, 1f);
	[SerializeField]
	private Color TimerDisableColor = new Color(0.3f, 0.3f, 0.3f, 1f);
	[SerializeField]
	private float TimerFlashSpeed = 0.65f;
	[SerializeField, Header("----- Other ------")]
	private float mapChangeAfterWait = 0.5f;
	[SerializeField]
	private float MapWindowSize = 20f;
	[SerializeField]
	private float MenuButtonFadeSpeed = 1f;
	[SerializeField]
	private float MenuButtonFadeMin = 0.5f;
	[SerializeField]
	private float iOSReviewButtonTime = 2f;
	/// <summary>
	/// Icon clones that SetBigMap places over the big map; it destroys and clears them at the start
	/// of each call.
	/// </summary>
	private List<Transform> BigMapIconList = new List<Transform>();
	#endregion

	#region プロパティ
	public AutoTileMap MapData { get { return mapData; } private set { mapData = value; } }
	private TileSetData TileSetSC { get { return tileSetSC; } set { tileSetSC = value; } }
	public Transform MainPlayer { get { return mainPlayer; } private set { mainPlayer = value; } }
	public Transform SubPlayerParent { get { return subPlayerParent; } private set { subPlayerParent = value; } }
	public GameObject SubPlayerPrefab { get { return subPlayerPrefab; } private set { subPlayerPrefab = value; } }
	public Transform NpcParent { get { return npcParent; } private set { npcParent = value; } }
	public GameObject NpcPrefab { get { return npcPrefab; } private set { npcPrefab = value; } }
	public GameObject TreasurePrefab { get { return treasurePrefab; } private set { treasurePrefab = value; } }
	public GameObject FieldItemPrefab { get { return fieldItemPrefab; } private set { fieldItemPrefab = value; } }
	public GameObject GatePrefab { get { return gatePrefab; } private set { gatePrefab = value; } }
	public GameObject PanelPrefab { get { return panelPrefab; } private set { panelPrefab = value; } }
	public Transform EventerParent { get { return eventerParent; } private set { eventerParent = value; } }
	public GameObject EventerPrefab { get { return eventerPrefab; } private set { eventerPrefab = value; } }
	public Transform EncParent { get { return encParent; } private set { encParent = value; } }
	public GameObject EncountTabPre { get { return encountTabPre; } private set { encountTabPre = value; } }
	public GameObject EncountDataPre { get { return encountDataPre; } private set { encountDataPre = value; } }
	public Transform GuideParent { get { return guideParent; } private set { guideParent = value; } }
	public GameObject GuidePregab { get { return guidePregab; } private set { guidePregab = value; } }
	public GameObject EmotionPrefab { get { return emotionPrefab; } private set { emotionPrefab = value; } }
	public NGUIPadController PadCtrl { get { return padCtrl; } private set { padCtrl = value; } }
	public float MapChangeAfterWait { get { return mapChangeAfterWait; } set { mapChangeAfterWait = value; } }
	#endregion
	#region 内部参照プロパティ
	/// <summary>
	/// Lazily fetched singleton. The same pattern repeats for dt, hardKey and every UI lookup
	/// below: the lookup runs again only while the cached field compares equal to null, which for
	/// Unity objects also covers a destroyed component.
	/// </summary>
	private UIManager ___ui;
	private UIManager ui
	{
		get
		{
			if(___ui == null) { ___ui = UIManager .Instance; }
			return ___ui;
		}
	}
	private OriginalGameData ___dt;
	private OriginalGameData dt
	{
		get
		{
			if(___dt == null) { ___dt = OriginalGameData.Instance; }
			return ___dt;
		}
	}
	/// <summary>
	/// Walkable flag per tile, flattened as x + y * MapTileWidth; rebuilt by CreateMapWalkData on
	/// every load and handed to AStar as the search grid.
	/// </summary>
	private bool[] IsMapWalk;
	/// <summary>
	/// Path finder, created anew for each guide build in CreateGuide.
	/// </summary>
	private AStar AstarCtrl;
	
	private WorldSpaceUI ___getItemText;
	public WorldSpaceUI GetItemText
	{
		get
		{
			if(___getItemText == null) { ___getItemText = ui.GetUIChild<WorldSpaceUI>(UserUI.eUIKind.Canvas_WorldSpace, "GetItem"); }
			return ___getItemText;
		}
	}
	#region キャッシュ値(UI)
	/// <summary>
	/// Chapter widgets come in pairs: the "Min" ones live on the field canvas and the others on the
	/// big map canvas. SetChapter picks between them with its _isMin argument.
	/// </summary>
	private Text ___chapterTextMin;
	private Text ChapterTextMin
	{
		get
		{
			if (___chapterTextMin == null){
				___chapterTextMin = ui.GetUIChild<Text>(
					UserUI.eUIKind.Canvas_Field, "Chapter/Window/Up/Chapter");
			}
			return ___chapterTextMin;
		}
	}

	private Text ___chapterText;
	private Text ChapterText
	{
		get
		{
			if (___chapterText == null){
				___chapterText = ui.GetUIChild<Text>(
					UserUI.eUIKind.Canvas_BigMap, "Window/Up/Chapter");
			}
			return ___chapterText;
		}
	}

	private RectTransform ___chapterRectMin;
	private RectTransform ChapterRectMin
	{
		get
		{
			if (___chapterRectMin == null){
				___chapterRectMin = ui.GetUIChild<RectTransform>(
					UserUI.eUIKind.Canvas_Field, "Chapter/Window/Up/GaugeBack/GaugeFront");
			}
			return ___chapterRectMin;
		}
	}

	private RectTransform ___chapterRect;
	private RectTransform ChapterRect
	{
		get
		{
			if (___chapterRect == null){
				___chapterRect = ui.GetUIChild<RectTransform>(
					UserUI.eUIKind.Canvas_BigMap, "Window/Up/GaugeBack/GaugeFront");
			}
			return ___chapterRect;
		}
	}

	private ScrollText ___chapterScrollMin;
	private ScrollText ChapterScrollMin
	{
		get
		{
			if (___chapterScrollMin == null){
				___chapterScrollMin = ui.GetUIChild<ScrollText>(
					UserUI.eUIKind.Canvas_Field, "Chapter/Window/Down/ScrollText");
			}
			return ___chapterScrollMin;
		}
	}

	private ScrollText ___chapterScroll;
	private ScrollText ChapterScroll
	{
		get
		{
			if (___chapterScroll == null){
				___chapterScroll = ui.GetUIChild<ScrollText>(
					UserUI.eUIKind.Canvas_BigMap, "Window/Down/ScrollText");
			}
			return ___chapterScroll;
		}
	}

	private CanvasGroup ___chapterGroupMin;
	private CanvasGroup ChapterGroupMin
	{
		get
		{
			if (___chapterGroupMin == null){
				___chapterGroupMin = ui.GetUIChild<CanvasGroup>(
					UserUI.eUIKind.Canvas_Field, "Chapter");
			}
			return ___chapterGroupMin;
		}
	}

	private MinimapController ___minimapCtrl;
	public MinimapController MinimapCtrl
	{
		get
		{
			if (___minimapCtrl == null){
				___minimapCtrl = ui.GetUIChild<MinimapController>(
					UserUI.eUIKind.Canvas_Field, "MiniMap/Frame/Mask/MiniMap");
			}
			return ___minimapCtrl;
		}
	}

	private CanvasGroup ___minimapGroup;
	private CanvasGroup MinimapGroup
	{
		get
		{
			if (___minimapGroup == null){
				___minimapGroup = ui.GetUIChild<CanvasGroup>(
					UserUI.eUIKind.Canvas_Field, "MiniMap");
			}
			return ___minimapGroup;
		}
	}

	private Image ___starTimerImage;
	private Image StarTimerImage
	{
		get
		{
			if (___starTimerImage == null)
			{
				___starTimerImage = ui.GetUIChild<Image>(
					UserUI.eUIKind.Canvas_Field, "TimerIcon");
			}
			return ___starTimerImage;
		}
	}

	private Image ___starSecondImage;
	private Image StarSecondImage
	{
		get
		{
			if (___starSecondImage == null)
			{
				___starSecondImage = ui.GetUIChild<Image>(
					UserUI.eUIKind.Canvas_Field, "TimerIcon/SecondIcon");
			}
			return ___starSecondImage;
		}
	}

	private Transform ___starSecondObj;
	private Transform StarSecondObj
	{
		get
		{
			if (___starSecondObj == null)
			{
				___starSecondObj = ui.GetUIChild<Transform>(
					UserUI.eUIKind.Canvas_Field, "TimerIcon/SecondIcon");
			}
			return ___starSecondObj;
		}
	}

	private Button ___adsButton;
	private Button AdsButton
	{
		get
		{
			if (___adsButton == null)
			{
				___adsButton = ui.GetUIChild<Button>(
					UserUI.eUIKind.Canvas_Field, "AdsButton");
			}
			return ___adsButton;
		}
	}

	#region ハードキー
	private HardKeyManager ___hardKey;
	private HardKeyManager hardKey
	{
		get
		{
			if(___hardKey == null) { ___hardKey = HardKeyManager .Instance; }
			return ___hardKey;
		}
	}
	#endregion

	private Text ___starCountText;
	private Text StarCountText
	{
		get
		{
			if (___starCountText == null)
			{
				___starCountText = ui.GetUIChild<Text>(
					UserUI.eUIKind.Canvas_Field, "StarCount/Text");
			}
			return ___starCountText;
		}
	}

	private Button ___menuButton;
	private Button MenuButton
	{
		get
		{
			if (___menuButton == null)
			{
				___menuButton = ui.GetUIChild<Button>(
					UserUI.eUIKind.Canvas_Field, "ItemMenu");
			}
			return ___menuButton;
		}
	}
	/// <summary>
	/// Scratch values for MenuButtonSetColor, which copies a button's ColorBlock, edits the
	/// disabled colour and writes the block back.
	/// </summary>
	private ColorBlock MenuButtonBlock;
	private Color MenuButtonColor;

	private FadeController ___fadeCtrl;
	private FadeController FadeCtrl
	{
		get
		{
			if(___fadeCtrl == null) { ___fadeCtrl = ui.GetUI<FadeController>(UserUI.eUIKind.Canvas_Fade); }
			return ___fadeCtrl;
		}
	}

	private Image ___itemButtonImage;
	private Image ItemButtonImage
	{
		get
		{
			if (___itemButtonImage == null)
			{
				___itemButtonImage = ui.GetUIChild<Image>(
					UserUI.eUIKind.Canvas_Field, "ItemButton/Item");
			}
			return ___itemButtonImage;
		}
	}

	private ScrollShopList ___shopListContent;
	private ScrollShopList ShopListContent
	{
		get
		{
			if (___shopListContent == null)
			{
				___shopListContent = ui.GetUIChild<ScrollShopList>(
					UserUI.eUIKind.Canvas_Shop, "ScrollView/Content");
			}
			return ___shopListContent;
		}
	}

	private Image ___shopListBar;
	private Image ShopListBar
	{
		get
		{
			if (___shopListBar == null)
			{
				___shopListBar = ui.GetUIChild<Image>(
					UserUI.eUIKind.Canvas_Shop, "ScrollView/Scrollbar");
			}
			return ___shopListBar;
		}
	}

	private Image ___shopListHandle;
	private Image ShopListHandle
	{
		get
		{
			if (___shopListHandle == null)
			{
				___shopListHandle = ui.GetUIChild<Image>(
					UserUI.eUIKind.Canvas_Shop, "ScrollView/Scrollbar/Sliding Area/Handle");
			}
			return ___shopListHandle;
		}
	}
	#endregion
	#endregion

	/// <summary>
	/// Order matters here: base.Init runs first, then InitEx allocates the slot arrays with the
	/// lengths above, and only then can Init write into them.
	/// </summary>
	void Awake ()
	{
		base.Init();
		InitEx(EX_INT_LEN, EX_FLOAT_LEN, EX_STR_LEN, EX_IS_LEN);
		Init();
	}

	/// <summary>
	/// Every slot is zeroed first and then given its starting value. The -1 entries mean "nothing
	/// set yet": no pending map target, no scene change kind, no chapter read (which makes
	/// IsCehckUpdateChapter report a change), and no menu button fade in progress.
	/// </summary>
	private void Init ()
	{
		int i;
		for(i = 0; i < EX_INT_LEN; i++) { exData[i] = 0; }
		for(i = 0; i < EX_FLOAT_LEN; i++) { exDataf[i] = 0f; }
		for(i = 0; i < EX_IS_LEN; i++) { isEx[i] = false; }

		exData[I_TURN_STATE] = 0;
		exData[I_CHANGE_MAP_ID] = -1;
		exData[I_CHANGE_MAP_X] = -1;
		exData[I_CHANGE_MAP_Y] = -1;
		exData[I_CHANGE_MAP_DIR] = -1;
		exData[I_CHANGE_SCENE_KIND] = -1;
		exData[I_CHAPTER_B_ID] = -1;
		exData[I_CHAPTER_S_ID] = -1;

		exDataf[F_MAP_CHANGE_AFTER_WAIT] = -1;
		exDataf[F_MENU_BUTTON_FAD] = -1;
	}

	void Start ()
	{
		base.Start();
	}
	
	/// <summary>
	/// 更新処理が走るかをチェック。
	/// 
	/// _isFixed :: 呼ばれ方の制御
	/// true :: FixedUpdateで呼ばれた時のUpdate
	/// false :: Updateで呼ばれた時のUpdate
	/// </summary>
	private bool IsCheckUpdateProc (bool _isFixed)
	{
		// The same gate serves both update loops. A scene change, map loading or active debug
		// handling stops both.
		if(IsSceneChange() || isEx[IS_MAP_LOADING]) { return false; }

		if (DebugController.Instance.IsCheckDebugProc()){ return false; }

		bool isCap = CaptureManager.Instance.IsCheckCapture();
		// The physics loop also stops while the shop is open, during the post-load wait and during
		// fades. The frame loop only clears pending button events in those phases and carries on,
		// so taps made during a transition are thrown away rather than acted on afterwards.
		if(_isFixed)
		{
			if(isEx[IS_SHOP]) { return false; }
			if(IsCheckMapChangeAfter(true) || FadeCtrl.IsCheckNowFade(false)) { return false; }
		}
		else if(!isCap)
		{
			if(IsCheckMapChangeAfter(true) || FadeCtrl.IsCheckNowFade(true))
			{
				ui.InitButton();
			}
		}

		// While a capture is in progress, both loops hand the frame to CaptureManager and stop;
		// the frame loop also zeroes the player's move direction so the character does not keep
		// walking.
		if(isCap)
		{
			CaptureManager.Instance.ProcCapture();
			if(!_isFixed) { CharacterManager.Instance.SetMainPlayerMoveDirection(Vector2.zero); }
			return false;
		}
		return true;
	}

	/// <summary>
	/// Play time and the star timer are updated before any gate, so they keep running through
	/// loads, fades, events and captures.
	/// </summary>
	void Update ()
	{
		dt.UpdatePlayTime();
		TimerProc(false);

		if (!IsCheckUpdateProc(false)) { return; }

		CharacterManager cm = CharacterManager.Instance;
		// Once IsCheckSceneChange has started a transition it keeps returning true. Every later
		// frame ends here, and during an encounter the event icons are hidden.
		if(IsCheckSceneChange())
		{
			if(isEx[IS_ENCOUNT])
			{
				cm.AllHideEventIcon();
			}
			return;
		}

		CaptureManager.Instance.ProcCapture();
		UpdateBefore();

		// While the map's start eventer is still running, the event system is kept running and the
		// rest of the frame is skipped; IsCheckStartEvent clears the flag once that eventer
		// finishes.
		if(isEx[IS_NOW_START_EV])
		{
			if(IsCheckStartEvent())
			{
				IsPlayAllEvent();
				return;
			}
		}

		// While an eventer plays, random encounters and event-time auto-save are blocked and the
		// menu button fades to its disabled look. Otherwise both are released and the button fades
		// back in.
		bool isEvNow = IsPlayAllEventNowPlaying();
		bool isEventer = IsEventPlaying();
		if(isEventer)
		{
			cm.IsNonEncount = true;
			dt.IsAutoSaveNowEventSkip = true;
			MenuButtonSetState(false);
		}
		else
		{
			cm.IsNonEncount = false;
			dt.IsAutoSaveNowEventSkip = false;
			MenuButtonSetState(true);
		}

		// Nothing below runs during the post-load wait or a fade. OnSceneChangeAfter is reached
		// only on the first frame after both have ended.
		bool checkWait;
		checkWait = false;
		if(IsCheckMapChangeAfter(false))
		{
			checkWait = true;
		}
		else if(FadeCtrl.IsCheckNowFade(false))
		{
			checkWait = true;
		}

		if(checkWait) { return; }
		OnSceneChangeAfter();

		// While an event or message window is up, the pad switches to event mode and any open
		// guide, big map, item list or title-back prompt is closed. The turn state returns to
		// field handling and the frame ends.
		if(isEvNow || GMessage .Instance.IsActive)
		{
			PadCtrl.EventSetting();
			cm.DoUpdateEventNow();
			if(isEx[IS_GUIDE])
			{
				isEx[IS_GUIDE] = false;
				DeleteGuide();
			}

			if(isEx[IS_BIG_MAP])
			{
				exData[I_TURN_STATE] = 0;
				isEx[IS_BIG_MAP] = false;
				ui.SetUIActive(UserUI.eUIKind.Canvas_BigMap, false);
				ReleaseBigMap();
			}

			if(isEx[IS_ITEM_LIST])
			{
				exData[I_TURN_STATE] = 0;
				isEx[IS_ITEM_LIST] = false;
				OffItemList();
				ui.SetUIActive(UserUI.eUIKind.Canvas_Field, true);
			}

			if(isEx[IS_TITLE_BACK_UI]){ HideTitleBackUI(); }
			if (Evt.IsSysMes || Evt.IsTelop)
			{
				cm.SetMainPlayerMoveDirection(Vector2.zero);
			}
			return;
		}

		// Characters are updated before turn handling; while the hard-key manager is still waiting
		// to set a button group, the turn handlers are skipped for this frame.
		cm.DoUpdate();
		if(hardKey.IsGroupSetWaiting()) { return; }

		bool isTurnEnd;
		// The loop repeats only while a handler returns false. Every handler shown returns true,
		// so each frame runs exactly one handler, and a state change made inside a handler (for
		// example 0 to 1 when the item list opens) takes effect on the next frame. An unknown
		// state ends the loop without doing anything.
		do
		{
			switch(exData[I_TURN_STATE])
			{
				case 0 :
					isTurnEnd = TurnField(isEventer);
					break;
				case 1 :
					isTurnEnd = TurnItemList();
					break;
				case 2:
					isTurnEnd = TurnShop();
					break;
				case 3:
					isTurnEnd = TurnBigMap();
					break;
				case 4:
					isTurnEnd = TurnReview();
					break;
				default:
					isTurnEnd = true;
					break;
			}
		} while(!isTurnEnd);

		UpdateAfter();
	}

	private void FixedUpdate ()
	{
		if(!IsCheckUpdateProc(true)) { return; }
		CharacterManager.Instance.DoFixedUpdate();
	}

	/// <summary>
	/// True during the post-load wait, a fade or a playing eventer. It keeps a menu request from
	/// turning into a scene change and closes or blocks the return-to-title prompt.
	/// </summary>
	public bool IsCheckCanselProc ()
	{
		return IsCheckMapChangeAfter(true)
			|| FadeCtrl.IsCheckNowFade(true)
			|| IsEventPlaying();
	}

	#region タイトル戻りUI表示
	private void HideTitleBackUI ()
	{
		isEx[IS_TITLE_BACK_UI] = false;
		ui.SetUIActive(UserUI.eUIKind.Canvas_Field_TitleBack, false);
	}
	#endregion

	/// <summary>
	/// _isEnd ^ true is simply !_isEnd, so the field UI fade is cancelled while the map is loading.
	/// On false the pad canvas is hidden and the field UI group becomes invisible and ignores
	/// input. On true the pad returns and the group fades in through FieldUIFadeProc.
	/// </summary>
	public void SetMapMainEventEnd (bool _isEnd)
	{
		bool isFade = true;
		isEx[IS_MAP_MAIN_EVENT_END] = _isEnd;
		Evt.IsFieldUIFadeCansel = _isEnd ^ isFade;
		ui.SetUIActive(UserUI.eUIKind.Canvas_Pad, _isEnd);
		if (!_isEnd)
		{
			Evt.FieldUIGroup.alpha = 0f;
			Evt.FieldUIGroup.blocksRaycasts = false;
			Evt.FieldUIGroup.interactable = false;
		}
		else { Evt.FieldUIFadeProc(true); }
	}

	#region ターンのプロシージャー
	/// <summary>
	/// Field turn. A shortcut button or key acts and returns at once, skipping movement for that
	/// frame; otherwise the title-back prompt, the post-load pad wait, movement and confirm input
	/// are handled in that order.
	/// </summary>
	private bool TurnField (bool _isEventPlaying)
	{
		if(_isEventPlaying) { ui.InitButton(); }
		if(CaptureManager.Instance.IsCaptureTouch())
		{
			return true;
		}

		// Hard keys are turned into the same button values the touch UI produces, so one switch
		// serves both: X opens the item list, Start the menu, Y the guide and L the big map.
		UserUI.eButtonUniquType buttonUnique = ui.GetButtonEventUnique();
		if(hardKey.IsCheckEnable())
		{
			if(hardKey.GetInputKey(eHardKeyKind.X, eHardKeyInput.Down))
			{
				buttonUnique = UserUI.eButtonUniquType.Filed_Item;
			}
			else if(hardKey.GetInputKey(eHardKeyKind.Start, eHardKeyInput.Down))
			{
				buttonUnique = UserUI.eButtonUniquType.Filed_Menu;
			}
			else if(hardKey.GetInputKey(eHardKeyKind.Y, eHardKeyInput.Down))
			{
				buttonUnique = UserUI.eButtonUniquType.Field_Guide;
			}
			else if(hardKey.GetInputKey(eHardKeyKind.L, eHardKeyInput.Down))
			{
				buttonUnique = UserUI.eButtonUniquType.Filed_Minimap_Chapter;
			}
		}

		switch(buttonUnique)
		{
			// If OnItemList refuses to open, the break leaves the switch and the frame goes on to
			// normal movement handling with the party already stopped.
			case UserUI.eButtonUniquType.Filed_Item:
				CharacterManager.Instance.SetCharacterMoveStopParty();
				CharacterManager.Instance.SetMainPlayerMoveDirection(Vector2.zero);
				exData[I_ITEM_LIST_ID] = -1;
				if(!OnItemList(I_ITEM_LIST_ID, false))  { break; }
				exData[I_TURN_STATE] = 1;
				isEx[IS_ITEM_LIST] = true;
				ui.SetUIActive(UserUI.eUIKind.Canvas_Field, false);
				PadCtrl.NonFixedPadHide();
				ui.SetUIActive(UserUI.eUIKind.Canvas_Pad, false);
				return true;

			// This only raises the menu flag; IsCheckSceneChange picks it up on the next frame and
			// starts the menu transition unless IsCheckCanselProc is true at that moment.
			case UserUI.eButtonUniquType.Filed_Menu:
				CharacterManager.Instance.SetCharacterMoveStopParty();
				isEx[IS_MENU] = true;
				return true;

			// Toggles between the fixed and floating pad and auto-saves the system settings so the
			// choice persists.
			case UserUI.eButtonUniquType.Filed_PadChange:
				ChangePad(!dt.SysPadFixed);
				dt.ProcAutoSaveSystem();
				return true;

			// Opens the big map: the chapter widgets on the big map canvas are filled first, then
			// SetBigMap lays out the image and icons.
			case UserUI.eButtonUniquType.Filed_Minimap_Chapter:
				CharacterManager.Instance.SetCharacterMoveStopParty();
				CharacterManager.Instance.SetMainPlayerMoveDirection(Vector2.zero);
				exData[I_TURN_STATE] = 3;
				isEx[IS_BIG_MAP] = true;
				ui.SetUIActive(UserUI.eUIKind.Canvas_BigMap, true);
				SetChapter(false);
				SetBigMap();
				PadCtrl.NonFixedPadHide();
				return true;

			// The same button toggles the guide on and off; RunCreateGuide may switch it straight
			// back off when the goal is not on this map or no path exists.
			case UserUI.eButtonUniquType.Field_Guide:
				CharacterManager.Instance.SetCharacterMoveStopParty();
				isEx[IS_GUIDE] = !isEx[IS_GUIDE];
				if(isEx[IS_GUIDE])
				{
					RunCreateGuide(true);
				}
				else
				{
					DeleteGuide();
				}
				return true;

			case UserUI.eButtonUniquType.Field_Ads:
				CharacterManager.Instance.SetCharacterMoveStopParty();
				CharacterManager.Instance.SetMainPlayerMoveDirection(Vector2.zero);
				Evt.SetConsumeUI(false, 6, 0, (int)EventScript.eSYSNAME.ADS);
				return true;
		}

		// With hard-key mode off, B opens the return-to-title prompt. While the prompt is open,
		// this branch takes all input and returns before any movement is processed.
		if(!hardKey.IsCheckEnable())
		{
			if(!isEx[IS_TITLE_BACK_UI])
			{
				if(!IsCheckCanselProc()
					 && hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
				{
					hardKey.SetInputKeyDelay();
					ui.SetUIActive(UserUI.eUIKind.Canvas_Field_TitleBack, true);
					isEx[IS_TITLE_BACK_UI] = true;
					CharacterManager.Instance.SetCharacterMoveStopParty();
					CharacterManager.Instance.SetMainPlayerMoveDirection(Vector2.zero);
					return true;
				}
			}
			else
			{
				// An event, fade or post-load wait starting while the prompt is open closes it.
				if (IsCheckCanselProc()) { HideTitleBackUI(); }

				bool buttonYN_0, isCansel;
				buttonYN_0 = isCansel = false;

				// B answers the prompt with No. A Yes sets IS_TITLE, which IsCheckSceneChange
				// turns into scene kind 3 on the next frame.
				if (hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
				{
					isCansel = true;
					buttonYN_0 = false;
					hardKey.SetInputKeyDelay();
				}
				if (isCansel || ui.IsButtonEventYesNo(ref buttonYN_0))
				{
					if (buttonYN_0)
					{
						isEx[IS_TITLE] = true;
					}
					else { HideTitleBackUI(); }
				}
				return true;
			}
		}

		// SetMapChangeAfter raises this flag after each load and the player is held still while it
		// stays set. With the fixed pad and hard keys off, the wait ends when a touch begins (that
		// frame goes on to movement) or ends (that frame returns). In any other mode it ends after
		// one held frame.
		if(isEx[IS_PAD_WAIT])
		{
			PadCtrl.MapChangeWaitSetting();
			CharacterManager.Instance.CtrlMain.StopMove();
			CharacterManager.Instance.SetMainPlayerMoveDirection(Vector2.zero);

			if(PadCtrl.PadOption.IsFixed && !hardKey.IsCheckEnable())
			{
				if(TouchManager.Instance.GetTouch(TouchManager.eTouchState.Began))
				{
					isEx[IS_PAD_WAIT] = false;
				}
				else
				{
					if(TouchManager.Instance.GetTouch(TouchManager.eTouchState.Ended))
					{
						isEx[IS_PAD_WAIT] = false;
					}
					return true;
				}
			}
			else
			{
				isEx[IS_PAD_WAIT] = false;
				return true;
			}
		}

		// Pad input can be zeroed by SetPadZero. Hard-key input replaces it and is snapped to its
		// dominant axis, then normalised: (0.7, 0.4) becomes (1, 0), and a tie such as (0.5, 0.5)
		// goes to X.
		PadCtrl.Run(this);
		Vector2 inputVec = new Vector2();
		PadCtrl.GetActionMoveFlag(ref inputVec);
		if(isEx[IS_PAD_ZERO]) { inputVec = Vector2.zero; }

		if(hardKey.IsCheckEnable())
		{
			hardKey.CreateAxisVector();
			inputVec = hardKey.GetAxisVector();
			if(Mathf.Abs(inputVec.x) >= Mathf.Abs(inputVec.y)) { inputVec.y = 0f; }
			else { inputVec.x = 0f; }
			inputVec.Normalize();
		}

		CharacterManager.Instance.SetMainPlayerMoveDirection(inputVec);

		// Confirm comes from the pad's own confirm gesture in floating mode and from the
		// FrontCheckButton in fixed mode; the A key confirms in either mode.
		bool isConfirmFlag = false;

		if(!PadCtrl.PadOption.IsFixed) { isConfirmFlag = PadCtrl.GetActionConfirmFlag(); }
		else if(buttonUnique == UserUI.eButtonUniquType.Filed_FrontCheck) { isConfirmFlag = true; }

		if(hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down)) { isConfirmFlag = true; }
		CharacterManager.Instance.SetMainPlayerActionConfirm(isConfirmFlag);
		if(isEx[IS_GUIDE])
		{
			ProcGuide();
		}

		return true;
	}

	/// <summary>
	/// A selection closes the list, and when IsItemCanSelect is set it stores the chosen item as
	/// the user's item before the field button is redrawn. Either a selection or backing out
	/// returns to turn state 0 and shows the field and pad canvases again.
	/// </summary>
	private bool TurnItemList ()
	{
		bool isEvent = false;
		if(SelectItemList(I_ITEM_LIST_ID, false, IsItemCanSelect))
		{
			isEvent = true;
			OffItemList();
			if(IsItemCanSelect) { dt.UserSelectItem = exData[I_ITEM_LIST_ID]; }
			SetItemButton();
		}

		if(BackItemList() || isEvent)
		{
			exData[I_TURN_STATE] = 0;
			isEx[IS_ITEM_LIST] = false;
			ui.SetUIActive(UserUI.eUIKind.Canvas_Field, true);
			ui.SetUIActive(UserUI.eUIKind.Canvas_Pad, true);
		}
		return true;
	}

	private bool TurnShop ()
	{
		ShopProc();
		return true;
	}

	/// <summary>
	/// Only Back, from the button or the B key, is handled; it closes the big map and releases its
	/// sprite.
	/// </summary>
	private bool TurnBigMap()
	{
		UserUI.eButtonUniquType buttonUnique = ui.GetButtonEventUnique();
		if(hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
		{
			buttonUnique = UserUI.eButtonUniquType.Back;
		}

		switch(buttonUnique)
		{
			case UserUI.eButtonUniquType.Back :
				exData[I_TURN_STATE] = 0;
				isEx[IS_BIG_MAP] = false;
				ui.SetUIActive(UserUI.eUIKind.Canvas_BigMap, false);
				ReleaseBigMap();
				return true;
		}
		return true;
	}

	private bool TurnReview ()
	{
		ReviewProc();
		return true;
	}
	#endregion

	#region シーン の変更
	/// <summary>
	/// Requests are checked in priority order encounter, menu, title, giving scene kinds 0, 1 and
	/// 3. A menu request made while IsCheckCanselProc is true is dropped. Once a request is
	/// accepted, IS_LOADING makes every later call return true at once, so the transition is
	/// started only once.
	/// </summary>
	private bool IsCheckSceneChange ()
	{
		if (isEx[IS_LOADING]) { return true; }
		bool isSceneChangeInit = false;
		if(isEx[IS_ENCOUNT])
		{
			isSceneChangeInit = true;
			exData[I_CHANGE_SCENE_KIND] = 0;
		}
		else if(isEx[IS_MENU])
		{
			if(IsCheckCanselProc())
			{
				isEx[IS_MENU] = false;
				return false;
			}
			isSceneChangeInit = true;
			exData[I_CHANGE_SCENE_KIND] = 1;
		}
		else if(isEx[IS_TITLE])
		{
			isSceneChangeInit = true;
			exData[I_CHANGE_SCENE_KIND] = 3;
		}

		if(!isSceneChangeInit){ return false; }

		// The field BGM name is saved for HoldDataAllPrev, and input events are turned off before
		// the kind-specific preparation.
		float waitTime = -1f;
		bool isViewLoadBar = false;
		isEx[IS_LOADING] = true;
		SceneChangeDataHold sch = SceneChangeDataHold.Instance;
		sch.SaveFieldBgm = AudioManager.Instance.NowBgmName;

		ui.EventSystemDisable();
		// Battle stops the BGM, plays the encounter sound, keeps the current map and tile set for
		// the return trip, and sets a one-second delay while the encounter effect plays. Menu
		// shows the loading bar and also keeps the map and the player's position. Title only stops
		// the BGM.
		switch(exData[I_CHANGE_SCENE_KIND])
		{
			case 0: //BattleScene
				AudioManager.Instance.StopBgm();
				AudioManager.Instance.PlaySe(
					eSeNameExtension.GetName((AUDIO.eSeName)dt.TableSE), 0.0f);
				sch.MapPrevData = MapData.MapData;
				sch.TileSetPrevData = MapData.Tileset;
				waitTime = 1f;
				EncountEffectProc();
				break;
			case 1: //MenuScene
				isViewLoadBar = true;
				sch.MapPrevData = MapData.MapData;
				sch.TileSetPrevData = MapData.Tileset;
				dt.MainPlayerPositionSave();
				break;
			case 3: //TitleScene
				AudioManager.Instance.StopBgm();
				break;
		}

		// A negative wait (menu and title) starts the load at once; for battle the same start is
		// delayed by waitTime so EncountEffectFadeProc can run first.
		if(waitTime < 0f)
		{
			LoadingManager lmgr = LoadingManager.Instance;
			lmgr.InitAction(isViewLoadBar, false);
			lmgr.SetAction(ChangeScene, 1);
			lmgr.LoadStart();
		}
		else
		{
			StartCoroutine(Util.DelayMethodTime(waitTime, () =>
			{
				LoadingManager lmgr = LoadingManager.Instance;
				lmgr.InitAction(isViewLoadBar, false);
				lmgr.SetAction(ChangeScene, 1);
				lmgr.LoadStart();
			}, true));
		}

		return true;
	}

	/// <summary>
	/// Load step run by LoadingManager. The party's current sprites and position are recorded
	/// first, then the character roots are parked in SceneChangeDataHold before the target scene
	/// loads. The single NowProcCount increment below matches the step count of 1 passed to
	/// SetAction.
	/// </summary>
	IEnumerator<float> ChangeScene ()
	{
		hardKey.InitGroup();
		SceneChangeManager.Instance.IsNowSceneChange = true;
		int kind = exData[I_CHANGE_SCENE_KIND];
		SetPartySprite();
		dt.SetBattlePartyLength();
		dt.SetUserMapPosition(MainPlayer.localPosition);
		CharacterManager.Instance.AllHideEventIcon();
		MainPlayer.gameObject.GetComponent<MainPlayerController>().Field = null;

		SceneChangeDataHold holdcom = SceneChangeDataHold.Instance;
		holdcom.DataHold(MainPlayer);
		holdcom.DataHold(SubPlayerParent);
		holdcom.DataHold(NpcParent);
		holdcom.DataHold(EventerParent);
		holdcom.DataHold(EncParent);

		eSceneName sName = eSceneName.BattleScene;
		switch(kind)
		{
			case 0:
				sName = eSceneName.BattleScene;
				break;
			case 1:
				sName = eSceneName.MenuScene;
				break;
			case 3:
				sName = eSceneName.TitleScene;
				break;
		}

		// The nested loader is drained by hand so each value it yields is passed through to
		// LoadingManager.
		IEnumerator<float> scene = SceneChangeManager.Instance.ChangeSceneAsync_2(sName);
		while(scene.MoveNext()) { yield return scene.Current; }

		LoadingManager.Instance.NowProcCount++;
		// Yields one frame at a time until the target scene object is registered with
		// SceneManager.
		while(!IsCheckSceneChangeEnd(kind)) { yield return -1f; }

		// Battle and menu pause effects, then set up the new scene: battle loads battle images and
		// the table BGM; menu gets the animators of the main and sub players. Title clears effects
		// and all held field data, initialises the title scene and saves.
		switch(kind)
		{
			case 0 :
				EffectManager.Instance.PauseOn(1);
				EffectManager.Instance.TrakingPauseOn(1);

				BattleScene bSc = SceneManager .Instance.GetScene<BattleScene>(UserScene .eSceneKind .Battle);
				OriginalTexture.Instance.LoadResourceImageData((int) OriginalTexture.eResourceImageState .Battle);
				AudioManager.Instance.LoadBgm(
					eBgmNameExtension.GetName((AUDIO.eBgmName)dt.TableBGM));
				break;
			case 1 :
				EffectManager.Instance.PauseOn(1);
				EffectManager.Instance.TrakingPauseOn(1);

				MenuScene mSc = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<MenuScene>(UserScene .eSceneKind .Menu);
				mSc.UIInitSetting();
				mSc.SetAnimationList(CharacterManager.Instance.CtrlMain.GetComponent<DirectionalAnimation>());
				if(CharacterManager.Instance.CtrlSub != null)
				{
					int count = CharacterManager.Instance.CtrlSub.Count;
					for(int i = 0; i < count; i++)
					{
						mSc.SetAnimationList(
							CharacterManager.Instance.CtrlSub[i].gameObject.GetComponent<DirectionalAnimation>());
					}
				}
				CaptureManager.Instance.Init();
				ui.SetUIActive(UserUI.eUIKind.Canvas_Capture, false);
				break;
			case 3 :
				EffectManager .Instance .DataClear(EffectManager.eEffectDataClearState .First_TurnChange);
				TitleScene tSc = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<TitleScene>(UserScene .eSceneKind .Title);
				SingletonMonoBehaviour<SceneChangeDataHold>.Instance.AllDataClear();
				tSc.LoadAfterInitSetting(true);

				CaptureManager.Instance.Init();
				ui.SetUIActive(UserUI.eUIKind.Canvas_Capture, false);

				dt.SaveGameData(false, 1, 12);
				break;
		}

		CharacterManager.Instance.DataClear();
		SingletonMonoBehaviour<SceneChangeManager>.Instance.IsNowSceneChange = false;
	}

	/// <summary>
	/// Only kinds 0, 1 and 3 can report completion; any other kind returns false here, so the wait
	/// loop in ChangeScene keeps yielding.
	/// </summary>
	private bool IsCheckSceneChangeEnd (int _kind)
	{
		switch(_kind)
		{
			case 0 :
				return SceneManager.Instance.GetScene<BattleScene>(UserScene .eSceneKind .Battle) != null;
			case 1 :
				return SceneManager.Instance.GetScene<MenuScene>(UserScene .eSceneKind .Menu) != null;
			case 3 :
			return SceneManager.Instance.GetScene<TitleScene>(UserScene .eSceneKind .Title) != null;
		}
		return false;
	}

	/// <summary>
	/// Slot 0 is always the main player's downward frame. Slots 1 to 3 are cleared and then filled
	/// by finding the sub player whose CharaNumber equals dataParty at that slot; a -1 slot, or one
	/// with no matching child, stays null.
	/// </summary>
	public void SetPartySprite ()
	{
		OriginalTexture o_ins = OriginalTexture.Instance;
		o_ins.PartySprite[0] = MainPlayer.gameObject.GetComponent<DirectionalAnimation>().GetCurrentSprite(eAnimDir.Down, 1);
		for(int i = 1; i < 4; i++) { o_ins.PartySprite[i] = null; }

		for(int l = 1; l < 4; l++)
		{
			if(dt.dataParty[l] == -1)
			{
				o_ins.PartySprite[l] = null;
				continue;
			}

			foreach(Transform t in SubPlayerParent)
			{
				SubPlayerController sub = t.gameObject.GetComponent<SubPlayerController>();
				if(dt.dataParty[l] == sub.CharaNumber)
				{
					o_ins.PartySprite[l] = t.gameObject.GetComponent<DirectionalAnimation>().GetCurrentSprite(eAnimDir.Down, 1);
					break;
				}
			}
		}
	}
	#endregion
	#region 直面の開始
	public void HoldDataAllPrev (int _scene = 0)
	{
		SceneChangeDataHold sch = SceneChangeDataHold.Instance;
		CharacterManager cm = CharacterManager.Instance;
		// The map and tile set held when the field was left go back on the new scene's map first:
		// the camera, walk data and minimap below are built from it.
		MapData.ChangeMapData(sch.MapPrevData, sch.TileSetPrevData);
		// The parked main player copy supplies the saved position, facing and animation; the live
		// main player takes them over, snapped to a tile centre. For example, tile (5, 3) becomes
		// (1.32, -0.84).
		Transform child = sch.GetChild(MainPlayer);
		dt.SetUserMapPosition(child.localPosition);

		Transform tmpTransform = MainPlayer;
		int tmp_x = dt.UseMapX;
		int tmp_y = dt.UseMapY;
		Vector3 tmp_child = child.localPosition;
		tmpTransform.localPosition = GetMapNumberPosition(tmp_x, tmp_y, tmp_child.z);

		DirectionalAnimation mainAnim = MainPlayer.gameObject.GetComponent<DirectionalAnimation>();
		DirectionalAnimation child_anim = child.gameObject.GetComponent<DirectionalAnimation>();

		mainAnim.AnimDirection = child_anim.AnimDirection;
		mainAnim.DirectionalAnimController = child_anim.DirectionalAnimController;
		mainAnim.AnimIndex = child_anim.AnimIndex;
		MainPlayer.gameObject.GetComponent<BaseCharacterController>().ChangePositionAfter();
		cm.EntryMainPlayer(MainPlayer.gameObject.GetComponent<MainPlayerController>());

		Camera.main.gameObject.GetComponent<MoveCamera>().ResetCamera(MainPlayer.localPosition);

		// Each parked group is moved back under its live parent and registered with
		// CharacterManager. Children that lack the expected component are skipped.
		sch.ChangeChildParent<SubPlayerController>(SubPlayerParent);
		foreach(Transform t in SubPlayerParent.transform)
		{
			SubPlayerController sub = t.gameObject.GetComponent<SubPlayerController>();
			if(sub == null) { continue; }

			sub.ChangePositionAfter();
			cm.EntrySubPlayer(sub);

			// Sub player positions are turned back into tile numbers by dividing by 0.24 and
			// truncating toward zero, then snapped to the tile centre. For example, x 1.30 gives
			// tile 5 and x 1.32, while y -0.84 gives 3.5, truncated to 3, and y -0.84.
			int tmp_num_x = (int)(t.transform.localPosition.x / 0.24f);
			int tmp_num_y = (int)(t.transform.localPosition.y * -1f / 0.24f);
			t.transform.localPosition = GetMapNumberPosition(tmp_num_x, tmp_num_y, t.transform.localPosition.z);
		}

		// An NPC can also carry a FiledEventer (LoadingEventData adds one when an eventer is bound
		// to a character), so it is registered as both.
		sch.ChangeChildParent<NonPlayerController>(NpcParent);
		foreach(Transform t in NpcParent.transform)
		{
			NonPlayerController npc = t.gameObject.GetComponent<NonPlayerController>();
			if(npc == null) { continue; }

			cm.EntryNonPlayer(npc);

			FiledEventer eventer = t.gameObject.GetComponent<FiledEventer>();
			if(eventer == null) { continue; }
			cm.EntryEventer(eventer);
		}

		sch.ChangeChildParent<FiledEventer>(EventerParent);
		foreach(Transform t in EventerParent.transform)
		{
			FiledEventer eventer = t.gameObject.GetComponent<FiledEventer>();
			if(eventer == null) { continue; }
			cm.EntryEventer(eventer);
		}

		sch.ChangeChildParent<EncountData>(EncParent);
		foreach(Transform t in EncParent.transform)
		{
			EncountData ed = t.GetComponent<EncountData>();
			if(ed == null) { continue; }
			cm.EntryEncountData(ed);
		}

		// Encounter tables are moved back under EncParent but are not registered; after this the
		// hold is emptied.
		sch.ChangeChildParent<EncountTable>(EncParent);
		sch.AllDataClear();

		// The _scene value selects the follow-up: 0 also auto-saves, and both 0 and 1 lift the
		// effect pause that ChangeScene set.
		SceneChangeAfterProc(false);
		switch(_scene)
		{
			case 0 :
				dt.ProcAutoSave(1, 1, 12, true);
				EffectManager.Instance.PauseOff(1);
				EffectManager.Instance.TrakingPauseOff(1);
				break;
			case 1:
				EffectManager.Instance.PauseOff(1);
				EffectManager.Instance.TrakingPauseOff(1);
				break;
		}

		// The saved BGM resumes unless its name contains "jingle".
		if(sch.SaveFieldBgm.IndexOf("jingle") < 0)
		{
			AudioManager.Instance.PlayBgm(sch.SaveFieldBgm);
		}

		SetMapMainEventEnd(true);
	}

	/// <summary>
	/// _isMap is true for map-to-map loads inside the field. Chapter, walk grid, item button,
	/// buttons and minimap are always refreshed; pad, capture, the get-item text and the star timer
	/// are set up only for a full scene entry.
	/// </summary>
	private void SceneChangeAfterProc(bool _isMap)
	{
		SetChapter(true);
		CreateMapWalkData();
		SetItemButton();
		ui.InitButton();
		SetMiniMap();
		CharacterManager.Instance.IsMinimapUpdate = true;

		if(_isMap) { return; }

		InitPad();
		ui.SetUIActive(UserUI.eUIKind.Canvas_Capture, true);
		CaptureManager.Instance.CheckPermit();
		CaptureManager.Instance.Init();

		GetItemText.gameObject.SetActive(false);

		TimerSet();
	}

	#region タイトルへ
	/// <summary>
	/// Runs at game clear. The local message deletion and clear-time analytics happen only the
	/// first time, before SysGameClear is set. The flags are saved to several slots, and the review
	/// prompt then opens; the move to the title happens later, when ReviewOff raises IS_TITLE.
	/// </summary>
	public void SceneChangeTitle ()
	{
		dt.NewGamePlus = true;
		if(!dt.SysGameClear)
		{
			if(dt.SysFCM) { FbMessag.Instance.DeleteLocalMessage(); }

			dt.UpdatePlayTime();
			FbAnalytics.Instance.AnalyticsSendClearTime(dt.UserPlayTime);
		}
		dt.SysGameClear = true;
		dt.IsEventAutoSaveSkip = false;
		dt.SaveGameData(true, 1, 9);    
		dt.SaveGameData(true, 1, 10);
		dt.SaveGameData(true, 0, 1);
		dt.SaveGameData(false, 1, 12);

		Evt.IsPlayerStopEvent = false;
		ReviewOn();
	}
	#endregion
	#endregion
	private void EncountEffectProc()
	{
		StartCoroutine(EncountEffectFadeProc());
	}

	/// <summary>
	/// Encounter transition in four timed phases: the flash colour fades in, then out; the image
	/// switches to the fade colour at zero height and holds; then the height grows back to full
	/// over EncFadeTime. Each phase drives a rate from its end time, so with EncFlashInTime 0.05,
	/// after 0.02 s the rate is 0.4 and the alpha is 0.5 × 0.4 = 0.2.
	/// </summary>
	IEnumerator EncountEffectFadeProc()
	{
		Util.CalcScreenAspect();
		float width = EncEffectImage.rectTransform.sizeDelta.x;
		// The height is scaled from a 1334-unit reference side by the screen aspect; for example,
		// with AspectX 9 and AspectY 16 it is 1334 / 9 × 16 ≈ 2371.6.
		float height = 1334f / Util.AspectX * Util.AspectY;
		Color flashColor = EncFlashColor;
		flashColor.a = 0f;

		EncEffectImage.color = flashColor;
		EncEffectImage.rectTransform.sizeDelta = new Vector2(width, height);
		EncEffectImage.gameObject.SetActive(true);

		float setTime = EncFlashInTime;
		float endTime = Time.time + setTime;
		float rate;
		while(endTime > Time.time)
		{
			rate = 1f - (endTime - Time.time) / setTime;
			flashColor.a = EncFlashColor.a * rate;
			EncEffectImage.color = flashColor;
			yield return null;
		}

		EncEffectImage.color = EncFlashColor;

		setTime = EncFlashOutTime;
		endTime = Time.time + setTime;
		while(endTime > Time.time)
		{
			rate = (endTime - Time.time) / setTime;
			flashColor.a = EncFlashColor.a * rate;
			EncEffectImage.color = flashColor;
			yield return null;
		}

		// The image collapses to zero height before the fade colour is applied, so that colour
		// appears only as the last phase grows it back.
		EncEffectImage.rectTransform.sizeDelta = new Vector2(width, 0f);

		EncEffectImage.color = EncFadeColor;
		setTime = EncFlashWaitTime;
		endTime = Time.time + setTime;
		while(endTime > Time.time)
		{
			yield return null;
		}

		setTime = EncFadeTime;
		endTime = Time.time + setTime;
		while(endTime > Time.time)
		{
			rate = 1f - (endTime - Time.time) / EncFadeTime;
			EncEffectImage.rectTransform.sizeDelta = new Vector2(width, height * rate);
			yield return null;
		}

		EncEffectImage.rectTransform.sizeDelta = new Vector2(width, height);
	}

	#region マップの移動
	/// <summary>
	/// Uses the map's own spawn tile and direction from the load table.
	/// </summary>
	public void SetMapChange (int _mapID)
	{
		SetMapChange(_mapID,
			MapDataSC.GetLoadData(_mapID).data[1],
			MapDataSC.GetLoadData(_mapID).data[2],
			MapDataSC.GetLoadData(_mapID).data[3]);
	}

	/// <summary>
	/// The target is stored in the change-map slots for LoadingMapData to read, and
	/// CharacterManager is told about the change before the load starts.
	/// </summary>
	public void SetMapChange(int _mapID, int _x, int _y, int _dir)
	{
		exData[I_CHANGE_MAP_ID] = _mapID;
		exData[I_CHANGE_MAP_X] = _x;
		exData[I_CHANGE_MAP_Y] = _y;
		exData[I_CHANGE_MAP_DIR] = _dir;

		CharacterManager.Instance.MapChange();
		StartMapChange();
	}

	/// <summary>
	/// The loading bar is shown. The step count of 4 equals the number of NowProcCount increments
	/// made by LoadMapChange.
	/// </summary>
	public void StartMapChange()
	{
		LoadingManager lmgr = LoadingManager.Instance;
		lmgr.InitAction(true, false);
		lmgr.SetAction(LoadMapChange, 4);
		lmgr.LoadStart();
	}

	/// <summary>
	/// Returns true while the map start eventer named in strData[3] is still playing; once it
	/// stops, the start-event flag is cleared and Update stops checking.
	/// </summary>
	public bool IsCheckStartEvent()
	{
		if(!Evt.IsPlayingEventer("ev_map_s", MapDataSC.GetLoadData(dt.UserMapID).strData[3]))
		{
			isEx[IS_NOW_START_EV] = false;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Runs at the end of every load. It starts the map start eventer if strData[3] names one, arms
	/// the pad wait, ends the loading state and sets the post-load deadline: at Time.time 10.0 with
	/// a 0.5 s wait, the deadline is 10.5.
	/// </summary>
	public void SetMapChangeAfter()
	{
		string load_evs = MapDataSC.GetLoadData(dt.UserMapID).strData[3];
		isEx[IS_NOW_START_EV] = false;
		if(!string.IsNullOrEmpty(load_evs) && !load_evs.Equals("-1"))
		{
			isEx[IS_NOW_START_EV] = true;
			SetEventer("ev_map_s", load_evs);
			IsPlayAllEvent();
		}

		isEx[IS_PAD_WAIT] = true;
		PadCtrl.EventSetting();
		isEx[IS_MAP_LOADING] = false;
		isEx[IS_MAP_CHANGE_AFTER] = true;
		exDataf[F_MAP_CHANGE_AFTER_WAIT] = Time.time + MapChangeAfterWait;
	}

	/// <summary>
	/// true : まだ何かやっている　false : 終わり
	/// </summary>
	public bool IsCheckMapChangeAfter(bool _isFixed)
	{
		// Returns true for as long as the flag is set. A frame-loop call made after the deadline
		// clears the flag but still returns true, so Update waits one more frame. Physics-loop
		// calls never clear the flag. With the deadline at 10.5: calls at 10.4 and 10.6 return
		// true, and the frame-loop call after 10.6 returns false.
		if(!isEx[IS_MAP_CHANGE_AFTER]) { return false; }
		if(!_isFixed) { PadCtrl.EventSetting(); }
		bool isMapAfter = exDataf[F_MAP_CHANGE_AFTER_WAIT] <= Time.time;

		if(!isMapAfter)
		{
			return true;
		}

		if(!_isFixed)
		{
			isEx[IS_MAP_CHANGE_AFTER] = false;
		}

		return true;
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so each group's child count drops only on a
	/// later frame. Each loop yields one frame at a time until its parent is empty before the next
	/// stage counts as done.
	/// </summary>
	public IEnumerator<float> LoadMapChange()
	{
		isEx[IS_MAP_LOADING] = true;

		int count;
		count = NpcParent.childCount;
		if(count > 0)
		{
			foreach(Transform t in NpcParent.transform)
			{
				GameObject.Destroy(t.gameObject);
			}
			while(true)
			{
				if(NpcParent.childCount > 0) { yield return -1f; }
				else { break; }
			}
		}

		// Each finished stage increases the loading progress count.
		LoadingManager.Instance.NowProcCount++;

		count = EventerParent.childCount;
		if (count > 0)
		{
			foreach(Transform t in EventerParent.transform)
			{
				GameObject.Destroy(t.gameObject);
			}
			while(true)
			{
				if(EventerParent.childCount > 0) { yield return -1f; }
				else { break; }
			}
		}

		LoadingManager.Instance.NowProcCount++;
		count = EncParent.childCount;
		if(count > 0)
		{
			foreach(Transform t in EncParent.transform)
			{
				GameObject.Destroy(t.gameObject);
			}
			while(true)
			{
				if(EncParent.childCount > 0) { yield return -1f; }
				else { break; }
			}
		}
		
		LoadingManager.Instance.NowProcCount++;
		
		IEnumerator<float> m_loadMap = LoadingMapData(exData[I_CHANGE_MAP_ID], false);
		while(m_loadMap.MoveNext()) { yield return m_loadMap.Current; }
		LoadingManager.Instance.NowProcCount++;
	}

	/// <summary>
	/// _isInit selects the first load of the scene (position from saved data) over an in-field map
	/// change (position from the change-map slots). A map id of -1 falls back to map 2. The field
	/// UI is hidden and old eventers and effects are cleared before the map data and the tile set
	/// for dt.UserTileSet are swapped in.
	/// </summary>
	public IEnumerator<float> LoadingMapData(int _mapID, bool _isInit)
	{
		SetMapMainEventEnd(false);

		if(!_isInit) { ui.EventSystemDisable(); }
		CharacterManager cm = CharacterManager.Instance;
		AllDeleteEventer();
		EffectManager.Instance.DataClear(EffectManager.eEffectDataClearState.First_TurnChange);

		float waitTime = -1f;
		if(_mapID == -1) { _mapID = 2; }
		dt.UserMapID = _mapID;

		isEx[IS_MAP_LOADING] = true;
		SceneChangeDataHold.Instance.MapID = _mapID;

		MapData.ChangeMapData(MapDataSC.GetMapData(_mapID), TileSetSC.GetTileSet(0, dt.UserTileSet));
		yield return waitTime;

		MapLoadData loadData = MapDataSC.GetLoadData(_mapID);

		#region プレイヤー位置　随時情報　参照　転送入力
		int pos_x;
		int pos_y;
		int pos_dir;

		// On first load each saved axis that is -1 falls back to the table's spawn value on its
		// own, while the facing always comes from the table. The main player's animation is loaded
		// from the character table.
		if(_isInit)
		{
			pos_x = dt.UseMapX;
			if(pos_x == -1) { pos_x = loadData.data[1]; }
			pos_y = dt.UseMapY;
			if(pos_y == -1) { pos_y = loadData.data[2]; }
			pos_dir = loadData.data[3];

			DirectionalAnimation anim = MainPlayer.gameObject.GetComponent<DirectionalAnimation>();
			anim.DirectionalAnimController = Resources.Load<DirectionalAnimationController>("CharaAnime/" + dt.charStr[0, 2]);
			anim.AnimIndex = dt.charData[0, 3];
		}
		else
		{
			pos_x = exData[I_CHANGE_MAP_X];
			pos_y = exData[I_CHANGE_MAP_Y];
			pos_dir = exData[I_CHANGE_MAP_DIR];
		}

		dt.UseMapX = pos_x;
		dt.UseMapY = pos_y;
		MainPlayer.localPosition = GetMapNumberPosition(pos_x, pos_y, MainPlayer.localPosition.z);
		MainPlayer.gameObject.GetComponent<BaseCharacterController>().ChangePositionAfter();
		MainPlayer.gameObject.GetComponent<DirectionalAnimation>().AnimDirection = ConverteAnimDir(pos_dir);
		Camera.main.gameObject.GetComponent<MoveCamera>().ResetCamera(MainPlayer.localPosition);

		// Sub players are created only on first load, one per dataParty slot after 0 that holds a
		// non-negative character. PartyNumber counts only filled slots: party [0, 4, -1, 7]
		// creates character 4 as PartyNumber 0 and character 7 as PartyNumber 1.
		if (_isInit)
		{
			int partyLength = dt.dataParty.Length;
			int index = 0;
			int tmpPartyNumber;
			for (int i = 1; i < partyLength; i++)
			{
				tmpPartyNumber = dt.dataParty[i];
				if (tmpPartyNumber < 0) { continue; }

				GameObject instant = GameObject.Instantiate<GameObject>(SubPlayerPrefab);
				instant.transform.SetParent(SubPlayerParent, false);
				SubPlayerController instantCtrl = instant.GetComponent<SubPlayerController>();
				instantCtrl.PartyNumber = index;
				instantCtrl.CharaNumber = tmpPartyNumber;
				DirectionalAnimation anim = instant.GetComponent<DirectionalAnimation>();
				anim.DirectionalAnimController = Resources.Load<DirectionalAnimationController>("CharaAnime/" + dt.charStr[tmpPartyNumber, 2]);
				anim.AnimIndex = dt.charData[tmpPartyNumber, 3];

				instantCtrl.CharaDataListID = tmpPartyNumber;
				index++;
			}
		}

		// Every sub player is stacked on the main player's tile, hidden, and given the same
		// facing.
		foreach(Transform child in SubPlayerParent.transform)
		{
			child.transform.localPosition = MainPlayer.transform.localPosition;
			SubPlayerController ctrl = child.gameObject.GetComponent<SubPlayerController>();
			ctrl.ChangePositionAfter();
			ctrl.OnHide();
			child.gameObject.GetComponent<DirectionalAnimation>().AnimDirection = ConverteAnimDir(pos_dir);
		}
		#endregion

		#region イベント　適用
		// strData[1] and strData[2] name eventers run during the load; each run is followed by a
		// yield so it has a frame to take effect.
		if(!string.IsNullOrEmpty(loadData.strData[1])
		&& !loadData.strData[1].Equals("-1"))
		{
			SetEventer("ev_map_c", loadData.strData[1]);
			IsPlayAllEvent();
			yield return waitTime;
		}

		if(!string.IsNullOrEmpty(loadData.strData[2])
		&& !loadData.strData[2].Equals("-1"))
		{
			SetEventer("ev_map_e", loadData.strData[2]);
			IsPlayAllEvent();
			yield return waitTime;
		}
		#endregion

		#region エンカウント　関連
		// The encounter list is cleared on every load and refilled only when checkData[0] is set.
		cm.EncountListClear();
		if(loadData.checkData[0])
		{
			SetEventer("ev_data", "ENCOUNT_LIST_DATA");
			IsPlayAllEvent();
			yield return -1f;

			SetEventer("ev_data", "ENCOUNT_TABLE_DATA");
			IsPlayAllEvent();
			yield return -1f;
		}
		#endregion

		#region フィールド上　イベント　構造に　関連
		// Each alive flag is reset before its optional population; the matching Load*Data method
		// sets it back to true only if it spawns something on this map.
		cm.IsTreasureAlive = false;
		if(loadData.checkData[1])
		{
			SetEventer("ev_map_t", "SET_TREASURE_00");
			IsPlayAllEvent();
			yield return -1f;
		}

		cm.IsFieldItemAlive = false;
		if(loadData.checkData[2])
		{
			SetEventer("ev_map_i", "SET_FIELD_ITEM_00");
			IsPlayAllEvent();
			yield return -1f;
		}

		cm.IsGateAlive = false;
		if(loadData.checkData[3])
		{
			SetEventer("ev_map_g", "SET_GATE_00");
			IsPlayAllEvent();
			yield return -1f;
		}

		cm.IsPanelAlive = false;
		if(loadData.checkData[4])
		{
			SetEventer("ev_map_panel", "SET_PANEL_GROUP");
			IsPlayAllEvent();
			yield return -1f;

			SetEventer("ev_map_panel", "SET_PANEL_DATA");
			IsPlayAllEvent();
			yield return -1f;
		}
		#endregion

		// Final order: encounter table images, shared post-load setup, the post-load state, an
		// auto-save for map changes only, and re-enabling the input events that were turned off at
		// the start.
		LoadImage();
		SceneChangeAfterProc(!_isInit);
		SetMapChangeAfter();
		if(!_isInit) { dt.ProcAutoSave(0, 1, 12, true); }
		if(!_isInit && !ui.IsEventSystemEnable())
		{
			StartCoroutine(ui.EventSystemLoadAfterEnable());
		}
	}

	/// <summary>
	/// Every value is read through a (short) cast, which keeps the low 16 bits with their sign, so
	/// 65535 reads as -1. The first value is read and not used; records then repeat until a
	/// character number of -1. Each field must be read in exactly the stored order, or every later
	/// read in the stream shifts.
	/// </summary>
	public void LoadingCharaData(GEvent _evt)
	{
		//////////////////////////////////////////////
		// キャラ番号 (-1: END)
		// (未使用)
		// 位置 X / Y
		// スプライト位置補正 X / Y
		// コライダーの当たり判定の有無
		// コライダー判定範囲 W / H / X / Y
		// アニメ状態
		// キャラ方向
		// 歩行設定 / 歩行スピード
		// キャラチップ元 / キャラチップ番号
		// 影表示
		// 下層表示
		//////////////////////////////////////////////
		int len = (short) _evt.ReadEvent();
		while(true)
		{
			int chara_no = (short) _evt.ReadEvent();
			if(chara_no == -1) { break; }

			_evt.ReadEvent();
			int pos_x = (short) _evt.ReadEvent();
			int pos_y = (short) _evt.ReadEvent();
			int instand_pos_x = (short) _evt.ReadEvent();
			int instand_pos_y = (short) _evt.ReadEvent();

			int x_rect;
			int y_rect;
			int w_rect;
			int h_rect;
			int chara_drc;
			int instand_pos_z;
			int speed;

			bool isColl = _evt.GetReadEventBool();
			// The collider box is stored as width, height, X, Y, but ExRect takes X, Y, width,
			// height, so the values are rearranged when it is built.
			w_rect = (short) _evt.ReadEvent();
			h_rect = (short) _evt.ReadEvent();
			x_rect = (short) _evt.ReadEvent();
			y_rect = (short) _evt.ReadEvent();
			bool isAnimPlay = _evt.GetReadEventBool();
			chara_drc = (short) _evt.ReadEvent();

			bool isWalk = _evt.GetReadEventBool();
			speed = (short) _evt.ReadEvent();

			string chip_keep = _evt.ReadEventString();
			instand_pos_z = (short) _evt.ReadEvent();

			bool isShadow = _evt.GetReadEventBool();
			bool isChipChange = _evt.GetReadEventBool();

			GameObject instand = GameObject.Instantiate<GameObject>(NpcPrefab);
			instand.transform.SetParent(NpcParent);
			instand.transform.localPosition = GetMapNumberPosition(pos_x, pos_y, 0f);
			NonPlayerController instand_con = instand.GetComponent<NonPlayerController>();
			instand_con.ChangePositionAfter();
			instand_con.CharaNumber = chara_no;
			instand_con.IsColl = isColl;
			ExRect CollRect = new ExRect(x_rect, y_rect, w_rect, h_rect);
			instand_con.CollRect = CollRect;
			// With no shadow, the controller's reference is cleared before the Sprite/Shadow child
			// is destroyed.
			if(!isShadow)
			{
				instand_con.ShadowSprite = null;
				UnityEngine.Object.Destroy(instand.transform.Find("Sprite/Shadow").gameObject);
			}
			DirectionalAnimation instand_anim = instand.GetComponent<DirectionalAnimation>();
			instand_anim.DirectionalAnimController = Resources.Load<DirectionalAnimationController>("CharaAnime/" + chip_keep);
			instand_anim.AnimIndex = instand_pos_z;
			instand_anim.AnimDirection = ConverteAnimDir(chara_drc);
			// The first sprite is set directly so the NPC shows the right facing even when its
			// idle animation is switched off.
			instand_anim.TargetSpriteRenderer.sprite = instand_anim.GetCurrentSprite(instand_anim.AnimDirection);

			instand_con.IsIdleAnimation = isAnimPlay;
			if(!isAnimPlay) { instand_anim.IsPlaying = false; }

			// A move component is added only for walking NPCs; speed is stored in hundredths, so
			// 150 becomes 1.5.
			if(isWalk)
			{
				BaseCharacterMove instand_walk = instand.AddComponent<BaseCharacterMove>();
				instand_walk.IsMove = isWalk;
				instand_walk.Speed = speed / 100f;
			}

			// The sprite offset is in hundredths of a unit, applied when there is one.
			if(instand_pos_x != 0 || instand_pos_y != 0)
			{
				Transform sprite_pos = instand.transform.Find("Sprite");
				sprite_pos.localPosition = new Vector3(
					sprite_pos.localPosition.x + instand_pos_x / 100f,
					sprite_pos.localPosition.y + instand_pos_y / 100f,
					sprite_pos.localPosition.z);
			}

			if(isChipChange)
			{
				instand.GetComponent<IsoSpriteController>().AddZ = UNDER_Z;
			}
		}
	}

	/// <summary>
	/// Reads eventer records until an event number of -1. When the record is bound to a character,
	/// the FiledEventer is added to the already loaded NPC with that number; otherwise a new
	/// eventer object is placed on the given tile. Both wait times are stored in hundredths of a
	/// second, so 50 becomes 0.5 s.
	/// </summary>
	public void LoadingEventData(GEvent _evt)
	{
		int len = (short) _evt.ReadEvent();
		List<int> flag_data = new List<int>();
		while(true)
		{
				int evnt_no = (short) _evt.ReadEvent();
				if(evnt_no == -1) { break; }

				string evnt_file = _evt.ReadEventString();
				string evnt_name = _evt.ReadEventString();
				int set_pos_x = (short) _evt.ReadEvent();
				int set_pos_y = (short) _evt.ReadEvent();

				bool chara_load = _evt.GetReadEventBool();
				int chara_no = (short) _evt.ReadEvent();

				int del_count = (short) _evt.ReadEvent();
				int wait = (short) _evt.ReadEvent();
				bool is_mutil = _evt.GetReadEventBool();
				int wait_after = (short) _evt.ReadEvent();
				bool is_stop = _evt.GetReadEventBool();

				int pos_icon = (short) _evt.ReadEvent();

				bool is_rect = _evt.GetReadEventBool();
				int[] rect = { -1, -1, -1, -1 };
				int rect_local = -1;
				int rect_target = -1;
				int rect_trigger = -1;
				int rect_option = -1;
				int rect_option_val = -1;
				int rect_option_num = -1;
				
				// The area-trigger block exists only when is_rect is set. Its four box values are
				// stored in the order of slots 2, 3, 0, 1 and passed to SetNewCreateRect in slot
				// order 0 to 3.
				if(is_rect)
				{
					rect_local = (short) _evt.ReadEvent();
					rect_target = (short) _evt.ReadEvent();
					rect_trigger = (short) _evt.ReadEvent();
					rect_option = (short) _evt.ReadEvent();
					rect_option_val = (short) _evt.ReadEvent();
					rect_option_num = (short) _evt.ReadEvent();

					rect[2] = (short) _evt.ReadEvent();
					rect[3] = (short) _evt.ReadEvent();
					rect[0] = (short) _evt.ReadEvent();
					rect[1] = (short) _evt.ReadEvent();
				}

				bool is_flag = _evt.GetReadEventBool();
				int flag_get_type = 0;
				// The flag list ends at the first 0, so 0 itself cannot be a listed flag. One list
				// object is cleared and reused for each record that has flags.
				if(is_flag)
				{
					flag_get_type = (short) _evt.ReadEvent();

					flag_data.Clear();
					while(true)
					{
						int flg = (short) _evt.ReadEvent();
						if(flg == 0) { break; }
						flag_data.Add(flg);
					}
				}

				//単語条件
				int ce_evnt_no = 0;
				int ce_evnt_no2 = 0;
				int ce_evnt_num = 0;
				int ce_evnt_get = 0;
				int ce_evnt_cmp = 0;
				int ce_evnt_set = 0;

				bool is_evnt_gate = _evt.GetReadEventBool();
				if(is_evnt_gate)
				{
					ce_evnt_no2 = (short) _evt.ReadEvent();
					ce_evnt_no = (short) _evt.ReadEvent();
					ce_evnt_num = (short) _evt.ReadEvent();
					ce_evnt_get = (short) _evt.ReadEvent();

					int tmp_set_evnt_data = (short) _evt.ReadEvent();
					int tmp_set_evnt_data2 = (short) _evt.ReadEvent();
					// Both candidate values are always read to keep the stream aligned; a get type
					// of 3 keeps the second. For example, with values 10 and 20, type 3 gives 20
					// and any other type gives 10.
					if(ce_evnt_get == 3) { ce_evnt_set = tmp_set_evnt_data2; }
					else { ce_evnt_set = tmp_set_evnt_data; }

					ce_evnt_cmp = (short) _evt.ReadEvent();
				}

				FiledEventer instand;
				if(chara_load)
				{
					instand = CharacterManager.Instance.GetCharCtrlClass(eCharaMode.NPC, chara_no).gameObject.AddComponent<FiledEventer>();
				}
				else
				{
					GameObject instandObject = GameObject.Instantiate<GameObject>(EventerPrefab);
					instandObject.transform.SetParent(EventerParent);
					instandObject.transform.localPosition = GetMapNumberPosition(set_pos_x, set_pos_y, 0f);
					instand = instandObject.GetComponent<FiledEventer>();
				}

				EventerData data = instand.EvData;
				data.SceneKind = SceneKind;
				data.EventFileName = evnt_file;
				data.PlayEventName = evnt_name;
				data.DeleteCount = del_count;
				data.PlayWaitTime = wait / 100f;
				data.IsMutilEventPlay = is_mutil;
				data.PlayAfterWaitTime = wait_after / 100f;
				data.IsSuccessPlayetStop = is_stop;
				data.IsRect = is_rect;

				if(is_rect)
				{
					data.RectSetting.SelfTrigger = (EventerData.eEventerRect) rect_local;
					data.RectSetting.TargetTrigger = (EventerData.eEventerRect) rect_target;
					data.RectSetting.TargetTriggerIndex = rect_trigger;
					data.RectSetting.CollisionType = (EventerData.eRectRequirement) rect_option;
					data.RectSetting.OptionKind = (EventerData.eRectRequirementOption) rect_option_val;
					data.RectSetting.OptionValue = rect_option_num / 100f;

					data.RectSetting.SetNewCreateRect(rect[0], rect[1], rect[2], rect[3]);
					instand.SetRectAtion();
				}

				data.IsFlag = is_flag;
				if(is_flag)
				{
					data.SetFlagClass(flag_get_type, flag_data);
				}

				data.IsGameData = is_evnt_gate;
				if (is_evnt_gate)
				{
					data.GameDataSetting.DataA = ce_evnt_no;
					data.GameDataSetting.TargetA = ce_evnt_no2;
					data.GameDataSetting.NumA = ce_evnt_num;
					data.GameDataSetting.TypeB = ce_evnt_get;
					data.GameDataSetting.DataB = ce_evnt_set;
					data.GameDataSetting.DataC = ce_evnt_cmp;
				}

				data.PlayerNearIcon = pos_icon;
				// A non-zero icon value adds an emotion icon under the eventer, set up for either
				// a character-bound or a standalone eventer.
				if(data.PlayerNearIcon != 0)
				{
					GameObject instandObject = GameObject.Instantiate<GameObject>(EmotionPrefab, instand.transform);
					instandObject.GetComponent<EmotionController>().InitSetting(chara_load, pos_icon);
				}
		}
	}
	/// <summary>
	/// Records for every map share one stream. A record for the current map is spawned, and
	/// CreateTreasure reads the rest of it; any other record is skipped by reading up to the -999
	/// marker and then two strings. The skip has to consume exactly the remainder of a record so
	/// the next read lands on the next record's number.
	/// </summary>
	public void LoadTreasureData(GEvent _evt)
	{
		CharacterManager cm = CharacterManager.Instance;
		int evLen = (short) _evt.ReadEvent();
		while(true)
		{
				int no = (short) _evt.ReadEvent();
				if(no == -1) { break; }

				int mapId = (short) _evt.ReadEvent();
				int posX = (short) _evt.ReadEvent();
				int posY = (short) _evt.ReadEvent();

				if(dt.UserMapID == mapId)
				{
					cm.IsTreasureAlive = true;
					GameObject instand = GameObject.Instantiate<GameObject>(TreasurePrefab);
					instand.transform.SetParent(NpcParent);
					instand.transform.localPosition = GetMapNumberPosition(posX, posY, 0f);
					instand.GetComponent<BaseCharacterController>().ChangePositionAfter();
					instand.GetComponent<TreasureController>().CreateTreasure(no, _evt);
				}
				else
				{
					while(true)
					{
						int sw = (short) _evt.ReadEvent();
						if(sw == -999) { break; }
					}

					_evt.ReadEventString();
					_evt.ReadEventString();
				}
		}
	}

	public void LoadFieldItemData(GEvent _evt)
	{
		CharacterManager cm = CharacterManager.Instance;
		int evLen = (short) _evt.ReadEvent();
		while(true)
		{
				int no = (short) _evt.ReadEvent();
				if(no == -1) { break; }

				int mapId = (short) _evt.ReadEvent();
				int posX = (short) _evt.ReadEvent();
				int posY = (short) _evt.ReadEvent();

				// A field item already picked up (GetFieldItem true) is skipped the same way as
				// one on another map; the skip here reads only up to the -999 marker.
				if(dt.UserMapID == mapId && !dt.GetFieldItem(no))
				{
					cm.IsFieldItemAlive = true;
					GameObject instand = GameObject.Instantiate<GameObject>(FieldItemPrefab);
					instand.transform.SetParent(NpcParent);
					instand.transform.localPosition = GetMapNumberPosition(posX, posY, 0f);
					instand.GetComponent<BaseCharacterController>().ChangePositionAfter();
					instand.GetComponent<FieldItemController>().CreateFieldItem(no, _evt);
				}
				else
				{
					while(true)
					{
						int sw = (short) _evt.ReadEvent();
						if(sw == -999) { break; }
					}
				}
		}
	}

	public void LoadGateData(GEvent _evt)
	{
		CharacterManager cm = CharacterManager.Instance;
		int evLen = (short) _evt.ReadEvent();
		while(true)
		{
				int no = (short) _evt.ReadEvent();
				if(no == -1) { break; }

				int mapId = (short) _evt.ReadEvent();
				int posX = (short) _evt.ReadEvent();
				int posY = (short) _evt.ReadEvent();

				if(dt.UserMapID == mapId)
				{
					cm.IsGateAlive = true;
					GameObject instand = GameObject.Instantiate<GameObject>(GatePrefab);
					instand.transform.SetParent(NpcParent);
					instand.transform.localPosition = GetMapNumberPosition(posX, posY, 0f);
					instand.GetComponent<BaseCharacterController>().ChangePositionAfter();
					instand.GetComponent<GateController>().CreateGate(no, _evt);
				}
				else
				{
					// A gate record's skip reads up to the -999 marker, then one bool and two
					// strings.
					while(true)
					{
						int sw = (short) _evt.ReadEvent();
						if(sw == -999) { break; }
					}
					_evt.GetReadEventBool();
					_evt.ReadEventString();
					_evt.ReadEventString();
				}
		}	
	}

	/// <summary>
	/// The previous map's group list is dropped first. The list stays null when no group belongs to
	/// this map, which LoadPanelData treats as "no panels".
	/// </summary>
	public void LoadPanelGroupData(GEvent _evt)
	{
		CharacterManager cm = CharacterManager.Instance;

		if(cm.CtrlPanelGroup != null)
		{
			cm.CtrlPanelGroup.Clear();
			cm.CtrlPanelGroup = null;
		}

		int evLen = (short) _evt.ReadEvent();
		while(true)
		{
			int no = (short) _evt.ReadEvent();
			if(no == -1) { break; }

			int mapID = (short) _evt.ReadEvent();
			if(dt.UserMapID == mapID)
			{
				if(cm.CtrlPanelGroup == null)
				{
					cm.CtrlPanelGroup = new List<PanelGroup>();
				}
				PanelGroup panGrp = new PanelGroup();
				panGrp.Create(no, mapID, Evt);
				cm.CtrlPanelGroup.Add(panGrp);
			}
			else
			{
				_evt.ReadEvent();
				_evt.ReadEvent();
				_evt.GetReadEventBool();
				_evt.GetReadEventBool();
				_evt.ReadEventString();
				_evt.ReadEventString();
			}
		}
	}

	/// <summary>
	/// Panel positions are relative to their group: a group based at (10, 4) with a panel at (2, 1)
	/// puts the panel on tile (12, 5). The two parallel lists map group ids to list positions; a
	/// panel whose group is absent or not on this map is skipped by reading two values, event
	/// numbers up to -1, and two bools.
	/// </summary>
	public void LoadPanelData(GEvent _evt)
	{
		CharacterManager cm = CharacterManager.Instance;
		bool isNotGroup = false;
		if (cm.CtrlPanelGroup == null)
		{
			isNotGroup = true;
		}

		List<int> tmpPasnelIndex = null;
		List<int> tmpPasnelSystemIndex = null;
		if (!isNotGroup)
		{
			tmpPasnelIndex = new List<int>();
			tmpPasnelSystemIndex = new List<int>();
			int maxLen = cm.CtrlPanelGroup.Count;
			for(int i = 0; i < maxLen; i++)
			{
				tmpPasnelIndex.Add(cm.CtrlPanelGroup[i].id);
				tmpPasnelSystemIndex.Add(i);
			}
		}

		int evLen = (short) _evt.ReadEvent();
		bool isSkip = false;
		while(true)
		{
			int no = (short) _evt.ReadEvent();
			if(no == -1) { break; }

			int gNo = (short) _evt.ReadEvent();
			int posX = (short) _evt.ReadEvent();
			int posY = (short) _evt.ReadEvent();

			isSkip = true;
			if (!isNotGroup && tmpPasnelIndex.Contains(gNo))
			{
				isSkip = false;
				cm.IsPanelAlive = true;
				int index = tmpPasnelSystemIndex[tmpPasnelIndex.IndexOf(gNo)];
				GameObject instand = GameObject.Instantiate<GameObject>(PanelPrefab, NpcParent);
				posX += cm.CtrlPanelGroup[index].basePosX;
				posY += cm.CtrlPanelGroup[index].basePosY;
				instand.transform.localPosition = GetMapNumberPosition(posX, posY, 0f);
				instand.GetComponent<BaseCharacterController>().ChangePositionAfter();
				instand.GetComponent<IsoSpriteController>().AddZ= UNDER_Z;
				instand.GetComponent<PanelController>()
					.CreatePanel(no, posX, posY, _evt, cm.CtrlPanelGroup[index]);
			}

			if (isSkip)
			{
				_evt.ReadEvent();
				_evt.ReadEvent();
				int evNo = -1;
				while(true)
				{
					evNo = (short) _evt.ReadEvent();
					if(evNo == -1) { break; }
				}
				_evt.GetReadEventBool();
				_evt.GetReadEventBool();
			}
		}
	}

	private void LoadImage()
	{
		EncountTable et = EncParent.GetComponentInChildren<EncountTable>();
		if(et != null) { et.LoadImage(); }
	}
	#endregion
	#region セット系
	/// <summary>
	/// タイル画像を変える
	/// </summary>
	public void TileSetChange(eTileSetKind _e)
	{
		// Does nothing when the tile set is already in use; otherwise the new set is stored,
		// applied to the map, and the minimap is rebuilt from the map's render.
		if(_e == dt.UserTileSet) { return; }
		dt.UserTileSet = _e;
		this.MapData.Tileset = TileSetSC.GetTileSet(0, dt.UserTileSet);
		SetMiniMap();
	}

	/// <summary>
	/// 「ショップの種類」配列 : ショップ数 // ショップときの　種類
	/// </summary>
	public void SetShopKind(int[] _data)
	{
		// _data[0] is the count, followed by shop kinds numbered from 1. Each kind k sets bit k-1,
		// because subtraction binds tighter than shift: kinds 1 and 3 give 0b101 = 5.
		int len = _data[0];
		exData[I_SHOP_KIND] = 0;
		for(int i = 0; i < len; i++)
		{
			exData[I_SHOP_KIND] |= 1 << _data[1 + i] - 1;
		}
	}
	#endregion

	#region ショップ　関連
	/// <summary>
	/// ショップ　ユーザーインターフェース　表示
	/// _buy == 0 : 購入型 / それ以外 : 売却型
	/// </summary>
	public void OnShop (int _buy)
	{
		// _buy 0 opens buying and any other value opens selling. The first row is selected one
		// frame later through DelayMethodFrame; until then the current id is -1, and the hard-key
		// group is set to the shop list.
		exData[I_TURN_STATE] = 2;
		isEx[IS_SHOP] = true;
		isEx[IS_SHOP_BUY] = (_buy != 0) ? false : true;
		isEx[IS_SHOP_CHECK] = false;

		ui.SetUIActive(UserUI.eUIKind.Canvas_Shop, true);
		ui.SetUIChildActive(UserUI.eUIKind.Canvas_Shop, "Check", false);
		ui.SetUIChildActive(UserUI.eUIKind.Canvas_Shop, "Button", false);

		ShopListContent.ShopKind = exData[I_SHOP_KIND];
		ShopListContent.CreateList(_buy);
		SetShopListActive(true);
		SetShopListText(-1, false);
		SetShopUserGold();

		exData[I_ITEM_LIST_ID] = -1;
		StartCoroutine(Util.DelayMethodFrame(1, () =>
		{
			exData[I_ITEM_LIST_ID] = SetInitListStartSelect(ShopListContent);
			if(exData[I_ITEM_LIST_ID] != -1)
			{
				ShopListSelect(exData[I_ITEM_LIST_ID], -1);
			}
		}));

		hardKey.SetGroup(eHardKeyButtonKind.Shop_List);
		hardKey.SetMissNextLimit();
	}

	/// <summary>
	/// Returns to field handling and clears the list, the canvas, pending buttons and the hard-key
	/// group.
	/// </summary>
	private void OffShop ()
	{
		exData[I_TURN_STATE] = 0;
		isEx[IS_SHOP] = false;
		ShopListContent.RemoveList();
		ui.SetUIActive(UserUI.eUIKind.Canvas_Shop, false);
		ui.InitButton();
		hardKey.InitGroupButton();
	}

	private void ShopProc ()
	{
		if(!isEx[IS_SHOP_CHECK])
		{
			ShopProcSelect();
		}
		else
		{
			ShopProcCheck();
		}
	}

	private void ShopListSelect(int _newID, int _oldID)
	{
		exData[I_ITEM_LIST_ID] = _newID;
		SetShopListText(exData[I_ITEM_LIST_ID], false);
		SetListSelectImageData(ShopListContent, exData[I_ITEM_LIST_ID], _oldID);
	}

	/// <summary>
	/// Selection takes two presses: a press on a different row only moves the highlight, and
	/// pressing the highlighted row again opens the quantity check. In hard-key mode, moving onto
	/// the current row counts as no input, and A confirms the current row.
	/// </summary>
	private void ShopProcSelect ()
	{
		UserUI.eButtonUniquType buttonEvent = ui.GetButtonEventUnique();
		int selNumber = ui.GetButtonEventSelect();
		if(hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
		{
			buttonEvent = UserUI.eButtonUniquType.Back;
		}
		if(buttonEvent == UserUI.eButtonUniquType.Back)
		{
			OffShop();
		}

		if(hardKey.IsCheckEnable())
		{
			selNumber = hardKey.GetGroupButtonSelNumber();
			if(exData[I_ITEM_LIST_ID] == selNumber) { selNumber = -1; }

			if(hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
			{
				selNumber = exData[I_ITEM_LIST_ID];
			}
		}

		if(selNumber < 0) { return; }

		if(exData[I_ITEM_LIST_ID] != selNumber)
		{
			ShopListSelect(selNumber, exData[I_ITEM_LIST_ID]);
			return;
		}
		
		// Buying is refused at the carry limit in column 6 and when gold is below the buy price;
		// selling is refused when none are owned. Each refusal shows a system message and keeps
		// the list open.
		if(isEx[IS_SHOP_BUY])
		{
			if(dt.GetItem(selNumber, true) >= dt.itemData[selNumber, 6])
			{
				Evt.SetSystemMessage(false, "达到了持有数上限", true, 0.3f);
				return;
			}
			if(dt.UserGold < dt.itemData[selNumber, (int) MenuScene.eItemAddData.SHOP_BUY])
			{
				Evt.SetSystemMessage(false, "钱不够哟", true, 0.3f);
				return;
			}
		}
		else
		{
			if(dt.GetItem(selNumber, false) <= 0)
			{
				Evt.SetSystemMessage(false, "卖不了这么多", true, 0.3f);
				return;
			}
		}

		isEx[IS_SHOP_CHECK] = true;
		exData[I_SHOP_CH_ID] = selNumber;

		// Quantity starts at 1. For buying, the maximum is the remaining carry space, lowered to
		// what gold allows at the price in column 4: limit 99, owned 90, price 40, gold 250 gives
		// space 9, 9 × 40 = 360 > 250, so the maximum is 250 / 40 = 6. For selling, it is the
		// owned count. The checks above keep the maximum at 1 or more.
		SetShopCheckCount(1);
		CalcShopGold();
		exData[I_SHOP_CH_MIN] = 1;

		if(isEx[IS_SHOP_BUY])
		{
			exData[I_SHOP_CH_MAX] = dt.itemData[exData[I_SHOP_CH_ID], 6] - dt.GetItem(exData[I_SHOP_CH_ID], true);
			if(dt.UserGold < exData[I_SHOP_CH_MAX] * dt.itemData[exData[I_SHOP_CH_ID], 4])
			{
				exData[I_SHOP_CH_MAX] = dt.UserGold / dt.itemData[exData[I_SHOP_CH_ID], 4];
			}
		}
		else
		{
			exData[I_SHOP_CH_MAX] = dt.GetItem(exData[I_SHOP_CH_ID], false);
		}

		ui.SetUIChildActive(UserUI.eUIKind.Canvas_Shop, "Check", true);
		ui.SetUIChildActive(UserUI.eUIKind.Canvas_Shop, "Button", true);
		SetShopListActive(false);
		SetShopListText(exData[I_SHOP_CH_ID], true);
		ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Check/Item/Name").text = dt.itemStr[exData[I_SHOP_CH_ID], 0];
		ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Shop, "Check/Item/Image").sprite = OriginalTexture.Instance.ItemSprite[dt.itemData[exData[I_SHOP_CH_ID], 9]][dt.itemData[exData[I_SHOP_CH_ID], 10]];

		hardKey.SetGroupSave(0);
		hardKey.InitGroupButton();
		hardKey.SetGroup(eHardKeyButtonKind.Shop_Check_Sel);
	}

	/// <summary>
	/// In hard-key mode there are two levels: first one of two group images is chosen (0 is the
	/// quantity stepper, 1 the Yes/No buttons), then A enters it and B leaves it. Inside the
	/// stepper, up and down change the count; inside the buttons, A answers and B answers No.
	/// </summary>
	private void ShopProcCheck ()
	{
		UserUI.eButtonUniquType buttonUnique = ui.GetButtonEventUnique();
		bool buttonYN = false;
		bool isCansel = false;
		int iWork = exData[I_SHOP_CH_COUNT];
		
		if(hardKey.IsCheckEnable())
		{
			if(!hardKey.GetGroupImageSelect())
			{
				if(hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
				{
					buttonUnique = UserUI.eButtonUniquType .Back;
				}

				if(hardKey.GetInputKey(eHardKeyKind .A, eHardKeyInput .Down))
				{
					hardKey.SetGroupImageSelect(true);
					if(hardKey.GetGroupImageNumber() == 1)
					{
						hardKey.SetGroup(eHardKeyButtonKind.Shop_Confirm);
					}
				}
				else if(hardKey.GetInputAxis(eHardKeyKind.L_AxisU))
				{
					hardKey.MoveGroup(-1, 1);
				}
				else if(hardKey.GetInputAxis(eHardKeyKind.L_AxisD))
				{
					hardKey.MoveGroup(1, 1);
				}
			}
			else
			{
				if(hardKey.GetInputKey(eHardKeyKind .B, eHardKeyInput .Down))
				{
					hardKey.SetGroupImageSelect(false);
					if(hardKey.GetGroupImageNumber() == 1)
					{
						hardKey.InitGroupButton();
					}
				}
				else
				{
					switch(hardKey.GetGroupImageNumber())
					{
						case 0 :
							if(hardKey.GetInputAxis(eHardKeyKind.L_AxisU))
							{
								buttonUnique = UserUI.eButtonUniquType.Shop_Up;
								hardKey.SetInputAxisDelay();
							}
							else if(hardKey.GetInputAxis(eHardKeyKind.L_AxisD))
							{
								buttonUnique = UserUI.eButtonUniquType.Shop_Down;
								hardKey.SetInputAxisDelay();
							}
							break;
						case 1 :
							if(hardKey.GetInputAxis(eHardKeyKind.L_AxisU))
							{
								hardKey.MoveGroup(-1);
							}
							else if(hardKey.GetInputAxis(eHardKeyKind.L_AxisD))
							{
								hardKey.MoveGroup(1);
							}
							else if(hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
							{
								isCansel = hardKey.GetGroupButtonYesNo(ref buttonYN);
							}
							else if(hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
							{
								isCansel = true;
								buttonYN = false;
							}
							break;
					}
				}
			}
		}
		else if(hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
		{
			buttonUnique = UserUI.eButtonUniquType.Back;
		}

		switch(buttonUnique)
		{
			case UserUI.eButtonUniquType.Back:
				ChangeShopCheckToSelect();
				break;
			case UserUI.eButtonUniquType.Shop_Up:
				iWork++;
				break;
			case UserUI.eButtonUniquType.Shop_Down:
				iWork--;
				break;
		}

		// The count wraps around: with minimum 1 and maximum 6, going down from 1 gives 6 and
		// going up from 6 gives 1.
		if(iWork < exData[I_SHOP_CH_MIN] )	
		{
			iWork = exData[I_SHOP_CH_MAX];
		}
		else if(iWork > exData[I_SHOP_CH_MAX])	
		{
			iWork = exData[I_SHOP_CH_MIN];
		}

		if(exData[I_SHOP_CH_COUNT] != iWork)
		{
			SetShopCheckCount(iWork);
			CalcShopGold();
			SetShopListText(exData[I_SHOP_CH_ID], true);
		}

		// Yes applies the trade with the total worked out by CalcShopGold. After the last unit of
		// an item is sold, the sell list is rebuilt and scrolled back by one row, clamped to the
		// top: position -300 with row size 60 becomes -240, and -30 becomes 0.
		if(isCansel || ui.IsButtonEventYesNo(ref buttonYN))
		{
			if(buttonYN)
			{
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(eSeNameExtension.GetName(SeList.Instance.ShopSe));
				if(isEx[IS_SHOP_BUY])
				{
					dt.AddItem(exData[I_SHOP_CH_ID], exData[I_SHOP_CH_COUNT]);
					dt.UserGold -= exData[I_SHOP_CH_GOLD];
				}
				else
				{
					dt.AddItem(exData[I_SHOP_CH_ID], -exData[I_SHOP_CH_COUNT]);
					dt.UserGold += exData[I_SHOP_CH_GOLD];
				}

				SetShopUserGold();
				ChangeShopCheckToSelect();
				if(!isEx[IS_SHOP_BUY] && dt.GetItem(exData[I_SHOP_CH_ID], false) <= 0)
				{
					float p = ShopListContent.AnchoredPosition;
					p = Mathf.Clamp(p + ShopListContent.NodeScale, p, 0f);
					ShopListContent.RemoveList();
					ShopListContent.CreateList(1);//売却
					ShopListContent.AnchoredPosition = p;
					ui.InitButton();
				}
			}
			else
			{
				ChangeShopCheckToSelect();
			}
		}
	}

	/// <summary>
	/// 「ゴールド」表示 ユーザーのゴールドの表示
	/// </summary>
	private void SetShopUserGold()
	{
		// Shows the player's current gold followed by " G".
		ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Frame/Gold").text = dt.UserGold + " G";
	}

	/// <summary>
	/// Returns from the quantity check to the list and restores the hard-key group saved by
	/// SetGroupSave(0) when the check opened.
	/// </summary>
	private void ChangeShopCheckToSelect ()
	{
		isEx[IS_SHOP_CHECK] = false;
		ui.SetUIChildActive(UserUI.eUIKind.Canvas_Shop, "Check", false);
		ui.SetUIChildActive(UserUI.eUIKind.Canvas_Shop, "Button", false);
		SetShopListActive(true);
		SetShopListText(exData[I_SHOP_CH_ID], false);
		hardKey.ResotreGroupSave(0);
	}

	/// <summary>
	/// いくら売るのか計算する
	/// </summary>
	private void CalcShopGold ()
	{
		// Total = count × unit price from the buy or sell column: 3 items at 40 give 120.
		if(isEx[IS_SHOP_BUY])
		{
			exData[I_SHOP_CH_GOLD] = exData[I_SHOP_CH_COUNT] * dt.itemData[exData[I_SHOP_CH_ID], (int)MenuScene.eItemAddData.SHOP_BUY];
		}
		else
		{
			exData[I_SHOP_CH_GOLD] = exData[I_SHOP_CH_COUNT] * dt.itemData[exData[I_SHOP_CH_ID], (int)MenuScene.eItemAddData.SHOP_SELL];
		}
	}

	/// <summary>
	/// 「アイテム数」表示
	/// </summary>
	private void SetShopCheckCount(int _count)
	{
		exData[I_SHOP_CH_COUNT] = _count;
		ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Check/Count/Number").text = _count.ToString();
	}

	/// <summary>
	/// 「リスト部分」テキスト関連
	/// </summary>
	/// <param name="_id">Identifier.</param>
	/// <param name="_isCheck">If set to <c>true</c> 数が表示されています。</param>
	private void SetShopListText (int _id, bool _isCheck)
	{
		// -1 clears the detail fields and shows the mode's prompt. Outside the check, the item
		// name, description and owned count are shown. During the check, the two bracketed
		// placeholders in the mode's question are replaced with the count and the total; the
		// non-breaking spaces keep each number on one line with its unit.
		if(_id == -1)
		{
			ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Name").text = string.Empty;
			ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Have").text = string.Empty;
			ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Count").text = string.Empty;
			if(isEx[IS_SHOP_BUY])
			{
				ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Text").text = "请选择想要购买的道具";
			}
			else
			{
				ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Text").text = "请选择想要卖出的道具";
			}
		}
		else
		{
			if(!_isCheck)
			{
				ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Name").text = GetCreateItemListNameText(_id);
				ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Text").text = GetCreateItemListSelectText(_id);
				ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Have").text = "现在持有数";
				if(isEx[IS_SHOP_BUY])
				{
					ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Count").text =
						dt.GetItem(_id, true).ToString();
				}
				else
				{
					ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Count").text =
						dt.GetItem(_id, false).ToString();
				}
			}
			else
			{
				string text = string.Empty;
				if(isEx[IS_SHOP_BUY])
				{
					text = "要用【金額】\u00A0G\u00A0购买【数】\u00A0份吗？";
				}
				else
				{
					text = "要以【金額】\u00A0G\u00A0卖掉【数】\u00A0份吗？";
				}
				text = text.Replace("【数】", exData[I_SHOP_CH_COUNT].ToString());
				text = text.Replace("【金額】", exData[I_SHOP_CH_GOLD].ToString());

				ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Shop, "Window/Text").text = text;
			}
		}
	}

	/// <summary>
	/// Hides or shows the list together with its scrollbar and handle; they are hidden while the
	/// quantity check is up.
	/// </summary>
	private void SetShopListActive(bool _isActive)
	{
		ShopListHandle.enabled = _isActive;
		ShopListBar.enabled = _isActive;
		ShopListContent.gameObject.SetActive(_isActive);
	}

	#endregion

	/// <summary>
	/// Refreshes the field chapter panel, also the big map one when it is open, and rebuilds an
	/// active guide, because the goal tile comes from the current sub-chapter.
	/// </summary>
	public void ChapterUpdate(bool _isAutoSave = true)
	{
		SetChapter(true);
		if(isEx[IS_BIG_MAP])
		{
			SetChapter(false);
			SetBigMap();
		}

		if(isEx[IS_GUIDE])
		{
			DeleteGuide();
			RunCreateGuide(false);
		}
		if(_isAutoSave) { dt.ProcAutoSave(3, 1, 12, true); }
	}

	/// <summary>
	/// The chapter index is 0-based internally and 1-based for dt.UserChapter and the label: index
	/// 2 shows "CHAPTER 3". The progress bar width is a percentage of its parent: parent width 400
	/// at progress 35 gives 140. A sub-chapter of -1 leaves the scrolling text empty; otherwise
	/// "%r" is stripped from it.
	/// </summary>
	private void SetChapter(bool _isMin)
	{
		exData[I_CHAPTER_B_ID] = dt.GetNowChapter();
		dt.UserChapter = exData[I_CHAPTER_B_ID] + 1;

		if(_isMin)
		{
			ChapterTextMin.text = "CHAPTER " + (exData[I_CHAPTER_B_ID] + 1);
		}
		else
		{
			ChapterText.text = "CHAPTER " + (exData[I_CHAPTER_B_ID] + 1);
		}

		int progress = dt.GetChapterProgress(exData[I_CHAPTER_B_ID]);
		RectTransform rt = null;

		if(_isMin)
		{
			rt = ChapterRectMin;
		}
		else
		{
			rt = ChapterRect;
		}

		float totalWidth = rt.transform.parent.GetComponent<RectTransform>().sizeDelta.x;
		rt.sizeDelta = new Vector2(totalWidth * (progress / 100f), rt.sizeDelta.y);

		exData[I_CHAPTER_S_ID] = dt.GetChapterNowChild(exData[I_CHAPTER_B_ID]);
		dt.UserChapterSmall = exData[I_CHAPTER_S_ID];

		string text = string.Empty;
		if(exData[I_CHAPTER_S_ID] != -1)
		{
			text = dt.chSStr[exData[I_CHAPTER_S_ID], 0];
			text = Util.StringReplace(text, "%r", string.Empty);
		}

		if(_isMin)
		{
			ChapterScrollMin.SetText(text);
		}
		else
		{
			ChapterScroll.SetText(text);
		}

		if(_isMin) { ChapterGroupMin.alpha = dt.SysMapAlpha; }
	}

	/// <summary>
	/// True when no chapter has been read yet (both ids -1) or when the current chapter or
	/// sub-chapter differs from the stored one.
	/// </summary>
	private bool IsCehckUpdateChapter()
	{
		if(exData[I_CHAPTER_B_ID] == -1 && exData[I_CHAPTER_S_ID] == -1) { return true; }
		if(exData[I_CHAPTER_B_ID] != dt.GetNowChapter()) { return true; }
		if(exData[I_CHAPTER_S_ID] != dt.GetChapterNowChild(exData[I_CHAPTER_B_ID])) { return true; }
		return false;
	}

	#region ミニマップ関係
	/// <summary>
	/// ミニマップが再セット
	/// </summary>
	public void SetMiniMap()
	{
		// Points the minimap at the map's rendered sprite, the main camera and the player, and
		// applies the user's map alpha.
		MinimapCtrl.Set(MapData.EditorMinimapRender.sprite, Camera.main.transform, MainPlayer);
		MinimapGroup.alpha = dt.SysMapAlpha;
	}

	/// <summary>
	/// Canvas_BigMap と　マップ　オーバービュー関連
	/// </summary>
	private void SetBigMap ()
	{
		// Scales the minimap sprite by the smaller of the two fit ratios so it fits
		// DefaultMaxSizeW × DefaultMaxSizeH: a 544 × 272 sprite gives ratios ≈2.0 and ≈2.05, so it
		// is scaled by ≈2.0 to about 1088 × 544. The frames are then MapWindowSize larger on each
		// axis. Markers are placed by taking world position / map world size × image size.
		OriginalTexture o_ins = OriginalTexture.Instance;

		Image tmpImage = ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_BigMap, "Frame/Mask/MiniMap");
		tmpImage.sprite = MapData.EditorMinimapRender.sprite;
		tmpImage.SetNativeSize();

		RectTransform maskRect = (RectTransform) tmpImage.transform.parent;
		RectTransform imageRect = tmpImage.rectTransform;
		float sizeW = DefaultMaxSizeW / imageRect.sizeDelta.x;
		float sizeH = DefaultMaxSizeH / imageRect.sizeDelta.y;
		float lowerSize = sizeW;
		if(sizeW > sizeH) { lowerSize = sizeH; }
		imageRect.sizeDelta = new Vector2(imageRect.sizeDelta.x * lowerSize, imageRect.sizeDelta.y * lowerSize);

		maskRect.sizeDelta = imageRect.sizeDelta;
		((RectTransform) maskRect.transform.parent).sizeDelta
			= new Vector2(imageRect.sizeDelta.x + MapWindowSize, imageRect.sizeDelta.y + MapWindowSize);

		ui.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_BigMap, "TopFrame").sizeDelta
			= new Vector2(imageRect.sizeDelta.x + MapWindowSize, imageRect.sizeDelta.y + MapWindowSize);

		Image tmpImage2 = ui.GetUIChild<Image>(
			UserUI.eUIKind.Canvas_BigMap, "Frame/Mask/MiniMap/Player");

		float mapWidth = MapData.MapTileWidth * MapData.CellSize.x;
		float mapHeight = MapData.MapTileHeight * MapData.CellSize.y;
		tmpImage2.rectTransform.anchoredPosition = new Vector2(
			MainPlayer.localPosition.x / mapWidth * imageRect.sizeDelta.x,
			MainPlayer.localPosition.y / mapHeight * imageRect.sizeDelta.y);

		#region アイコン配置
		// Icons are rebuilt on every call: the goal (sprite 0) only when the guide can be used
		// here, unopened treasures (sprite 5 or 4) and unopened gates (sprite 3), then table icons
		// whose flag check passes, with sprite 1 + kind.
		foreach(Transform t in BigMapIconList)
		{
			GameObject.Destroy(t.gameObject);
		}
		BigMapIconList.Clear();

		if(IsCheckUseGuide())
		{
			GameObject gObj = GameObject.Instantiate<GameObject>(tmpImage2.gameObject, tmpImage2.transform.parent);
			BigMapIconList.Add(gObj.transform);
			Vector3 new_pos = GetMapNumberPosition(dt.chSData[exData[I_CHAPTER_S_ID], 5], dt.chSData[exData[I_CHAPTER_S_ID], 6], 0f);
			((RectTransform) gObj.transform).anchoredPosition = new Vector2(
				new_pos.x / mapWidth * imageRect.sizeDelta.x,
				new_pos.y / mapHeight * imageRect.sizeDelta.y);
			gObj.GetComponent<Image>().sprite = o_ins.MapIconSprite[0];
		}

		// Pass 0 handles treasures and pass 1 handles gates; a pass is skipped when its alive flag
		// says none were spawned on this map.
		for(int i = 0; i < 2; i++)
		{
			switch (i)
			{
				case 0:
					if (!(CharacterManager.Instance.IsTreasureAlive))
					{ continue; }
					break;
				case 1:
					if (!(CharacterManager.Instance.IsGateAlive))
					{ continue; }
					break;
			}

			//リソース取得
			NonPlayerController[] components = null;
			switch (i)
			{
				case 0:
					components = NpcParent.GetComponentsInChildren<TreasureController>();
					break;
				case 1:
					components = NpcParent.GetComponentsInChildren<GateController>();
					break;
			}
			if (components == null) { continue; }

			//配置
			int componentMax = components.Length;
			for(int c = 0; c < componentMax; c++)
			{
				switch (i)
				{
					case 0:
						if(components[c].IsCheckOpenTreasure()) { continue; }
						break;
					case 1:
						if(components[c].IsCheckOpenGate()) { continue; }
						break;
				}

				GameObject gObj = GameObject.Instantiate<GameObject>(tmpImage2.gameObject, tmpImage2.transform.parent);
				BigMapIconList.Add(gObj.transform);
				((RectTransform) gObj.transform).anchoredPosition = new Vector2(
					components[c].transform.localPosition.x / mapWidth * imageRect.sizeDelta.x,
					components[c].transform.localPosition.y / mapHeight * imageRect.sizeDelta.y);

				switch (i)
				{
					case 0:
						if (components[c].IsCheckTreasureHero())
						{
							gObj.GetComponent<Image>().sprite = o_ins.MapIconSprite[5];
						}
						else
						{
							gObj.GetComponent<Image>().sprite = o_ins.MapIconSprite[4];
						}
						break;
					case 1:
						gObj.GetComponent<Image>().sprite = o_ins.MapIconSprite[3];
						break;
				}
			}
		}

		MapLoadData data = MapDataSC.GetLoadData(dt.UserMapID);
		int iconMax = data.iconData.Length;
		for(int i = 0; i < iconMax; i++)
		{
			if(!Evt.CheckFlag(data.iconData[i].data[(int)MapLoadData.LoadIconData.FLAG_CNT])) { continue; }

			GameObject gObj = GameObject.Instantiate<GameObject>(tmpImage2.gameObject, tmpImage2.transform.parent);
			BigMapIconList.Add(gObj.transform);
			Vector3 pos = GetMapNumberPosition(
				data.iconData[i].data[(int)MapLoadData.LoadIconData.POS_X],
				data.iconData[i].data[(int)MapLoadData.LoadIconData.POS_Y],
				0f);
			((RectTransform) gObj.transform).anchoredPosition = new Vector2(
				pos.x / mapWidth * imageRect.sizeDelta.x,
				pos.y / mapHeight * imageRect.sizeDelta.y);

			gObj.GetComponent<Image>().sprite = o_ins.MapIconSprite[1 + data.iconData[i].data[(int) MapLoadData.LoadIconData.KIND]];
		}
		#endregion
	} 

	private void ReleaseBigMap()
	{
		// Drops the big map's sprite reference when it closes.
		ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_BigMap, "Frame/Mask/MiniMap").sprite = null;
	}
		#endregion

	#region ガイド　関連
	private void CreateMapWalkData()
	{
		// Samples collision at each tile centre, starting at (0.12, -0.12) and stepping 0.24
		// right, then down a row. PASSABLE and OVERLAY count as walkable. Tile (2, 1) is sampled
		// at (0.60, -0.36) and stored at index 2 + 1 × width.
		int xLen = MapData.MapTileWidth;
		int yLen = MapData.MapTileHeight;

		IsMapWalk = null;
		IsMapWalk = new bool[xLen * yLen];
		
		float tWidth = 0.24f;
		float tHalf = 0.12f;

		Vector2 mapPos = new Vector2(tHalf, -tHalf);

		for (int y = 0; y < yLen; y++)
		{
			for (int x = 0; x < xLen; x++, mapPos.x += tWidth)
			{
				switch (MapData.GetAutotileCollisionAtPosition(mapPos))
				{
					case eTileCollisionType
						.PASSABLE:case eTileCollisionType
						.OVERLAY:
						IsMapWalk[x + y * xLen] = true;
						break;
					default:
						IsMapWalk[x + y * xLen] = false;
						break;
				}
			}

			mapPos.x = tHalf;
			mapPos.y -= tWidth;	
		}

		// The old guide path belongs to the previous grid, so it is removed whenever the grid is
		// rebuilt.
		DeleteGuide();
	}

	private void DeleteGuide()
	{
		// Arrow objects are destroyed at the end of the frame; the flags are reset at once so
		// RunCreateGuide can start a new build.
		GuideList.Clear();
		GuidePosList.Clear();
		foreach(Transform t in GuideParent)
		{
			GameObject.Destroy(t.gameObject);
		}
		isEx[IS_GUIDE_CREATE] = false;
		isEx[IS_ASTAR_RUN] = false;
	}

	private bool IsCheckUseGuide ()
	{
		// The guide is usable only when a sub-chapter is set and its goal map (chSData column 4)
		// is the current map; columns 5 and 6 hold the goal tile.
		if (exData[I_CHAPTER_S_ID] == -1) return false;
		if (dt.UserMapID != dt.chSData[exData[I_CHAPTER_S_ID], 4]) return false;

		return true;
	}

	private void ShowGuideNotUse (bool _isSysMes)
	{
		isEx[IS_GUIDE] = false;
		if (_isSysMes)
		{
			Evt.SetSystemMessage(false, "目的地不在这块区域内\n请参考画面左上的提示\n发展一些剧情后再试试", true, 0.3f, 0, 36);
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(eSeNameExtension.GetName(SingletonMonoBehaviour<SeList>.Instance.CanselSe));
		}
	}

	private void ShowGuideNotCreate()
	{
		isEx[IS_GUIDE] = false;
		Evt.SetSystemMessage(false, "目的地不在这块区域内\n请参考画面左上的提示\n发展一些剧情后再试试", true, 0.3f, 0, 36);
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(eSeNameExtension.GetName(SingletonMonoBehaviour<SeList>.Instance.CanselSe));
	}

	private void RunCreateGuide(bool _isSysMes)
	{
		// Returns early if a guide already exists or a build is running. _isSysMes is true for a
		// player's toggle and false for a chapter refresh; only a toggle shows the message and
		// sends analytics.
		if(isEx[IS_GUIDE_CREATE]) { return; }
		if(isEx[IS_ASTAR_RUN]) { return; }
		if(!IsCheckUseGuide())
		{
			ShowGuideNotUse(_isSysMes);
			if(_isSysMes) { FbAnalytics.Instance.AnalyticsSend(FbAnalytics.eFBANA.FIELD_GUIDE_OFF_F); }
			return;
		}
		if (_isSysMes){ FbAnalytics.Instance.AnalyticsSend(FbAnalytics.eFBANA.FIELD_GUIDE_ON); }
		StartCoroutine(CreateGuide());
	}

	private IEnumerator CreateGuide()
	{
		// AStar.Create runs to completion inside the coroutine's first step; a failure shows the
		// message and switches the guide off.
		AstarCtrl = null;
		AstarCtrl = new AStar();

		isEx[IS_ASTAR_RUN] = true;

		bool isResult = AstarCtrl.Create(
			IsMapWalk,
			GetPlayerMapNumberX(),
			GetPlayerMapNumberY(),
			dt.chSData[exData[I_CHAPTER_S_ID], 5], dt.chSData[exData[I_CHAPTER_S_ID], 6],
			MapData.MapTileWidth, MapData.MapTileHeight,
			GuidePosList);

		if(!isResult)
		{
			ShowGuideNotCreate();
			isEx[IS_ASTAR_RUN] = false;
		}
		else
		{
			// count is the last path index; a count of 1 means the path is only two points long,
			// so the guide is closed instead of drawn.
			int count = GuidePosList.Count - 1;
			if(count == 1)
			{
				isEx[IS_GUIDE] = false;
				DeleteGuide();
				yield break;
			}

			// Arrows are made for indices 1 to count-1 and stop at the player's own tile. Each
			// arrow is turned by comparing it with the previous point: X increasing rotates -90, X
			// decreasing +90, Y increasing 180, and any other step keeps the default rotation.
			GuideList.Add(null);

			int endIndex = count;
			for(int i = 1; i < count; i++)
			{
				if(GuidePosList[i].x == GetPlayerMapNumberX())
				{
					if(GuidePosList[i].y == GetPlayerMapNumberY())
					{
						endIndex = i;
						break;
					}
				}

				GameObject instand = GameObject.Instantiate<GameObject>(GuidePregab, GuideParent);
				instand.transform.localPosition = GetMapNumberPosition(
					GuidePosList[i].x,
					GuidePosList[i].y,
					0f);

				if(GuidePosList[i].x != GuidePosList[i - 1].x)
				{
					if(GuidePosList[i].x > GuidePosList[i - 1].x)
					{
						instand.transform.Rotate(new Vector3(0f, 0f, -90f));
					}
					else
					{
						instand.transform.Rotate(new Vector3(0f, 0f, 90f));
					}
				}
				else
				{
					if(GuidePosList[i].y > GuidePosList[i - 1].y)
					{
						instand.transform.Rotate(new Vector3(0f, 0f, 180f));
					}
				}

				GuideList.Add(instand.GetComponent<SpriteRenderer>());
			}

			// Points from the player's tile onward are removed so the two lists stay aligned: with
			// count 5 and the player found at index 5, point 5 is removed and five points remain
			// for one null and four arrows.
			for(int i = count; i >= endIndex; i--)
			{
				GuidePosList.RemoveAt(i);
			}

			isEx[IS_ASTAR_RUN] = false;
			isEx[IS_GUIDE_CREATE] = true;
			exData[I_PREV_GUIDE_X] = GetPlayerMapNumberX();
			exData[I_PREV_GUIDE_Y] = GetPlayerMapNumberY();
			exDataf[F_GUIDE_EFF_TIME] = Time.time + GuideEffectTime;
			ProcGuideEffect();
			yield return null;
		}
	}

	private void ProcGuide()
	{
		if(!isEx[IS_GUIDE_CREATE]) { return; }
		ProcGuidePosition();
		ProcGuideEffect();
	}

	/// <summary>
	/// Runs only when the player's tile changes. It searches the path from the tail for that tile
	/// and removes it and every point after it, with their arrows. Stepping onto index 3 of points
	/// 0..4 removes 4 and 3. Reaching index 1 ends the guide; index 0 is never touched here.
	/// </summary>
	private void ProcGuidePosition()
	{
		int playerX = GetPlayerMapNumberX();
		int playerY = GetPlayerMapNumberY();

		if(exData[I_PREV_GUIDE_X] == playerX && exData[I_PREV_GUIDE_Y] == playerY) { return; }
		exData[I_PREV_GUIDE_X] = playerX;
		exData[I_PREV_GUIDE_Y] = playerY;

		int passEndNumber = -1;
		int max = GuidePosList.Count - 1;
		for(int i = max; i >= 1; i--)
		{
			if(playerX == GuidePosList[i].x)
			{
				if(playerY == GuidePosList[i].y)
				{
					passEndNumber = i;
					break;
				}
			}
		}
		if(passEndNumber == -1) { return; }

		for(int i = max; i >= passEndNumber; i--)
		{
			GuidePosList.RemoveAt(i);
			GameObject.Destroy(GuideList[i].gameObject);
			GuideList.RemoveAt(i);
		}

		if(passEndNumber == 1)
		{
			isEx[IS_GUIDE] = false;
			DeleteGuide();
		}
	}

	private void ProcGuideEffect()
	{
		// When a pulse period ends, the deadline is moved one period further: t + T - (t - old)
		// equals old + T, so the phase carries on without drift. With T 1, old 5.0 and now 5.2,
		// the new deadline is 6.0 and the rate is 0.2.
		if(exDataf[F_GUIDE_EFF_TIME] <= Time.time)
		{
			exDataf[F_GUIDE_EFF_TIME] = Time.time + GuideEffectTime - (Time.time - exDataf[F_GUIDE_EFF_TIME]);
		}

		float rate = 1f - ((exDataf[F_GUIDE_EFF_TIME] - Time.time) / GuideEffectTime);
		float lightValue = GuideEffectCurve.Evaluate(rate);
		Color c = new Color(lightValue, lightValue, lightValue, 1f);

		int len = GuideList.Count;
		for(int i = 0; i < len; i++)
		{
			if(GuideList[i] == null) { continue; }
			GuideList[i].color = c;
		}
	}

	/// <summary>
	/// Tile numbers come from truncating position / 0.24; for Y the truncation happens before the
	/// sign flip, so y -0.84 gives -3.5, then -3, then tile 3.
	/// </summary>
	private int GetPlayerMapNumberX()
	{
		return (int) (MainPlayer.localPosition.x / 0.24f);
	}

	private int GetPlayerMapNumberY()
	{
		return (int) (MainPlayer.localPosition.y / 0.24f) * -1;
	}
	#endregion

	#region アイテム　関係
	/// <summary>
	/// A selected item that has run out is cleared first, so the button falls back to the
	/// no-selection sprite.
	/// </summary>
	public void SetItemButton()
	{
		if(dt.UserSelectItem != -1 && dt.GetItem(dt.UserSelectItem, false) <= 0)
		{
			dt.UserSelectItem = -1;
		}

		if(dt.UserSelectItem == -1)
		{
			ItemButtonImage.sprite = ItemSpriteNonSelect;
		}
		else
		{
			ItemButtonImage.sprite = OriginalTexture.Instance.ItemSprite[dt.itemData[dt.UserSelectItem, 9]][dt.itemData[dt.UserSelectItem, 10]];
		}
	}
	#endregion
	private void InitPad ()
	{
		PadCtrl.Init();
		ChangePad(dt.SysPadFixed);
	}
	/// <summary>
	/// The setting is stored before it is applied. Size and fixed position are pushed to the pad,
	/// and the front-check button is shown only in fixed mode. The change button takes its sprite
	/// from the system setting slot and a grey level per mode; in fixed mode the pad and
	/// front-check alpha follow SysPadAlpha.
	/// </summary>
	private void ChangePad(bool _isFixed)
	{
		dt.SysPadFixed = _isFixed;

		PadCtrl.PadSize = dt.GetSysPadSize();
		PadCtrl.PadOption.FixedPositionX = dt.GetSysPadSizePositionX();
		PadCtrl.PadOption.FixedPositionY = dt.GetSysPadSizePositionY();
		PadCtrl.ChangePadSize();

		if(dt.SysPadFixed)
		{
			PadCtrl.InitInputSetting();
		}

		PadCtrl.PadOption.IsFixed = dt.SysPadFixed;
		PadCtrl.PadOption.IsNonInvisible = dt.SysPadFixed;

		ui.SetUIChildActive(UserUI.eUIKind.Canvas_Field, "FrontCheckButton", dt.SysPadFixed);

		PadCtrl.SetPadImageAlpha(dt.SysPadAlpha);
		PadCtrl.DoEnable();

		Image img = ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Field, "PadChangeButton");
		img.sprite = PadChangeSprite[dt.dataSys[(int) MenuScene.eSelectItemKind.SystemMenu]];
		if(dt.SysPadFixed)
		{
			img.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		}
		else
		{
			img.color = new Color(NonFixedPadLight, NonFixedPadLight, NonFixedPadLight, 1f);
		}

		if(dt.SysPadFixed)
		{
			PadCtrl.InitInputSetting();
			padCtrl.SetPadAlpha(dt.SysPadAlpha);
			ui.GetUIChild<Image>(
				UserUI.eUIKind.Canvas_Field, "FrontCheckButton").color = new Color(1f, 1f, 1f, dt.SysPadAlpha);
		}
	}
	
	#region レビュー関連
	private void ReviewWindowActive(bool _isActive)
	{
		// The separate WindowiOS panel is always hidden here.
		ui.SetUIChildActive(UserUI.eUIKind.Canvas_Review, "Window", _isActive);
		ui.SetUIChildActive(UserUI.eUIKind.Canvas_Review, "WindowiOS", false);
	}

	private void ReviewOn()
	{
		// Enters turn state 4 with the first review window shown and the hard-key group set for
		// review.
		isEx[IS_REVIEW] = true;
		isEx[IS_REVIEW_TITLE_BACK] = false;
		ui.SetUIActive(UserUI.eUIKind.Canvas_Review, true);
		ReviewWindowActive(true);
		ui.SetUIChildActive(UserUI.eUIKind.Canvas_Review, "CheckWindow", false);
		exData[I_TURN_STATE] = 4;
		hardKey.SetGroup(eHardKeyButtonKind.Field_Review);
	}

	private void ReviewOff()
	{
		// Closing the review raises IS_TITLE, so IsCheckSceneChange starts the title transition on
		// the next frame.
		isEx[IS_REVIEW] = false;
		ui.SetUIActive(UserUI.eUIKind.Canvas_Review, false);
		isEx[IS_TITLE] = true;
	}

	private void ReviewProc()
	{
		// Two-step prompt: Yes in the first window opens the store review; No switches to the
		// second window. There, Yes closes the review and goes to the title, and No returns to the
		// first window. In hard-key mode, right moves -1 and left +1 along the group.
		if(!isEx[IS_REVIEW]) { return; }

		bool isCancel = false;                   
		bool isCheck = false;

		if(hardKey.IsCheckEnable())
		{
			if(hardKey.GetInputAxis(eHardKeyKind.L_AxisR))
			{
				hardKey.MoveGroup(-1);
			}
			else if(hardKey.GetInputAxis(eHardKeyKind.L_AxisL))
			{
				hardKey.MoveGroup(1);
			}
			else if(hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
			{
				isCancel = hardKey.GetGroupButtonYesNo(ref isCheck);
			}
		}
		else if(hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
		{
				isCancel = true;
				isCheck = false;
				hardKey.SetInputKeyDelay();
		}

		if(!isEx[IS_REVIEW_TITLE_BACK])
		{
			if(isCancel || ui.IsButtonEventYesNo(ref isCheck))
			{
				if(isCheck)
				{
					ReviewLibrary.ReviewOn();
				}
				else
				{
					isEx[IS_REVIEW_TITLE_BACK] = true;
					ReviewWindowActive(false);
					ui.SetUIChildActive(UserUI.eUIKind.Canvas_Review, "CheckWindow", true);
				}
			}
		}
		else
		{
			if(isCancel || ui.IsButtonEventYesNo(ref isCheck))
			{
				if(isCheck)
				{
					ReviewOff();
				}
				else
				{
					isEx[IS_REVIEW_TITLE_BACK] = false;
					ReviewWindowActive(true);
					ui.SetUIChildActive(UserUI.eUIKind.Canvas_Review, "CheckWindow", false);
				}
			}
		}
	}
	#endregion

	#region タイマー関係
	public void TimerSet()
	{
		// The timer icon is shown only for premium users and the ads button only for everyone
		// else.
		bool isNotPremium = true;

		StarTimerImage.gameObject.SetActive(dt.IsPremium());
		TimerProc(true);
		AdsButton.gameObject.SetActive(dt.IsPremium() ? false : isNotPremium);
		SetStartCountText();
	}

	public void SetStartCountText()
	{
		StarCountText.text = dt.HeroPoint.ToString();
	}

	private void TimerProc(bool _isInit)
	{
		// Runs every frame from Update using real time, so it is not affected by the game's time
		// scale. When recording stops (or at setup), the hand resets and the icon is greyed once.
		// While it runs, the hand turns -360 × count / 60 degrees, so a count of 15 gives -90.
		if(!dt.IsPremium()) { return; }
		bool isGet = false;
		bool isNowProc = dt.PremiumHRPRecProc(ref isGet);

		if(!isNowProc)
		{
			if(_isInit || isEx[IS_HRP_PROC_PREV])
			{
				StarTimerSecondRotate(0f);
				StarTimerChangeColor(TimerDisableColor);
			}
		}
		else
		{
			// The flash rises from the default colour to the peak over TimerFlashSpeed, then falls
			// back over the same time. Halfway up, rate 0.5 gives the default plus half the
			// difference, and at rate 1 or more the sign flips to -1 with a new deadline.
			if(isEx[IS_TIMER_FLASH])
			{
				Color color = TimerFlashMaxColor - TimerDefaultColor;
				float rate = 1f - (exDataf[F_TIMER_FLASH_TIME] - Time.realtimeSinceStartup) / TimerFlashSpeed;

				if(exData[I_TIMER_FLASH_SIGN] == 1)
				{
					color = TimerDefaultColor + color * rate;
					if(rate >= 1f)
					{
						exData[I_TIMER_FLASH_SIGN] = -1;
						exDataf[F_TIMER_FLASH_TIME] = Time.realtimeSinceStartup + TimerFlashSpeed;
					}
				}
				else
				{
					color = TimerFlashMaxColor - color * rate;
					if(rate >= 1f)
					{
						isEx[IS_TIMER_FLASH] = false;
						color = TimerDefaultColor;
					}
				}

				StarTimerChangeColor(color);
			}

			StarTimerSecondRotate(-360f * (dt.HRPRecCount / 60f));
			// On the first frame of a new recording the icon returns from grey to the default
			// colour.
			if(!isEx[IS_HRP_PROC_PREV]) { StarTimerChangeColor(TimerDefaultColor); }

			// A gained point starts the flash; the floating text and sound play only while the
			// timer icon is visible.
			if(isGet)
			{
				if(StarTimerImage.gameObject.activeInHierarchy)
				{
					GetItemText.SetText("★ + " + 1);
					SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(eSeNameExtension.GetName(SeList.Instance.GetSe));	
				}
				exData[I_TIMER_FLASH_SIGN] = 1;
				exDataf[F_TIMER_FLASH_TIME] = Time.realtimeSinceStartup + TimerFlashSpeed;
				isEx[IS_TIMER_FLASH] = true;
			}
		}

		isEx[IS_HRP_PROC_PREV] = isNowProc;
	}

	private void StarTimerSecondRotate(float _rot)
	{
		StarSecondObj.rotation = Quaternion.Euler(0f, 0f, _rot);
	}

	private void StarTimerChangeColor(Color _color)
	{
		StarTimerImage.color = _color;
		StarSecondImage.color = _color;
	}
	#endregion

	#region ゼロセット
	public void SetPadZero(bool _isActive)
	{
		// While set, TurnField discards pad input before hard-key input is read.
		isEx[IS_PAD_ZERO] = _isActive;
	}

	#endregion
	#region ユーティリティ
	private Vector3 GetMapNumberPosition(int _x, int _y, float _z)
	{
		// Tile (x, y) to local position: 0.24 units per tile plus 0.12 to reach the centre, with Y
		// growing downward as negative: tile (5, 3) gives (1.32, -0.84).
		return new Vector3(_x * 0.24f + 0.12f, (_y * 0.24f + 0.12f) * -1f, _z);
	}
	
	private eAnimDir ConverteAnimDir(int _dir)
	{
		// Stored directions 0 to 3 map to up, down, right, left; any other value faces down.
		switch (_dir)
		{
			case 0:
				return eAnimDir.Up;
			case 1:
				return eAnimDir.Down;
			case 2:
				return eAnimDir.Right;
			case 3:
				return eAnimDir.Left;
		}
		return eAnimDir.Down;
	}
	#endregion

	#region パーティ追加
	/// <summary>
	/// 加入者追加
	/// </summary>
	/// <param name="_id"></param>
	public void AddParty(int _id)
	{
		// The new member's PartyNumber is one more than the highest existing one (0 when there are
		// none): existing 0 and 2 give 3. The member appears on the player's tile facing down.
		int setPartyNumber = 0;
		int tmpPartyNumber = -1;

		foreach(Transform t in SubPlayerParent)
		{
			tmpPartyNumber = t.gameObject.GetComponent<SubPlayerController>().PartyNumber;
			if (setPartyNumber <= tmpPartyNumber) { setPartyNumber = tmpPartyNumber + 1; }
		}

		GameObject instand = GameObject.Instantiate<GameObject>(SubPlayerPrefab);
		instand.transform.SetParent(SubPlayerParent, false);
		SubPlayerController ins_ctrl = instand.GetComponent<SubPlayerController>();
		ins_ctrl.PartyNumber = setPartyNumber;
		ins_ctrl.CharaNumber = _id;

		DirectionalAnimation anim = instand.GetComponent<DirectionalAnimation>();
		anim.DirectionalAnimController = Resources.Load<DirectionalAnimationController>("CharaAnime/" + dt.charStr[_id, 2]);
		anim.AnimIndex = dt.charData[_id, 3];

		instand.transform.localPosition = MainPlayer.localPosition;
		instand.gameObject.GetComponent<BaseCharacterController>().ChangePositionAfter();
		instand.gameObject.GetComponent<DirectionalAnimation>().AnimDirection = ConverteAnimDir(1);
		instand.GetComponent<SubPlayerController>().CharaDataListID = _id;
	}
	#endregion

	#region エンカウント
	/// <summary>
	/// エンカウントON/OFF
	/// </summary>
	/// <param name="_isEncount"></param>
	/// <param name="_isEvent"></param>
	public void SetEncount(bool _isEncount, bool _isEvent = false)
	{
		// Raising the flag makes the next Update start the battle transition; only event-triggered
		// calls also set whether the return from battle fades in.
		isEx[IS_ENCOUNT] = _isEncount;
		if(_isEvent)
		{
			SceneChangeDataHold.Instance.IsBattleAfterFadeIn = _isEncount;	
		}
	}
	#endregion

	#region OPEN メニューアイテム　ボタン関連
	private void MenuButtonSetState(bool _isActive)
	{
		// Called every frame with whether the menu may be used. A change of state starts a fade of
		// the disabled colour's alpha over MenuButtonFadeSpeed. Enabling goes from
		// MenuButtonFadeMin up to 1 and then turns on the flash; disabling turns off the flash and
		// goes from 1 down to the minimum. Halfway through, with minimum 0.5, the alpha is 0.75. A
		// negative fade time means no fade is running.
		if(_isActive)
		{
			if(MenuButton.IsInteractable())
			{
				if(exDataf[F_MENU_BUTTON_FAD] < 0f) { return; }

				if(exDataf[F_MENU_BUTTON_FAD] < Time.time)
				{
					exDataf[F_MENU_BUTTON_FAD] = -1f;
					MenuButtonSetColor(1f);
					MenuButtonSetFlash(true);
					return;
				}

				float rate = (exDataf[F_MENU_BUTTON_FAD] - Time.time) / MenuButtonFadeSpeed;
				MenuButtonSetColor(1f - rate + rate * MenuButtonFadeMin);
			}
			else
			{
				MenuButtonSetInteractable(true);
				MenuButtonSetColor(MenuButtonFadeMin);
				exDataf[F_MENU_BUTTON_FAD] = Time.time + MenuButtonFadeSpeed;
			}
		}
		else
		{
			if (!MenuButton.IsInteractable())
			{
				if (exDataf[F_MENU_BUTTON_FAD] < 0f) { return; }
				if (exDataf[F_MENU_BUTTON_FAD] < Time.time)
				{
					exDataf[F_MENU_BUTTON_FAD] = -1f;
					MenuButtonSetColor(MenuButtonFadeMin);
					return;
				}

				float rate = (exDataf[F_MENU_BUTTON_FAD] - Time.time) / MenuButtonFadeSpeed;
				MenuButtonSetColor(rate + (1f - rate) * MenuButtonFadeMin);
			}
			else
			{
				MenuButtonSetFlash(false);
				MenuButtonSetInteractable(false);
				MenuButtonSetColor(1f);
				exDataf[F_MENU_BUTTON_FAD] = Time.time + MenuButtonFadeSpeed;
			}
		}
	}

	private void MenuButtonSetInteractable(bool _isActive)
	{
		// The ads button is enabled and disabled together with the menu button.
		MenuButton.interactable = _isActive;
		AdsButton.interactable = _isActive;
	}

	private void MenuButtonSetFlash(bool _isActive)
	{
		ButtonFlashManager.Instance.SetFlashEnable(MenuButton, _isActive);
		// The ads button flashes only while it is shown.
		if (AdsButton.gameObject.activeInHierarchy)
		{
			ButtonFlashManager.Instance.SetFlashEnable(AdsButton, _isActive);
		}
	}

	private void MenuButtonSetColor(float _alpha)
	{
		// ColorBlock is a struct, so it is copied out, edited and assigned back; editing the copy
		// alone would not change the button.
		MenuButtonBlock = MenuButton.colors;
		MenuButtonColor = MenuButtonBlock.disabledColor;
		MenuButtonColor.a = _alpha;
		MenuButtonBlock.disabledColor = MenuButtonColor;
		MenuButton.colors = MenuButtonBlock;

		MenuButtonBlock = AdsButton.colors;
		MenuButtonColor = MenuButtonBlock.disabledColor;
		MenuButtonColor.a = _alpha;
		MenuButtonBlock.disabledColor = MenuButtonColor;
		AdsButton.colors = MenuButtonBlock;	
	}
	#endregion
}
