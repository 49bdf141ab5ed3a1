/*
 * Runs the in-game menu as a state machine keyed on exData[I_TURN_STATE]. Each Update, after
 * scene-change, debug and hard-key gating, it dispatches to at most one Turn method: top, config,
 * recovery, status, equip, skill list, help select, help page or deep config. Each of those merges
 * touch events from UIManager with pad input from HardKeyManager, then swaps canvases and the
 * state number. All per-scene state lives in the base class slots exData, exDataf and isEx,
 * addressed by the I_, F_ and IS_ constants, and UI children are fetched by path through lazily
 * cached properties. Leaving is flag-driven: a turn sets IS_CHANGE_FIELD or IS_CHANGE_TITLE, the
 * next frame's IsCheckSceneChange autosaves and hands ChangeScene to LoadingManager, and that
 * coroutine waits for the target scene before configuring it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using CreativeSpore.RpgMapEditor;
using eUIKind = UserUI.eUIKind;

/// <summary>
/// メニュー関係拡張データ
/// </summary>
public class MenuScene: BaseScene
{
    public enum eItemAddData { SHOP_BUY = 4, SHOP_SELL = 5 }    // itemData の列（購入額・売却額）
    public enum eSelectItemKind { SystemMenu = SaveDataHeader.SDH.SD_SYS_PAD_FIXED }    // dataSys の列（パッド固定）
    // ----- EX設定数 -----
    const int EX_INT_LEN = 17;      // int型の数
    /// <summary>
    /// Together with EX_INT_LEN above, these counts are passed to InitEx and bound the zeroing
    /// loops in Init, so each must exceed the highest index constant of its kind; EX_INT_LEN 17
    /// covers I_ indices 0 to 16, and EX_IS_LEN 7 covers IS_ indices 0 to 6.
    /// </summary>
    const int EX_FLOAT_LEN = 2;     // float型の数
    const int EX_IS_LEN = 7;        // bool型の数
    const int EX_STR_LEN = 0;       // string型の数

    // ----- EX-INT変数対応表 -----
    const int I_TURN_STATE = 0;             // 現在のターン状態
    /// <summary>
    /// Chapter currently shown on the top screen; UIChapterDataSetting wraps it into range and the
    /// chapter left and right buttons step it by one.
    /// </summary>
    const int I_NOW_CH = 1;                 // 現在観覧中のチャプターID
    const int I_EQUIP_CHAR_ID = 2;          // 装備変更対象キャラ
    const int I_STATUS_ANIM_INDEX = 3;      // ステータス画像用ListIndex
    const int I_EQUIP_ANIM_INDEX = 4;       // 装備画像用ListIndex
    /// <summary>
    /// Character index whose animation drives every image in the equip portrait list;
    /// UIStatusSetting writes it and UpdateAnimList reads it for that list only.
    /// </summary>
    const int I_EQUIP_ANIM_CHAR_ID = 5;     // 装備画像のアニメId
    const int I_EQUIP_LIST_ID = 6;          // 選択装備リストId
    const int I_SKILL_LIST_ID = 7;          // 選択スキルリストId
    const int I_SKILL_LIST_CHARA_ID = 8;    // スキルリスト対象キャラ
    const int I_SKILL_LIST_CHARA_NUM = 9;   // スキルリスト対象キャラナンバー
    /// <summary>
    /// Set in UIRecovarySetting to a percentage of max party HP and added to party HP on each
    /// single recovery in TurnRecovary.
    /// </summary>
    const int I_SINGLE_REC_VALUE = 10;      // 単体回復アイテムの回復量
    /// <summary>
    /// 2 means the field and 3 the title; IsCheckSceneChange writes only these two values, and
    /// ChangeScene and IsCheckSceneChangeEnd branch on them.
    /// </summary>
    const int I_CHANGE_SCENE_KIND = 11;     // シーン切替対象
    /// <summary>
    /// Copied from I_NOW_CH when the menu is set up and left alone while browsing, so chapters
    /// numbered above it show ChapterNonReleaseText instead of their goal.
    /// </summary>
    const int I_NOW_PROGRESS_CH = 12;       // 現在進行中のChapter
    const int I_HELP_PAGE = 13;             // 選択中ヘルプページ
    /// <summary>
    /// Current index into ArrowSprite, advanced and wrapped by ArrowAnimation.
    /// </summary>
    const int I_ARROW_ANIM_COUNT = 14;      // 矢印アニメーション用カウント
    /// <summary>
    /// Both previous-value slots are reset to -1 in UIPlayerSpaceSetting so the next SetStar or
    /// SetPlayTime call writes its text unconditionally.
    /// </summary>
    const int I_PREV_STAR = 15;             // 以前のヒーローポイント
    const int I_PREV_PLAY_TIME = 16;        // 以前のプレイ時間

    // ----- EX-FLOAT変数対応表 -----
    const int F_ARROW_ANIM = 0;             // 矢印アニメ用時間
    /// <summary>
    /// Absolute Time.realtimeSinceStartup value before which the contact button in TurnConfig is
    /// ignored.
    /// </summary>
    const int F_MAIL_WAIT_TIME = 1;         // メール送信待合時間

    // ----- EX-BOOL変数対応表 -----
    const int IS_CHANGE_FIELD = 0;     // フィールドに切り替える
    /// <summary>
    /// Set once a scene change has been scheduled, so later frames skip the autosave and the second
    /// load start.
    /// </summary>
    const int IS_LOADING = 1;          // ロード中
    /// <summary>
    /// true edits the weapon slot (dataChara column 2, item kind 5) and false the armor slot
    /// (column 3, kind 6); UIEquipSetting, UIEquipEffText, EquipStatusChangeText and TurnEquip all
    /// branch on it.
    /// </summary>
    const int IS_EQ_AT = 2;            // 武器を装備中か防具を装備中か
    const int IS_CHANGE_TITLE = 3;     // タイトルに戻る
    const int IS_EQUIP_CHECK_BACK = 4; // 装備変更つポップアップ表示中（戻る場合）
    const int IS_CHECK_TITLE = 5;      // タイトル戻りポップアップ表示中
    /// <summary>
    /// Toggled by the version button; SetVersion shows the application version when false and a
    /// fixed string when true.
    /// </summary>
    const int IS_VERSION_TYPE = 6;     // 0=通常、1=バージョン表示中

    // ----- Inspector -----
    [SerializeField]
    private Text PlayTimeText;
    /// <summary>
    /// Digit sprites indexed directly by a digit value 0 to 9 in UIChapterDataSetting, so ten
    /// entries are needed.
    /// </summary>
    [SerializeField]
    private Sprite[]    StoryNumberSprite;  // ストーリー番号画像格納用
    /// <summary>
    /// Frames cycled by ArrowAnimation for the equip arrow; UIEquipSetting shows frame 0, so the
    /// array must not be empty.
    /// </summary>
    [SerializeField]
    private Sprite[]    ArrowSprite;        // 装備変更用矢印
    // Chapter
    [SerializeField]
    [Header("----- Chapter -----")]
    private GameObject  ChapterPrefab;      // Chapterプレハブ
    /// <summary>
    /// Vertical gap added after each chapter entry when UIChapterDataSetting stacks them.
    /// </summary>
    [SerializeField]
    private float       ChapterMarginH;     // プレハブ間マージン

    // Help
    [SerializeField]
    [Header("----- Help -----")]
    private string[]            HelpTitle;          // ヘルプ用タイトル
    /// <summary>
    /// Help page prefabs indexed by the same page id as HelpTitle; LoadHelpPage instantiates one
    /// per visit.
    /// </summary>
    [SerializeField]
    private GameObject[]        HelpPageContent;    // ヘルプ用写真
    // DeepConfig
    [SerializeField]
    private Image[]             PadSizeButtonImg;   // パッドサイズ
    /// <summary>
    /// Each deep-config button array is indexed by option number, and GetDeepConfigButtonImg maps
    /// setting kinds 0 to 5 to PadSize, FPSMode, DirTime, TalkTime, FCM and HK in that order.
    /// </summary>
    [SerializeField]
    private Image[]             FPSModeButtonImg;   // フレームレートモード
    [SerializeField]
    private Image[]             DirTimeButtonImg;   // 自動方向変換時間
    [SerializeField]
    private Image[]             TalkTimeButtonImg;  // 自動方向変換時間
    [SerializeField]
    private Image[]             FCMButtonImg;       // 強制キャッシュ削除
    /// <summary>
    /// The first HK image's grandparent is the whole hard-key row, which ChangeDeepConfig shows or
    /// hides depending on whether a hard key device is present.
    /// </summary>
    [SerializeField]
    private Image[]             HKButtonImg;        // ハードキー

    // ----- キャッシュ用 -----
    private UIManager       ___ui;
    /// <summary>
    /// Backing fields for the lazy properties below; each stays null until first access, and
    /// because a destroyed Unity object compares equal to null, a getter looks the object up again
    /// after it is destroyed.
    /// </summary>
    private OriginalGameData ___dt;
    private Image           ___equipArrowImg;
    private Text            ___equipChangeHpText;
    private Text            ___equipChangeAtText;
    private Text            ___equipChangeDfText;
    private Transform       ___helpPageViewport;
    private Text            ___helpPageTitle;
    private ScrollRect      ___helpPageScroll;
    private RectTransform   ___helpContent;
    private Slider          ___bgmSlider;
    private Slider          ___seSlider;
    private Slider          ___mapSlider;
    private Slider          ___padSlider;
    private RectTransform   ___dcScrollView;
    private RectTransform   ___dcScrollContent;
    private HardKeyManager  ___hardKey;
    private Text            ___versionText;
    private RectTransform   ___chapterScroll;

    // ----- 通常使用変数用スクリプト -----
    private UIManager   ui
    {
        // Resolved from the singleton on first use and then cached; dt and hardKey follow the same
        // pattern.
        get
        {
            if( null == ___ui  )
            {
                ___ui = SingletonMonoBehaviour<UIManager>.Instance;
            }
            return ___ui;
        }
    }
    private OriginalGameData dt
    {
        get
        {
            if( null == ___dt  )
            {
                ___dt = SingletonMonoBehaviour<OriginalGameData>.Instance;
            }
            return ___dt;
        }
    }

    // ----- 子専用追加変数 -----
    private List<DirectionalAnimation> AnimList = new List<DirectionalAnimation>();
    /// <summary>
    /// AnimList above holds the animations registered through SetAnimationList, looked up by party
    /// position; AnimCharList holds groups of Images whose sprite UpdateAnimList overwrites every
    /// frame from those animations. Group indices are kept in exData, and this class only ever
    /// appends groups, so those indices stay valid.
    /// </summary>
    private List<List<Image>> AnimCharList = new List<List<Image>>();
    [SerializeField]
    private string GameTitleString = "ゲームのタイトル";

    // ----- 装備選択専用 -----
    private Image EquipArrowImg
    {
        get
        {
            // Each equip-screen getter resolves its child under PlayerSpace/Player1 of the equip
            // canvas once and reuses it.
            if( null == ___equipArrowImg  )
            {
                ___equipArrowImg
                = ui.GetUIChild<Image>(eUIKind.Canvas_Menu_Equip, "PlayerSpace/Player1/Arrow");
            }
            return ___equipArrowImg;
        }
    }
    private Text EquipChangeHpText
    {
        get
        {
            if( null == ___equipChangeHpText  )
            {
                ___equipChangeHpText =
                ui.GetUIChild<Text>(eUIKind.Canvas_Menu_Equip, "PlayerSpace/Player1/HPChange");
            }
            return ___equipChangeHpText;
        }
    }
    private Text EquipChangeAtText
    {
        get
        {
            if( null == ___equipChangeAtText  )
            {
                ___equipChangeAtText =
                ui.GetUIChild<Text>(eUIKind.Canvas_Menu_Equip, "PlayerSpace/Player1/ATChange");
            }
            return ___equipChangeAtText;
        }
    }
    private Text EquipChangeDfText
    {
        get
        {
            if( null == ___equipChangeDfText  )
            {
                ___equipChangeDfText =
                ui.GetUIChild<Text>(eUIKind.Canvas_Menu_Equip, "PlayerSpace/Player1/DFChange");
            }
            return ___equipChangeDfText;
        }
    }
    [SerializeField]
    private string  NonEquipText            = "――――――――";
    [SerializeField]
    private string  WeaponAbilityNonSetText = "------------------";
    [SerializeField]
    private string  NonEquipValueText       = "――";
    /// <summary>
    /// Gain and loss label colors used by EquipStatusChangeText; each edge color goes to the
    /// CircleOutline component on the same label.
    /// </summary>
    [SerializeField]
    [Header("----- Equip -----")]
    private Color   EquipUpColor            = default(Color);
    [SerializeField]
    private Color   EquipUpEdgeColor        = default(Color);
    [SerializeField]
    private Color   EquipDownColor          = default(Color);
    [SerializeField]
    private Color   EquipDownEdgeColor      = default(Color);
    /// <summary>
    /// Seconds between arrow frames, measured with Time.realtimeSinceStartup, so time scale does
    /// not affect it.
    /// </summary>
    [SerializeField]
    private float   ArrowAnimSpeed          = 0.2f;

    // ----- Chapter選択専用 -----
    [SerializeField]
    private string  ChapterNonReleaseText   = "未解放のChapterです。";
    /// <summary>
    /// Text color for a chapter entry whose completion flag, chSData column 3, is not yet set.
    /// </summary>
    [SerializeField]
    private Color   ChapterNowColor         = Color.green;
    /// <summary>
    /// Content RectTransform of the chapter list; UIChapterDataSetting rebuilds its children and
    /// sets its height, and the top turn scrolls it with the stick.
    /// </summary>
    private RectTransform   ChapterScroll
    {
        get
        {
            if( null == ___chapterScroll  )
            {
                ___chapterScroll
                    = ui.GetUIChild<RectTransform>(
                        eUIKind.Canvas_Menu_Top,
                        "ChapterSpace/ScrollSpace/ScrollView/Viewport/Content"
                    );
            }
            return ___chapterScroll;
        }
    }

    // ----- 回復専用 -----
    [SerializeField]
    [Header("----- Recovary -----")]
    private int     RecovarySingleItemCount   = 1;   // 単体回復アイテム消費数
    /// <summary>
    /// Percentage of max party HP restored per single use; 20 with a max of 345 gives 69 after
    /// truncation.
    /// </summary>
    [SerializeField]
    private int     RecovarySingleRate        = 20;  // 単体回復割合
    /// <summary>
    /// Items consumed by a full heal; TurnRecovary refuses the full heal when fewer are held.
    /// </summary>
    [SerializeField]
    private int     RecovaryAllItemCount      = 5;   // 全体回復アイテム消費数
    [SerializeField]
    private int     RecovaryHeroCount         = 1;   // ヒーローポイント消費量

    // ----- Help専用
    private Transform       HelpPageViewport    // ヘルプページビューポート
    {
        get
        {
            if( null == ___helpPageViewport  )
            {
                ___helpPageViewport =
                 ui.GetUIChild<Transform>(eUIKind.Canvas_HelpPage, "Window/ScrollView/Viewport");
            }
            return ___helpPageViewport;
        }
    }
    private Text            HelpPageTitle       // ヘルプページタイトル
    {
        get
        {
            if( null == ___helpPageTitle  )
            {
                ___helpPageTitle =
                    ui.GetUIChild<Text>(eUIKind.Canvas_HelpPage, "Window/Title");
            }
            return ___helpPageTitle;
        }
    }
    private ScrollRect      HelpPageScroll      // ヘルプページスクロール
    {
        get
        {
            if( null == ___helpPageScroll  )
            {
                ___helpPageScroll =
                    ui.GetUIChild<ScrollRect>(eUIKind.Canvas_HelpPage, "Window/ScrollView");
            }
            return ___helpPageScroll;
        }
    }
    /// <summary>
    /// Unlike the other properties this is not looked up by path: LoadHelpPage assigns each
    /// instantiated page so TurnHelpPage can scroll it and HelpPageScroll can use it as content.
    /// </summary>
    private RectTransform   HelpContent         // ヘルプコンテンツ
    {
        get
        {
            return ___helpContent;
        }
        set
        {
            ___helpContent = value;
        }
    }

    // ----- 深部設定専用 -----
    private Slider  BgmSlider
    {
        get
        {
            if( null == ___bgmSlider  )
            {
                ___bgmSlider
                    = ui.GetUIChild<Slider>(eUIKind.Canvas_Menu_Config, "Window/SliderSpace/BgmVol/Slider");
            }
            return ___bgmSlider;
        }
    }
    private Slider  SeSlider
    {
        get
        {
            if( null == ___seSlider  )
            {
                ___seSlider
                    = ui.GetUIChild<Slider>(eUIKind.Canvas_Menu_Config, "Window/SliderSpace/SeVol/Slider");
            }
            return ___seSlider;
        }
    }
    private Slider  MapSlider
    {
        get
        {
            if( null == ___mapSlider  )
            {
                ___mapSlider
                    = ui.GetUIChild<Slider>(
                        eUIKind.Canvas_Menu_DeepConfig,
                        "Window/ScrollView/Viewport/Content/MapAlpha/Slider"
                    );
            }
            return ___mapSlider;
        }
    }
    private Slider  PadSlider
    {
        get
        {
            if( null == ___padSlider  )
            {
                ___padSlider
                    = ui.GetUIChild<Slider>(
                        eUIKind.Canvas_Menu_DeepConfig,
                        "Window/ScrollView/Viewport/Content/PadAlpha/Slider"
                    );
            }
            return ___padSlider;
        }
    }
    [SerializeField]
    [Header("----- Deep Setting -----")]
    private Color   ButtonSelectLight   = new Color(0.5f, 0.5f, 0.5f, 1f);
    [SerializeField]
    private Color   ButtonOtherLight    = new Color(0.35f, 0.35f, 0.35f, 1f);
    private RectTransform   DCScrollView
    {
        get
        {
            if( null == ___dcScrollView  )
            {
                ___dcScrollView
                    = ui.GetUIChild<RectTransform>(
                        eUIKind.Canvas_Menu_DeepConfig,
                        "Window/ScrollView"
                    );
            }
            return ___dcScrollView;
        }
    }
    private RectTransform   DCScrollContent
    {
        get
        {
            if( null == ___dcScrollContent  )
            {
                ___dcScrollContent
                    = ui.GetUIChild<RectTransform>(
                        eUIKind.Canvas_Menu_DeepConfig,
                        "Window/ScrollView/Viewport/Content"
                    );
            }
            return ___dcScrollContent;
        }
    }
    private float   DCContentSize
    {
        get
        {
            // One row pitch of the deep-config grid, cell height plus spacing, computed once; -1
            // in ___dcContentSize marks it as not computed yet. A cell height of 80 with spacing
            // 10 gives 90.
            if( ___dcContentSize < 0f  )
            {
                GridLayoutGroup m_layout
                    = DCScrollContent.gameObject.GetComponent<GridLayoutGroup>();
                ___dcContentSize
                    = m_layout.cellSize.y + m_layout.spacing.y;
            }
            return ___dcContentSize;
        }
    }
    private float ___dcContentSize = -1f;
    private HardKeyManager  hardKey
    {
        get
        {
            // Resolved from the singleton on first use; every turn reads pad input and selection
            // groups through it.
            if( null == ___hardKey  )
            {
                ___hardKey = SingletonMonoBehaviour<HardKeyManager>.Instance;
            }
            return ___hardKey;
        }
    }

    // ----- バージョン情報専用 -----
    private Text    VersionText
    {
        get
        {
            if( null == ___versionText  )
            {
                ___versionText
                     = ui.GetUIChild<Text>(
                        eUIKind.Canvas_Menu_Config,
                        "Window/Version/Text"
                    );
            }
            return ___versionText;
        }
    }

    // ----- 押しやすくするため遅らせる時間 -----
    [SerializeField]
    private float   SendMailButonWait   = 0.3f; // メール送信可能待ち

    /// <summary>
    /// 起動時（OnDisableからの復帰時は呼ばれない）
    /// </summary>
    private void Awake()
    {
        // Base initialisation runs first, then InitEx is given the slot counts, and Init zeroes
        // them; Init would index past the slots if it ran before InitEx.
        base.Init();
        InitEx(EX_INT_LEN, EX_FLOAT_LEN, EX_STR_LEN, EX_IS_LEN);
        Init();
    }
    /// <summary>
    /// 初期化
    /// </summary>
    void Init()
    {
        // Integers, floats and flags are cleared in three passes bounded by the same counts given
        // to InitEx.
        for( int i = 0; i < EX_INT_LEN; i++  )
        {
            exData[i] = 0;
        }
        for( int i = 0; i < EX_FLOAT_LEN; i++  )
        {
            exDataf[i] = 0;
        }
        for( int i = 0; i < EX_IS_LEN; i++ )
        {
            isEx[i] = false;
        }
        // State 0 is the top menu, which the first Update dispatches to.
        exData[I_TURN_STATE] = 0;
    }

    /// <summary>
    /// 最初の更新が起きる直前に処理される  
    /// </summary>
    void Start()
    {
        base.Start();
    }

    /// <summary>
    /// 毎フレームの更新  
    /// </summary>
    void Update()
    {
        // While the base class reports a scene change in progress, nothing below runs, input
        // included.
        if( IsSceneChange() )
        {
            return;
        }
        // ----- 個別処理 -----
        IsCheckSceneChange();

        // IsCheckSceneChange above acts only on flags set by an earlier frame's turn, and its
        // result is not used here, so the rest of Update still runs in the frame loading starts.
        OnSceneChangeAfter();

        // Debug processing takes the frame when active, skipping animation and menu input.
        if( SingletonMonoBehaviour<DebugController>.Instance.IsCheckDebugProc() )
        {
            return;
        }

        // UpdateBefore from the base class can veto the whole frame before animations advance.
        if( !UpdateBefore() )
        {
            return ;
        }

        // Portrait animations advance before the hard-key wait check, so they keep moving even on
        // frames where no turn runs.
        UpdateAnimList();

        // ----- ハードキー処理 -----
#region HardKey
        if( hardKey.IsGroupSetWaiting() )
        {
            // While HardKeyManager reports a pending group set, no turn runs this frame.
            return;
        }
#endregion


        // ----- ターン制御 -----
        while( true )
        {
            // States: 0 top, 1 config, 2 recovery, 3 status, 4 equip, 5 skill list, 6 help select,
            // 7 help page, 8 deep config. A turn returning false would make the loop dispatch
            // again in the same frame on the possibly updated state; every turn here returns true,
            // so one turn runs per frame, and an unknown state runs nothing.
            switch( exData[I_TURN_STATE] )
            {
            case 0:
                if( !TurnTop() )
                {
                    continue;
                }
                break;
            case 1:
                if( !TurnConfig() )
                {
                    continue;
                }
                break;
            case 2:
                if( !TurnRecovary() )
                {
                    continue;
                }
                break;
            case 3:
                if( !TurnStatus() )
                {
                    continue;
                }
                break;
            case 4:
                if( !TurnEquip() )
                {
                    continue;
                }
                break;
            case 5:
                if( !TurnSkillList() )
                {
                    continue;
                }
                break;
            case 6:
                if( !TurnHelpSelect() )
                {
                    continue;
                }
                break;
            case 7:
                if( !TurnHelpPage() )
                {
                    continue;
                }
                break;
            case 8:
                if( !TurnDeepConfig() )
                {
                    continue;
                }
                break;
            }
            break;
        }
    }

    // --------------------------------------------------
    /// <summary>
    /// シーン切替チェック
    /// </summary>
    bool IsCheckSceneChange()
    {
        // The field flag is checked first, so it wins if both flags are set.
        bool isChangeScene = false;
        if( isEx[IS_CHANGE_FIELD] )
        {
            isChangeScene = true;
            exData[I_CHANGE_SCENE_KIND] = 2;
        }
        else if( isEx[IS_CHANGE_TITLE] )
        {
            isChangeScene = true;
            exData[I_CHANGE_SCENE_KIND] = 3;
        }
        if( !isChangeScene )
        {
            return false;
        }
        // After the first scheduling, later frames return true here without saving or starting
        // another load.
        if( isEx[IS_LOADING] )
        {
            return true;
        }

        // フェードを使用しないことがあるのでファイルセーブ
        float waitTime = -1f;
        bool isViewLoadBar = false;
        // Both destinations autosave and show the loading bar before leaving; the first
        // ProcAutoSave argument is 2 for the field and 7 for the title.
        switch( exData[I_CHANGE_SCENE_KIND] )
        {
        case 2: // Field
            isViewLoadBar = true;
            dt.ProcAutoSave(2, 1, I_NOW_PROGRESS_CH);
            break;
        case 3:
            isViewLoadBar = true;
            dt.ProcAutoSave(7, 1, I_NOW_PROGRESS_CH);
            break;
        }

        // 終了処理
        isEx[IS_LOADING] = true;

        // The event system is disabled before loading starts so no further taps reach the menu
        // canvases during the transition.
        ui.EventSystemDisable();

        if( 0 > waitTime )
        {
            // ChangeScene is registered as LoadingManager's action with the loading bar setting
            // chosen above, then loading is started.
            LoadingManager m_manager = SingletonMonoBehaviour<LoadingManager>.Instance;
            m_manager.InitAction(isViewLoadBar, false);
            m_manager.SetAction(ChangeScene, 1);
            m_manager.LoadStart(-1, -1);
        }
        else
        {
            StartCoroutine(Util.DelayMethodTime(
                waitTime,
                () =>
                {
                    LoadingManager m_manager = SingletonMonoBehaviour<LoadingManager>.Instance;
                    m_manager.InitAction(isViewLoadBar, false);
                    m_manager.SetAction(ChangeScene, 1);
                    m_manager.LoadStart(-1, -1);
                },
                true
            ));
        }

        return true;
    }
    /// <summary>
    /// シーン切替
    /// </summary>
    IEnumerator<float> ChangeScene()
    {
        // Hard key groups are cleared before the switch so no menu selection carries over into the
        // next scene.
        hardKey.InitGroup();

        // ----- シーン切替開始 -----
        SingletonMonoBehaviour<SceneChangeManager>.Instance.IsNowSceneChange = true;

        int             m_kind = exData[I_CHANGE_SCENE_KIND];
        // BattleScene is only the initial value; IsCheckSceneChange sets I_CHANGE_SCENE_KIND to 2
        // or 3 before scheduling this, so one of the two cases replaces it.
        eSceneName  m_sceneName = eSceneName.BattleScene;
        switch( m_kind )
        {
        case 2:
            m_sceneName = eSceneName.FieldScene;
            break;
        case 3:
            m_sceneName = eSceneName.TitleScene;
            break;
        }
        IEnumerator<float> m_scene
            = SingletonMonoBehaviour<SceneChangeManager>.Instance.ChangeSceneAsync_2(m_sceneName);
        // The async scene load is stepped here and each of its yielded values is passed straight
        // through, so LoadingManager sees the same waits.
        while( m_scene.MoveNext()  )
        {
            yield return m_scene.Current;
        }

        // ----- インスタンス生成まで待つ -----
        SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount++;

        // Polls once per yield with -1f until the target scene is registered with SceneManager;
        // the setup below needs that instance. IsCheckSceneChangeEnd answers false for kinds other
        // than 2 and 3.
        while( !IsCheckSceneChangeEnd(m_kind) )
        {
            yield return -1f;
        }

        switch( m_kind )
        {
        case 2:
        {
            // The new field scene is told to restore its held data, with argument 1, before the
            // change is marked finished.
            FieldScene m_scene2 = SingletonMonoBehaviour<SceneManager>
                .Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
            m_scene2.HoldDataAllPrev(1);
        }
            break;
        // The title path saves first, then clears held scene data and EffectManager data, sets up
        // the title scene, and deletes all eventers, in that order.
        case 3:
            // ----- セーブ -----
            dt.SaveGameData(false, 1, I_NOW_PROGRESS_CH);

            // ----- シーンデータをクリア -----
            SingletonMonoBehaviour<SceneChangeDataHold>.Instance.AllDataClear();

            // ----- EffectDLL内データクリア -----
            SingletonMonoBehaviour<EffectManager>.Instance.DataClear(0);

            // ----- セーブデータのイベントデータを停止 -----
            TitleScene m_scene3 = SingletonMonoBehaviour<SceneManager>
                .Instance.GetScene<TitleScene>(UserScene.eSceneKind.Title);
            m_scene3.LoadAfterInitSetting(true);

            Evt.DeleteAllEventer();
            break;
        }

        // ----- シーン切替終了 -----
        SingletonMonoBehaviour<SceneChangeManager>.Instance.IsNowSceneChange = false;
    }
    /// <summary>
    /// シーン切替最終終了チェック
    /// </summary>
    bool IsCheckSceneChangeEnd(int _kind)
    {
        // Completion means SceneManager can return an instance of the target scene; a null result
        // keeps ChangeScene waiting.
        switch( _kind )
        {
        case 2: // Field
            return null != SingletonMonoBehaviour<SceneManager>
                .Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
        case 3: // Title
            return null != SingletonMonoBehaviour<SceneManager>
                .Instance.GetScene<TitleScene>(UserScene.eSceneKind.Title);
        }
        return false;
    }
    /// <summary>
    /// 初期設定
    /// </summary>
    public void UIInitSetting()
    {
        // プレイヤー当全画像を読み込む
        UIPlayerSpaceSetting();

        // Order matters: UIPlayerSpaceSetting appends the top screen's portrait group first, so
        // the status and equip groups recorded below take the next indices, 1 and 2 when the group
        // list starts empty.
        UIChapterSpaceStting();

        SetRecovaryItemCount(GetRecovaryItem());

        exData[I_STATUS_ANIM_INDEX] = AnimCharList.Count;
        AnimCharList.Add(new List<Image>());    // ステータス用

        exData[I_EQUIP_ANIM_INDEX] = AnimCharList.Count;
        AnimCharList.Add(new List<Image>());    // 装備用

        // The top menu starts with both of its pad groups on entry 0.
        hardKey.SetGroup(eHardKeyButtonKind.Menu_Top_Sel,       0);
        hardKey.SetGroup(eHardKeyButtonKind.Menu_Top_Button,    0);
    }
    /// <summary>
    /// 回復アイテム取得
    /// </summary>
    private int GetRecovaryItem()
    {
        // Item 0 is the recovery item throughout this class; the false argument is passed through
        // unchanged.
        return dt.GetItem(0, false);
    }
    /// <summary>
    /// 回復アイテム追加
    /// </summary>
    private void SetRecovaryItem(int _add)
    {
        // Adds a signed delta to item 0's count; RecovaryProc passes a negative amount, so 7 held
        // with -5 leaves 2.
        dt.SetItem(0, (dt.GetItem(0, false) + _add));
    }
    /// <summary>
    /// 回復アイテム画像を返す
    /// </summary>
    private Sprite GetRecovaryItemSprite()
    {
        // Chooses the sprite from OriginalTexture.ItemSprite using two values from item 0's row of
        // itemData as the outer and inner array indices.
        return SingletonMonoBehaviour<OriginalTexture>.Instance
            .ItemSprite[ dt.itemData[0, 9]]
            [ dt.itemData[0, I_SINGLE_REC_VALUE] ];
    }
    /// <summary>
    /// トップメニュー回復数設定
    /// </summary>
    private void SetRecovaryItemCount(int _count)
    {
        // Shows the held count on the top recovery button, and passes true for usability, so the
        // count never turns red here; the button is enabled only while party HP is below max.
        ui.GetUIChild<Text>(eUIKind.Canvas_Menu_Top, "ButtonSpace/RecovaryButton/Count").text = "× " + _count;
        UIRecovaryButtonState(
            ui.GetUIChild<Button>(eUIKind.Canvas_Menu_Top, "ButtonSpace/RecovaryButton"),
            true,
            (dt.GetPartyHP() < dt.GetPartyMaxHP())
        );
    }
    /// <summary>
    /// プレイヤー設定
    /// </summary>
    public void UIPlayerSpaceSetting()
    {
        // ----- ステータスアニメ用に全キャラを読み込む -----
        int charListIndex = AnimCharList.Count;
        // A new portrait group is appended on every call, one image per battle party member, whose
        // sprites UpdateAnimList animates by position.
        AnimCharList.Add(new List<Image>());
        eUIKind uiKind = eUIKind.Canvas_Menu_Top;
        Image        imgObj = null;
        for( int i = 0; i < dt.BattlePartyLength; i++ )
        {
            imgObj = ui.GetUIChild<Image>(uiKind, "PlayerSpace/PlayerImage/Player" + (i + 1));
            imgObj.sprite = SingletonMonoBehaviour<OriginalTexture>.Instance.PartySprite[i];
            AnimCharList[charListIndex].Add(imgObj);
            ui.GetUIChild<Text>(uiKind, "PlayerSpace/PlayerImage/Player" + (i + 1) + "/Level") .text
                = GetLevelText(dt.dataParty[i]);
        }
        // Slots past the battle party, up to the four the layout provides, are made transparent
        // and given empty level text instead of being deactivated.
        for( int i = dt.BattlePartyLength; i < 4; i++ )
        {
            ui.GetUIChild<Image>(uiKind, "PlayerSpace/PlayerImage/Player" + (i + 1)).color
                = new Color(1f, 1f, 1f, 0f);
            ui.GetUIChild<Text>(uiKind, "PlayerSpace/PlayerImage/Player" + (i + 1) + "/Level") .text
                = string.Empty;
        }
        // HP text and bar are filled by the shared helper, which RecovaryProc and the status Back
        // path also call to refresh them.
        UIPlayerSpaceSettingHP();
        // ----- ゴールド -----
        {
            int m_goldValue = dt.UserGold;
            ui.GetUIChild<Text>(uiKind, "PlayerSpace/PlayerImage/StatusSpace/UseGold")
                .text = "" + m_goldValue;
            // ----- プレイ時間 -----
            exData[I_PREV_PLAY_TIME] = -1;
            // Setting the cached value to -1 before each call forces SetPlayTime and SetStar to
            // write their text even when it matches a value cached during an earlier opening.
            SetPlayTime();

            // ----- ヒーローポイント -----
            exData[I_PREV_STAR] = -1;
            SetStar();

            // ----- アイテム数 -----
            ui.GetUIChild<Image>(uiKind, "ButtonSpace/RecovaryButton/Icon").sprite
                = GetRecovaryItemSprite();
        }
    }
    /// <summary>
    /// プレイ時間をセット
    /// </summary>
    private void SetPlayTime()
    {
        // The play-time counter is refreshed first; text is rebuilt only when the whole-second
        // value changed, which matters because TurnTop calls this every frame.
        dt.UpdatePlayTime();
        // ----- すでに一致している場合終了 -----
        if( exData[I_PREV_PLAY_TIME] == dt.UserPlayTime  )
        {
            return;
        }
        // ----- 異なる場合適応 -----
        exData[I_PREV_PLAY_TIME] = dt.UserPlayTime;
        int m_playTime  = dt.UserPlayTime;
        // Seconds split into h:mm:ss with zero padding; 3725 gives 1 hour, 2 minutes and 5
        // seconds, shown as 01:02:05. Hours are not wrapped, so 100 hours or more shows three
        // digits.
        int m_sec       = m_playTime % 60;
        int m_min       = (m_playTime / 60) % 60;
        int m_hour      = (m_playTime / 60) / 60;
        PlayTimeText.text =
            (m_hour >= 10 ? "" + m_hour : ("0" + m_hour))
            + ":" + (m_min >= 10 ? "" + m_min : ("0" + m_min))
            + ":" + (m_sec >= 10 ? "" + m_sec : ("0" + m_sec));
    }
    /// <summary>
    /// スターをセット
    /// </summary>
    private void SetStar()
    {
        // ----- すでに一致している場合終了 -----
        if( exData[I_PREV_STAR] == dt.HeroPoint  )
        {
            return;
        }
        // ----- 異なる場合適応 -----
        ui.GetUIChild<Text>(eUIKind.Canvas_Menu_Top, "PlayerSpace/PlayerImage/StatusSpace/UseStar")
            .text = "" + dt.HeroPoint;
        // The cache is updated only after writing, so the text is rewritten on the first frame the
        // hero point value differs.
        exData[I_PREV_STAR] = dt.HeroPoint;
    }
    /// <summary>
    /// プレイヤーのHP部分を設定
    /// </summary>
    private void UIPlayerSpaceSettingHP()
    {
        eUIKind uiKind = eUIKind.Canvas_Menu_Top;
        // ----- HP -----
        int m_hpValue = dt.GetPartyHP();
        int m_hpMax = dt.GetPartyMaxHP();
        string m_hpText = "" + m_hpValue + " / " + m_hpMax;
        ui.GetUIChild<Text>(uiKind, "PlayerSpace/PlayerImage/StatusSpace/HitPoint")
            .text = m_hpText;
        RectTransform m_hpMask
            = ui.GetUIChild<RectTransform>(uiKind, "PlayerSpace/PlayerImage/StatusSpace/HpFrame/HpBack/HpMask/HpFront");
        float m_hpWidth = m_hpMask.transform.parent.GetComponent<RectTransform>().sizeDelta.x;
        // Bar fill scales the front image to the parent's width times HP over max; a parent 200
        // wide with 30 of 120 HP gives a width of 50.
        m_hpMask.sizeDelta = new Vector2(m_hpWidth * ((float)m_hpValue / (float)m_hpMax), m_hpMask.sizeDelta.y);
    }
    /// <summary>
    /// 章設定
    /// </summary>
    public void UIChapterSpaceStting()
    {
        ui.GetUIChild<Text>(eUIKind.Canvas_Menu_Top, "BackWindow/TitleFrame/GameTitle")
            .text = GameTitleString;
        // Browsing starts at the current chapter, and that chapter is also stored as the progress
        // limit used to hide later chapter goals.
        exData[I_NOW_CH] = dt.GetNowChapter();
        exData[I_NOW_PROGRESS_CH] = exData[I_NOW_CH];
        UIChapterDataSetting(exData[I_NOW_CH]);
    }
    /// <summary>
    /// チャプター情報の設定処理
    /// </summary>
    /// <param name="_id">設定するチャプターID</param>
    private void UIChapterDataSetting(int _id)
    {
        // Stepping past either end wraps around: with 5 chapters, 5 becomes 0 and -1 becomes 4.
        // Only one step beyond the range is handled, which matches the callers' steps of plus or
        // minus one.
        int m_maxCh = dt.chBData.GetLength(0);
        // ----- 繰り返し処理 -----
        if( _id >= m_maxCh )
        {
            _id = 0;
        }
        else if( _id < 0 )
        {
            _id = m_maxCh - 1;
        }
        exData[I_NOW_CH] = _id;

        // Shows a one-based position, for example 3 / 5 for id 2 of 5 chapters.
        ui.GetUIChild<Text>(eUIKind.Canvas_Menu_Top, "ChapterSpace/TextSpace/NowChapter/Count")
            .text
         = "" + (_id + 1) + " / " + m_maxCh;

        // ----- ChapterGoal -----
        string m_str = string.Empty;
        // Chapters beyond the progress chapter show the locked text instead of the goal from
        // chBStr column 0.
        if( exData[I_NOW_PROGRESS_CH] < exData[I_NOW_CH] )
        {
            m_str = ChapterNonReleaseText;
        }
        else
        {
            m_str = dt.chBStr[_id, 0];
        }
        ui.GetUIChild<Text>(eUIKind.Canvas_Menu_Top, "ChapterSpace/TextSpace/ChapterGoal")
            .text = m_str;

        // ----- 達成割合 -----
        int m_per = dt.GetChapterProgress(_id); // 達成割合％
        ui.GetUIChild<Text>(eUIKind.Canvas_Menu_Top, "ChapterSpace/TextSpace/GaugeBack/GaugeValue")
            .text = m_per + "%";

        RectTransform m_perRect
            = ui.GetUIChild<RectTransform>(eUIKind.Canvas_Menu_Top, "ChapterSpace/TextSpace/GaugeBack/GaugeFront");
        float m_perWidth = m_perRect.transform.parent.GetComponent<RectTransform>().sizeDelta.x;
        // Gauge fill uses the percentage as a fraction of the parent width; 40% of a 300-wide
        // gauge gives 120.
        m_perRect.sizeDelta = new Vector2(m_perWidth * (m_per/100f), m_perRect.sizeDelta.y);

        // ----- 章内容 -----
        int m_maxProgress = dt.chSData.GetLength(0);
        float nowHeight = 0;
        Transform m_parent = ChapterScroll.transform;
        // Old entries are destroyed before rebuilding; Unity removes them at the end of the frame,
        // but new entries are placed from nowHeight, not from the old children, so the leftover
        // objects do not shift the layout.
        foreach( Transform child in m_parent )
        {
            Destroy(child.gameObject);
        }

        // Finds the highest list number (chSData column 0) among this chapter's rows (column 1)
        // whose appearance flag (column 2) is set; -1 when there are none, which builds no entries
        // and sets the content height to 0.
        int m_list = -1;
        for( int i = 0; i < m_maxProgress; i++ )
        {
            if( !Evt.CheckFlag(dt.chSData[i, 2]) )
            {
                continue;
            }
            if( _id == dt.chSData[i, 1] && m_list < dt.chSData[i, 0] )
            {
                m_list = dt.chSData[i, 0];
            }
        }

        GameObject m_chPrefab;
        Image m_image;
        int m_progress;
        Text m_text;
        RectTransform m_scroll;
        // Entries are built from the highest list number down to 0, one per number: the first row
        // matching the number and chapter is used and the inner loop breaks. Numbers whose row is
        // not found add nothing.
        for( ; m_list >= 0; m_list-- )
        {
            for( int i = 0; i < m_maxProgress; i++ )
            {
                if( m_list != dt.chSData[i, 0] || _id != dt.chSData[i, 1] )
                {
                    continue;
                }
                // ----- 描画用プレハブを設定 -----
                m_chPrefab = GameObject.Instantiate(ChapterPrefab);
                // ----- 値 -----
                m_image = m_chPrefab.transform.Find("Number_0").gameObject.GetComponent<Image>();
                // The list number is drawn as two digit sprites at twice their native size; 12
                // shows 2 in Number_0 and 1 in Number_1.
                m_progress = m_list % 10;
                m_image.sprite = StoryNumberSprite[m_progress];
                m_image.rectTransform.sizeDelta
                    = new Vector2(StoryNumberSprite[m_progress].rect.width * 2f, StoryNumberSprite[m_progress].rect.height * 2f);
                m_image = null;
                m_image = m_chPrefab.transform.Find("Number_1").gameObject.GetComponent<Image>();
                m_progress = (m_list / 10) % 10;
                // 十の位が0なら非表示
                if( 0 == m_progress )
                {
                    m_image.color = new Color(1f, 1f, 1f, 0f);
                }
                else
                {
                    m_image.color = new Color(1f, 1f, 1f, 1f);
                }
                m_image.sprite = StoryNumberSprite[m_progress];
                m_image.rectTransform.sizeDelta
                    = new Vector2(StoryNumberSprite[m_progress].rect.width * 2f, StoryNumberSprite[m_progress].rect.height * 2f);
                // ----- テキスト -----
                m_text = m_chPrefab.transform.Find("Text").gameObject.GetComponent<Text>();
                if( Evt.CheckFlag(dt.chSData[i, 2]) )
                {
                    // Only entries whose appearance flag is set get chSStr text, with each %r
                    // replaced by a line break; they keep ChapterNowColor until the column 3 flag
                    // is set. Other entries keep the prefab's text.
                    m_text.text = dt.chSStr[i, 0];
                    if( !Evt.CheckFlag(dt.chSData[i, 3]) )
                    {
                        m_text.color = ChapterNowColor;
                    }
                    // ----- 改行コードを変換 -----
                    m_text.text = Util.StringReplace(m_text.text, "%r", "\n");
                }
                m_scroll = (RectTransform)m_chPrefab.transform;

                // Entries stack downward from the prefab's own position: with text heights 40 and
                // 60 and margin 10, the second entry moves down by 50 and nowHeight ends at 120.
                m_scroll.anchoredPosition
                    = new Vector2(
                            m_scroll.anchoredPosition.x,
                            m_scroll.anchoredPosition.y - nowHeight
                    );
                m_scroll.sizeDelta
                    = new Vector2(
                        m_scroll.sizeDelta.x,
                        m_text.preferredHeight
                    );
                m_text.rectTransform.sizeDelta
                    = new Vector2(
                            m_text.rectTransform.sizeDelta.x,
                            m_text.preferredHeight
                    );
                nowHeight += m_text.preferredHeight + ChapterMarginH;

                m_chPrefab.transform.SetParent(m_parent, false);
                break;
            }
        }
        // Content height is set to the summed stack height so the scroll range covers every entry.
        ChapterScroll.sizeDelta
            = new Vector2(
                ChapterScroll.sizeDelta.x,
                nowHeight
            );
    }
    /// <summary>
    /// 回復画面の初期設定
    /// </summary>
    private void UIRecovarySetting()
    {
        // ----- ステータスアニメ用に全キャラを読み込む -----
        int charListIndex = AnimCharList.Count;
        // Like the top screen, each visit appends a new portrait group for the recovery window;
        // the group list grows by one on every visit.
        AnimCharList.Add(new List<Image>());
        eUIKind uiKind = eUIKind.Canvas_Menu_Recovary;
        Image        imgObj = null;
        for( int i = 0; i < dt.BattlePartyLength; i++ )
        {
            imgObj = ui.GetUIChild<Image>(uiKind, "Window/PlayerImage/Player" + (i + 1));
            imgObj.sprite = SingletonMonoBehaviour<OriginalTexture>.Instance.PartySprite[i];
            AnimCharList[charListIndex].Add(imgObj);
        }
        for( int i = dt.BattlePartyLength; i < 4; i++ )
        {
            ui.GetUIChild<Image>(uiKind, "Window/PlayerImage/Player" + (i + 1)).color
                = new Color(1f, 1f, 1f, 0f);
        }
        // ----- プレイヤーHPの初期設定 -----
        int m_hpValue = dt.GetPartyHP();
        int m_hpMax = dt.GetPartyMaxHP();
        // HP text and bar are drawn by UIRecovarySettingHp, which RecovaryProc calls again after
        // each heal.
        UIRecovarySettingHp();
        // ----- 回復アイテムの数設定 -----
        ui.GetUIChild<Image>(uiKind, "Window/Icon").sprite
            = GetRecovaryItemSprite();
        // After both icons are set, the single heal amount is fixed for this visit at
        // RecovarySingleRate percent of max HP, truncated, and the single button is enabled only
        // with enough items and HP below max; its cost label shows the item count as a negative
        // number.
        ui.GetUIChild<Image>(uiKind, "Window/SingleButton/Icon").sprite
             = GetRecovaryItemSprite();

        // ----- 回復ステータス -----
        // 単体回復数
        exData[I_SINGLE_REC_VALUE] = (int)(m_hpMax * (RecovarySingleRate / 100f));

        // 回復ボタン
        UIRecovaryButtonState(GetRecovaryItem(), m_hpValue < m_hpMax);

        // 単体消費数
        ui.GetUIChild<Text>(eUIKind.Canvas_Menu_Recovary, "Window/SingleButton/Count")
             .text = "-" + RecovarySingleItemCount;


        // ----- ハードキー -----
        hardKey.SetGroup(eHardKeyButtonKind.Menu_Rec, 0);
    }
    /// <summary>
    /// 回復画面内HP設定
    /// </summary>
    private void UIRecovarySettingHp()
    {
        // Same bar arithmetic as UIPlayerSpaceSettingHP, applied to the recovery window's HP
        // frame.
        eUIKind uiKind = eUIKind.Canvas_Menu_Recovary;
        // ----- HP -----
        int m_hpValue = dt.GetPartyHP();
        int m_hpMax = dt.GetPartyMaxHP();
        string m_hpText = "" + m_hpValue + " / " + m_hpMax;
        ui.GetUIChild<Text>(uiKind, "Window/HpFrame/HitPoint")
            .text = m_hpText;
        RectTransform m_hpMask
            = ui.GetUIChild<RectTransform>(uiKind, "Window/HpFrame/HpBack/HpMask/HpFront");
        float m_hpWidth = m_hpMask.transform.parent.GetComponent<RectTransform>().sizeDelta.x;
        m_hpMask.sizeDelta = new Vector2(m_hpWidth * ((float)m_hpValue / (float)m_hpMax), m_hpMask.sizeDelta.y);
    }
    /// <summary>
    /// 回復画面のボタンの状態を変更
    /// </summary>
    /// <param name="_count">回復アイテム所持数</param>
    /// <param name="_isHp">HPが減っているなら true</param>
    private void UIRecovaryButtonState(int _count, bool _isHp)
    {
        // Updates the top screen's button first, then the recovery window's item count, hero point
        // count and single-use button.
        SetRecovaryItemCount(_count);

        ui.GetUIChild<Text>(eUIKind.Canvas_Menu_Recovary, "Window/Count")
            .text = "× " + _count;

        ui.GetUIChild<Text>(eUIKind.Canvas_Menu_Recovary, "Window/StarCount")
            .text = "× " + dt.HeroPoint;

        // The single button counts as usable when at least RecovarySingleItemCount items are held;
        // with a cost of 1 and 0 held it is disabled and its count turns red.
        UIRecovaryButtonState(
            ui.GetUIChild<Button>(
                eUIKind.Canvas_Menu_Recovary,
                "Window/SingleButton"
            ),
            RecovarySingleItemCount <= _count,
            _isHp
        );
    }
    /// <summary>
    /// A button is interactable only when it is usable and HP is below max; the Count child's color
    /// reflects usability alone, white when usable and red when not, so a full-HP party with items
    /// shows a white count on a disabled button.
    /// </summary>
    private void UIRecovaryButtonState(Button _button, bool _isUse, bool _isHp)
    {
        // ----- 回復ボタン -----
        bool isButtonActive = true;
        if( !_isHp || !_isUse )
        {
            isButtonActive = false;
        }
        _button.interactable = isButtonActive;
        // ----- 所持数 -----
        if( _isUse )
        {
            // 所持あるので白色
            _button.transform.Find("Count").GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            _button.transform.Find("Count").GetComponent<Text>().color = new Color(1f, 0f, 0f, 1f);
        }
    }
    /// <summary>
    /// トップメニューボタンの状態を変更する
    /// </summary>
    /// <param name="_isActive">状態</param>
    private void UITopButtonState(bool _isActive)
    {
        // The recovery window opens over the still-visible top canvas, so TurnTop disables these
        // buttons on entry and ChangeRecovaryToTop enables them again.
        ui.GetUIChild<Button>(eUIKind.Canvas_Menu_Top, "BackButton").interactable = _isActive;
        ui.GetUIChild<Button>(eUIKind.Canvas_Menu_Top, "ButtonSpace/RecovaryButton").interactable = _isActive;
        ui.GetUIChild<Button>(eUIKind.Canvas_Menu_Top, "ButtonSpace/StatusButton").interactable = _isActive;
        ui.GetUIChild<Button>(eUIKind.Canvas_Menu_Top, "ButtonSpace/ConfigButton").interactable = _isActive;
        ui.GetUIChild<Button>(eUIKind.Canvas_Menu_Top, "ChapterSpace/TextSpace/NowChapter/Left").interactable = _isActive;
        ui.GetUIChild<Button>(eUIKind.Canvas_Menu_Top, "ChapterSpace/TextSpace/NowChapter/Right").interactable = _isActive;
    }
    /// <summary>
    /// 画面上部の全体ステータスセット
    /// </summary>
    /// <param name="_e">UI</param>
    /// <param name="_count">指定プレイヤー</param>
    /// <param name="_id">指定ID,-1=プレイヤー</param>
    private void UIStatusSetting(eUIKind _e, int _count = -1, int _id = -1)
    {
        // Party-wide max HP, AT and DF go into the canvas's ValueSpace before the per-slot
        // details.
        int m_HP = dt.GetPartyMaxHP();
        int m_AT = dt.GetPartyAT();
        int m_DF = dt.GetPartyDF();
        ui.GetUIChild<Text>(_e, "ValueSpace/HP").text = "" + m_HP;
        ui.GetUIChild<Text>(_e, "ValueSpace/AT").text = "" + m_AT;
        ui.GetUIChild<Text>(_e, "ValueSpace/DF").text = "" + m_DF;

        // The status canvas has four player slots and the equip canvas one, which shows the
        // character being edited.
        int length = 4;
        if( _e == eUIKind.Canvas_Menu_Equip )
        {
            length = 1;
        }
        for( int i = 0; i < length; i++ )
        {
            // On the status screen slot i shows party member i; on the equip screen slot 0 shows
            // the caller's party number and character id. Calls with three arguments resolve to
            // this overload, not the four-parameter one.
            UIStatusSetting(_e, i, (_count == -1 ? i : _count), (_id == -1 ? dt.dataParty[i] : _id));
        }
    }
    /// <summary>
    /// 個別のプレイヤー情報セット
    /// </summary>
    /// <param name="_e">UI</param>
    /// <param name="_path">何番目か</param>
    /// <param name="_count">指定プレイヤー数</param>
    /// <param name="_id">指定ID</param>
    private void UIStatusSetting(eUIKind _e, int _path, int _count, int _id)
    {
        string m_path = "PlayerSpace/Player" + (_path + 1);

        // ----- プレイヤー人数が足りていない時非表示 -----
        if( _count >= dt.BattlePartyLength )
        {
            // Slots at or beyond the battle party length are deactivated and nothing else is
            // filled for them.
            ui.SetUIChildActive(_e, m_path, false);
            return;
        }

        string m_name = dt.charStr[_id, 0];
        int m_kind = -1;
        string m_AtName = NonEquipText;
        string m_DfName = NonEquipText;
        // Columns 2 and 3 of dataChara hold the equipped weapon and armor item ids, with -1
        // meaning empty, which keeps the placeholder name.
        m_kind = dt.dataChara[_id][ 2 ];
        if( -1 != m_kind )
        {
            m_AtName = dt.itemStr[m_kind, 0];
        }
        m_kind = dt.dataChara[_id][ 3 ];
        if( -1 != m_kind )
        {
            m_DfName = dt.itemStr[m_kind, 0];
        }
        int m_HP = dt.CalcHP(_id);
        int m_AT = dt.CalcAT(_id);
        int m_DF = dt.CalcDF(_id);
        ui.GetUIChild<Text>(_e, m_path + "/Name").text = m_name;
        ui.GetUIChild<Text>(_e, m_path + "/Level").text = GetLevelText(_id);
        ui.GetUIChild<Text>(_e, m_path + "/HP").text = "" + m_HP;
        ui.GetUIChild<Text>(_e, m_path + "/AT").text = "" + m_AT;
        ui.GetUIChild<Text>(_e, m_path + "/DF").text = "" + m_DF;

        if( eUIKind.Canvas_Menu_Status == _e )
        {
            // The status portrait group grows only while its size is at most this slot number, so
            // repeated visits add nothing when slots are filled in order 0 to 3.
            int animListIndex = exData[I_STATUS_ANIM_INDEX];
            int m_listCount = AnimCharList[animListIndex].Count;
            if( m_listCount <= _count )
            {
                Image imgObj = ui.GetUIChild<Image>(_e, m_path + "/Player");
                imgObj.sprite = SingletonMonoBehaviour<OriginalTexture>.Instance.PartySprite[_count];
                AnimCharList[animListIndex].Add(imgObj);
            }
        }
        else
        {
            // The equip portrait group gets its single image on the first visit only; later visits
            // just change I_EQUIP_ANIM_CHAR_ID, and UpdateAnimList then animates that image as the
            // new character.
            int animListIndex = exData[I_EQUIP_ANIM_INDEX];
            exData[I_EQUIP_ANIM_CHAR_ID] = _count;

            if( 0 == AnimCharList[animListIndex].Count  )
            {
                Image imgObj = ui.GetUIChild<Image>(_e, m_path + "/Player");
                imgObj.sprite = SingletonMonoBehaviour<OriginalTexture>.Instance.PartySprite[_count];
                AnimCharList[animListIndex].Add(imgObj);
            }
        }

        if( eUIKind.Canvas_Menu_Status == _e )
        {
            // Equipment icons and names are shown only on the status screen; GetWeaponSprite
            // returns null for an empty slot.
            ui.GetUIChild<Image>(_e, m_path + "/ButtonSpace/ATButton/Icon").sprite
                = GetWeaponSprite(dt.dataChara[_id][ 2 ]);
            ui.GetUIChild<Image>(_e, m_path + "/ButtonSpace/DFButton/Icon").sprite
                = GetWeaponSprite(dt.dataChara[_id][ 3 ]);
            ui.GetUIChild<Text>(_e, m_path + "/ButtonSpace/ATButton/Text").text = m_AtName;
            ui.GetUIChild<Text>(_e, m_path + "/ButtonSpace/DFButton/Text").text = m_DfName;
        }
    }
    /// <summary>
    /// レベルのテキストを返す
    /// </summary>
    private string GetLevelText(int _id)
    {
        return "Lv." + dt.GetLevel(_id);
    }
    /// <summary>
    /// 武器画像を返す
    /// </summary>
    private Sprite GetWeaponSprite(int _id)
    {
        // 未装備（-1）なら画像なし
        if( -1 == _id )
        {
            return null;
        }
        // Same sprite lookup as the recovery item, but using the given item's row of itemData.
        return SingletonMonoBehaviour<OriginalTexture>.Instance
            .ItemSprite[ dt.itemData[_id, 9]]
            [ dt.itemData[_id, I_SINGLE_REC_VALUE] ];
    }
    /// <summary>
    /// 指定カテゴリと、対象キャラで装備できるアイテムが所持されているかをチェック
    /// </summary>
    private bool IsCheckEquipItem(int _kind, int _charID)
    {
        // Scans every item id and reports whether any held item (count above 0) of the given kind,
        // 5 for weapons or 6 for armor, can be equipped by the character.
        int m_size = dt.GetItemArrayLength();
        for( int i = 0; i < m_size; i++  )
        {
            // アイテム数が0のものはチェックしない
            if( 0 >= dt.GetItem(i, false)  )
            {
                continue;
            }
            // weaponData column 7 is a bitmask of characters allowed to equip; a mask of 5 (binary
            // 101) allows character ids 0 and 2, so character 1 fails the test. Kinds other than 5
            // and 6 never match.
            switch( _kind )
            {
            case 5:
                // 対象の装備でないなら対象外
                if( 5 != dt.itemData[ i, 1 ] )
                {
                    continue;
                }
                // 対象キャラが装備できないなら対象外
                if( 0 == (dt.weaponData[ dt.itemData[ i, 8 ], 7 ] & (1 << _charID ))  )
                {
                    continue;
                }
                // ヒットしている
                return true;
            case 6:
                // 対象の装備でないなら対象外
                if( 6 != dt.itemData[ i, 1 ] )
                {
                    continue;
                }
                // 対象キャラが装備できないなら対象外
                if( 0 == (dt.weaponData[ dt.itemData[ i, 8 ], 7 ] & (1 << _charID ))  )
                {
                    continue;
                }
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 装備用初期設定
    /// </summary>
    private void UIEquipSetting()
    {
        ScrollWeaponList m_list = ui.GetUIChild<ScrollWeaponList>(
            eUIKind.Canvas_Menu_Equip, "PlayerSpace/Scroll/ScrollView/Content");

        m_list.CharaID = exData[I_EQUIP_CHAR_ID];

        // The list is built for weapons (kind 5) or armor (kind 6) according to IS_EQ_AT, for the
        // character set on the line above.
        m_list.CreateList( isEx[IS_EQ_AT] ? 5 : 6 );

        // そのために初期データを入力
        UIEquipEffText(
                (isEx[IS_EQ_AT] ?
                    dt.dataChara[ exData[I_EQUIP_CHAR_ID] ][ 2 ]
                    : dt.dataChara[ exData[I_EQUIP_CHAR_ID] ][ 3 ]
                ),
                "PlayerSpace/Player1/PreEquip/"
        );
        // The left panel shows the current item and the right panel starts empty until a list
        // entry is previewed.
        UIEquipEffText(
                -1,
                "PlayerSpace/Player1/NexEquip/"
        );

        // -1 marks that nothing is previewed yet; TurnEquip treats a confirmation with -1 as no
        // selection.
        exData[I_EQUIP_LIST_ID] = -1;
        // CanvasGreoupの変化によるLayoutのレンダリング開始をずらすため
        // SetInitListStartSelectメソッド実行をフレームずらす必要がある
        // 組み換え起動によってUIが痛む可能性があるためコルーチンを使用
        StartCoroutine(Util.DelayMethodFrame(1,
            () =>
            {
                // One frame later the list picks its initial entry; if it returns one, that entry
                // is previewed with no previous entry to deselect.
                exData[I_EQUIP_LIST_ID]
                    = SetInitListStartSelect(m_list);
            if( -1 != exData[I_EQUIP_LIST_ID] )
            {
                EquipListSelect(exData[I_EQUIP_LIST_ID], -1);
            }
            }
       ));

        // Change labels are cleared so no arrows from a previous visit remain before the first
        // preview.
        EquipChangeHpText.text
            = string.Empty;
        EquipChangeAtText.text
            = string.Empty;
        EquipChangeDfText.text
            = string.Empty;

        exData[I_ARROW_ANIM_COUNT] = 0;
        EquipArrowImg.sprite = ArrowSprite[exData[I_ARROW_ANIM_COUNT]];
        // The arrow starts on frame 0 and its first change is due ArrowAnimSpeed seconds from now.
        exDataf[F_ARROW_ANIM] = Time.realtimeSinceStartup + ArrowAnimSpeed;

        // ----- 入力グループ作成 -----
        hardKey.SetGroup(eHardKeyButtonKind.Menu_Weapn_List, 0);
    }

    /// <summary>
    /// 装備対象候補画像エフェクトテキスト
    /// </summary>
    private void UIEquipEffText(int _id, string _path)
    {
            string m_name = string.Empty;
            string m_val = string.Empty;
            string m_eff = string.Empty;

            Image imgObj = ui.GetUIChild<Image>(eUIKind.Canvas_Menu_Equip, _path + "Icon");
            // An id of -1 shows placeholder texts and hides the icon through zero alpha instead of
            // clearing the sprite.
            if( -1 == _id )
            {
                m_name = NonEquipText;
                m_val = NonEquipValueText;
                m_eff = WeaponAbilityNonSetText;
                imgObj.color = new Color(1f, 1f, 1f, 0f);
            }
            else
            {
                // itemData column 8 gives the item's row in weaponData, whose column 2 is the
                // shown value and columns 3 and 4 the ability kind and amount.
                int m_kind = dt.itemData[_id, 8];
                m_name = dt.itemStr[_id, 0];
                m_val = "" + dt.weaponData[m_kind, 2];
                m_eff = GetEquipEffectString(dt.weaponData[m_kind, 3], dt.weaponData[m_kind, 4]);
                imgObj.color = new Color(1f, 1f, 1f, 1f);
                imgObj.sprite = GetWeaponSprite(_id);
            }
            ui.GetUIChild<Text>(eUIKind.Canvas_Menu_Equip, _path + "Name")
                .text = m_name;
            ui.GetUIChild<Text>(eUIKind.Canvas_Menu_Equip, _path + "Value")
                .text = m_val;
            ui.GetUIChild<Text>(eUIKind.Canvas_Menu_Equip, _path + "Effect")
                .text = m_eff;

            // Only the icon matching the slot being edited is visible, AT for weapons and DF for
            // armor.
            if( isEx[IS_EQ_AT] )
            {
                ui.GetUIChild<Image>(eUIKind.Canvas_Menu_Equip, _path + "ATIcon")
                    .color = new Color(1f, 1f, 1f, 1f);
                ui.GetUIChild<Image>(eUIKind.Canvas_Menu_Equip, _path + "DFIcon")
                    .color = new Color(1f, 1f, 1f, 0f);
            }
            else
            {
                ui.GetUIChild<Image>(eUIKind.Canvas_Menu_Equip, _path + "DFIcon")
                    .color = new Color(1f, 1f, 1f, 1f);
                ui.GetUIChild<Image>(eUIKind.Canvas_Menu_Equip, _path + "ATIcon")
                    .color = new Color(1f, 1f, 1f, 0f);
            }
    }
    /// <summary>
    /// アビリティ文字列を取得する
    /// </summary>
    private string GetEquipEffectString(int _id, int _value)
    {
        // Maps an ability kind to its label followed by the amount; kind 2 with 5 gives AT + 5,
        // kinds 0 and 1 both read HP, kind 19 returns the no-ability text, and an unlisted kind
        // such as 7 yields just " + " and the amount.
        string m_str = string.Empty;
            switch( _id )
            {
            case 19:
                return WeaponAbilityNonSetText;
            case 0:
            case 1:
                m_str = "HP";
                break;
            case 2:
                m_str = "AT";
                break;
            case 3:
                m_str = "DF";
                break;
            case 4:
                m_str = "クリティカル率";
                break;
            case 5:
                m_str = "コンボ率";
                break;
            case 6:
                m_str = "回避率";
                break;
            case 8:
                m_str = "成長値";
                break;
            case 9:
                m_str = "毒耐性";
                break;
            case 10:
                m_str = "やけど耐性";
                break;
            case 11:
                m_str = "猛毒耐性";
                break;
            case 12:
                m_str = "転倒耐性";
                break;
            case 13:
                m_str = "麻痺耐性";
                break;
            case 14:
                m_str = "睡眠耐性";
                break;
            case 15:
                m_str = "凍結耐性";
                break;
            case 16:
                m_str = "沈黙耐性";
                break;
            case 17:
                m_str = "弱化耐性";
                break;
            case 18:
                m_str = "呪い耐性";
                break;
            }
            return m_str + " + " + _value;
    }
    /// <summary>
    /// 装備画面画像を削除
    /// </summary>
    private void UIEquipRelease()
    {
        // Removes the list entries built by UIEquipSetting so the next visit starts from an empty
        // list.
        ui.GetUIChild<ScrollWeaponList>(
            eUIKind.Canvas_Menu_Equip, "PlayerSpace/Scroll/ScrollView/Content")
            .RemoveList();
    }
    /// <summary>
    /// 装備リストからアイテムが選択された時のイベント
    /// </summary>
    private void EquipListSelect(int _newID, int _oldID)
    {
        // The new id is stored before the highlight update so both the list and the preview panel
        // use it; the old id lets the list clear its previous highlight.
        exData[I_EQUIP_LIST_ID] = _newID;
        SetListSelectImageData(
            ui.GetUIChild<ScrollWeaponList>(eUIKind.Canvas_Menu_Equip, "PlayerSpace/Scroll/ScrollView/Content"),
            exData[I_EQUIP_LIST_ID],
            _oldID
        );

        UIEquipEffText(
                exData[I_EQUIP_LIST_ID],
                "PlayerSpace/Player1/NexEquip/"
        );
        // Each preview also recomputes the gain and loss labels against the currently equipped
        // item.
        EquipStatusChangeText();
    }
    /// <summary>
    /// ステータス上昇下降
    /// </summary>
    private void EquipStatusChangeText()
    {
        // ----- 現在の装備IDを取得 -----
        int bfId = -1;
        // 未装備（-1）なら bfId は -1 のまま
        if( -1 != dt.dataChara[exData[I_EQUIP_CHAR_ID]][ isEx[IS_EQ_AT] ? 2 : 3 ] )
        {
            // 武器装備中の場合
            if( isEx[IS_EQ_AT] )
            {
                // bfId becomes the weaponData row of the item currently in the edited slot, or
                // stays -1 when the slot is empty.
                bfId = dt.itemData[
                    dt.dataChara[exData[I_EQUIP_CHAR_ID]][
                        2
                    ],
                    8
                ];
            }
            else
            {
                bfId = dt.itemData[
                    dt.dataChara[exData[I_EQUIP_CHAR_ID]][
                        3
                    ],
                    8
                ];
            }
        }
        // changeId is the weaponData row of the previewed item; EquipStatusChangeText is only
        // reached after a list entry has been chosen.
        int changeId = dt.itemData[
            exData[I_EQUIP_LIST_ID],
            8
        ];

        // Labels are cleared before the two passes so a stat neither pass touches stays blank.
        EquipChangeHpText.text
            = string.Empty;
        EquipChangeAtText.text
            = string.Empty;
        EquipChangeDfText.text
            = string.Empty;

        // Pass 1 compares the main stat (weaponData kind column 1, value column 2) and pass 3 the
        // ability (kind column 3, value column 4); both write into the same three labels, so the
        // second pass replaces the first when they choose the same label.
        EquipStatusChangeText(1, bfId, changeId);
        EquipStatusChangeText(3, bfId, changeId);
    }
    /// <summary>
    /// ステータス上昇下降
    /// </summary>
    /// <param name="_num">1=AT/HP, 3=DF</param>
    private void EquipStatusChangeText(int _num, int _now, int _new)
    {
        int m_kind = -1;
        int m_value = -1;
        switch( _num )
        {
        // Any _num other than 1 or 3 leaves both columns at -1.
        case 1:
            m_kind = 1;
            m_value = 2;
            break;
        case 3:
            m_kind = 3;
            m_value = 4;
            break;
        }

        int m_resultVal1 = 0;
        int m_resultVal2 = 0;
        Text m_1text = null;
        Text m_2text = null;
        // When both items raise the same stat, the difference is shown. For example, an old AT of
        // 12 and a new one of 15 shows ↑3. When they raise different stats, the old stat shows a
        // loss and the new one a gain. With nothing equipped (-1) only the gain is shown.
        if( -1 != _now && dt.weaponData[_now, m_kind] == dt.weaponData[_new, m_kind] )
        {
            int m_colostate = dt.weaponData[_now, m_kind];
            switch( m_colostate )
            {
            case 0:
            case 1:
                m_1text = EquipChangeHpText;
                break;
            case 2:
                m_1text = EquipChangeAtText;
                break;
            case 3:
                m_1text = EquipChangeDfText;
                break;
            }
            m_resultVal1 = dt.weaponData[_new, m_value] - dt.weaponData[_now, m_value];
        }
        else
        {
            int m_colostate = ( -1 == _now ) ? -1 : dt.weaponData[_now, m_kind];
            switch( m_colostate )
            {
            case 0:
            case 1:
                m_1text = EquipChangeHpText;
                break;
            case 2:
                m_1text = EquipChangeAtText;
                break;
            case 3:
                m_1text = EquipChangeDfText;
                break;
            }
            m_resultVal1 = ( -1 == _now ) ? 0 : -dt.weaponData[_now, m_value];
            m_colostate = dt.weaponData[_new, m_kind];
            switch( m_colostate )
            {
            case 0:
            case 1:
                m_2text = EquipChangeHpText;
                break;
            case 2:
                m_2text = EquipChangeAtText;
                break;
            case 3:
                m_2text = EquipChangeDfText;
                break;
            }
            m_resultVal2 = dt.weaponData[_new, m_value];
        }

        // A zero difference writes nothing, leaving the label blank from the caller's clear; stat
        // kinds other than 0 to 3 choose no label, so for example a resistance ability shows no
        // arrow.
        if( null != m_1text  )
        {
            if( 0 < m_resultVal1  )
            {
                m_1text.text = "↑" + m_resultVal1;
                m_1text.color = EquipUpColor;
                m_1text.gameObject.GetComponent<CircleOutline>().m_EffectColor = EquipUpEdgeColor;
            }
            else if( 0 > m_resultVal1  )
            {
                m_1text.text = "↓" + Mathf.Abs(m_resultVal1);
                m_1text.color = EquipDownColor;
                m_1text.gameObject.GetComponent<CircleOutline>().m_EffectColor = EquipDownEdgeColor;
            }
        }
        if( null != m_2text  )
        {
            if( 0 < m_resultVal2  )
            {
                m_2text.text = "↑" + m_resultVal2;
                m_2text.color = EquipUpColor;
                m_2text.gameObject.GetComponent<CircleOutline>().m_EffectColor = EquipUpEdgeColor;
            }
            else if( 0 > m_resultVal2  )
            {
                m_2text.text = "↓" + Mathf.Abs(m_resultVal2);
                m_2text.color = EquipDownColor;
                m_2text.gameObject.GetComponent<CircleOutline>().m_EffectColor = EquipDownEdgeColor;
            }
        }
    }
    /// <summary>
    /// アニメーションリストに登録
    /// </summary>
    public void SetAnimationList(DirectionalAnimation _anim)
    {
        // Registration order matters: GetAnimSprite indexes this list by party position or
        // character index.
        AnimList.Add(_anim);
    }
    /// <summary>
    /// 通常アニメーションの更新
    /// </summary>
    private void UpdateAnimList()
    {
        // Every registered animation advances by this frame's delta time before any sprite is read
        // from it.
        int m_max = AnimList.Count;
        for( int i = 0; i < m_max; i++  )
        {
            AnimList[i].UpdateAnim(Time.deltaTime);
        }
        m_max = AnimCharList.Count;
        int charMax;
        for( int charListIndex = 0; charListIndex < m_max; charListIndex++ )
        {
            charMax = AnimCharList[charListIndex].Count;
            for( int i = 0; i < charMax; i++ )
            {
                // The equip group shows the selected character's animation in all its images;
                // every other group shows animation i in image i, so those groups must not hold
                // more images than AnimList has entries.
                if( charListIndex == exData[I_EQUIP_ANIM_INDEX] )
                {
                    AnimCharList[charListIndex][i].sprite = GetAnimSprite(exData[I_EQUIP_ANIM_CHAR_ID]);
                }
                else
                {
                    AnimCharList[charListIndex][i].sprite = GetAnimSprite(i);
                }
            }
        }
    }
    /// <summary>
    /// アニメーションが設定されたSpriteを返す
    /// </summary>
    private Sprite GetAnimSprite(int _index)
    {
        // Every portrait uses the downward-facing frame of its animation.
        return AnimList[_index].GetCurrentSprite(eAnimDir.Down);
    }
    /// <summary>
    /// 矢印アニメ
    /// </summary>
    private void ArrowAnimation()
    {
        // Does nothing until the scheduled real time; then it advances one frame, wraps to 0 after
        // the last, and schedules the next change ArrowAnimSpeed seconds later.
        if( exDataf[F_ARROW_ANIM] > Time.realtimeSinceStartup )
        {
            return ;
        }
        exData[I_ARROW_ANIM_COUNT]++;
        if( exData[I_ARROW_ANIM_COUNT] >= ArrowSprite.Length )
        {
            exData[I_ARROW_ANIM_COUNT] = 0;
        }
        EquipArrowImg.sprite = ArrowSprite[exData[I_ARROW_ANIM_COUNT]];
        exDataf[F_ARROW_ANIM] = Time.realtimeSinceStartup + ArrowAnimSpeed;
    }
    // ----- ターン -----
    // --------------------
    #region MENU_TOP
    /// <summary>
    /// メニュートップ画面ターン
    /// </summary>
    /// <returns></returns>
    bool TurnTop()
    {
        // Play time and hero points are rechecked every frame but redrawn only when they change.
        SetPlayTime();
        SetStar();

        // The touch event is read first; pad input below may replace it with a button type of its
        // own.
        UserUI.eButtonUniquType m_buttonType = ui.GetButtonEventUnique();

        // ----- ハードキー処理 -----
        #region HardKey
        if( hardKey.IsCheckEnable() )
        {
            // ----- アイテム選択処理 -----
            if( hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down) )
            {
                m_buttonType = UserUI.eButtonUniquType.Back;
            }
            else
            {
                // Pad group 0 is the button column and group 1 the chapter panel; left and right
                // stick input moves between them.
                int m_number = hardKey.GetGroupImageNumber();
                bool isMove = false;
                if( hardKey.GetInputAxis(eHardKeyKind.L_AxisR) )
                {
                    hardKey.MoveGroup(-1, 1);
                    isMove = true;
                }
                else if( hardKey.GetInputAxis(eHardKeyKind.L_AxisL) )
                {
                    hardKey.MoveGroup(1, 1);
                    isMove = true;
                }
                else switch( hardKey.GetGroupImageNumber() )
                {
                // In the button column, up and down move the selection and A fires the selected
                // button's type.
                case 0:
                    if( hardKey.GetInputAxis(eHardKeyKind.L_AxisU) )
                    {
                        hardKey.MoveGroup(-1, 0, false);
                    }
                    else if( hardKey.GetInputAxis(eHardKeyKind.L_AxisD) )
                    {
                        hardKey.MoveGroup(1, 0, false);
                    }
                    else if( hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down) )
                    {
                        m_buttonType = hardKey.GetGroupButtonType();
                    }
                    break;
                // In the chapter panel, R and L step chapters; otherwise the stick's vertical axis
                // scrolls the chapter list at ScrollSpeedRate.
                case 1:
                    if( hardKey.GetInputKey(eHardKeyKind.R, eHardKeyInput.Down) )
                    {
                        m_buttonType = UserUI.eButtonUniquType.Menu_Chapter_Right;
                    }
                    else if( hardKey.GetInputKey(eHardKeyKind.L, eHardKeyInput.Down) )
                    {
                        m_buttonType = UserUI.eButtonUniquType.Menu_Chapter_Left;
                    }
                    else
                    {
                        hardKey.CreateAxisVector();
                        ChapterScroll.anchoredPosition
                            = new Vector2(ChapterScroll.anchoredPosition.x,
                                ChapterScroll.anchoredPosition.y
                                    - hardKey.GetAxisVector().y * hardKey.ScrollSpeedRate);
                    }
                    break;
                }
                // After leaving a group, the column's button selection is reset when leaving group
                // 0, and the button group is set back to entry 0 when leaving group 1.
                if( isMove
                    && m_number != hardKey.GetGroupImageNumber()
                )
                {
                    switch( m_number )
                    {
                    case 0:
                        hardKey.InitGroupButton();
                        break;
                    case 1:
                        hardKey.SetGroup(eHardKeyButtonKind.Menu_Top_Button, 0);
                        break;
                    }
                }
            }
        }
        else
        {
            // Without pad mode only the B key is read, as a Back.
            if( hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down) )
            {
                m_buttonType = UserUI.eButtonUniquType.Back;
            }
        }
        #endregion
        switch( m_buttonType )
        {
        case UserUI.eButtonUniquType.Back:
            // Back only raises the field flag; the next frame's IsCheckSceneChange starts the save
            // and the load.
            isEx[IS_CHANGE_FIELD] = true;
            return true;
        case UserUI.eButtonUniquType.Menu_Config:
            ChangeTopToConfig();
            return true;
        case UserUI.eButtonUniquType.Menu_Chapter_Left:
        case UserUI.eButtonUniquType.Menu_Chapter_Right:
            // Left steps to the previous chapter and Right to the next, wrapping at the ends
            // inside UIChapterDataSetting.
            int move_kind2 = 1;
            if( m_buttonType == UserUI.eButtonUniquType.Menu_Chapter_Left  )
            {
                move_kind2 = -1;
            }
            UIChapterDataSetting(exData[I_NOW_CH] + move_kind2);
            return true;
        // Recovery opens over the top screen without hiding it, so the top buttons are disabled
        // while it is open.
        case UserUI.eButtonUniquType.Menu_Recovary:
            exData[I_TURN_STATE] = 2;
            ui.SetUIActive(eUIKind.Canvas_Menu_Recovary, true);
            UIRecovarySetting();
            UITopButtonState(false);
            return true;
        // Status replaces the top canvas; portraits and equipment are filled before the pad group
        // is set.
        case UserUI.eButtonUniquType.Menu_Status:
            exData[I_TURN_STATE] = 3;
            ui.SetUIActive(eUIKind.Canvas_Menu_Status, true);
            ui.SetUIActive(eUIKind.Canvas_Menu_Top, false);
            UIStatusSetting(eUIKind.Canvas_Menu_Status);
            // ----- ハードキー -----
            hardKey.InitGroupButton();
            hardKey.SetGroup(eHardKeyButtonKind.Menu_Status_Sel, 0);
            return true;
        }
        return true;
    }
    /// <summary>
    /// コンフィグ画面へ切り替え
    /// </summary>
    private void ChangeTopToConfig()
    {
        // Sliders are loaded from the saved BGM and SE volumes each time the config screen opens.
        exData[I_TURN_STATE] = 1;
        ui.SetUIActive(eUIKind.Canvas_Menu_Config, true);
        ui.SetUIActive(eUIKind.Canvas_Menu_Top, false);

        BgmSlider.value = dt.SysBgmVol;
        SeSlider.value = dt.SysSeVol;
        SetVersion();

        hardKey.InitGroupButton();
        hardKey.SetGroup(eHardKeyButtonKind.Menu_Config_Sel, 0);
    }
    #endregion
    // --------------------
    #region MENU_CONFIG
    void SetVersion()
    {
        // The version line is rebuilt on every toggle, so the text always matches IS_VERSION_TYPE.
        if( !isEx[IS_VERSION_TYPE] )
        {
            VersionText.text = "Ver " + Application.version;
        }
        else
        {
            VersionText.text = "2018/02/19\n14:15";
        }
    }
    /// <summary>
    /// 設定画面ターン
    /// </summary>
    private bool TurnConfig()
    {
        // ----- ハードキー -----
        #region Hard
        if( isEx[IS_CHECK_TITLE] )
        {
            // While the return-to-title popup is open, only Yes and No are handled and the rest of
            // the config turn is skipped; B counts as No.
            if( hardKey.GetInputAxis(eHardKeyKind.L_AxisR) )
            {
                hardKey.MoveGroup(1, 0, false);
            }
            else if( hardKey.GetInputAxis(eHardKeyKind.L_AxisL) )
            {
                hardKey.MoveGroup(-1, 0, false);
            }
            bool isYes = false;
            bool isRet = false;
            if( hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down) )
            {
                isRet = hardKey.GetGroupButtonYesNo(ref isYes);
            }
            else if( hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down) )
            {
                isRet = true;
                isYes = false;
            }
            // When the pad already answered, the touch Yes/No event is not read this frame. Yes
            // raises the title flag for the next frame; No hides the popup and puts the pad back
            // on entry 6 of the config buttons.
            if( isRet || ui.IsButtonEventYesNo(ref isYes) )
            {
                if( isYes )
                {
                    isEx[IS_CHANGE_TITLE] = true;
                }
                else
                {
                    // ----- タイトルに戻る画面終了処理 -----
                    isEx[IS_CHECK_TITLE] = false;
                    ui.SetUIChildActive(eUIKind.Canvas_Menu_Config, "CheckTitleBack", false);
                    hardKey.SetGroup(eHardKeyButtonKind.Menu_Config_Button,
                        6);
                }
            }
            return true;
        }
        #endregion
        // ----- タップイベント発生 -----
        UserUI.eButtonUniquType m_buttonType = ui.GetButtonEventUnique();

        // ----- ハードキー処理 -----
        #region Hard
        if( hardKey.IsCheckEnable() )
        {
            // Outside slider editing, B backs out and A either starts editing a slider row or
            // fires a button row.
            if( !hardKey.GetGroupImageSelect() )
            {
                if( hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down) )
                {
                    m_buttonType = UserUI.eButtonUniquType.Back;
                }
                if( hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down) )
                {
                    // 2未満はスライダーなのでボタンと競合しない
                    if( 2 > hardKey.GetGroupImageNumber() )
                    {
                        hardKey.SetGroupImageSelect(true);
                    }
                    else
                    {
                        // Button rows save both pad groups before acting so returning from a
                        // sub-screen can restore the same position.
                        m_buttonType = hardKey.GetGroupButtonType();
                        hardKey.SetGroupSave(0);
                        hardKey.SetGroupSave(1);
                    }
                }
                else
                {
                    int m_beforeumber = hardKey.GetGroupImageNumber();
                    bool isMove = false;
                    if( hardKey.GetInputAxis(eHardKeyKind.L_AxisU) )
                    {
                        hardKey.MoveGroup(-1, 1, false);
                        isMove = true;
                    }
                    else if( hardKey.GetInputAxis(eHardKeyKind.L_AxisD) )
                    {
                        hardKey.MoveGroup(1, 1, false);
                        isMove = true;
                    }
                    // Moving onto a button row points the button group at that row; moving from a
                    // button row back onto a slider row clears the button selection.
                    if( isMove  )
                    {
                        int m_number = hardKey.GetGroupImageNumber();
                        if( 2 <= m_number )
                        {
                            hardKey.SetGroup(eHardKeyButtonKind.Menu_Config_Button,
                                m_number);
                        }
                        else if( 2 <= m_beforeumber  )
                        {
                            hardKey.InitGroupButton();
                        }
                    }
                }
            }
            else
            {
                if(
                    hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down)
                    || hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down)
                )
                {
                    hardKey.SetGroupImageSelect(false);
                }
                else
                {
                    hardKey.CreateAxisVector();
                    // While a slider row is being edited, the stick's horizontal axis times
                    // SliderSpeedRate is added each frame: row 0 is BGM and row 1 is SE. A or B
                    // ends editing.
                    float m_value = hardKey.GetAxisVector().x * hardKey.SliderSpeedRate;
                    switch( hardKey.GetGroupImageNumber() )
                    {
                    case 0:
                    BgmSlider.value += m_value;
                        break;
                    case 1: 
                        SeSlider.value += m_value;
                        break;
                    }
                }
            }
        }
        else
        {
            if( hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down) )
            {
                m_buttonType = UserUI.eButtonUniquType.Back;
            }
        }
#endregion
        switch( m_buttonType )
        {
        case UserUI.eButtonUniquType.Back:
            exData[I_TURN_STATE] = 0;
            ui.SetUIActive(eUIKind.Canvas_Menu_Config, false);
            ui.SetUIActive(eUIKind.Canvas_Menu_Top, true);
            // Leaving config autosaves settings, then the top menu is restored with its button
            // group on entry 2.
            dt.ProcAutoSave(-1, 0, 0, false);

            hardKey.SetGroup(eHardKeyButtonKind.Menu_Top_Sel,       0);
            hardKey.SetGroup(eHardKeyButtonKind.Menu_Top_Button,    2);
            return true;
        case UserUI.eButtonUniquType.Menu_TitleBack:
            // Opens the return-to-title popup; the next frames are handled by the popup branch at
            // the top of this method.
            isEx[IS_CHECK_TITLE] = true;
            ui.SetUIChildActive(eUIKind.Canvas_Menu_Config, "CheckTitleBack", true);

            hardKey.SetGroup(eHardKeyButtonKind.Menu_Config_TitleBack,
                0);
            break;
        case UserUI.eButtonUniquType.Menu_Version:
            // Each press flips the flag and redraws the version text.
            isEx[IS_VERSION_TYPE] = isEx[IS_VERSION_TYPE] ? false : true;
            SetVersion();
            break;
        case UserUI.eButtonUniquType.Menu_Eula:
            SingletonMonoBehaviour<EulaLib>.Instance.Show();
            break;
        case UserUI.eButtonUniquType.Menu_Help:
            // Help selection is opened on top of config, which stays active, and the pad moves to
            // the help group.
            exData[I_TURN_STATE] = 6;
            ui.SetUIActive(eUIKind.Canvas_HelpSelect, true);
            // Androidのバージョンが低い場合エラーページ処理は行わない(削除する)
            if( 23 > Util.GetAndroidSDKVersion()  )
            {
                ui.SetUIChildActive(eUIKind.Canvas_HelpSelect, "Window/Content/HelpSelPermit", false);
            }
            // ----- ハードキー -----
            hardKey.SetGroup(eHardKeyButtonKind.Menu_Config_Help, 0);
            break;
        case UserUI.eButtonUniquType.Menu_DeppSetting:
            ChangeDeepConfig();
            break;
        case UserUI.eButtonUniquType.Menu_Otoiawase:
            // Presses are ignored until SendMailButonWait seconds after the last accepted one;
            // with a wait of 0.3, a press at 10.0 blocks presses until 10.3.
            if( exDataf[F_MAIL_WAIT_TIME] > Time.realtimeSinceStartup )
            {
                break;
            }
            else
            {
                float m_waitTime = 0f;
                Otoiawase.OtoiawaseProc(m_waitTime);
                exDataf[F_MAIL_WAIT_TIME] = Time.realtimeSinceStartup + SendMailButonWait;
            }
            break;
        }
        return true;
    }
    #endregion
    // --------------------
    #region RECOVERY
    /// <summary>
    /// 回復画面ターン
    /// </summary>
    private bool TurnRecovary()
    {
        // Pad mode moves between recovery buttons with left and right and fires the selected one
        // with A; without it only B is read.
        UserUI.eButtonUniquType m_buttonType = ui.GetButtonEventUnique();
        if( hardKey.IsCheckEnable() )
        {
            if( hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down) )
            {
                m_buttonType = UserUI.eButtonUniquType.Back;
            }
            else if( hardKey.GetInputAxis(eHardKeyKind.L_AxisR) )
            {
                hardKey.MoveGroup(1, 0, false);
            }
            else if( hardKey.GetInputAxis(eHardKeyKind.L_AxisL) )
            {
                hardKey.MoveGroup(-1, 0, false);
            }
            else if( hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down) )
            {
                m_buttonType = hardKey.GetGroupButtonType();
            }
        }
        else if( hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down) )
        {
            m_buttonType = UserUI.eButtonUniquType.Back;
        }
        // m_sub stays -1 unless items are consumed; positive values are subtracted through
        // RecovaryProc after the switch.
        int m_sub = -1;
        switch( m_buttonType )
        {
        // A single heal adds I_SINGLE_REC_VALUE to party HP; only the button's interactable state
        // limits its use.
        case UserUI.eButtonUniquType.Menu_Recovary_Signle:
            m_sub = RecovarySingleItemCount;
            dt.SetPartyHp( dt.GetPartyHP() + exData[I_SINGLE_REC_VALUE] );
            break;
        // A full heal needs at least RecovaryAllItemCount items, restores max HP, and returns to
        // the top before RecovaryProc refreshes counts and HP.
        case UserUI.eButtonUniquType.Menu_Recovary_All:
            if( GetRecovaryItem() < RecovaryAllItemCount )
            {
                break;
            }
            m_sub = RecovaryAllItemCount;
            dt.SetPartyHp(dt.GetPartyMaxHP());
            ChangeRecovaryToTop();
            break;
        case UserUI.eButtonUniquType.Back:
            ChangeRecovaryToTop();
            break;
        // The hero-point heal runs through Evt.SetConsumeUI; its callback restores max HP,
        // refreshes through RecovaryProc(0) without consuming items, and sends an analytics event.
        case UserUI.eButtonUniquType.Menu_Recovary_Hero:
            Evt.SetConsumeUI(
                false,
                2,
                RecovaryHeroCount,
                31,
                () =>
                {
                    dt.SetPartyHp(dt.GetPartyMaxHP());
                    RecovaryProc(0);
                    SingletonMonoBehaviour<FbAnalytics>.Instance.AnalyticsSend(5);
                }
                );
            break;

        }

        if( 0 < m_sub )
        {
            RecovaryProc(m_sub);
        }

        return true;
    }
    /// <summary>
    /// 実際の回復処理
    /// </summary>
    /// <param name="_sub">減らす量（単体か全体）</param>
    private void RecovaryProc(int _sub)
    {
        // ----- 回復アイテム減少 -----
        SetRecovaryItem(-_sub);
        // Counts are refreshed on both the recovery window and the top screen, using HP below max
        // as the enabling condition.
        UIRecovaryButtonState(GetRecovaryItem(), dt.GetPartyHP() < dt.GetPartyMaxHP());

        // ----- 体力反映 -----
        UIPlayerSpaceSettingHP();
        UIRecovarySettingHp();
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(eSeNameExtension.GetName(SingletonMonoBehaviour<SeList>.Instance.RecovarySe), 0f);

        // ----- マックスになった場合は回復ターンを抜ける -----
        if( dt.GetPartyHP() >= dt.GetPartyMaxHP() )
        {
            // Once HP reaches max nothing can be healed, so the window closes itself; after a full
            // heal this repeats the return that TurnRecovary already performed.
            ChangeRecovaryToTop();
        }
    }
    /// <summary>
    /// 回復画面からトップへ
    /// </summary>
    private void ChangeRecovaryToTop()
    {
        // Closing recovery re-enables the top buttons, refreshes the held count, and puts the pad
        // on the first top button.
        exData[I_TURN_STATE] = 0;
        ui.SetUIActive(eUIKind.Canvas_Menu_Recovary, false);
        UITopButtonState(true);
        SetRecovaryItemCount(GetRecovaryItem());

        hardKey.SetGroup(eHardKeyButtonKind.Menu_Top_Button,    0);
    }
    #endregion
    // --------------------
    #region STATUS
    /// <summary>
    /// ステータスターン
    /// </summary>
    private bool TurnStatus()
    {
        UserUI.eButtonUniquType m_buttonType = ui.GetButtonEventUnique();
        // ButtonGroup supplies the party slot of the tapped button; in pad mode it is replaced by
        // the selected slot number.
        int m_number = ui.ButtonGroup;
        // ----- ハードキー処理 -----
        #region ステータス
        if( hardKey.IsCheckEnable() )
        {
            if( !hardKey.GetGroupImageSelect() )
            {
                if( hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down) )
                {
                    m_buttonType = UserUI.eButtonUniquType.Back;
                }
                if( hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down) )
                {
                    hardKey.SetGroupImageSelect(true);
                    // A on a portrait enters that slot's button group, Menu_Status_Button_0 plus
                    // the slot, so slot 2 uses Menu_Status_Button_2.
                    hardKey.SetGroup(eHardKeyButtonKind.Menu_Status_Button_0 + hardKey.GetGroupImageNumber(), 0);
                }
                else if( hardKey.GetInputAxis(eHardKeyKind.L_AxisR) )
                {
                    // Portraits form a two-column grid: left and right move by 1 and up and down
                    // by 2.
                    hardKey.MoveGroup(1, 1 , false);
                }
                else if( hardKey.GetInputAxis(eHardKeyKind.L_AxisL) )
                {
                    hardKey.MoveGroup(-1, 1 , false);
                }
                else if( hardKey.GetInputAxis(eHardKeyKind.L_AxisU) )
                {
                    hardKey.MoveGroup(-2, 1 , false);
                }
                else if( hardKey.GetInputAxis(eHardKeyKind.L_AxisD) )
                {
                    hardKey.MoveGroup(2, 1 , false);
                }
            }
            else
            {
                // Inside a slot, B returns to portrait selection, and A saves both groups and
                // fires the selected button with the slot number.
                if( hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down) )
                {
                    hardKey.SetGroupImageSelect(false);
                    hardKey.InitGroupButton();
                }
                if( hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down) )
                {
                    hardKey.SetGroupSave(0);
                    hardKey.SetGroupSave(1);
                    m_buttonType = hardKey.GetGroupButtonType();
                    m_number = hardKey.GetGroupImageNumber();
                }
                else if( hardKey.GetInputAxis(eHardKeyKind.L_AxisU) )
                {
                    hardKey.MoveGroup(-1, 0 , false);
                }
                else if( hardKey.GetInputAxis(eHardKeyKind.L_AxisD) )
                {
                    hardKey.MoveGroup(1, 0 , false);
                }
            }
        }
        else
        {
            if( hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down) )
            {
                m_buttonType = UserUI.eButtonUniquType.Back;
            }
        }
        #endregion
        switch( m_buttonType )
        {
        case UserUI.eButtonUniquType.Menu_Status_At:
        case UserUI.eButtonUniquType.Menu_Status_Df:
            // The equip screen opens only if the character holds a usable weapon (kind 5) or armor
            // (kind 6); otherwise a system message and the cancel sound play and the state stays
            // on status.
            if( !IsCheckEquipItem(
                (m_buttonType != UserUI.eButtonUniquType.Menu_Status_At ? 6 : 5),
                dt.dataParty[m_number]
            ) )
            {
                Evt.SetSystemMessage(false, "没有可以换的装备", true, 0.3f);
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(eSeNameExtension.GetName(SingletonMonoBehaviour<SeList>.Instance.CanselSe), 0f);
                break;
            }
            // Equip state records the character, clears the back-confirmation flag and picks the
            // slot kind before building the screen, since UIStatusSetting and UIEquipSetting read
            // these values.
            exData[I_TURN_STATE] = 4;
            exData[I_EQUIP_CHAR_ID] = dt.dataParty[m_number];
            isEx[IS_EQUIP_CHECK_BACK] = false;
            ui.SetUIActive(eUIKind.Canvas_Menu_Equip, true);
            ui.SetUIActive(eUIKind.Canvas_Menu_Status, false);

            isEx[IS_EQ_AT] = true;
            // 防御側装備
            if( m_buttonType == UserUI.eButtonUniquType.Menu_Status_Df )
            {
                isEx[IS_EQ_AT] = false;
            }
            UIStatusSetting(eUIKind.Canvas_Menu_Equip, m_number, exData[I_EQUIP_CHAR_ID]);
            UIEquipSetting();
            break;
        case UserUI.eButtonUniquType.Menu_Status_Sk:
            // The skill list opens only if the base class's OnSkillList succeeds; the status
            // canvas is hidden afterwards but its pad groups were saved for the return.
            exData[I_SKILL_LIST_ID] = -1;
            exData[I_SKILL_LIST_CHARA_ID] = dt.dataParty[m_number];
            exData[I_SKILL_LIST_CHARA_NUM] = m_number;
            if( !OnSkillList(7, false, exData[I_SKILL_LIST_CHARA_ID], exData[I_SKILL_LIST_CHARA_NUM]) )
            {
                break;
            }
            exData[I_TURN_STATE] = 5;
            ui.SetUIActive(eUIKind.Canvas_Menu_Status, false);
            break;
        case UserUI.eButtonUniquType.Back:
            // Back to top refreshes HP and the recovery count, which may have changed in
            // sub-screens, and restores the top button group on entry 1.
            exData[I_TURN_STATE] = 0;
            ui.SetUIActive(eUIKind.Canvas_Menu_Status, false);
            ui.SetUIActive(eUIKind.Canvas_Menu_Top, true);
            UIPlayerSpaceSettingHP();
            SetRecovaryItemCount(GetRecovaryItem());

            hardKey.SetGroup(eHardKeyButtonKind.Menu_Top_Sel, 0);
            hardKey.SetGroup(eHardKeyButtonKind.Menu_Top_Button,    1);
            break;
        }
        return true;
    }
    /// <summary>
    /// 装備ターン
    /// </summary>
    private bool TurnEquip()
    {
        // The arrow animates every frame the equip screen is open, including while its
        // confirmation popup is shown.
        ArrowAnimation();

        // ----- 改まって選択画面処理 -----
        if( isEx[IS_EQUIP_CHECK_BACK] )
        {
            // While the confirmation popup is shown only its Yes/No answer is processed; Yes
            // returns to status without changing equipment.
            bool m_isYes = false;
            if( ui.IsButtonEventYesNo(ref m_isYes) )
            {
                isEx[IS_EQUIP_CHECK_BACK] = false;
                ui.SetUIChildActive(eUIKind.Canvas_Menu_Equip, "BackCheck", false);
                if( m_isYes )
                {
                    ChangeEquipToStatus();
                }
            }
            return true;
        }

        // ----- Backイベント発生 -----
        {
            // Back leaves the equip screen without changing equipment.
            UserUI.eButtonUniquType m_buttonType = ui.GetButtonEventUnique();
            if( hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down) )
            {
                m_buttonType = UserUI.eButtonUniquType.Back;
            }

            if( m_buttonType == UserUI.eButtonUniquType.Back )
            {
                ChangeEquipToStatus();
                return true;
            }
        }

        // ----- ListButtonイベント発生 -----
        int m_change = ui.GetButtonEventSelect();
        // Touch gives the tapped list entry; in pad mode the highlighted entry is used instead,
        // dropped when it matches the previewed one so it is not previewed again, and A confirms
        // whatever is previewed.
        if( hardKey.IsCheckEnable() )
        {
            m_change = hardKey.GetGroupButtonSelNumber();
            // ----- 現在選択中のアイテムは選択しない -----
            if( exData[I_EQUIP_LIST_ID] == m_change )
            {
                m_change = -1;
            }

            // ----- 指定位置に移動した場合は決定とする -----
            if( hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down) )
            {
                m_change = exData[I_EQUIP_LIST_ID];
            }
        }
        if( 0 > m_change )
        {
            return true;
        }

        // ----- アイテム選択 -----
        if( exData[I_EQUIP_LIST_ID] != m_change )
        {
            // A different entry is previewed first; choosing the previewed entry a second time
            // equips it.
            EquipListSelect(m_change, exData[I_EQUIP_LIST_ID]);
        }
        else
        {
            if( isEx[IS_EQ_AT] )
            {
                // The chosen value is written as-is into the edited slot, column 2 for weapons or
                // 3 for armor, before returning to status.
                dt.dataChara[ exData[I_EQUIP_CHAR_ID] ][ 2 ] = m_change;
            }
            else
            {
                dt.dataChara[ exData[I_EQUIP_CHAR_ID] ][ 3 ] = m_change;
            }
            ChangeEquipToStatus();
            return true;
        }

        return true;
    }
    /// <summary>
    /// 装備変更画面からステータスへ切り替え
    /// </summary>
    private void ChangeEquipToStatus()
    {
        // Status is rebuilt from the updated equipment, and both pad groups saved when the equip
        // button was pressed are restored.
        exData[I_TURN_STATE] = 3;
        UIEquipRelease();
        ui.SetUIActive(eUIKind.Canvas_Menu_Equip, false);
        ui.SetUIActive(eUIKind.Canvas_Menu_Status, true);
        ui.InitButton();
        UIStatusSetting(eUIKind.Canvas_Menu_Status);

        hardKey.ResotreGroupSave(0);
        hardKey.ResotreGroupSave(1);
    }
    /// <summary>
    /// スキルターン
    /// </summary>
    /// <returns></returns>
    private bool TurnSkillList()
    {
        // SelectSkillList from the base class drives the skill list; only its Back result is
        // handled here.
        UserUI.eButtonUniquType m_buttonType = SelectSkillList(
                7,
                false,
                exData[ I_SKILL_LIST_CHARA_ID ],
                false
            );
        switch( m_buttonType )
        {
        case UserUI.eButtonUniquType.Back:
            exData[I_TURN_STATE] = 3;
            ui.SetUIActive(eUIKind.Canvas_Menu_Status, true);
            hardKey.ResotreGroupSave(0);
            hardKey.ResotreGroupSave(1);
            break;
        }
        return true;
    }
    #endregion
    // --------------------
    #region HELP
    /// <summary>
    /// ヘルプセレクトターン
    /// </summary>
    private bool TurnHelpSelect()
    {
        // Back returns to config with the pad on entry 3 of the config buttons; execution then
        // continues to the selection check below.
        UserUI.eButtonUniquType m_buttonType = ui.GetButtonEventUnique();
        if( hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down) )
        {
            m_buttonType = UserUI.eButtonUniquType.Back;
        }
        switch( m_buttonType )
        {
        case UserUI.eButtonUniquType.Back:
            exData[I_TURN_STATE] = 1;
            ui.SetUIActive(eUIKind.Canvas_HelpSelect, false);

            hardKey.SetGroup(eHardKeyButtonKind.Menu_Config_Button,
                3);
            break;
        }
        int m_id = ui.GetButtonEventSelect();
        // ----- ハードキー -----
        if( hardKey.IsCheckEnable() )
        {
            // Help entries form a two-column grid: up and down move by 2, left and right by 1; A
            // saves the group so the help page can restore it.
            if( hardKey.GetInputAxis(eHardKeyKind.L_AxisU) )
            {
                hardKey.MoveGroup(-2, 0, false);
            }
            else if( hardKey.GetInputAxis(eHardKeyKind.L_AxisD) )
            {
                hardKey.MoveGroup(2, 0, false);
            }
            else if( hardKey.GetInputAxis(eHardKeyKind.L_AxisR) )
            {
                hardKey.MoveGroup(1, 0, false);
            }
            else if( hardKey.GetInputAxis(eHardKeyKind.L_AxisL) )
            {
                hardKey.MoveGroup(-1, 0, false);
            }
            else if( hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down) )
            {
                // ----- このターン中は戻りが存在するのでセーブ -----
                hardKey.SetGroupSave(0);
                m_id = hardKey.GetGroupButtonSelNumber();
            }
        }

        // No selection keeps the help list open; otherwise the chosen page id is stored and the
        // page canvas replaces the list.
        if( 0 > m_id )
        {
            return true;
        }
        exData[I_HELP_PAGE] = m_id;

        exData[I_TURN_STATE] = 7;
        ui.SetUIActive(eUIKind.Canvas_HelpPage, true);
        ui.SetUIActive(eUIKind.Canvas_HelpSelect, false);
        LoadHelpPage();

        return true;
    }
    /// <summary>
    /// ヘルプページターン
    /// </summary>
    private bool TurnHelpPage()
    {
        // In pad mode any frame without B scrolls the page by the stick's vertical axis times
        // ScrollSpeedRate.
        UserUI.eButtonUniquType m_buttonType = ui.GetButtonEventUnique();
        if( hardKey.IsCheckEnable() )
        {
            if( hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down) )
            {
                m_buttonType = UserUI.eButtonUniquType.Back;
            }
            else
            {
                hardKey.CreateAxisVector();
                HelpContent.anchoredPosition
                    = new Vector2(HelpContent.anchoredPosition.x,
                        HelpContent.anchoredPosition.y
                            - hardKey.GetAxisVector().y * hardKey.ScrollSpeedRate);
            }
        }
        else if( hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down) )
        {
            m_buttonType = UserUI.eButtonUniquType.Back;
        }
        switch( m_buttonType )
        {
        case UserUI.eButtonUniquType.Back:
            // Back returns to the help list and restores the pad position saved when the page was
            // opened.
            exData[I_TURN_STATE] = 6;
            ui.SetUIActive(eUIKind.Canvas_HelpSelect, true);
            ui.SetUIActive(eUIKind.Canvas_HelpPage, false);

            // ----- ハードキー処理 -----
            hardKey.ResotreGroupSave(0);
            break;
        }
        return true;
    }
    #endregion
    /// <summary>
    /// 深部設定へ
    /// </summary>
    private void ChangeDeepConfig()
    {
        // Deep config replaces config; sliders load the saved map and pad alpha and every button
        // row is lit to its current setting.
        exData[I_TURN_STATE] = 8;
        ui.SetUIActive(eUIKind.Canvas_Menu_Config, false);
        ui.SetUIActive(eUIKind.Canvas_Menu_DeepConfig, true);

        MapSlider.value = dt.SysMapAlpha;
        PadSlider.value = dt.SysPadAlpha;

        SetButtonLight(0, GetDeepConfigSelNumber(0));
        SetButtonLight(1, GetDeepConfigSelNumber(1));
        SetButtonLight(2, GetDeepConfigSelNumber(2));
        SetButtonLight(3, GetDeepConfigSelNumber(3));
        SetButtonLight(4, GetDeepConfigSelNumber(4));
        SetButtonLight(5, GetDeepConfigSelNumber(5));

        // The hard-key row is shown only when a hard key device is present. m_lengthAdd becomes -1
        // when the row ends up hidden (hidden now or already hidden) and 0 when it is visible, so
        // the content height counts only shown rows.
        int m_lengthAdd = 0;
        GameObject m_obj = HKButtonImg[0].transform.parent.parent.gameObject;
        bool m_isCheck = hardKey.IsCheckHardKeyDevice();
        if( m_obj.activeInHierarchy )
        {
            if( !m_isCheck  )
            {
                m_obj.SetActive(false);
                m_lengthAdd--;
            }
        }
        else
        {
            m_lengthAdd--;
            if( m_isCheck )
            {
                m_obj.SetActive(true);
                m_lengthAdd++;
            }
        }


        // Content height is rows times the row pitch; with 8 children, the hard-key row hidden and
        // a pitch of 90, it is 7 times 90, or 630.
        DCScrollContent.sizeDelta = new Vector2(DCScrollContent.sizeDelta.x, DCContentSize * (DCScrollContent.transform.childCount + m_lengthAdd));

        // ----- ハードキー -----
        hardKey.InitGroupButton();
        hardKey.SetGroup(eHardKeyButtonKind.Menu_DConfig_Sel, 0);
    }
    /// <summary>
    /// 現在設定されているボタンを取得
    /// </summary>
    /// <param name="_kind">種類</param>
    private int GetDeepConfigSelNumber(int _kind)
    {
        // Maps each setting to the index of its lit button; boolean settings light button 0 when
        // true, so low FPS on gives 0 and hard keys enabled give 0. Unknown kinds give -1, which
        // lights nothing.
        switch( _kind )
        {
        case 0:
            return dt.SysPadSize;
        case 1:
            return (dt.SysFpsLow ? 0 : 1);
        case 2:
            return dt.SysDirTime;
        case 3:
            return dt.SysTalkTime;
        case 4:
            return (dt.SysFCM ? 0 : 1);
        case 5:
            return (hardKey.IsCheckEnable() ? 0 : 1);
        }
        return -1;
    }
    /// <summary>
    /// ボタン点灯表示設定
    /// </summary>
    private void SetButtonLight(int _kind, int _sel)
    {
        // Lights exactly the button at index _sel; a value outside the array dims every button in
        // the row.
        Image[] m_arrayImg = GetDeepConfigButtonImg(_kind);
        int m_len = m_arrayImg.Length;
        for( int i = 0; i < m_len; i++ )
        {
            if( _sel == i  )
            {
                m_arrayImg[i].color = ButtonSelectLight;
            }
            else
            {
                m_arrayImg[i].color = ButtonOtherLight;
            }
        }
    }
    /// <summary>
    /// ボタン設定画像取得
    /// </summary>
    /// <param name="_kind">画像種類</param>
    private Image[] GetDeepConfigButtonImg(int _kind)
    {
        // Any kind outside 0 to 5 returns null.
        switch( _kind )
        {
        case 0:
            return PadSizeButtonImg;
        case 1:
            return FPSModeButtonImg;
        case 2:
            return DirTimeButtonImg;
        case 3:
            return TalkTimeButtonImg;
        case 4:
            return FCMButtonImg;
        case 5:
            return HKButtonImg;
        }
        return null;
    }
    /// <summary>
    /// 深部設定ターン
    /// </summary>
    private bool TurnDeepConfig()
    {
        // m_number and m_bumber2 stay -1 unless pad editing of a button row supplies the button
        // index and setting kind for the apply step below.
        UserUI.eButtonUniquType m_buttonType = ui.GetButtonEventUnique();
        int m_number = -1;
        int m_bumber2 = -1;

        // ----- ハードキー処理 -----
        #region DeepConfig
        if( hardKey.IsCheckEnable() )
        {
            if( !hardKey.GetGroupImageSelect() )
            {
                if( hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down) )
                {
                    m_buttonType = UserUI.eButtonUniquType.Back;
                }
                else if( hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down) )
                {
                    hardKey.SetGroupImageSelect(true);
                    // Pad rows 0 and 1 are sliders and rows 2 to 7 are button rows, so the setting
                    // kind is the row minus 2, and each row's button group starts on the currently
                    // lit option.
                    int m_number2 = (hardKey.GetGroupImageNumber() - 2);
                    m_number2 = GetDeepConfigSelNumber(m_number2);
                    switch( hardKey.GetGroupImageNumber() )
                    {
                    case 2:
                        hardKey.SetGroup(eHardKeyButtonKind.Menu_DConfig_PadSize, m_number2 );
                        break;
                    case 3:
                        hardKey.SetGroup(eHardKeyButtonKind.Menu_DConfig_FpsMode, m_number2 );
                        break;
                    case 4:
                        hardKey.SetGroup(eHardKeyButtonKind.Menu_DConfig_ChangeDir, m_number2 );
                        break;
                    case 5:
                        hardKey.SetGroup(eHardKeyButtonKind.Menu_DConfig_BattleTalk, m_number2 );
                        break;
                    case 6:
                        hardKey.SetGroup(eHardKeyButtonKind.Menu_DConfig_FCM, m_number2 );
                        break;
                    case 7:
                        hardKey.SetGroup(eHardKeyButtonKind.Menu_DConfig_HK, m_number2 );
                        break;
                    }
                }
                else
                {
                    // ----- 画面位置調整 -----
                    int m_beforeNumber = hardKey.GetGroupImageNumber();
                    bool isMove = false;
                    if( hardKey.GetInputAxis(eHardKeyKind.L_AxisU) )
                    {
                        hardKey.MoveGroup(-1, 1, false);
                        isMove = true;
                    }
                    else if( hardKey.GetInputAxis(eHardKeyKind.L_AxisD) )
                    {
                        hardKey.MoveGroup(1, 1, false);
                        isMove = true;
                    }

                    int m_nowNumber = hardKey.GetGroupImageNumber();
                    // After the focus moves to another row, the content is scrolled so that row
                    // lies inside the view.
                    if( isMove && m_beforeNumber != m_nowNumber )
                    {
                        // Both rectangles are centred on their world positions so their edges can
                        // be compared directly.
                        Rect m_scroll
                            = DCScrollView.rect;
                        m_scroll.center = DCScrollView.position;

                        RectTransform m_rect = hardKey.GetGroupImageRect();
                        Rect m_images = m_rect.rect;
                        m_images.center = m_rect.position;

                        Vector2 m_contentPos = DCScrollContent.anchoredPosition;
                        float m_add = 0f;

                        // Moves the content one row pitch at a time: when the row's bottom is
                        // below the view's, the content is raised; when its top is above the
                        // view's, it is lowered. m_add tracks the total shift so positions do not
                        // need to be read again.
                        while( m_scroll.y > m_images.y + m_add
                            || m_images.y + m_images.height + m_add > m_scroll.y + m_scroll.height )
                        {
                            int value1;
                            if( m_scroll.y > m_images.y + m_add )
                            {
                                value1 = 1;
                            }
                            else
                            {
                                value1 = -1;
                            }

                            DCScrollContent.anchoredPosition
                                = new Vector2(
                                    m_contentPos.x,
                                    DCScrollContent.anchoredPosition.y + DCContentSize * value1
                                );
                            m_add += DCContentSize * value1;
                        }
                    }
                }
            }
            else
            {
                int m_number2 = hardKey.GetGroupImageNumber();
                // Rows 2 and above are button rows edited with left and right; rows 0 and 1 are
                // sliders adjusted by the stick. A or B ends editing.
                bool isHorz = hardKey.GetGroupImageNumber() >= 2;
                if( hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down)
                    || hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down) )
                {
                    hardKey.SetGroupImageSelect(false);
                }
                else if( isHorz )
                {
                    if( hardKey.GetInputAxis(eHardKeyKind.L_AxisR) )
                    {
                        hardKey.MoveGroup(1, 0, false);
                    }
                    else if( hardKey.GetInputAxis(eHardKeyKind.L_AxisL) )
                    {
                        hardKey.MoveGroup(-1, 0, false);
                    }
                    // While a button row is being edited, the highlighted button and its kind are
                    // passed on every frame, so the highlighted option is applied immediately, not
                    // only on A.
                    m_number = hardKey.GetGroupButtonSelNumber();
                    m_bumber2 = m_number2 - 2;
                }
                else
                {
                    hardKey.CreateAxisVector();
                    Vector2 m_vect = hardKey.GetAxisVector();
                    // Slider rows change by the stick's horizontal axis times SliderSpeedRate per
                    // frame, map alpha for row 0 and pad alpha for row 1.
                    float m_value = m_vect.x * hardKey.SliderSpeedRate;
                    switch( m_number2 )
                    {
                    case 0:
                        MapSlider.value += m_value;
                        break;
                    case 1:
                        PadSlider.value += m_value;
                        break;
                    }
                }
            }
        }
        else
        {
            if( hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down) )
            {
                m_buttonType = UserUI.eButtonUniquType.Back;
            }
        }
        #endregion
        switch( m_buttonType )
        {
        case UserUI.eButtonUniquType.Back:
            exData[I_TURN_STATE] = 1;
            ui.SetUIActive(eUIKind.Canvas_Menu_Config, true);
            ui.SetUIActive(eUIKind.Canvas_Menu_DeepConfig, false);

            // Returning to config puts both config pad groups on entry 4.
            hardKey.SetGroup(eHardKeyButtonKind.Menu_Config_Sel,
                4);
            hardKey.SetGroup(eHardKeyButtonKind.Menu_Config_Button,
                4);
            break;
        }

        // --------------------
        #region DeepConfig
        int m_id = ui.GetButtonEventSelect();
        // A pad-selected button takes priority over a tapped one; with neither, nothing is
        // applied.
        if( 0 <= m_number )
        {
            m_id = m_number;
        }
        if( 0 > m_id )
        {
            return true;
        }

        // ----- 押されたものを確認 -----
        int m_kind = ui.ButtonGroup;
        // The setting kind comes from ButtonGroup for taps and from the edited row for pad input.
        if( -1 != m_bumber2 )
        {
            m_kind = m_bumber2;
        }
        // ----- 点灯設定 -----
        SetButtonLight(m_kind, m_id);

        switch( m_kind )
        {
        case 0:
            dt.SysPadSize = m_id;
            break;
        case 1:
            // Choosing button 0 turns low FPS on and button 1 turns it off; the change is applied
            // through UpdateFpsLow right away. SysFCM follows the same 0-means-on rule.
            dt.SysFpsLow = ((m_id == 0) ? true : false);
            dt.UpdateFpsLow();
            break;
        case 2:
            dt.SysDirTime = m_id;
            break;
        case 3:
            dt.SysTalkTime = m_id;
            break;
        case 4:
            dt.SysFCM = ((m_id == 0) ? true : false);
            dt.UpdateSysFCM();
            break;
        case 5:
            // ----- ハードキー対応切り替え -----
            bool isOldKey = hardKey.IsProc;
            bool isNewKey = ((m_id == 0) ? true : false);
            // Enabling hard keys sets IsProc before selecting the hard-key row, entry 7, so the
            // group is built with processing on; disabling clears all groups first. IsProc is
            // written in every case.
            if( isOldKey != isNewKey  )
            {
                if( isNewKey  )
                {
                    hardKey.IsProc = isNewKey;
                    hardKey.SetGroup(eHardKeyButtonKind.Menu_DConfig_Sel, 7);
                }
                else
                {
                    hardKey.InitGroup();
                }
            }
            hardKey.IsProc = isNewKey;
            break;
        }
        #endregion
        return true;
    }
    /// <summary>
    /// ヘルプページロード
    /// </summary>
    private void LoadHelpPage()
    {
        // The previous page is destroyed and the viewport children are detached at once, since
        // Destroy only removes objects at the end of the frame and the new page is added this
        // frame.
        int m_number = exData[I_HELP_PAGE];
        HelpContent = null;
        foreach( Transform m_child in HelpPageViewport )
        {
            Destroy(m_child.gameObject);
        }
        HelpPageViewport.DetachChildren();
        // ----- ページタイトル設定 -----
        HelpPageTitle.text = HelpTitle[m_number];

        // ----- 高さ計算 -----
        float m_height = 0f;
        // Each page is a fresh instance of its prefab under the viewport, referenced from
        // HelpContent.
        HelpContent = (RectTransform)(Instantiate(HelpPageContent[m_number], HelpPageViewport).transform);
        Text[] m_arrayText = HelpContent.gameObject.GetComponentsInChildren<Text>();
        if( null != m_arrayText  )
        {
            int m_length = m_arrayText.Length;
            for( int i = 0; i < m_arrayText.Length; i++ )
            {
                m_arrayText[i].rectTransform.sizeDelta
                    = new Vector2(m_arrayText[i].preferredWidth, m_arrayText[i].preferredHeight);
                // Each text is resized to its preferred size, and the content height becomes the
                // largest distance from the top to a text's bottom; a text at y -40 with height 60
                // gives 100.
                m_height = Mathf.Max(m_height, Mathf.Abs(m_arrayText[i].rectTransform.anchoredPosition.y - m_arrayText[i].rectTransform.sizeDelta.y));
            }
        }

        // The scroll view is pointed at the new page before its height is set, so scrolling uses
        // the new content.
        HelpPageScroll.content = HelpContent;
        HelpContent.sizeDelta = new Vector2(HelpContent.sizeDelta.x, m_height);
    }
}
