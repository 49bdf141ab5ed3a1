/*
 * Runs a turn-based battle as a per-frame state machine. Update switches on exData[I_TURN_STATE]
 * and keeps calling handlers until one returns true. A handler moves on through
 * SetChangeTurnTimeWait, which sets the next state and a delay taken from nextActionWait.
 * CheckTurnTimeWait then reports waiting, one first-run frame, and running. Each action passes
 * through offensive talk (35), effects with HP animation (36) and defensive talk (37), and then
 * the end-of-turn chains hand over to the other side. State lives in base-class arrays indexed by
 * the constants below, with side 0 the party and side 1 the enemy; stats and tables come from dt.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class BattleScene : BaseScene
{
	#region EX_TABLE

	/// <summary>
	/// Index constants into the base-class exData array. Init clears exData up to this length, and
	/// the same value is passed to InitEx, so it must stay above every I_ index below (the highest
	/// is 50). Adding a slot means raising it.
	/// </summary>
	private const int EX_INT_LEN = 51;
	private const int I_TURN_STATE = 0;
	/// <summary>
	/// Per-hit damages of one attack. SettingAttack, RunDamage and TalkWaitingSetEffect address
	/// them as I_DAMAGE_0 + hit number, so these slots must stay consecutive.
	/// </summary>
	private const int I_DAMAGE_0 = 1;
	private const int I_DAMAGE_1 = 2;
	private const int I_DAMAGE_2 = 3;
	private const int I_ATTACK_COUNT = 4;
	private const int I_INPUT_COMMAND_KIND = 5;
	private const int I_TOTAL_DAMAGE = 6;
	private const int I_PREV_HP = 7;
	/// <summary>
	/// RunSkillDamage reads I_PREV_HP + p, with p 0 for the user's side and 1 for the opposing
	/// side, so I_PREV_HP_EN must directly follow I_PREV_HP.
	/// </summary>
	private const int I_PREV_HP_EN = 8;
	private const int I_AB_ST_COUNT = 9;
	private const int I_PLAYER_KIND = 10;
	private const int I_DAMAGE_KIND = 11;
	private const int I_EFFECT_COUNT = 12;
	private const int I_EN_ACTION_KIND = 13;
	private const int I_PREV_EF_ACTION = 14;
	private const int I_USE_ITEM_ID = 15;
	/// <summary>
	/// Skill results after CalcSkillDamage has netted them: damage and recovery for the user's
	/// side, then for the opposing side. A value of -1 means none.
	/// </summary>
	private const int I_SK_SELF_DA = 16;
	private const int I_SK_SELF_RE = 17;
	private const int I_SK_ENEMY_DA = 18;
	private const int I_SK_ENEMY_RE = 19;
	private const int I_USE_SKILL_ID = 20;
	private const int I_USE_SKILL_CHARA = 21;
	private const int I_EV_BT_SK_TYPE = 22;
	private const int I_EV_BT_SK_CHAR_ID = 23;
	private const int I_EV_BT_SK_ID = 24;
	/// <summary>
	/// Effect index of the skill-ready marker for party slots 0 to 3, read as I_SKILL_READY_EFF_0 +
	/// slot. A value of -1 means no marker is shown, so the four slots must stay consecutive.
	/// </summary>
	private const int I_PREV_EV_TURN = 25;
	private const int I_TALK_SKILL_ID = 26;
	private const int I_PLAY_EFF_VIEW_LIST = 27;
	private const int I_CMD_TAP_WAIT_EFF_VIEW_ID = 28;
	private const int I_CMD_TAP_END_EFF_VIEW_ID = 29;
	private const int I_TALK_PREV_ACTION = 30;
	private const int I_TALK_CHAR_ID = 31;
	private const int I_BT_NUM_VIEW_ID = 32;
	private const int I_EN_AC_PATTRN = 33;
	private const int I_EN_AC_COUNT = 34;
	private const int I_WIN_GET_EXP = 35;
	private const int I_SKILL_SEL_NUM_CHAR = 36;
	private const int I_SKILL_READY_EFF_0 = 37;
	private const int I_SKILL_READY_EFF_1 = 38;
	private const int I_SKILL_READY_EFF_2 = 39;
	private const int I_SKILL_READY_EFF_3 = 40;
	private const int I_ITEM_LIST_ID = 41;
	private const int I_SKILL_LIST_ID = 42;
	private const int I_STEAL_ID = 43;
	private const int I_STEAL_COUNT = 44;
	private const int I_CHANGE_SCENE_KIND = 45;
	private const int I_LOSE_EFF_0 = 46;
	private const int I_LOSE_EFF_1 = 47;
	private const int I_FLASH_IMAGE_KIND = 48;
	private const int I_LOSE_CHECK_KIND = 49;
	private const int I_SKILL_MISS_SIDE = 50;

	/// <summary>
	/// Timers kept in exDataf. F_DAMAGE_TIME_EN must follow F_DAMAGE_TIME because RunSkillDamage
	/// adds the side offset p to it.
	/// </summary>
	private const int EX_FLOAT_LEN = 11;
	private const int F_RUN_INIT_WAIT_TIME = 0;
	private const int F_EF_INTERVAL_TIME = 1;
	private const int F_DAMAGE_TIME = 2;
	private const int F_DAMAGE_TIME_EN = 3;
	private const int F_PREV_HP_IMAGE_W = 4;
	private const int F_EXP_TIME = 5;
	private const int F_EXP_TIME_PREV = 6;
	private const int F_AUTO_SKIP_TIME = 7;
	private const int F_TALK_SKIP_TIME = 8;
	private const int F_LOSE_EFF_WAIT_TIME = 9;
	private const int F_FLASH_IMAGE_TIME = 10;

	/// <summary>
	/// Flags kept in isEx. The length 37 covers indices 0 to 36, and Init resets all of them to
	/// false.
	/// </summary>
	private const int EX_IS_LEN = 37;
	private const int IS_RUN_INIT = 0;
	private const int IS_INIT_ENEMY_APPEAR = 1;
	private const int IS_COMBO = 2;
	private const int IS_RUN_EF = 3;
	private const int IS_SK_HIT = 4;
	private const int IS_TALK_MISS = 5;
	private const int IS_AUTO_BATTLE = 6;
	private const int IS_EV_BT_SK = 7;
	private const int IS_PREV_EV = 8;
	private const int IS_WIN_EXP_END_0 = 9;
	private const int IS_WIN_EXP_END_1 = 10;
	private const int IS_WIN_EXP_END_2 = 11;
	private const int IS_WIN_EXP_END_3 = 12;
	private const int IS_CMD_CHANGE_AC = 13;
	private const int IS_CMD_CHANGE_CN = 14;
	private const int IS_DAMAGE_NUM_VIEW = 15;
	private const int IS_TURN_END_CMD_MOVE = 16;
	private const int IS_EV_BT_AT_TALK = 17;
	private const int IS_EV_BT_DF_TALK = 18;
	private const int IS_CHANGE_PLAYER_PARENT = 19;
	private const int IS_TURN_SKIP = 20;
	private const int IS_STEAL = 21;
	private const int IS_CHANGE_FIELD = 22;
	private const int IS_CHANGE_TITLE = 23;
	private const int IS_LOADING = 24;
	private const int IS_FLASH_IMAGE_PROC = 25;
	private const int IS_LOSE_CHECK = 26;
	private const int IS_RELOAD_SCENE = 27;
	private const int IS_HERO_ON = 28;
	private const int IS_ON_EFF_WIN_PREV = 29;
	private const int IS_ON_EFF_WIN_AFTER = 30;
	private const int IS_CAN_INPUT_AUTO = 31;
	private const int IS_BAD_STATE_DEAD = 33;
	private const int IS_SKILL_MISS = 34;
	private const int IS_WIN = 35;
	private const int IS_LOSE = 36;

	/// <summary>
	/// exStr slots that dt.GetResultItem fills with the two item texts passed to the result window.
	/// </summary>
	private const int EX_STR_LEN = 2;
	private const int STR_GET_ITEM_0 = 0;
	private const int STR_GET_ITEM_1 = 1;
	#endregion

	#region gameObject

	[SerializeField] private GameObject
		gaugeNumPrefab = null;

	[SerializeField] private GameObject
		stateIconPrefab = null;

	[SerializeField] private Sprite[]
		stateIconNumSprite;

	/// <summary>
	/// GetNumberSprite picks one of these arrays by kind (0 normal, 1 heal, 2 critical, 3 element,
	/// 4 miss) and indexes it with the value it is given.
	/// </summary>
	[Header("-----Number Sprite -----")]
	[SerializeField] private Sprite[]
		normalNumSprite = null;

	[SerializeField] private Sprite[]
		healNumSprite = null;

	[SerializeField] private Sprite[]
		criticalNumSprite = null;

	[SerializeField] private Sprite[]
		elementNumSprite = null;

	[SerializeField] private Sprite[]
		missNumSprite = null;

	public GameObject GaugeNumPrefab { get { return this.gaugeNumPrefab; } }

	public GameObject StateIconPrefab { get { return this.stateIconPrefab; } }

	public Sprite[] StateIconNumSprite { get { return this.stateIconNumSprite; } }

	public Sprite[] NormalNumSprite { get { return this.normalNumSprite; } }

	public Sprite[] HealNumSprite { get { return this.healNumSprite; } }

	public Sprite[] CriticalNumSprite { get { return this.criticalNumSprite; } }

	public Sprite[] ElementNumSprite { get { return this.elementNumSprite; } }

	public Sprite[] MissNumSprite { get { return this.missNumSprite; } }


	private Image
		playerHpImage;

	private Image
		playerHpDamageImage;

	private Image
		enemyHpImage;

	private Image
		enemyHpDamageImage;

	private Text
	___autoButtonText;

	/// <summary>
	/// Looked up by path on first use and cached. The other UI accessors in this class follow the
	/// same lazy pattern, so each path lookup runs only until it returns a non-null object.
	/// </summary>
	private Text AutoButtonText
	{
		get
		{
			if (this.___autoButtonText == null)
			{
				this.___autoButtonText = this.ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Battle_Command, "AutoButton/Text");
			}
			return this.___autoButtonText;
		}
	}

	#endregion


	#region talk_data

	/// <summary>
	/// Character or enemy ID whose talk event is being read. GetTalkEventData sets it before
	/// running the event, and SetTalkData files the lines it reads under this ID.
	/// </summary>
	private int TalkEventID
	{
		get;
		set;
	}



	/// <summary>
	/// Talk tables built by CreateTalkData, with one row per party member or enemy. The ID arrays
	/// map rows to IDs, where -1 marks a free row, and the TALK_ constants give the line columns.
	/// </summary>
	private int[] playerTalkID;
	private int[] enemyTalkID;
	private string[,] playerTalkAT;
	private string[,] playerTalkDF;
	private string[,] enemyTalkAT;
	private string[,] enemyTalkDF;

	/// <summary>
	/// Column indices of the offensive tables. TalkWindowShowInitProc reads AT for a plain attack,
	/// CR after a critical, GU for a guard and ES for an escape. The party table has four columns
	/// and the enemy table three, so only the party has an escape line.
	/// </summary>
	private const int TALK_AT_AT = 0;
	private const int TALK_AT_CR = 1;
	private const int TALK_AT_GU = 2;
	private const int TALK_AT_ES = 3;
	private const int TALK_AT_P_LENGTH = 4;
	private const int TALK_AT_E_LENGTH = 3;

	/// <summary>
	/// Column indices of the defensive tables. Column 0 is a plain hit, GU a hit while guarding,
	/// and CR a hit by a critical. Column 4 (RE) serves skills of effect type 2 to 4, and DF is the
	/// line after guarding. ES (6) exists only in the enemy table, where it is used for an escape.
	/// </summary>
	private const int TALK_DF_AT = 0;
	private const int TALK_DF_GU = 1;
	private const int TALK_DF_CR = 2;
	private const int TALK_DF_EL = 3;
	private const int TALK_DF_RE = 4;
	private const int TALK_DF_DF = 5;
	private const int TALK_DF_ES = 6;
	private const int TALK_DF_P_LENGTH = 6;
	private const int TALK_DF_E_LENGTH = 7;

	/// <summary>
	/// Per row, an index into dt.skillExTalkData. It is read at the end of each talk event and used
	/// for the defender's line when a skill's effect type is 7.
	/// </summary>
	private int[] playerExNum;
	private int[] enemyExNum;
	#endregion


	/// <summary>
	/// Lazily cached singletons. Each getter fetches the instance on first use and keeps it for the
	/// life of the scene.
	/// </summary>
	UIManager ___ui;
	private UIManager ui
	{
		get
		{
			if (this.___ui == null)
			{
				this.___ui = SingletonMonoBehaviour<UIManager>.Instance;
			}
			return this.___ui;
		}
	}
	OriginalGameData ___dt;
	private OriginalGameData dt
	{
		get
		{
			if (this.___dt == null)
			{
				this.___dt = SingletonMonoBehaviour<OriginalGameData>.Instance;
			}
			return this.___dt;
		}
	}
	DebugController ___debug;
	private DebugController debug
	{
		get
		{
			if (this.___debug == null)
			{
				this.___debug = SingletonMonoBehaviour<DebugController>.Instance;
			}
			return this.___debug;
		}
	}




	#region command_move

	[SerializeField, Range(0f, 5f),Tooltip("最初に敵がフェードインする速度を設定してください。")] private float
		enemyFadeInSpeed = 0.5f;

	/// <summary>
	/// Per-step delays in seconds, indexed by the NE_AC_WAIT_ constants; the tooltip names the step
	/// for each index. SetChangeTurnTimeWait multiplies the value by the debug wait rate, so every
	/// index that is used needs an entry.
	/// </summary>
	[Tooltip("次の行動までの待機時間を設定してください。"
		           + "\n0:敵が出現した後にコメントを出すまで"
		           + "\n1:コマンド入力まで"
		           + "\n2:コマンド入力後"
		           + "\n3:ダメージ処理まで"
		           + "\n4:敵のターン開始まで"
		           + "\n5:敵のアクションまで"
		           + "\n6:プレイヤーのターン開始まで"
		           + "\n7:リジェネ処理まで"
		           + "\n8:行動不能処理まで"
		           + "\n9:状態異常ダメージ処理まで"
		           + "\n10:勝利後に敵が消えるまで"
		           + "\n11:勝利後にUIを出すまで"
		           + "\n12:敗北後にUIを出すまで"
		           + "\n13:敗北後の入力"
		           + "\n14:逃亡確認まで"
		           + "\n15:逃亡成功まで"
		           + "\n16:逃亡失敗まで"
		           + "\n17:アイテム設定まで"
		           + "\n18:アイテム計算まで"
		           + "\n19:スキル設定まで"
		           + "\n20:スキル計算まで"
		           + "\n21:UI表示まで"
		           + "\n22:コマンド後のタップ待ちまで"
		           + "\n23:コマンド後のタップ待ちからコマンド入力に戻るまで"
		           + "\n24:コマンド後のタップ待ち終了まで"
		           + "\n25:攻撃側の会話まで"
		           + "\n26:エフェクト表示まで"
		           + "\n27:防御側の会話まで"
		           + "\n28:敵反撃コメントまで")]
	[SerializeField] private float[]
		nextActionWait = new float[] { 0.8f, 0.8f, 0.3f, 0.2f, 0.5f, 0.8f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.3f, 0.3f, 0.3f, 0.05f, 0.2f, 0.05f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f };

		//敵のダメージ表示、行動表示の時間を設定してください。
	[SerializeField, Range(0f, 3f),Tooltip("ダメージ処理の時間を設定してください。")] private float
		damageTime = 1.5f;

	//プレイヤーのコマンドが移動する速度を指定してください
	[SerializeField] private float
		windowInSpeed = 20f;

	/// <summary>
	/// Distance the Group1 and Group3 command panels move per frame in ChangeCommandButtonPosition.
	/// Unlike windowInSpeed it is not multiplied by Time.deltaTime, so the slide takes a fixed
	/// number of frames.
	/// </summary>
	[SerializeField] private float
		commandChangeSpeed = 40f;

	//勝利時、敵が消えるまで
	[SerializeField, Range(0f, 3f),Tooltip("勝利時に、敵がフェードアウトする時間を設定してください。")] private float
		winEnemyFadeOutTime = 0.8f;

	//敗北時、ゲームオーバー画面遷移まで
	[Tooltip("敗北時に、GameOver画面がフェードインする時間を設定してください。")]
	[SerializeField, Range(0f, 3f)] private float
		loseUIFadeInTime = 0.5f;


	public float EnemyFadeInSpeed { get { return this.enemyFadeInSpeed; }set{this.enemyFadeInSpeed = value;} }

	public float DamageTime { get { return this.damageTime; }set{this.damageTime = value;} }

	public float WinEnemyFadeOutTime { get { return this.winEnemyFadeOutTime; } set { this.winEnemyFadeOutTime = value; } }

	public float LoseUIFadeInTime { get { return this.loseUIFadeInTime; } set { this.loseUIFadeInTime = value; } }

	/// <summary>
	/// Per-frame slide step for the battle windows: windowInSpeed units per second times the debug
	/// speed. For example, 20 × 1 × 0.016 s gives about 0.32 units per frame at 60 fps.
	/// </summary>
	public float WindowInSpeed { get { return this.windowInSpeed * this.debug.DebugBattleSpeed * Time.deltaTime; } set{this.windowInSpeed = value;} }

	public float CommandChangeSpeed { get { return this.commandChangeSpeed * this.debug.DebugBattleSpeed; } set{this.commandChangeSpeed = value;} }

	public float TalkIconSize { get { return this.talkIconSize; }set{this.talkIconSize = value;} }
	#endregion


	#region window_ui

	[SerializeField] private float
		talkIconSize = 64f;

	#endregion
	#region window_in


	/// <summary>
	/// Full width of the party HP bar, the 100% reference for SetHPImage. It is cached once it
	/// reads non-zero, so while the layout still reports zero it is read again on each call.
	/// </summary>
	private Vector2 playerHpImageSize = Vector2.zero;
	private Vector2 PlayerHpImageSize { get { if (this.playerHpImageSize == Vector2.zero) { this.playerHpImageSize = this.ui.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_Battle_PlayerState, HP_IMAGE_SIZE).sizeDelta; } return this.playerHpImageSize; } }

	private Image PlayerHpImage { get { if (this.playerHpImage == null) { this.playerHpImage = this.ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Battle_PlayerState, HP_IMAGE_NAME); } return this.playerHpImage; } }

	private Image PlayerHpDamageImage { get { if (this.playerHpDamageImage == null) { this.playerHpDamageImage = this.ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Battle_PlayerState, HP_DAMAGE_IMAGE_NAME); } return this.playerHpDamageImage; } }



	/// <summary>
	/// RectTransforms of party image slots 0 to 3, looked up on first request through the current
	/// player canvas and path.
	/// </summary>
	RectTransform[] RectPlayer = new RectTransform[4];
	RectTransform GetRectPlayer(int _index)
	{
		if (this.RectPlayer[_index] == null)
		{
			this.RectPlayer[_index] = this.ui.GetUIChild<RectTransform>(this.GetPlayerUIKind(), GetPlayerPath(_index));
		}

		return this.RectPlayer[_index];
	}
	#endregion
	#region command

	/// <summary>
	/// Full width of the enemy HP bar, cached the same way as PlayerHpImageSize.
	/// </summary>
	Vector2 enemyrHpImageSize = Vector2.zero;
	Vector2 EnemyHpImageSize { get { if (this.enemyrHpImageSize == Vector2.zero) { this.enemyrHpImageSize = this.ui.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_Battle_EnemyState, HP_IMAGE_SIZE).sizeDelta; } return this.enemyrHpImageSize; } }

	private Image EnemyHpImage { get { if (this.enemyHpImage == null) { this.enemyHpImage = this.ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Battle_EnemyState, HP_IMAGE_NAME); } return this.enemyHpImage; } }

	private Image EnemyHpDamageImage { get { if (this.enemyHpDamageImage == null) { this.enemyHpDamageImage = this.ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Battle_EnemyState, HP_DAMAGE_IMAGE_NAME); } return this.enemyHpDamageImage; } }



	/// <summary>
	/// Child paths shared by the player and enemy state canvases. BarFront is the current-HP bar,
	/// and BarDamage, its child, is the strip that shows HP just lost while the bar animates.
	/// </summary>
	const string
	HP_TEXT_NAME = "Group1/HitPointNumber",
	HP_IMAGE_SIZE = "Group1/BarBack/BarRect",
	HP_IMAGE_NAME = "Group1/BarBack/BarRect/BarFront",
	HP_DAMAGE_IMAGE_NAME = "Group1/BarBack/BarRect/BarFront/BarDamage";
	#endregion
	#region damage
	/// <summary>
	/// Results of CheckTurnTimeWait: still waiting, already running, or the single first frame
	/// after the wait ends. Handlers use that first frame for one-time setup.
	/// </summary>
	private const int WAIT_KIND_WAIT = 0;
	private const int WAIT_KIND_RUN = 1;
	private const int WAIT_KIND_RUN_INIT = 2;

	/// <summary>
	/// Images tinted by the hit flash: party images for kind 0 and enemy images for kind 1.
	/// FlashColor's RGB follows FlashCurve and its alpha stays 1.
	/// </summary>
	Image[] FlashImagePlayer;
	Image[] FlashImageEnemy;
	Color FlashColor = new Color();

	/// <summary>
	/// Length of a flash in seconds. FlashImageProc advances its progress by deltaTime / FlashTime,
	/// so 0.5 runs the curve from 0 to 1 in half a second.
	/// </summary>
	[Header("----- Flash Image -----")]
	[SerializeField] private float
		FlashTime = 0.5f;

	[SerializeField] private AnimationCurve
		FlashCurve = new AnimationCurve();
	#endregion
	#region command_start

	/// <summary>
	/// An escape succeeds when Random.Range(0, 100), an integer from 0 to 99, is below this value,
	/// so 80 of the 100 possible rolls succeed.
	/// </summary>
	const int ESCAPE_SUCCESS_RATE = 80;
	const string ESCAPE_PATH = "Image/Text";
	const string ESCAPE_TEXT_CHECK = "敵から逃げますか？";
	const string ESCAPE_TEXT_SUCCESS = "逃げ切った！";
	const string ESCAPE_TEXT_FAILURE = "逃げ切れなかった！";

	/// <summary>
	/// Effect indices created for the tap wait after a command. CommandTapWait requests their
	/// destruction on both cancel and tap.
	/// </summary>
	private List<int> TapWaitEffIndexList = new List<int>();
	#endregion
	#region battle_win

	int _______debugCount = 0;
	#endregion
	#region lose
	/// <summary>
	/// Seconds OnLoseInput lets pass while the second lose effect is not showing before it plays
	/// that effect and removes the first.
	/// </summary>
	[SerializeField] private float LoseEffectWaitTime = 1f;

	/// <summary>
	/// Costs passed to Evt.SetConsumeUI for the hero button in battle, for reviving after a loss,
	/// and for the hero bonus on the result screen.
	/// </summary>
	[Header("----- Hero -----")]
	[SerializeField] private int BattleHeroCount = 1;
	[SerializeField] private int RivivalHeroCount = 1;
	[SerializeField] private int ResultHeroCount = 1;
	#endregion
	#region effect_on_win_end

	/// <summary>
	/// Queue of comments shown after an action. OnEffWindList holds the comment kind read by
	/// GetOnEffWinComment and OnEffTargList the side (0 the party, otherwise the enemy). Entries
	/// are always added and removed in pairs, so the two lists stay aligned.
	/// </summary>
	List<int> OnEffWindList = new List<int>();
	List<int> OnEffTargList = new List<int>();
	#endregion
	#region skill_mess

	/// <summary>
	/// Lazily cached parts of the battle talk window. BTTalkWindow runs the show and hide
	/// animation, and BTTalkRect is the same object moved when a defensive line shakes the window.
	/// </summary>
	Text ___btTalkNameText;

	Text BTTalkNameText
	{
		get
		{
			if (this.___btTalkNameText == null)
			{
				this.___btTalkNameText = this.ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Battle_Talk, "Window/Name");
			}
			return this.___btTalkNameText;
		}
	}
	Text ___btTalkText;

	Text BTTalkText
	{
		get
		{
			if (this.___btTalkText == null)
			{
				this.___btTalkText = this.ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Battle_Talk, "Window/Text");
			}
			return this.___btTalkText;
		}
	}
	Image ___btTalkIconImage;

	Image BTTalkIconImage
	{
		get
		{
			if (this.___btTalkIconImage == null)
			{
				this.___btTalkIconImage = this.ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Battle_Talk, "Window/Icon");
			}
			return this.___btTalkIconImage;
		}
	}
	ShowScaleChangeUI ___btTalkWindow;

	ShowScaleChangeUI BTTalkWindow
	{
		get
		{
			if (this.___btTalkWindow == null)
			{
				this.___btTalkWindow = this.ui.GetUIChild<ShowScaleChangeUI>(UserUI.eUIKind.Canvas_Battle_Talk, "Window/WindowMain");
			}
			return this.___btTalkWindow;
		}
	}
	RectTransform ___btTalkRect;

	RectTransform BTTalkRect
	{
		get
		{
			if (this.___btTalkRect == null)
			{
				this.___btTalkRect = this.ui.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_Battle_Talk, "Window/WindowMain");
			}
			return this.___btTalkRect;
		}
	}

	/// <summary>
	/// Comment window used for the enemy appearance text, the counterattack text and the queued
	/// effect comments.
	/// </summary>
	Text ___commentMessage;

	Text CommentMessage
	{
		get
		{
			if (this.___commentMessage == null)
			{
				this.___commentMessage = this.ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Battle_Comment, "Window/Message");
			}
			return this.___commentMessage;
		}
	}
	ShowScaleChangeUI ___commentWindow;

	ShowScaleChangeUI CommentWindow
	{
		get
		{
			if (this.___commentWindow == null)
			{
				this.___commentWindow = this.ui.GetUIChild<ShowScaleChangeUI>(UserUI.eUIKind.Canvas_Battle_Comment, "Window");
			}
			return this.___commentWindow;
		}
	}

	/// <summary>
	/// Digit displays for the current and maximum HP of each side, written through CreateHPNumber.
	/// </summary>
	GaugeNumberCreator ___playerNowHpCtrl;
	GaugeNumberCreator PlayerNowHpCtrl
	{
		get
		{
			if (this.___playerNowHpCtrl == null)
			{
				this.___playerNowHpCtrl = this.ui.GetUIChild<GaugeNumberCreator>(UserUI.eUIKind.Canvas_Battle_PlayerState, HP_TEXT_NAME); 
			}

			return this.___playerNowHpCtrl;
		}
	}

	GaugeNumberCreator ___playerMaxHpCtrl;
	GaugeNumberCreator PlayerMaxHpCtrl
	{
		get
		{
			if (this.___playerMaxHpCtrl == null)
			{
				this.___playerMaxHpCtrl = this.ui.GetUIChild<GaugeNumberCreator>(UserUI.eUIKind.Canvas_Battle_PlayerState, "Group1/HitPointNumberMax"); 
			}

			return this.___playerMaxHpCtrl;
		}
	}

	GaugeNumberCreator ___enemyNowHpCtrl;
	GaugeNumberCreator EnemyNowHpCtrl
	{
		get
		{
			if (this.___enemyNowHpCtrl == null)
			{
				this.___enemyNowHpCtrl = this.ui.GetUIChild<GaugeNumberCreator>(UserUI.eUIKind.Canvas_Battle_EnemyState, HP_TEXT_NAME); 
			}

			return this.___enemyNowHpCtrl;
		}
	}

	GaugeNumberCreator ___enemyMaxHpCtrl;
	GaugeNumberCreator EnemyMaxHpCtrl
	{
		get
		{
			if (this.___enemyMaxHpCtrl == null)
			{
				this.___enemyMaxHpCtrl = this.ui.GetUIChild<GaugeNumberCreator>(UserUI.eUIKind.Canvas_Battle_EnemyState, "Group1/HitPointNumberMax"); 
			}

			return this.___enemyMaxHpCtrl;
		}
	}

	/// <summary>
	/// Performs the same steps as the hero button callback in InputCommand: sets
	/// dt.HRP_NextCritical, marks the hero button used, disables it and sends analytics event 3.
	/// </summary>
	void pz()
	{
		this.HRP_NextCritical();	
		this.isEx[IS_HERO_ON] = true;
		this.HeroPointButton.interactable = false;
		SingletonMonoBehaviour<FbAnalytics>.Instance.AnalyticsSend(3, -1, true);
	}

	HardKeyManager ___hardKey;
	HardKeyManager hardKey
	{
		get
		{
			if (this.___hardKey == null)
			{
				this.___hardKey = SingletonMonoBehaviour<HardKeyManager>.Instance;
			}

			return this.___hardKey;
		}
	}

	/// <summary>
	/// The hero button inside the command canvas. SetInputButtonActive leaves it alone while
	/// IS_HERO_ON is set.
	/// </summary>
	Button ___heroPointButton;
	Button HeroPointButton
	{
		get
		{
			if (this.___heroPointButton == null)
			{
				this.___heroPointButton = this.ui.GetUIChild<Button>(UserUI.eUIKind.Canvas_Battle_Command, "Group4/Hero");
			}

			return this.___heroPointButton;
		}
	}

	#endregion

	#region init

	/// <summary>
	/// Order matters. base.Init runs first, InitEx then allocates the extension arrays with this
	/// class's lengths, and only after that can Init write into them.
	/// </summary>
	private void Awake()
	{
		base.Init();
		this.InitEx(EX_INT_LEN, EX_FLOAT_LEN, EX_STR_LEN, EX_IS_LEN);
		this.Init();
	}

	/// <summary>
	/// 拡張データの初期化
	/// </summary>
	private void Init()
	{
		// Clears every int, float and flag slot. This also puts I_TURN_STATE at 0, the EnemyAppear
		// state, which starts the state machine from the top.
		for (int i = 0; i < EX_INT_LEN; ++i)
		{
			this.exData[i] = 0;
		}

		for (int i = 0; i < EX_FLOAT_LEN; ++i)
		{
			this.exDataf[i] = 0f;
		}

		for (int i = 0; i < EX_IS_LEN; ++i)
		{
			this.isEx[i] = false;
		}

		this.exData[I_TURN_STATE] = 0;
		// -1 marks "no skill-ready marker". InputCommand creates a marker only for slots that
		// still hold -1, so 0 cannot serve as the empty value.
		this.exData[I_SKILL_READY_EFF_0] = -1;
		this.exData[I_SKILL_READY_EFF_1] = -1;
		this.exData[I_SKILL_READY_EFF_2] = -1;
		this.exData[I_SKILL_READY_EFF_3] = -1;

		// Also drops any reserved event skill and talk lines.
		this.BattleEventDataInit();
	}

	/// <summary>
	/// SetEnemyImage creates the enemy images that FlashImageInit later enumerates, so image setup
	/// has to run before the flash setup.
	/// </summary>
	private void Start()
	{
		base.Start();

		this.dt.SetAllBattleDataInit();
		this.SetPlayerImage();
		this.SetEnemyImage();
		this.SetTalkData();
		this.SetBattleEventData();
		// The enemy action pattern starts at entry 0 of TableAction.
		this.exData[I_EN_AC_COUNT] = 0;
		this.SetUIInit();
		this.FlashImageInit();

		// Makes the party command buttons the focus group for hardware keys.
		this.hardKey.SetGroup(eHardKeyButtonKind.Battle_Command, 0, false, true, true);
	}

	/// <summary>
	/// UIの初期化
	/// </summary>
	private void SetUIInit()
	{
		this.dt.SetAllBattleDataInit();
		this.SetBackGround();
		this.SetPlayerHPImage();

		// The enemy state canvas may still be inactive at this point. It is switched on for the HP
		// setup and then returned to the state it had before.
		bool _isActive = this.ui.IsUIActive(UserUI.eUIKind.Canvas_Battle_EnemyState);

		if (!_isActive)
		{
			this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_EnemyState, true);
		}

		// btAB[side][0] is current HP and [1] maximum HP, as the _isMax flag of CreateHPNumber
		// shows.
		this.CreateHPNumber(1, false, this.dt.btAB[1][0]);
		this.CreateHPNumber(1, true, this.dt.btAB[1][1]);
		this.SetHPImage(1);
		this.SetHPDamageImage(1, 0f);

		if (!_isActive)
		{
			this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_EnemyState, false);
		}
	}

	/// <summary>
	/// 背景の設定
	/// </summary>
	private void SetBackGround()
	{
		// TableBG selects the battle background sprite by index.
		this.ui.GetUIChild<Image>(UserUI.eUIKind.Canvas_Battle_BackGround, "BackImage").sprite = SingletonMonoBehaviour<OriginalTexture>.Instance.BattleBgSprite[this.dt.TableBG];
	}

	/// <summary>
	/// プレイヤーの画像の設定
	/// </summary>
	private void SetPlayerImage()
	{
		// Fills the four party image slots. A slot with no sprite is hidden, and the later code
		// that loops over four slots still finds its object.
		OriginalTexture _imgData = SingletonMonoBehaviour<OriginalTexture>.Instance;

		for (int i = 0; i < 4; ++i)
		{
			if (_imgData.PartySprite[i] != null)
			{
				this.ui.GetUIChild<Image>(this.GetPlayerUIKind(), this.GetPlayerPath(i)).sprite = _imgData.PartySprite[i];
			}
			else
			{
				this.ui.GetUIChild<Image>(this.GetPlayerUIKind(), this.GetPlayerPath(i)).gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// プレイヤーのHP表示の設定
	/// </summary>
	private void SetPlayerHPImage()
	{
		bool _isActive = this.ui.IsUIActive(UserUI.eUIKind.Canvas_Battle_PlayerState);

		if (!_isActive)
		{
			this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_PlayerState, true);
		}

		this.CreateHPNumber(0, false, this.dt.btAB[0][0]);
		this.CreateHPNumber(0, true, this.dt.btAB[0][1]);
		this.SetHPImage(0);
		this.SetHPDamageImage(0, 0f);

		if (!_isActive)
		{
			this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_PlayerState, false);
		}
	}

	/// <summary>
	/// 敵の画像の設定
	/// </summary>
	private void SetEnemyImage()
	{
		// The enemy canvas is switched on only while the images are created and is hidden again
		// afterwards. EnemyAppear later shows it and fades it in.
		this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_Enemy, true);

		EnemyCreator _creator = this.ui.GetUI<EnemyCreator>(UserUI.eUIKind.Canvas_Battle_Enemy);
		int _count = this.dt.TableEnemyID.Length;
		_creator.CreateEnemyCount(_count);

		// TableScale is a percentage, so 150 gives a scale of 1.5.
		float _scale = this.dt.TableScale / 100f;

		for (int i = 0; i < _count; ++i)
		{
			_creator.CreateEnemyImage(this.dt.TableEnemyID[i], _scale);
		}

		this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_Enemy, false);
	}

	#endregion

	#region Method

	/// <summary>
	/// 戦闘予約データ
	/// </summary>
	public void BattleEventDataInit()
	{
		// Drops every reserved event skill and talk line. The AT and DF lists for text, type and
		// ID are parallel and must always be cleared together.
		this.isEx[IS_EV_BT_SK] = false;
		this.exData[I_EV_BT_SK_TYPE] = -1;
		this.exData[I_EV_BT_SK_CHAR_ID] = -1;
		this.exData[I_EV_BT_SK_ID] = -1;

		this.isEx[IS_EV_BT_AT_TALK] = false;
		this.isEx[IS_EV_BT_DF_TALK] = false;
		this.EvTalkTextAT.Clear();
		this.EvTalkTextDF.Clear();
		this.EvTalkTypeAT.Clear();
		this.EvTalkTypeDF.Clear();
		this.EvTalkIdAT.Clear();
		this.EvTalkIdDF.Clear();
	}

	/// <summary>
	/// 戦闘会話やスキルの予約を登録する
	/// </summary>
	public void BattleEventDataSetSkill(int _type, int _charID, int _skID)
	{
		// Reserves one skill for the next battle event. Only one is kept, so a second call
		// overwrites the first.
		this.isEx[IS_EV_BT_SK] = true;
		this.exData[I_EV_BT_SK_TYPE] = _type;
		this.exData[I_EV_BT_SK_CHAR_ID] = _charID;
		this.exData[I_EV_BT_SK_ID] = _skID;
	}

	private List<string> EvTalkTextAT = new List<string>();
	private List<string> EvTalkTextDF = new List<string>();

	/// <summary>
	/// 攻撃側の戦闘予約データ
	/// </summary>
	public void BattleEventDataSetATTalk(int _type, int _id, string _text)
	{
		// Queues one offensive line. The three AT lists stay index-aligned and
		// TalkWindowShowInitProc takes from the front, so lines play in the order they were added.
		this.isEx[IS_EV_BT_AT_TALK] = true;
		this.EvTalkTextAT.Add(_text);
		this.EvTalkTypeAT.Add(_type);
		this.EvTalkIdAT.Add(_id);
	}

	private List<int> EvTalkTypeAT = new List<int>();
	private List<int> EvTalkTypeDF = new List<int>();

	private List<int> EvTalkIdAT = new List<int>();
	private List<int> EvTalkIdDF = new List<int>();

	/// <summary>
	/// 防御側の戦闘予約データ
	/// </summary>
	public void BattleEventDataSetDFTalk(int _type, int _id, string _text)
	{
		// Queues one defensive line into the DF lists, with the same ordering rule as the AT
		// lists.
		this.isEx[IS_EV_BT_DF_TALK] = true;
		this.EvTalkTextDF.Add(_text);
		this.EvTalkTypeDF.Add(_type);
		this.EvTalkIdDF.Add(_id);
	}

	/// <summary>
	/// イベントをチェックする
	/// </summary>
	private bool IsCheckEvent(int _type, int _timing)
	{
		// Asks the battle event manager whether an event fires at this timing. Callers pass 0 at
		// the party's turn start, 1 when the party's turn ends, and 2 before the enemy acts.
		return SingletonMonoBehaviour<BattleEventerManager>.Instance.CheckEventer(_timing);
	}

	/// <summary>
	/// 突発イベントの移動を行う
	/// </summary>
	private bool IsMoveBattleEvent(int _turn)
	{
		// Without a reserved skill or talk the events leave nothing to show, so the reservation
		// data is cleared and the caller carries on with its own step.
		if (!this.isEx[IS_EV_BT_SK] && !this.isEx[IS_EV_BT_AT_TALK] && !this.isEx[IS_EV_BT_DF_TALK])
		{
			this.BattleEventDataInit();

			return false;
		}

		// _turn records the flow that OnPrevEvent resumes afterwards: 0 the party turn start, 1
		// the party turn end, 2 the enemy turn.
		this.isEx[IS_PREV_EV] = true;
		this.exData[I_PREV_EV_TURN] = _turn;

		this.SetInputButtonActive(false);

		if (this.isEx[IS_EV_BT_SK])
		{
			// A reserved skill plays as a skill action (29) by the given side and character. Talk
			// alone uses action 39, for which TalkWaitingSetEffect creates no effect and the
			// window takes its speaker from the queued lines.
			this.SettingTalkData(this.exData[I_EV_BT_SK_TYPE], 29, this.exData[I_EV_BT_SK_CHAR_ID], this.exData[I_EV_BT_SK_ID]);
		}
		else
		{
			this.SettingTalkData(-1, 39);
		}

		// The command panel slides away and state 35, the offensive talk, takes over.
		this.isEx[IS_TURN_END_CMD_MOVE] = true;
		this.SetChangeTurnTimeWait(35, this.nextActionWait[NE_AC_WAIT_TALK_OF], false);

		return true;
	}

	/// <summary>
	/// ターンを飛ばす
	/// </summary>
	public void SetTurnSkip()
	{
		// Read at the turn-skip step of ToInputCommandAction or ToEnemyAction, whichever comes
		// first. That step clears the flag and ends the turn without acting.
		this.isEx[IS_TURN_SKIP] = true;
	}

	/// <summary>
	/// 盗みの結果を登録する
	/// </summary>
	public void SetSteal(bool _isSuccess, int _id, int _count)
	{
		// The item ID and count are read by GetOnEffWinComment when comment 0 (success) reaches
		// the head of the queue. Comment 1 is the failure text.
		this.isEx[IS_STEAL] = true;
		this.exData[I_STEAL_ID] = _id;
		this.exData[I_STEAL_COUNT] = _count;

		this.AddOnEffWin(_isSuccess ? 0 : 1, 0);
	}

	/// <summary>
	/// 会話を取得する
	/// </summary>
	private void GetTalkEventData(int _id, string _fileName, string _evtName)
	{
		// TalkEventID has to be set before the event file runs so that the lines it delivers are
		// stored under this character or enemy.
		this.TalkEventID = _id;

		this.SetEventer(_fileName, _evtName);

		this.IsPlayAllEvent();
	}

	/// <summary>
	/// 会話データを格納する
	/// </summary>
	public void SetTalkData(int _type, UserLibrary.GEvent _evt)
	{
		int _evID;
		int _charID = -1;

		// Claims the first free row (-1) of the side's talk table for TalkEventID. Type 0 is the
		// party table and any other value the enemy table.
		if (_type == 0)
		{
			for (_evID = 0; _evID < this.playerTalkID.Length; ++_evID)
			{
				if (this.playerTalkID[_evID] == -1)
				{
					_charID = this.TalkEventID;
					this.playerTalkID[_evID] = _charID;
					break;
				}
			}
		}
		else
		{
			for (_evID = 0; _evID < this.enemyTalkID.Length; ++_evID)
			{
				if (this.enemyTalkID[_evID] == -1)
				{
					_charID = this.TalkEventID;
					this.enemyTalkID[_evID] = _charID;
					break;
				}
			}
		}

		if (_type == 0)
		{
			// Lines are read in event order. The defensive lines arrive as columns 0 to 3, then 5,
			// then 4, so the fifth DF line read is the guard line and the sixth is the one used
			// for effect types 2 to 4.
			this.playerTalkAT[_evID, 0] = _evt.ReadEventString();
			this.playerTalkAT[_evID, 1] = _evt.ReadEventString();
			this.playerTalkAT[_evID, 2] = _evt.ReadEventString();
			this.playerTalkAT[_evID, 3] = _evt.ReadEventString();
			this.playerTalkDF[_evID, 0] = _evt.ReadEventString();
			this.playerTalkDF[_evID, 1] = _evt.ReadEventString();
			this.playerTalkDF[_evID, 2] = _evt.ReadEventString();
			this.playerTalkDF[_evID, 3] = _evt.ReadEventString();
			this.playerTalkDF[_evID, 5] = _evt.ReadEventString();
			this.playerTalkDF[_evID, 4] = _evt.ReadEventString();
			// Index into dt.skillExTalkData for this row, narrowed to a short.
			this.playerExNum[_evID] = (short)_evt.ReadEvent(2);
		}
		else
		{
			// Enemy rows have three AT lines and a seventh DF line, the escape line in column 6.
			this.enemyTalkAT[_evID, 0] = _evt.ReadEventString();
			this.enemyTalkAT[_evID, 1] = _evt.ReadEventString();
			this.enemyTalkAT[_evID, 2] = _evt.ReadEventString();
			this.enemyTalkDF[_evID, 0] = _evt.ReadEventString();
			this.enemyTalkDF[_evID, 1] = _evt.ReadEventString();
			this.enemyTalkDF[_evID, 2] = _evt.ReadEventString();
			this.enemyTalkDF[_evID, 3] = _evt.ReadEventString();
			this.enemyTalkDF[_evID, 5] = _evt.ReadEventString();
			this.enemyTalkDF[_evID, 4] = _evt.ReadEventString();
			this.enemyTalkDF[_evID, 6] = _evt.ReadEventString();
			this.enemyExNum[_evID] = (short)_evt.ReadEvent(2);
		}

		_charID = (short)_evt.ReadEvent(2);
	}

	/// <summary>
	/// 会話に使うデータを入れ込むなど
	/// </summary>
	private void SettingTalkData(int _type, int _action, int _charID = -1, int _skillID = -1, int _itemID = -1)
	{
		// A party action also flags the command panel to slide out before the offensive talk.
		if (_type == 0)
		{
			this.isEx[IS_TURN_END_CMD_MOVE] = true;
		}

		// I_PLAYER_KIND is the acting side, and I_TALK_PREV_ACTION is the action code later states
		// switch on: 3 incapacity, 4 regen, 5 party command, 8 bad state, 10 enemy basic action,
		// 22 escape, 25 item, 29 skill, 39 event talk.
		this.exData[I_PLAYER_KIND] = _type;
		this.exData[I_TALK_PREV_ACTION] = _action;

		//キャラIDで指定しない場合はランダムにキャラを選択
		if (_charID != -1)
			this.exData[I_TALK_CHAR_ID] = _charID;
		else
			this.SetTalkID(_type);	//ランダムにキャラを選択

		// An item action carries both the item ID and the skill ID taken from the item's data. A
		// skill action carries only the skill, and the item slot stays -1.
		this.exData[I_USE_SKILL_ID] = _skillID;
		this.exData[I_USE_ITEM_ID] = _itemID;
	}

	/// <summary>
	/// 戦闘の画面
	/// 会話メッセージ窓の設定
	/// </summary>
	private void InitTalkWindow()
	{
		// Clears the name, makes the icon transparent, clears the text, recentres the window and
		// starts the show animation. TalkWindowShowInitProc fills the window once the animation
		// has ended.
		this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_Talk, true);

		this.BTTalkNameText.text = string.Empty;
		this.BTTalkIconImage.color = new Color(1f, 1f, 1f, 0f);
		this.BTTalkText.text = string.Empty;
		this.BTTalkRect.anchoredPosition = new Vector2(0, 0);

		this.BTTalkWindow.SetChangeData(true);
	}

	/// <summary>
	/// 戦闘の画面
	/// 会話メッセージ窓の表示が出来た場合、Trueを返す
	/// </summary>
	private bool IsTalkWindowShow()
	{
		// True once the window's show or hide animation has finished. OnBattleEffect and
		// EnemyAttackComment also wait on it.
		return this.BTTalkWindow.IsEnded;
	}

	/// <summary>
	/// 戦闘の画面
	/// 会話メッセージ窓を初期化するメソッド
	/// </summary>
	private bool TalkWindowShowInitProc(bool _isOffense, int _type)
	{
		//ウィンドウが初期化可能な状態なら
		if (this.BTTalkWindow.IsInitCheckEnded)
		{
			// IsInitCheckEnded acts as a one-shot latch, so the window is filled once per opening.
			// The method returns true on the frame it fills, or consumes the latch, and false on
			// every other call.
			this.BTTalkWindow.IsInitCheckEnded = false;

			Sprite _icon = null;

			if (this.isEx[IS_PREV_EV])
			{
				//攻撃ならAT会話
				if (_isOffense)
				{
					// An event with no queued line for this side leaves the window empty. The call
					// still counts as done.
					if (!this.isEx[IS_EV_BT_AT_TALK]) return true;
				}
				//防御ならDF会話
				else
				{
					if (!this.isEx[IS_EV_BT_DF_TALK]) return true;
				}

				int _id = 0;
				string _name = string.Empty;
				string _targetText = string.Empty;

				if (_isOffense)
				{
					// Takes the oldest queued line. Its type decides where the name and icon come
					// from: 0 a party character, 1 an enemy, -1 neither.
					_type = EvTalkTypeAT [0];
					_id = EvTalkIdAT [0];
					_targetText = EvTalkTextAT [0];
					EvTalkTypeAT.RemoveAt (0);
					EvTalkIdAT.RemoveAt (0);
					EvTalkTextAT.RemoveAt (0);
				}
				else
				{
					_type = EvTalkTypeDF [0];
					_id = EvTalkIdDF [0];
					_targetText = EvTalkTextDF [0];
					EvTalkTypeDF.RemoveAt (0);
					EvTalkIdDF.RemoveAt (0);
					EvTalkTextDF.RemoveAt (0);
				}

				//キャラクターならキャラ登場敵なら敵データ
				if (_type == 0)
				{
					_name = this.dt.charStr[_id, 0];
				}
				else if (_type == 1)
				{
					_name = this.dt.enemyStr[_id, 0];
				}
				else if (_type == -1) _name = string.Empty;

				//キャラクターキャラのアイコンIDを格納
				if (_type == 0)
				{
					_icon = SingletonMonoBehaviour<OriginalTexture>.Instance.PartySprite[ _id];
				}
				else if (_type == 1)
				{
					// An enemy's icon index is stored in column 29 of its enemyData row.
					_icon = SingletonMonoBehaviour<OriginalTexture>.Instance.EnemySprite[ this.dt.enemyData[_id, 29]];
				}
				else if (_type == -1) _icon = null;

				BTTalkNameText.text = _name;
				// %r in talk text marks a line break.
				BTTalkText.text = Util.StringReplace(_targetText, "%r", "\n");

			}
			else
				//アイテム
				if(this.exData[I_TALK_PREV_ACTION] == 25)
				{
					BTTalkNameText.text = string.Empty;
					// Item use shows no speaker name, only the item's name with a fixed suffix.
					BTTalkText.text = this.dt.itemStr[this.exData[I_ITEM_LIST_ID], 0] + "使用了该道具！";
				}
				else
				{
					OriginalTexture _imgData = SingletonMonoBehaviour<OriginalTexture>.Instance;
					//使用者名
					string _name = string.Empty;
					//ウィンドウ本文
					string _TmpText = string.Empty;

					if (!_isOffense)
					{
						// On the defending side the speaker is picked here, at random among the
						// party or as the battle's enemy entry, each time a line is shown.
						this.SetTalkID(_type);
					}

					int _index = -1;

					// Finds the talk-table row whose ID matches the speaker. If nothing matches,
					// _index stays -1.
					if (_type == 0)
					{
						for (int i = 0; i < this.playerTalkID.Length; ++i)
						{
							if (this.playerTalkID[i] == this.exData[I_TALK_CHAR_ID])
							{
								_index = i;
								break;
							}
						}
					}
					else
					{
						for (int i = 0; i < this.enemyTalkID.Length; ++i)
						{
							if (this.enemyTalkID[i] == this.exData[I_TALK_CHAR_ID])
							{
								_index = i;
								break;
							}
						}
					}

					//攻防に応じて行動者を変える
					if (_type == 0)
					{
						// After SelectSkill, I_TALK_CHAR_ID holds a party slot, so for a party
						// skill's offensive line the name goes through dataParty and the icon is
						// indexed by the slot. In every other case it holds a character ID, and
						// the icon slot is found by searching dataParty.
						if(this.exData[I_TALK_PREV_ACTION] == 29 && _isOffense == true)
						{
							_name = this.dt.charStr[(int)this.dt.dataParty[this.exData[I_TALK_CHAR_ID]], 0];
						}
						else
						{
							_name = this.dt.charStr[this.exData[I_TALK_CHAR_ID], 0];
						}
					}
					else
					{
						_name = this.dt.enemyStr[this.exData[I_TALK_CHAR_ID], 0];
					}

					if (_type == 0)
					{
						if (this.exData[I_TALK_PREV_ACTION] == 29 && _isOffense == true)
						{
							_icon = _imgData.PartySprite [this.exData[I_TALK_CHAR_ID]];
						}
						else
						{
							for (int y = 0; y < 4; y++)
							{
								if (this.dt.dataParty[y] == this.exData[I_TALK_CHAR_ID])
								{
									_icon = _imgData.PartySprite [y];
									break;
								}
							}
						}
					}
					else
					{
						_icon = _imgData.EnemySprite [this.dt.enemyData[this.exData[I_TALK_CHAR_ID], 29]];
					}
					int _value = -1;

					switch (this.exData[I_TALK_PREV_ACTION])
					{
					case 5:
					case 10:
						{
							// The party command (5) and the enemy's basic action (10) share this
							// code. _a is the command kind, where 9 is an attack and 10 a guard.
							int _a = (this.exData[I_TALK_PREV_ACTION] == 5) ? this.exData[I_INPUT_COMMAND_KIND] : this.exData[I_EN_ACTION_KIND];

							switch (_a)
							{
								//攻撃自体した場合
							case 9:
								{
									if (_isOffense)
									{
										// Attacker's line: the critical line when the attacker's
										// flag btCount[side][8] is 1, otherwise the plain attack
										// line.
										if(this.dt.btCount[_type][8] == 1)
										{
											_value = 1;
										}
										else
										{
											_value = 0;
										}

										if (_type == 0)
											_TmpText = this.playerTalkAT[_index, _value];
										else
											_TmpText = this.enemyTalkAT[_index, _value];
									}
									else
									{
										// Defender's line: hit by a critical when the attacker's
										// flag is set, the guard-hit line while btGU[side][0] is
										// positive, otherwise a plain hit. For example, a guarding
										// party member hit without a critical reads
										// playerTalkDF[_index, 1].
										if(this.dt.btCount[this.dt.GetEnemyType(_type)][8] == 1)
										{
											_value = 2;
										}
										else if(this.dt.btGU[_type][0] > 0)
										{
											_value = 1;
										}
										else
										{
											_value = 0;
										}

										if (_type == 0)
											_TmpText = this.playerTalkDF[_index, _value];
										else
											_TmpText = this.enemyTalkDF[_index, _value];
									}

									break;
								}

								//防御した場合
							case 10:
								{
									if (_isOffense)
									{
										// Guarding: the guard line on the offence and the line in
										// column 5 on the defence.
										if (_type == 0)
											_TmpText = this.playerTalkAT[_index, 2];
										else
											_TmpText = this.enemyTalkAT[_index, 2];
									}
									else
									{
										if (_type == 0)
											_TmpText = this.playerTalkDF[_index, 5];
										else
											_TmpText = this.enemyTalkDF[_index, 5];
									}

									break;
								}

							}

							break;
						}

					case 22:
						{
							//逃走
							if (_isOffense)
							{
								// Only the party has an offensive escape line and only enemies a
								// defensive one. The other combinations leave the text empty.
								if (_type == 0)
									_TmpText = this.playerTalkAT[_index, 3];
							}
							else
							{
								if (_type == 1)
									_TmpText = this.enemyTalkDF[_index, 6];
							}

							break;
						}

					case 25:
					case 29:
						{
							//スキル、アイテム
							if (_isOffense)
							{
								switch (this.exData[I_TALK_PREV_ACTION])
								{
								case 29:
									{
										// Offensive skill and item lines come from text column 3
										// of the skill or item itself, not from the talk tables.
										_TmpText = this.dt.skillStr[this.exData[I_USE_SKILL_ID], 3];
										break;
									}

								case 25:
									{
										_TmpText = this.dt.itemStr[this.exData[I_USE_ITEM_ID], 3];
										break;
									}
								}
							}
							else
							{
								// The defender's line depends on the skill's effect type, reached
								// through skillData column 1 and then skillEfData column 2.
								switch (this.dt.skillEfData[this.dt.skillData[this.exData[I_USE_SKILL_ID], 1], 2])
								{
								case 2:
								case 3:
								case 4:
									{
										if (_type == 0)
											_TmpText = this.playerTalkDF[_index, 4];
										else
											_TmpText = this.enemyTalkDF[_index, 4];

										break;
									}

								case 7:
									{
										// Effect type 7 uses the extra line chosen for this row
										// when the talk data was loaded.
										if (_type == 0)
											_TmpText = this.dt.skillExTalkData[playerExNum[_index]];
										else
											_TmpText = this.dt.skillExTalkData[enemyExNum[_index]];
										break;
									}

								default:
									{
										// "Hit by a critical" reads the attacker's critical flag;
										// _type is the defender here.
										if(this.dt.btCount[this.dt.GetEnemyType(_type)][8] == 1)
										{
											_value = 2;
										}
										else if(this.dt.btGU[_type][0] > 0)
										{
											_value = 1;
										}
										else
										{
											_value = 0;
										}

										if (_type == 0)
											_TmpText = this.playerTalkDF[_index, _value];
										else
											_TmpText = this.enemyTalkDF[_index, _value];
										break;
									}
								}
							}

							break;
						}
					}

					BTTalkNameText.text = _name;
					BTTalkText.text = Util.StringReplace(_TmpText, "%r", "\n");
				}

			// Item use skips the icon, so it stays transparent as InitTalkWindow left it.
			if (this.exData[I_TALK_PREV_ACTION] != 25)
			{

				Image _tmpImage = BTTalkIconImage;

				_tmpImage.color = new Color (1f, 1f, 1f, 1f);
				_tmpImage.sprite = _icon;

				if(_icon)
				{
					_tmpImage.SetNativeSize();

					// Scales the icon so that its longer side equals TalkIconSize while keeping
					// the aspect ratio. For example, a 128×64 sprite with size 64 becomes 64×32.
					if (_tmpImage.sprite.rect.width > _tmpImage.sprite.rect.height)
					{
						_tmpImage.transform.GetComponent<RectTransform> ().sizeDelta = new Vector2 (this.TalkIconSize, (this.TalkIconSize / _tmpImage.sprite.rect.width) * (_tmpImage.sprite.rect.height));
					}
					else
					{
						_tmpImage.transform.GetComponent<RectTransform> ().sizeDelta = new Vector2 ((this.TalkIconSize / _tmpImage.sprite.rect.height) * (_tmpImage.sprite.rect.width), this.TalkIconSize);
					}
				}
				else
				{
					// With no sprite the icon collapses to zero size, so no empty frame shows.
					_tmpImage.transform.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0, 0);
				}
			}

			//防御側の会話なら窓を揺らす
			RectTransform m_windowRect = BTTalkRect;

			if (!_isOffense)
			{
				// Shakes the window around its current position for DefenseTalkWindowShakeTime
				// seconds.
				StartCoroutine(Util.ShakeProc(2, DefenseTalkWindowShakeTime, m_windowRect.anchoredPosition, (_x, _y) =>
					{
						m_windowRect.anchoredPosition = new Vector2(_x, _y);
					}));
			}

			//スキップ時間を初期化する
			this.SetTalkSkipTime();

			return true;

		}

		return false;
	}

	/// <summary>
	/// 戦闘の画面
	/// 会話を表示し終わった際に、クリックされているかの判定を行う
	/// ウィンドウの表示のトランジションは、この内部で処理されている
	/// </summary>
	private bool ClickTalkWindowHide(bool _isOffense)
	{
		// The skip timers advance on every call, so auto battle or the talk timeout closes the
		// window without any input.
		bool _isSkip = this.IsCheckTalkSkip();

		if (SingletonMonoBehaviour<TouchManager>.Instance.GetTouch(TouchManager.eTouchState.Clicked) || hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down) || hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down) || _isSkip)
		{
			if (this.isEx[IS_PREV_EV])
			{
				bool _process = false;

				if (_isOffense)
				{
					// While an event still has lines for this side, the window stays open.
					// Re-arming IsInitCheckEnded makes the caller's next TalkWindowShowInitProc
					// call take and show the next queued line.
					if (EvTalkIdAT.Count > 0)
					{
						_process = true;
					}
				}
				else
				{
					if (EvTalkIdDF.Count > 0)
					{
						_process = true;
					}
				}

				if (_process)
				{
					this.TalkWindowShowInitProc(_isOffense, -1);

					//スキップ時間を初期化する
					this.SetTalkSkipTime();

					this.BTTalkWindow.IsInitCheckEnded = true;

					return false;
				}
			}

			// Clears the text and starts the hide animation. True tells the caller to move to its
			// next state.
			this.BTTalkNameText.text = string.Empty;
			this.BTTalkIconImage.color = new Color(1f, 1f, 1f, 0f);
			this.BTTalkText.text = string.Empty;

			this.BTTalkWindow.SetChangeData(false);

			return true;

		}

		return false;

	}

	/// <summary>
	/// 会話窓のスキップ時間をリセットする
	/// </summary>
	private void SetTalkSkipTime()
	{
		// Resets both skip timers. It is called whenever new text appears, so each line gets the
		// full time.
		this.exDataf[F_TALK_SKIP_TIME] = 0f;
		this.exDataf[F_AUTO_SKIP_TIME] = 0f;
	}

	/// <summary>
	/// 会話窓のスキップ時間を計算する
	/// </summary>
	private bool IsCheckTalkSkip()
	{
		// Both timers run on every call. The auto limit applies only in auto battle, the talk
		// limit always, and passing either one returns true. Both limits come from
		// dt.GetSysTalkTime.
		if (this.isEx[IS_AUTO_BATTLE])
		{
			this.exDataf[F_AUTO_SKIP_TIME] += Time.deltaTime;

			if (this.exDataf[F_AUTO_SKIP_TIME] > this.AutoSkipTime) return true;
		}

		this.exDataf[F_TALK_SKIP_TIME] += Time.deltaTime;

		if (this.exDataf[F_TALK_SKIP_TIME] > this.TalkSkipTime) return true;

		return false;
	}

	/// <summary>
	/// 会話に使うキャラクター番号を特定する
	/// </summary>
	private void SetTalkID(int _type)
	{
		// Picks the n-th non-empty party slot for a random n below the battle party length. For
		// example, dataParty {3, -1, 7, 5} with n = 1 skips the empty slot 1 and chooses character
		// 7.
		if (_type == 0)
		{
			int t_count = 0;
			int _rndTargetMember = UnityEngine.Random.Range(0, this.dt.GetBattlePartyLength());

			for (int j = 0; j < 4; ++j)
			{
				if (this.dt.dataParty[j] == -1)
				{
					continue;
				}

				if (t_count == _rndTargetMember)
				{
					this.exData[I_TALK_CHAR_ID] = this.dt.dataParty[j];
					break;
				}

				t_count++;
			}
		}
		else
		{
			// Enemy lines always come from the enemy entry given by dt.GetEnemyTableID.
			this.exData[I_TALK_CHAR_ID] = this.dt.GetEnemyTableID();
		}
	}

	[SerializeField] float DefenseTalkWindowShakeTime = 0.7f;
	[SerializeField] float autoSkipTime = 0.5f;
	[SerializeField] float talkSkipTime = 1f;

	private float AutoSkipTime { get { return this.dt.GetSysTalkTime(true); } }
	private float TalkSkipTime { get { return this.dt.GetSysTalkTime(false); } }

	/// <summary>
	/// 指定した勝利時の効果発生予約
	/// </summary>
	public void AddOnEffWin(int _kind, int _type)
	{
		// Appends to the comment queue and sets IS_ON_EFF_WIN_PREV so that OnBattleEffect opens
		// the comment window for it.
		this.OnEffWindList.Add(_kind);
		this.OnEffTargList.Add(_type);
		this.isEx[IS_ON_EFF_WIN_PREV] = true;
	}

	string GetOnEffWinComment()
	{
		// Builds the text for the head of the queue only; OnBattleEffect removes the head once the
		// comment is dismissed. Kinds 2 to 36 put a side prefix before a status text, 0 and 1
		// report a steal, and 37 the failed escape. Any other kind gives an empty string.
		int c = this.OnEffWindList[0];

		if (2 <= c && c <= 36)
		{
			string _target = (this.OnEffTargList[0] == 0) ? "我方" : "敌人";
			switch (c)
			{
			case 2:
				_target += "中毒了！";
				break;
			case 3:
				_target += "受了烧伤！";
				break;
			case 4:
				_target += "中了剧毒！";
				break;
			case 5:
				_target += "摔倒了！";
				break;
			case 6:
				_target += "中了麻痹!";//「しびれ(麻痹)」
				break;	
			case 7:
				_target += "沉睡了过去！";
				break;
			case 8:
				_target += "被冻住了！";
				break;
			case 9:
				_target += "中了沉默！";//「沈黙(沉默)」
				break;
			case 10:
				_target += "被弱化了！";
				break;
			case 11:
				_target += "中了诅咒！";//「呪い(诅咒)」
				break;
				//以下增益
			case 12:
				_target += "获得了自动恢复增益！";
				break;
			case 13:
				_target += "做出了回避准备动作！";//回避態勢
				break;
			case 14:
				_target += "准备打出连击！";//連撃態勢
				break;
			case 15:
				_target += "准备打出暴击！";//クリティカル態勢
				break;
			case 16:
				_target += "施放了状态屏障！";//「ステータス壁」
				break;
			case 17:
				_target += "施放了防护屏障！";//「防御壁」
				break;
			case 18:
				_target += "准备打出强击！";//「攻撃態勢」
				break;
			case 19:
				_target += "获得了○○属性抗性！";
				break;
			case 20:
				_target += "免疫了○○属性！";
				break;
				//以下增益＆减益
			case 21:
				_target += "AT提升了！";
				break;
			case 22:
				_target += "DF提升了！";
				break;
			case 23:
				_target += "暴击率提升了！";//クリ率
				break;
			case 24:
				_target += "连击率提升了！";//連撃率
				break;
			case 25:
				_target += "回避率提升了！";//回避率
				break;
			case 26:
				_target += "AT下降了！";
				break;
			case 27:
				_target += "DF下降了！";
				break;
			case 28:
				_target += "暴击率下降了！";//クリ率
				break;
			case 29:
				_target += "连击率下降了！";//連撃率
				break;
			case 30:
				_target += "回避率下降了！";//回避率
				break;
			case 31:
				_target += "被剧毒毒死了……";//「猛毒(猛毒)」
				break;
			case 32:
				_target += "被诅咒死了……";//「呪い(诅咒)」
				break;
			case 33:
				_target += "摔了个大跟头！";
				break;
			case 34:
				_target += "浑身发麻无法行动！";//「しびれ(麻痹)」
				break;
			case 35:
				_target += "睡得正香呢！";//「ねむり(沉睡)」
				break;
			case 36:
				_target += "正冻得瑟瑟发抖！";//「こおり(冰冻)」
				break;
			}

			return _target;
		}
		else if (c == 0)
		{
			//盗んだ
			return this.dt.itemStr[this.exData[I_STEAL_ID], 0] + " ×" +
			this.exData[I_STEAL_COUNT] +
			" 偷到了！！！";
		}
		else if (c == 1)
		{
			return "没偷到道具……";
		}
		else if (c == 37)
		{
			return "我无法脱身！";
		}
		else return string.Empty;
	}



	/// <summary>
	/// 行動不能チェック
	/// </summary>
	private bool IsCheckNotAction(int _type)
	{
		// CheckNotAction returns a positive code for the kind of incapacity (SettingNotAction
		// handles 3 to 6). Any value of 0 or below means the side can act.
		if (this.dt.CheckNotAction(_type) > 0)
			return true;
		else
			return false;
	}

	/// <summary>
	/// リジェネ チェック
	/// </summary>
	private bool IsCheckRegen(int _type)
	{
		// Regen counts as active while btST[side][10] is positive.
		if (this.dt.btST[_type][10] > 0)
			return true;
		else return false;
	}

	

	/// <summary>
	/// 状態異常チェック
	/// </summary>
	private bool IsCheckBadState(int _type)
	{
		// CheckBadState returns a state code of 0 or more, and a negative value when there is
		// none.
		if ( this.dt.CheckBadState(_type) >= 0)
			return true;
		else return false;
	}

	/// <summary>
	/// セリフ表示が可能になっている際に行う行動
	/// </summary>
	private void TalkWaitingSetAction(int _type)
	{
		// Resolves the pending action before anything reads its results. The damage, combo count,
		// critical flag and skill values it stores are what the talk lines, effects and numbers
		// use.
		switch (this.exData[I_TALK_PREV_ACTION])
		{
			//通常攻撃
		case 5:
		case 10:
			{
				// Same split as in the talk code: the party command kind for action 5, the enemy's
				// chosen kind for action 10.
				int _atID = (this.exData[I_TALK_PREV_ACTION] == 5) ? this.exData[I_INPUT_COMMAND_KIND] : this.exData[I_EN_ACTION_KIND];

				switch (_atID)
				{
					//通常攻撃
				case 9:
					{
						this.SettingAttack(_type);

						break;
					}

					//防御する
				case 10:
					{
						this.SettingGuard(_type);

						break;
					}

				}

				break;
			}

			//スキル
		case 29:
			{
				this.SettingSkill(_type);

				break;
			}

			//アイテム
		case 25:
			{
				this.SettingItem(_type);

				break;
			}

			//リジェネ
		case 4:
			{
				this.SettingRegen(_type);

				break;
			}

			//行動不能
		case 3:
			{
				this.SettingNotAction(_type);

				break;
			}

			//状態異常
		case 8:
			{
				this.SettingBadState(_type);

				break;
			}

		}
	}

	/// <summary>
	/// 通常攻撃のダメージを計算する
	/// </summary>
	private void SettingAttack(int _type)
	{
		// Clears the side's per-action counters before the new calculation.
		this.dt.ResetBattleCountData(_type);
		this.exData[I_ATTACK_COUNT] = 0;

		//連撃が続く限りダメージを計算する
		while (true)
		{
			// Each call stores one hit's damage and sets IS_COMBO when another hit follows. The
			// loop stops at the first hit without combo. For example, two follow-ups leave
			// I_ATTACK_COUNT at 2 and damage in I_DAMAGE_0 to I_DAMAGE_2.
			this.exData[I_DAMAGE_0 + this.exData[I_ATTACK_COUNT]] = this.dt.GetCalcAttackDamage(_type, this.exData[I_ATTACK_COUNT], ref this.isEx[IS_COMBO]);

			if (!this.isEx[IS_COMBO]) break;

			this.exData[I_ATTACK_COUNT]++;
		}

		// btCount[side][8] is 1 after a critical. Counter 2 then rises once per attack, however
		// many hits landed.
		if (this.dt.btCount[_type][8] == 1)
		{
			this.dt.btCount[_type][2]++;
		}
	}

	/// <summary>
	/// 防御の設定
	/// </summary>
	private void SettingGuard(int _type)
	{
		this.dt.ResetBattleCountData(_type);
		this.exData[I_ATTACK_COUNT] = 0;
		this.dt.SetGuard(_type);
	}

	/// <summary>
	/// スキルの設定
	/// </summary>
	private void SettingSkill(int _type)
	{
		// A skill reserved by a battle event neither resets counters nor records its use through
		// btCount, UpdateBattleSkillData or SkillUseCheckReset.
		bool _isEvent = this.isEx[IS_PREV_EV];

		if (!_isEvent)
		{
			this.dt.ResetBattleCountData(_type);
		}

		this.exData[I_ATTACK_COUNT] = 0;
		// I_TALK_CHAR_ID is the user: the party slot after SelectSkill, or the character from
		// TableUser for an enemy skill.
		this.CalcSkillDamage(_type, this.exData[I_USE_SKILL_ID], this.exData[I_TALK_CHAR_ID]);

		if (!_isEvent)
		{
			// Records the use: counter 5 is incremented, 11 holds the skill ID and 10 the code 5.
			// Items write 6 and escapes 7 to the same counter.
			this.dt.btCount[_type][5]++;
			this.dt.btCount[_type][11] = this.exData[I_USE_SKILL_ID];
			this.dt.btCount[_type][10] = 5;
			// The party's skill data is indexed by party slot, not by character ID.
			this.dt.UpdateBattleSkillData(_type, this.exData[I_SKILL_SEL_NUM_CHAR], this.exData[I_USE_SKILL_ID]);

			if (_type == 0)
			{
				this.dt.SkillUseCheckReset(this.exData[I_SKILL_SEL_NUM_CHAR], this.exData[I_SKILL_LIST_ID]);
			}
		}
	}

	/// <summary>
	/// アイテムの設定
	/// </summary>
	private void SettingItem(int _type)
	{
		this.dt.ResetBattleCountData(_type);
		this.exData[I_ATTACK_COUNT] = 0;
		// Items run through the skill calculation for side 0, using the skill from the item's
		// data. The use is recorded in counters 12, 13 and 10.
		this.CalcSkillDamage(0, this.exData[I_USE_SKILL_ID], this.exData[I_TALK_CHAR_ID]);

		this.dt.btCount[0][12]++;
		this.dt.btCount[0][13] = this.exData[I_USE_ITEM_ID];
		this.dt.btCount[0][10] = 6;
	}

	/// <summary>
	/// リジェネの設定
	/// </summary>
	private void SettingRegen(int _type)
	{
		this.exData[I_ATTACK_COUNT] = 0;
		// Regen puts its heal amount in I_TOTAL_DAMAGE, which RunRegen then applies as recovery.
		this.exData[I_TOTAL_DAMAGE] = this.dt.GetRegenValue(_type);
	}

	/// <summary>
	/// 行動不能の設定
	/// </summary>
	private void SettingNotAction(int _type)
	{
		// Incapacity deals no damage. Codes 3 to 6 from CheckNotAction queue the matching comments
		// 33 to 36, and any other code queues none.
		this.exData[I_ATTACK_COUNT] = 0;
		this.exData[I_TOTAL_DAMAGE] = 0;

		int _comment = -1;

		switch (this.dt.CheckNotAction(_type))
		{
		case 3:
			_comment = 33;
			break;
		case 4:
			_comment = 34;
			break;
		case 5:
			_comment = 35;
			break;
		case 6:
			_comment = 36;
			break;
		}

		if (_comment != -1)
		{
			this.AddOnEffWin(_comment, _type);
		}
	}

	/// <summary>
	/// 状態異常ダメージの設定
	/// </summary>
	private void SettingBadState(int _type)
	{
		this.exData[I_ATTACK_COUNT] = 0;

		bool _isDead = false;
		this.exData[I_TOTAL_DAMAGE] = this.dt.GetCalcBadStateDamage(_type, ref _isDead);

		// A death from bad state code 2 or 9 queues comment 31 or 32 and sets IS_BAD_STATE_DEAD. A
		// death from any other code queues nothing.
		if (_isDead)
		{
			int _comment = -1;

			switch (this.dt.CheckBadState(_type))
			{
			case 2:
				_comment = 31;
				break;
			case 9:
				_comment = 32;
				break;
			}

			if (_comment != -1)
			{
				this.isEx[IS_BAD_STATE_DEAD] = true;
				this.AddOnEffWin(_comment, _type);
			}
		}
	}

	/// <summary>
	/// スキルのダメージと回復量を計算して、相殺する
	/// </summary>
	private void CalcSkillDamage(int _type, int _id, int _charID)
	{
		// All four results start at -1 (none). dt.CalcSkillDamage fills the ones that apply and
		// returns whether the skill hit.
		this.exData[I_TALK_SKILL_ID] = _id;
		this.exData[I_SK_SELF_DA] = -1;
		this.exData[I_SK_SELF_RE] = -1;
		this.exData[I_SK_ENEMY_DA] = -1;
		this.exData[I_SK_ENEMY_RE] = -1;

		this.isEx[IS_SK_HIT] = this.dt.CalcSkillDamage(_type, _id, _charID, ref this.exData[I_SK_SELF_DA], ref this.exData[I_SK_SELF_RE], ref this.exData[I_SK_ENEMY_DA], ref this.exData[I_SK_ENEMY_RE]);

		if (this.dt.btCount[_type][8] == 1)
		{
			this.dt.btCount[_type][2]++;
		}

		//自分側と相手側のダメージと回復を相殺する
		for (int p = 0; p < 2; ++p)
		{
			// Nets damage against recovery on each side so only one number remains. For example,
			// damage 30 with heal 50 becomes heal 20 and damage -1, equal values cancel both, and
			// a side with only one of the two keeps it.
			int _da = (p == 0) ? I_SK_SELF_DA : I_SK_ENEMY_DA;
			int _re = (p == 0) ? I_SK_SELF_RE : I_SK_ENEMY_RE;

			if (this.exData[_da] < 0 || this.exData[_re] < 0) continue;

			if (this.exData[_da] > this.exData[_re])
			{
				this.exData[_da] -= this.exData[_re];
				this.exData[_re] = -1;
			}
			else if (this.exData[_re] > this.exData[_da])
			{
				this.exData[_re] -= this.exData[_da];
				this.exData[_da] = -1;
			}
			else
			{
				this.exData[_da] = -1;
				this.exData[_re] = -1;
			}
		}
	}

	/// <summary>
	/// 行動のエフェクトとダメージ数値を作成する
	/// </summary>
	private void TalkWaitingSetEffect(int _type)
	{
		// Creates the action's effects and damage numbers; OnBattleEffect starts them with
		// PlayWaitingAllAnimetion on its first run. I_PLAY_EFF_VIEW_LIST and I_BT_NUM_VIEW_ID end
		// up holding the last effect and number created, or -1 when there are none.
		int _target = -1;
		int _effID = -1;
		int _effPos = -1;
		int _effCount = -1;
		int _num = -1;
		int _numKind = -1;
		Vector2 _pos = Vector2.zero;

		this.exData[I_PLAY_EFF_VIEW_LIST] = -1;
		this.exData[I_BT_NUM_VIEW_ID] = -1;

		// Event talk without a skill has nothing to show.
		if (this.isEx[IS_PREV_EV] && this.exData[I_TALK_PREV_ACTION] == 39) return;

		// Attack kind as in TalkWaitingSetAction: the party command for action 5, otherwise the
		// enemy's chosen kind.
		int _atID = (this.exData[I_TALK_PREV_ACTION] == 5) ? this.exData[I_INPUT_COMMAND_KIND] : this.exData[I_EN_ACTION_KIND];

		switch (this.exData[I_TALK_PREV_ACTION])
		{
		// An escape has no effect or number, and neither does a guard below.
		case 22:
			return;

		case 5:
		case 10:
			{
				switch (_atID)
				{
				case 9:
					{
						// A basic attack hits the opposing side. When the enemy attacks, the
						// effect comes from column 33 of its enemyData row.
						_target = this.dt.GetEnemyType(_type);

						if (_target == 0)
						{
							_effID = this.dt.enemyData[this.exData[I_TALK_CHAR_ID], 33];
						}
						else
						{
							// A party attack takes its effect and position from the equipped
							// weapon's entry in weaponData.
							// An empty slot (-1) attacks bare-handed with the plain hit effect 0.
							int _weapon = this.dt.dataChara[this.exData[I_TALK_CHAR_ID]][2];
							_effID = (_weapon == -1) ? 0 : this.dt.weaponData[this.dt.itemData[_weapon, 8], 5];
							_effPos = (_weapon == -1) ? 0 : this.dt.weaponData[this.dt.itemData[_weapon, 8], 6];
						}
						break;
					}

				case 10:
					return;
				}
				break;
			}

		case 25:
		case 29:
			{
				// skillEfData column 1 chooses the target: non-zero the opposing side, 0 the
				// user's own side. The effect ID and position kind come from skillData columns 6
				// and 7.
				int _efTarget = this.dt.skillEfData[this.dt.skillData[this.exData[I_USE_SKILL_ID], 1], 1];
				_target = (_efTarget != 0) ? this.dt.GetEnemyType(_type) : _type;
				_effID = this.dt.skillData[this.exData[I_USE_SKILL_ID], 6];
				_effPos = this.dt.skillData[this.exData[I_USE_SKILL_ID], 7];
				break;
			}

		case 4:
			{
				// Regen, incapacity and bad states show on the acting side itself, at position
				// kind 5, the screen centre.
				_target = _type;
				_effID = 94;
				_effPos = 5;
				break;
			}

		case 3:
			{
				_target = _type;

				switch (this.dt.CheckNotAction(_type))
				{
				case 3:
					_effID = 89;
					break;
				case 4:
					_effID = 90;
					break;
				case 5:
					_effID = 91;
					break;
				case 6:
					_effID = 92;
					break;
				}

				_effPos = 5;
				break;
			}

		case 8:
			{
				_target = _type;

				switch (this.dt.CheckBadState(_type))
				{
				case 0:
					_effID = 86;
					break;
				case 1:
					_effID = 87;
					break;
				case 2:
					_effID = 88;
					break;
				case 9:
					{
						bool _isDead = false;
						// For bad state 9, a damage result of -1 means no effect and no number at
						// all.
						if (this.dt.GetCalcBadStateDamage(_type, ref _isDead) == -1) return;
						_effID = 93;
						break;
					}
				}

				_effPos = 5;
				break;
			}
		}

		EffectManager _eff = SingletonMonoBehaviour<EffectManager>.Instance;

		//エフェクトの作成
		if (_target == 0)
		{
			// On the party side the effect sits at the party HP gauge, raised by the gauge's full
			// height, with one effect per hit.
			_pos = Camera.main.ScreenToWorldPoint(this.GetPlayerGaugePosition(1f));

			for (int i = 0; i <= this.exData[I_ATTACK_COUNT]; ++i)
			{
				this.exData[I_PLAY_EFF_VIEW_LIST] = _eff.CreateEffectDataList(_effID, _pos, false, i, i, 2, true, true);
			}
		}
		else
		{
			RectTransform _enemyRoot = this.ui.GetUI<RectTransform>(UserUI.eUIKind.Canvas_Battle_Enemy);
			int _enemyCount = _enemyRoot.transform.childCount;

			// Position kinds 2 and 3 place one effect on every enemy. All other kinds place a
			// single effect.
			switch (_effPos)
			{
			case 2:
			case 3:
				_effCount = _enemyCount;
				break;
			default:
				_effCount = 1;
				break;
			}

			for (int e = 0; e < _effCount; ++e)
			{
				switch (_effPos)
				{
				case 0:
				case 1:
				case 2:
				case 3:
					{
						// A single effect with several enemies lands on a random one; otherwise e
						// indexes the enemy image.
						int _enemyIndex = (_effCount == 1 && _enemyCount > 1) ? UnityEngine.Random.Range(0, _enemyCount) : e;
						float _anchorX = 0f;
						float _anchorY = 0f;

						// Kinds 1 and 3 aim at the enemy's mid-height, shifted by enemyData
						// columns 34 and 35 read as percentages of the image size (10 moves by 0.1
						// of the width). Kinds 0 and 2 use the image's anchor point unshifted.
						if (_effPos == 1 || _effPos == 3)
						{
							_anchorY = 0.5f;
							_anchorX += this.dt.enemyData[this.dt.TableEnemyID[_enemyIndex], 34] / 100f;
							_anchorY -= this.dt.enemyData[this.dt.TableEnemyID[_enemyIndex], 35] / 100f;
						}

						_pos = this.GetEnemyUIntPosition(_enemyIndex, _anchorX, _anchorY);
						break;
					}

				case 4:
				case 5:
					// Kinds 4 and 5 use the screen centre in pixels.
					_pos.x = Screen.width / 2;
					_pos.y = Screen.height / 2;
					break;
				}

				_pos = Camera.main.ScreenToWorldPoint(_pos);

				for (int i = 0; i <= this.exData[I_ATTACK_COUNT]; ++i)
				{
					this.exData[I_PLAY_EFF_VIEW_LIST] = _eff.CreateEffectDataList(_effID, _pos, false, e, i, 2, true, true);
				}
			}
		}

		//ダメージ数値の作成
		BattleNumberCreator _numCreator = this.ui.GetUIChild<BattleNumberCreator>(UserUI.eUIKind.Canvas_Battle_Damage, "View");

		// Numbers for the party side appear at the centre of the party gauge; numbers for the
		// enemy side are placed at Vector2.zero.
		_pos = (_target == 0) ? this.GetPlayetGaugePosition_Center(1f) : Vector2.zero;

		int _loop = this.exData[I_ATTACK_COUNT];
		bool _isSkill = false;
		bool _isSelf = false;

		// Skills and items always make two passes, n = 0 for the user's side and n = 1 for the
		// opposing side, instead of one pass per hit.
		if (this.exData[I_TALK_PREV_ACTION] == 29 || this.exData[I_TALK_PREV_ACTION] == 25)
		{
			_loop = 1;
			_isSkill = true;
		}

		for (int n = 0; n <= _loop; ++n)
		{
			_isSelf = false;

			switch (this.exData[I_TALK_PREV_ACTION])
			{
			case 5:
			case 10:
				{
					if (_atID == 9)
					{
						// Each hit uses the critical style when the attacker's critical flag is
						// set.
						_num = this.exData[I_DAMAGE_0 + n];
						_numKind = (this.dt.btCount[_type][8] == 1) ? 2 : 0;
					}
					break;
				}

			case 25:
			case 29:
				{
					int _da, _re;

					if (n == 0)
					{
						_da = I_SK_SELF_DA;
						_re = I_SK_SELF_RE;
						_isSelf = true;
					}
					else
					{
						_da = I_SK_ENEMY_DA;
						_re = I_SK_ENEMY_RE;
					}

					// A side with neither damage nor recovery gets no number.
					if (this.exData[_da] < 0 && this.exData[_re] < 0) continue;

					int _side = (n != 0) ? this.dt.GetEnemyType(_type) : _type;
					_pos = (_side == 0) ? this.GetPlayetGaugePosition_Center(1f) : Vector2.zero;

					int _key = _da;
					bool _isDamage = true;

					if (this.exData[_da] < 0)
					{
						_key = _re;
						_isDamage = false;
					}

					// Surviving recovery shows in the heal style, surviving damage in the critical
					// or normal style.
					_num = this.exData[_key];

					if (!_isDamage)
						_numKind = 1;
					else if (this.dt.btCount[_type][8] == 1)
						_numKind = 2;
					else
						_numKind = 0;
					break;
				}

			case 4:
				_num = this.exData[I_TOTAL_DAMAGE];
				_numKind = 1;
				break;

			case 8:
				_num = this.exData[I_TOTAL_DAMAGE];
				_numKind = 0;
				break;
			}

			// The element flag restyles the first number that is not on the user's own side and is
			// then cleared. It is cleared again after the loop, so it never carries over to the
			// next action.
			if (this.dt.IsAttackElement && !_isSelf)
			{
				_numKind = 3;
				this.dt.IsAttackElement = false;
			}

			if (_num == -1) continue;
			if (_numKind == -1) continue;

			// Attack hits are numbered by n so they show in sequence, while skill numbers all use
			// slot 0.
			this.exData[I_BT_NUM_VIEW_ID] = _numCreator.CreateNumber(this, _num, _numKind, !_isSkill ? n : 0, _pos);
		}

		this.dt.IsAttackElement = false;
		this.isEx[IS_TALK_MISS] = false;

		//スキルがミスした場合
		if (this.exData[I_BT_NUM_VIEW_ID] == -1 && this.isEx[IS_SKILL_MISS])
		{
			// If a miss was recorded through SetMissShow and no number was made, a miss marker
			// (kind 4, value -999) goes on the missed side. IS_TALK_MISS then lets OnTalkDefense
			// skip the defender's line.
			this.isEx[IS_SKILL_MISS] = false;
			this.isEx[IS_TALK_MISS] = true;

			_pos = (this.exData[I_SKILL_MISS_SIDE] == 0) ? this.GetPlayetGaugePosition_Center(1f) : Vector2.zero;

			this.exData[I_BT_NUM_VIEW_ID] = _numCreator.CreateNumber(this, -999, 4, 0, _pos);
		}

		// Saves this action's results into the turn save data.
		this.dt.UpdateBattleDataTurnSave();
	}

	/// <summary>
	/// 通常攻撃のダメージ処理
	/// </summary>
	private bool RunDamage(int _type, bool _isInit)
	{
		// _type is the side taking damage. On the first call the per-hit damages are summed,
		// skipping negative entries, so hits 40, -1 and 25 give 65.
		if (_isInit)
		{
			this.exData[I_TOTAL_DAMAGE] = 0;

			for (int i = 0; i < this.exData[I_ATTACK_COUNT] + 1; ++i)
			{
				if (this.exData[I_DAMAGE_0 + i] >= 0)
				{
					this.exData[I_TOTAL_DAMAGE] += this.exData[I_DAMAGE_0 + i];
				}
			}
		}

		// When the HP animation ends, a death sets IS_WIN if the enemy died or IS_LOSE if the
		// party died. OnBattleEffect acts on these only after the queued comments.
		if (this.UpdateHitPointUI(_type, _isInit, true))
		{
			if (this.dt.IsDead(_type))
			{
				if (_type == 1)
					this.isEx[IS_WIN] = true;
				else
					this.isEx[IS_LOSE] = true;
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// スキルのダメージ処理
	/// </summary>
	private bool RunSkillDamage(int _type, bool _isInit)
	{
		// Animates both sides at once, each with its own previous-HP and timer slot (I_PREV_HP + p
		// and F_DAMAGE_TIME + p). A side with no result counts as finished from the start.
		bool _isSelfEnd = false;
		bool _isEnemyEnd = false;

		for (int p = 0; p < 2; ++p)
		{
			int _target, _da, _re;

			if (p == 0)
			{
				_target = _type;
				_da = I_SK_SELF_DA;
				_re = I_SK_SELF_RE;
			}
			else
			{
				_target = this.dt.GetEnemyType(_type);
				_da = I_SK_ENEMY_DA;
				_re = I_SK_ENEMY_RE;
			}

			bool _isEnd = false;

			if (this.exData[_da] < 0 && this.exData[_re] < 0)
			{
				_isEnd = true;
			}
			else
			{
				int _key = _da;
				bool _isDamage = true;

				if (this.exData[_da] < 0)
				{
					_key = _re;
					_isDamage = false;
				}

				// _key points UpdateHitPointUI at whichever value, damage or recovery, survived
				// the netting.
				_isEnd = this.UpdateHitPointUI(_target, _isInit, _isDamage, I_PREV_HP + p, _key, F_DAMAGE_TIME + p);
			}

			if (_isEnd)
			{
				if (p == 0)
					_isSelfEnd = true;
				else
					_isEnemyEnd = true;
			}
		}

		// Deaths are checked only after both animations have ended. One skill can kill both sides
		// and set both flags, and OnBattleEffect then handles the loss first.
		if (!_isSelfEnd || !_isEnemyEnd) return false;

		if (this.dt.IsDead(0))
		{
			this.isEx[IS_LOSE] = true;
		}

		if (this.dt.IsDead(1))
		{
			this.isEx[IS_WIN] = true;
		}

		return true;
	}

	/// <summary>
	/// リジェネの回復処理
	/// </summary>
	private bool RunRegen(int _type, bool _isInit)
	{
		// Regen always animates as recovery of I_TOTAL_DAMAGE.
		return this.UpdateHitPointUI(_type, _isInit, false);
	}

	/// <summary>
	/// 状態異常のダメージ処理
	/// </summary>
	private bool RunBadState(int _type, bool _isInit)
	{
		// For bad state 9, a negative result (no damage) is treated as 0 so the HP update sees no
		// change.
		if (_isInit && this.dt.CheckBadState(_type) == 9 && this.exData[I_TOTAL_DAMAGE] < 0)
		{
			this.exData[I_TOTAL_DAMAGE] = 0;
		}

		if (this.UpdateHitPointUI(_type, _isInit, true))
		{
			if (this.dt.IsDead(_type))
			{
				if (_type == 0)
					this.isEx[IS_LOSE] = true;
				else
					this.isEx[IS_WIN] = true;
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Indices into nextActionWait, one per step in that array's tooltip.
	/// </summary>
	const int NE_AC_WAIT_EN_AP_CO = 0;
	const int NE_AC_WAIT_IN_CMD = 1;
	const int NE_AC_WAIT_CMD_AFT = 2;
	const int NE_AC_WAIT_DA = 3;
	const int NE_AC_WAIT_EN_START = 4;
	const int NE_AC_WAIT_EN_AC = 5;
	const int NE_AC_WAIT_START = 6;
	const int NE_AC_WAIT_REGEN = 7;
	const int NE_AC_WAIT_NOT_AC = 8;
	const int NE_AC_WAIT_AB_ST = 9;
	const int NE_AC_WAIT_WIN_EN_HIDE = 10;
	const int NE_AC_WAIT_WIN_RS_UI = 11;
	const int NE_AC_WAIT_LOSE_SHOW = 12;
	const int NE_AC_WAIT_LOSE_IN = 13;
	const int NE_AC_WAIT_CE_ESC = 14;
	const int NE_AC_WAIT_ESC_SUC = 15;
	const int NE_AC_WAIT_ESC_FAI = 16;
	const int NE_AC_WAIT_IT_SET = 17;
	const int NE_AC_WAIT_IT_CALC = 18;
	const int NE_AC_WAIT_SK_SET = 19;
	const int NE_AC_WAIT_SK_CALC = 20;
	const int NE_AC_WAIT_UI_IN = 21;
	const int NE_AC_WAIT_CMD_TAP_WAIT = 22;
	const int NE_AC_WAIT_BACK_CMD_TAP = 23;
	const int NE_AC_WAIT_CMD_TAP_END = 24;
	const int NE_AC_WAIT_TALK_OF = 25;
	const int NE_AC_WAIT_ON_EFF = 26;
	const int NE_AC_WAIT_TALK_DF = 27;
	const int NE_AC_WAIT_EN_AT_CO = 28;

	/// <summary>
	/// 次のターン状態と待機時間を設定する
	/// </summary>
	private void SetChangeTurnTimeWait(int _turn, float _time, bool _isUseWait = false)
	{
		// Switches the state and arms its wait. The delay is scaled by the debug wait rate unless
		// _isUseWait asks for the raw time. Clearing IS_RUN_INIT makes the new state see one
		// WAIT_KIND_RUN_INIT frame when the wait ends.
		this.exData[I_TURN_STATE] = _turn;
		this.exDataf[F_RUN_INIT_WAIT_TIME] = _time * debug.DebugBattleWaitRate;

		if (_isUseWait) this.exDataf[F_RUN_INIT_WAIT_TIME] = _time;

		this.isEx[IS_RUN_INIT] = false;

	}

	/// <summary>
	/// 会話に使う演出の時間を計算する
	/// 時間が切れたら、１回だけ2を返す
	/// </summary>
	private int CheckTurnTimeWait()
	{
		// Counts the wait down each frame. For example, 0.8 s at 60 fps gives about 48 WAIT
		// frames, then one RUN_INIT frame, then RUN until the next SetChangeTurnTimeWait.
		if (!this.isEx[IS_RUN_INIT])
		{
			this.exDataf[F_RUN_INIT_WAIT_TIME] -= Time.deltaTime;

			if (this.exDataf[F_RUN_INIT_WAIT_TIME] > 0f)
			{
				return WAIT_KIND_WAIT;
			}
			else
			{
				this.isEx[IS_RUN_INIT] = true;

				return WAIT_KIND_RUN_INIT;
			}
		}
		else
		{
			return WAIT_KIND_RUN;
		}
	}


	/// <summary>
	/// 事前ロード用関数（エフェクト）
	/// </summary>
	public void EffectBeforeLoad()
	{
		// Creates effect 8, the one InputCommand uses as the skill-ready marker, and requests its
		// destruction at once, so it has been loaded before first use.
		EffectManager _ctrl = SingletonMonoBehaviour<EffectManager>.Instance;
		List<int> m_listNum = new List<int>();

		int index = -1;

		m_listNum.Add (8);
		index = _ctrl.CreateEffectDataList (8, Vector2.zero, false, 0, 0, 2, true, false);
		_ctrl.RequestDestoryIndex (index, 2);
	}


	/// <summary>
	/// シーン移動をする時に    一定の演出時間を計算する
	/// </summary>
	private bool IsCheckSceneChange()
	{
		// A field change takes priority over the title, and the title over a reload. The chosen
		// kind (2, 3 or 0) goes into I_CHANGE_SCENE_KIND for ChangeScene.
		float _time = -1f;
		bool _isLoaderView = false;

		//----------
		//チェック
		bool _isJudge = false;

		if (this.isEx[IS_CHANGE_FIELD])
		{
			_isJudge = true;
			this.exData[I_CHANGE_SCENE_KIND] = 2;
		}
		else if (this.isEx[IS_CHANGE_TITLE])
		{
			_isJudge = true;
			this.exData[I_CHANGE_SCENE_KIND] = 3;
		}
		else if (this.isEx[IS_RELOAD_SCENE])
		{
			_isJudge = true;
			this.exData[I_CHANGE_SCENE_KIND] = 0;
		}

		if (!_isJudge)
			return false;

		//------
		//移動
		if (this.isEx[IS_LOADING])
		{
			// Once the load has started, every later frame returns true, so Update does nothing
			// else.
			return true;
		}

		switch (this.exData[I_CHANGE_SCENE_KIND])
		{
		case 2:
			{
				//BGMストップ
				SingletonMonoBehaviour<AudioManager>.Instance.StopBgm();
				break;
			}

		case 3:
			{
				//ローダー表示
				_isLoaderView = true;
				//BGM
				SingletonMonoBehaviour<AudioManager>.Instance.StopBgm();
				break;
			}

		case 0:
			{
				//リロードのみ
				AllDeleteEventer();
				break;
			}
		}

		// Input is cut off and LoadingManager starts, with ChangeScene as its action.
		this.isEx[IS_LOADING] = true;

		this.ui.EventSystemDisable();

		if (_time < 0f)
		{
			LoadingManager _load = SingletonMonoBehaviour<LoadingManager>.Instance;
			_load.InitAction(_isLoaderView, false);
			_load.SetAction(this.ChangeScene, 1);
			_load.LoadStart();
		}
		else
		{
			StartCoroutine(Util.DelayMethodTime(_time, () =>
				{
					LoadingManager _load = SingletonMonoBehaviour<LoadingManager>.Instance;
					_load.InitAction(_isLoaderView, false);
					_load.SetAction(this.ChangeScene, 1);
					_load.LoadStart();
				}));
		}

		return true;

	}

	IEnumerator<float> ChangeScene()
	{
		// Steps the scene manager's async change frame by frame, then waits until the target scene
		// object exists before touching it.
		hardKey.InitGroup();
		SingletonMonoBehaviour<SceneChangeManager>.Instance.IsNowSceneChange = true;
		int m_kind = this.exData[I_CHANGE_SCENE_KIND];

		eSceneName m_sceneName = eSceneName.BattleScene;
		switch (m_kind)
		{
		case 2:
			m_sceneName = eSceneName.FieldScene;
			break;

		case 3:
			m_sceneName = eSceneName.TitleScene;
			break;

		case 0:
			m_sceneName = eSceneName.BattleScene;
			break;
		}

		IEnumerator<float> m_scene = SingletonMonoBehaviour<SceneChangeManager>.Instance.ChangeSceneAsync_2(m_sceneName);
		while (m_scene.MoveNext())
		{
			yield return m_scene.Current;
		}
		SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount += 1;

		while(!this.IsCheckSceneChangeEnd(m_kind))
			yield return -1f;

		// Effects in group 2 are cleared whichever scene follows.
		SingletonMonoBehaviour<EffectManager>.Instance.DataClear(2);

		bool m_isFadeOutSkip = false;
		switch (m_kind)
		{
		case 2:
			SingletonMonoBehaviour<OriginalTexture>.Instance.DeleteImageData(3);
			//--キャラの現HPを反映する
			FieldScene _scene = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene> (UserScene.eSceneKind.Field);

			// The party's current HP is written to dataUser[3] before the field scene restores its
			// held data.
			this.dt.dataUser[3] = this.dt.btAB[0][0];
			_scene.HoldDataAllPrev();
			break;

		case 3:
			SingletonMonoBehaviour<OriginalTexture>.Instance.DeleteImageData(3);
			TitleScene _sceneTitle = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<TitleScene> (UserScene.eSceneKind.Title);
			// Going to the title saves the game, clears held scene data and eventers, resets
			// capture and skips the battle fade-out.
			this.dt.SaveGameData(false, 1, 12);
			SingletonMonoBehaviour<SceneChangeDataHold>.Instance.AllDataClear();
			_sceneTitle.LoadAfterInitSetting(true);
			Evt.DeleteAllEventer();
			m_isFadeOutSkip = true;
			SingletonMonoBehaviour<CaptureManager>.Instance.Init(false);
			this.ui.SetUIActive(UserUI.eUIKind.Canvas_Capture, false);
			break;

		case 0:
			break;
		}

		// The result window is reset and hidden for every kind, including a reload.
		this.ui.GetUI<ResultUIController>(UserUI.eUIKind.Canvas_Battle_Result).EndSetting();
		this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_Result, false);

		//---------
		//ロードOFF
		SingletonMonoBehaviour<SceneChangeManager>.Instance.IsNowSceneChange = false;

		if (!m_isFadeOutSkip)
		{
			this.BattleAfterFadeOut();
		}
	}

	private bool IsCheckSceneChangeEnd(int _kind)
	{
		switch (_kind)
		{
		case 2:
			return SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene> (UserScene.eSceneKind.Field) != null;
		case 3:
			return SingletonMonoBehaviour<SceneManager>.Instance.GetScene<TitleScene> (UserScene.eSceneKind.Title) != null;
		case 0:
			return SingletonMonoBehaviour<SceneManager>.Instance.GetScene<BattleScene> (UserScene.eSceneKind.Battle) != null;
		}

		return false;
	}

	/// <summary>
	/// 戦闘終了後に、Mapに変わる直前にフェードアウトする
	/// </summary>
	private void BattleAfterFadeOut()
	{
		// Fades out quickly unless IsBattleAfterFadeIn is set. Either way the flag is cleared, so
		// it affects one battle only.
		var _sceneChange = SingletonMonoBehaviour<SceneChangeDataHold>.Instance;
		if (!_sceneChange.IsBattleAfterFadeIn)
		{
			Evt.FadeOut(0.1f);
		}
		_sceneChange.IsBattleAfterFadeIn = false;
	}

	/// <summary>
	/// HPの数値(現在HPと最大HP)を作るメソッド
	/// </summary>
	private void CreateHPNumber(int _type, bool _isMax, int _number)
	{
		if (_isMax)
		{
			if (_type == 0)
				this.PlayerMaxHpCtrl.SetNumber(this, _number);
			else
				this.EnemyMaxHpCtrl.SetNumber(this, _number);

			return;
		}

		if(_type == 0)
			this.PlayerNowHpCtrl.SetNumber(this, _number);
		else
			this.EnemyNowHpCtrl.SetNumber(this, _number);
	}

	/// <summary>
	/// HPの現在値に合わせてHPバーの幅を更新するメソッド
	/// </summary>
	private void SetHPImage(int _type)
	{
		// Width = full bar width × HP rate. A non-zero width thinner than HPGaugeMinWidth is
		// raised to it, so a full width of 300 at rate 0.005 gives 1.5 and is shown as 3. A rate
		// of 0 keeps width 0.
		float _rate = this.dt.GetHPRate(_type);

		Vector2 _size = this.GetHPImage(_type).rectTransform.sizeDelta;
		_size.x = this.GetHPImageSize(_type).x * _rate;

		if (_size.x > 0 && _size.x < this.HPGaugeMinWidth)
		{
			_size.x = this.HPGaugeMinWidth;
		}

		this.GetHPImage(_type).rectTransform.sizeDelta = _size;
	}

	/// <summary>
	/// Minimum visible bar width while HP is above zero.
	/// </summary>
	[Header("----- Other -----")]
	[SerializeField] float HPGaugeMinWidth = 3;

	/// <summary>
	/// HPの引数値に合わせてHPバーの幅を更新するメソッド
	/// </summary>
	private void SetHPImage(int _type, int _value)
	{
		// Same rule, applied to an HP value the caller gives. UpdateHitPointUI uses it while
		// recovery animates.
		float _rate = this.dt.GetHPRate(_type, _value);

		Vector2 _size = this.GetHPImage(_type).rectTransform.sizeDelta;
		_size.x = this.GetHPImageSize(_type).x * _rate;

		if (_size.x > 0 && _size.x < this.HPGaugeMinWidth)
		{
			_size.x = this.HPGaugeMinWidth;
		}

		this.GetHPImage(_type).rectTransform.sizeDelta = _size;
	}

	/// <summary>
	/// ダメージ量に比例してダメージゲージの横幅を更新するメソッド（ダメージゲージの初期化時に使用）
	/// </summary>
	private void SetHPDamageImage(int _type, float _value = 0f)
	{
		// Sets the damage strip to an absolute width in canvas units, not a rate. A value of 0
		// hides it.
		Vector2 size = this.GetHPDamageImage(_type).rectTransform.sizeDelta;
		size.x = _value;
		this.GetHPDamageImage(_type).rectTransform.sizeDelta = size;
	}

	/// <summary>
	/// 味方と敵のHPバーを判定してイメージファイルを返すメソッド
	/// </summary>
	private Image GetHPImage(int _type)
	{
		if (_type == 0) return this.PlayerHpImage;

		return this.EnemyHpImage;
	}

	/// <summary>
	/// 味方と敵のHPダメージを判定してイメージファイルを返すメソッド
	/// </summary>
	private Image GetHPDamageImage(int _type)
	{
		if (_type == 0) return this.PlayerHpDamageImage;

		return this.EnemyHpDamageImage;
	}

	/// <summary>
	/// 味方と敵のHPのImageのサイズを取得する
	/// </summary>
	private Vector2 GetHPImageSize(int _type)
	{
		if (_type == 0) return this.PlayerHpImageSize;

		return this.EnemyHpImageSize;
	}

	/// <summary>
	/// プレイヤーのUIを、背景エフェクトより前に出すための処理
	/// </summary>
	private void ChangePlayerCanvas()
	{
		// Runs once. It moves the four party images under the front canvas, after which
		// GetPlayerUIKind and GetPlayerPath point there, so lookups keep working after the move.
		if (this.isEx[IS_CHANGE_PLAYER_PARENT]) return;
		this.isEx[IS_CHANGE_PLAYER_PARENT] = true;

		Transform _parent = this.ui.GetUI<Transform>(UserUI.eUIKind.CanvasBattlePlayer_Front);

		for (int i = 0; i < 4; ++i)
		{
			this.ui.GetUIChild<Transform>(UserUI.eUIKind.Canvas_Battle_Player, "Group1/Player" + (i + 1)).SetParent(_parent, false);
		}
	}

	/// <summary>
	/// 使うUIを取得する
	/// </summary>
	private UserUI.eUIKind GetPlayerUIKind()
	{
		if (this.isEx[IS_CHANGE_PLAYER_PARENT])
		{
			return UserUI.eUIKind.CanvasBattlePlayer_Front;
		}

		return UserUI.eUIKind.Canvas_Battle_Player;
	}

	/// <summary>
	/// 使うUIのパスを取得する
	/// </summary>
	private string GetPlayerPath(int _index)
	{
		if (this.isEx[IS_CHANGE_PLAYER_PARENT])
		{
			return "Player" + (_index + 1);
		}

		return "Group1/Player" + (_index + 1);
	}

	/// <summary>
	/// 戦闘の入力を可能、不可能にする
	/// </summary>
	private void SetInputButtonActive(bool _isActive)
	{
		// Enables or disables attack, guard, item and escape plus the four party image buttons
		// together. The hero button is left as it is while IS_HERO_ON is set.
		this.ui.GetUIChild<Button>(UserUI.eUIKind.Canvas_Battle_Command, "Group1/AttackButton").interactable = _isActive;
		this.ui.GetUIChild<Button>(UserUI.eUIKind.Canvas_Battle_Command, "Group1/GuardButton").interactable = _isActive;
		this.ui.GetUIChild<Button>(UserUI.eUIKind.Canvas_Battle_Command, "Group2/ItemButton").interactable = _isActive;
		this.ui.GetUIChild<Button>(UserUI.eUIKind.Canvas_Battle_Command, "Group2/EscapeButton").interactable = _isActive;

		if (!this.isEx[IS_HERO_ON])
		{
			this.HeroPointButton.interactable = _isActive;
		}

		for (int i = 0; i < 4; ++i)
		{
			this.ui.GetUIChild<Button>(GetPlayerUIKind(), GetPlayerPath(i)).interactable = _isActive;
		}
	}

	/// <summary>
	/// プレイヤーのゲージの場所取得
	/// </summary>
	private Vector2 GetPlayerGaugePosition(float _anchorY)
	{
		// Converts the gauge's anchored position in a 1334×750 layout to screen pixels. x is
		// offset by half the layout width; y is taken as is, raised by _anchorY times the gauge
		// height. For example, x -200 on a 1920-wide screen gives (667 - 200) / 1334 × 1920 ≈ 672.
		RectTransform _gauge = this.ui.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_Battle_PlayerState, "Group1/BarBack");
		Vector2 _pos = _gauge.anchoredPosition;
		_pos.y += (_gauge.sizeDelta.y * _anchorY);

		float x = 667f + _pos.x;
		float y = _pos.y;

		float _xRate = x / 1334.0f;
		float _yRate = y / 750.0f;

		_pos.x = Screen.width * _xRate;
		_pos.y = Screen.height * _yRate;
		return _pos;
	}
	/// <summary>
	/// プレイヤーのゲージの場所取得（枠の中央）
	/// </summary>
	private Vector2 GetPlayetGaugePosition_Center(float _anchorY)
	{
		// Projects the gauge's world position to the viewport and expresses it in a centred
		// 1334×750 layout. For example, viewport (0.25, 0.1) becomes (-333.5, -300).
		RectTransform _gauge = this.ui.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_Battle_PlayerState, "Group1/BarBack");
		Vector2 _pos = _gauge.anchoredPosition;

		Vector2 spos = RectTransformUtility.WorldToScreenPoint(this.ui.GetUI<Canvas>(UserUI.eUIKind.Canvas_Battle_PlayerState).worldCamera, _gauge.position);
		spos = Camera.main.ScreenToViewportPoint(spos);
		float x = spos.x - 0.5f;
		float y = spos.y - 0.5f;

		_pos.x = 1334f * x;
		_pos.y = 750f * y;

		return _pos;
	}

	/// <summary>
	/// プレイヤーのUI（2D）の場所取得
	/// </summary>
	private Vector2 GetPlayerUIPosition(int _index)
	{
		// World position of a party image, used to place skill-ready effects on it.
		return Util.ConvertRectToWorldPoint(this.ui.GetUI<Canvas>(this.GetPlayerUIKind()), this.GetRectPlayer(_index));
	}

	/// <summary>
	/// HPテキストとバーを、初期化時より後から計算する
	/// 完了したらTrueを返す
	/// </summary>
	private bool UpdateHitPointUI(int _type, bool _isInit, bool _isDamage, int _PREV_HP = I_PREV_HP, int _TOTAL_DAMAGE = I_TOTAL_DAMAGE, int _DAMAGE_TIME = F_DAMAGE_TIME)
	{
		//初期化時
		if (_isInit)
		{
			// Animates one HP change over DamageTime seconds. The slot parameters let
			// RunSkillDamage run two sides at once. The first call applies the change to dt and
			// later calls only draw it, and the method returns true on the call that finishes.
			if (_isDamage)
			{
				if (_type == 0)
				{
					// Debug switches can force a kill (99999999) or zero damage for this side.
					if (this.debug.IsDebugPlayerDeath) this.exData[_TOTAL_DAMAGE] = 99999999;
					if (this.debug.IsDebugPlayerInvincible) this.exData[_TOTAL_DAMAGE] = 0;
				}
				else
				{
					if (this.debug.IsDebugEnemyDeath) this.exData[_TOTAL_DAMAGE] = 99999999;
					if (this.debug.IsDebugEnemyInvincible) this.exData[_TOTAL_DAMAGE] = 0;
				}
			}

			if(_isDamage)
			this.FlashImageSet(_type);

			//HPを更新する
			this.exData[_PREV_HP] = this.dt.btAB[_type][0];
			// The shown amount is recomputed from the HP actually changed, so clamping shows
			// through. For example, 50 damage on 30 HP animates 30.
			this.dt.UpdateHitPoint(_type, this.exData[_TOTAL_DAMAGE], _isDamage);
			this.exData[_TOTAL_DAMAGE] = (int)Mathf.Abs(this.exData[_PREV_HP] - this.dt.btAB[_type][0]);

			if (this.exData[_TOTAL_DAMAGE] == 0)
			{
				// When nothing changed, the timer starts at 1 so this same call already finishes.
				this.exDataf[_DAMAGE_TIME] = 1.0f;
			}
			else
			{
				if (_isDamage)
				{
					//ダメージの表示用HPバーの横幅を記録
					this.exDataf[F_PREV_HP_IMAGE_W] = this.GetHPImage(_type).rectTransform.sizeDelta.x;

					//HPバーの横幅を最新のものに更新
					this.SetHPImage(_type);

					//ダメージバーを赤色に塗る
					this.SetHPDamageImage(_type, this.GetHPImageSize(_type).x * this.dt.GetHPDamageRate(_type, this.exData[_TOTAL_DAMAGE]));
				}

				// The timer runs from 0 to 1 over DamageTime.
				this.exDataf[_DAMAGE_TIME] = 0f;
			}
		}





		bool m_isEnd = false;

		//ダメージ時間が、１秒以下なら
		if (this.exDataf[_DAMAGE_TIME] < 1.0f)
		{
			//演出時間をカウント
			this.exDataf[_DAMAGE_TIME] += Time.deltaTime / DamageTime;

			// Progress grows by deltaTime / DamageTime. With 120 damage and DamageTime 1.5,
			// progress is 0.5 after 0.75 s and the shown HP is the previous HP - 60. The step is
			// at least 1, so the number moves on the first frame.
			float _value = Mathf.Clamp(this.exDataf[_DAMAGE_TIME], 0.0f, 1.0f);


			//HPを減らすスピードを計
			int m_age = (int)(this.exData[_TOTAL_DAMAGE] * _value);

			if (m_age == 0)
			{
				m_age = 1;
			}

			int m_hp = 0;

			if (_isDamage)
			{
				// For damage the HP bar already shows the new value, and the damage strip shrinks
				// from the full damage width to 0.
				m_hp = this.exData[_PREV_HP] - m_age;
					
				//0以下なら0を代入
				if (m_hp < 0) m_hp = 0;

				//ダメージの表示を小さくしていく
				this.SetHPDamageImage(_type, this.GetHPImageSize(_type).x * this.dt.GetHPDamageRate(_type, this.exData[_TOTAL_DAMAGE]) * (1.0f - _value));
			}
			else
			{
				// For recovery the bar itself grows with the shown HP, capped at maximum HP.
				m_hp = this.exData[_PREV_HP] + m_age;
					
				//最大HP以上なら最大HPを代入
				if (m_hp > this.dt.btAB[_type][1])m_hp = this.dt.btAB[_type][1];

				SetHPImage (_type, m_hp);
			}

			//HPの数値の変更を行う 
			CreateHPNumber (_type, false, m_hp);


		}
		//ダメージ時間が、１秒以上なら
		else
		{
			// Final call: shows the real HP and clears the damage strip, or sets the final
			// recovery width.
			m_isEnd = true;
		}

		//演出が終わったら
		if (m_isEnd)
		{
			//HPを表示するテキストを更新
			CreateHPNumber(_type, false, this.dt.btAB[_type][0]);

			//HPバーの横幅を更新
			if (_isDamage)
			{
				SetHPDamageImage(_type, 0);
			}
			else
			{
				SetHPImage(_type);
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// 数字の画像を取得する
	/// </summary>
	public Sprite GetNumberSprite(int _num, int _kind)
	{
		// Any kind other than 0 to 4 returns null.
		switch (_kind)
		{
		case 0:
			return this.NormalNumSprite[_num];
		case 1:
			return this.HealNumSprite[_num];
		case 2:
			return this.CriticalNumSprite[_num];
		case 3:
			return this.ElementNumSprite[_num];
		case 4:
			return this.MissNumSprite[_num];
		}

		return null;
	}

	/// <summary>
	/// コマンドが下がるメソッドを呼ぶ
	/// </summary>
	private void SetChangeCommandButton()
	{
		// Arms both command panel moves. RunChangeCommandButton then drives them each frame until
		// both flags clear.
		this.isEx[IS_CMD_CHANGE_AC] = true;
		this.isEx[IS_CMD_CHANGE_CN] = true;
	}

	/// <summary>
	/// アクションコマンドを移動させる
	/// 完了したらTrue
	/// </summary>
	private bool RunChangeCommandButton(bool _isAction)
	{
		// Returns true only once both moves are done. Any frame that still moves a panel returns
		// false.
		if (!this.isEx[IS_CMD_CHANGE_AC] && !this.isEx[IS_CMD_CHANGE_CN]) return true;

		this.ChangeCommandButtonPosition(0, _isAction);
		this.ChangeCommandButtonPosition(1, _isAction);

		return false;
	}

	/// <summary>
	/// 指定したコマンドを移動させる
	/// TrueならOK、FalseならNG
	/// </summary>
	private bool ChangeCommandButtonPosition(int _index, bool _isAction)
	{
		//移動座標
		float pos = 0f;
		//移動スピード方向
		int setSpeed = 1;
		//UIパス
		string _path = string.Empty;

		//対象の移動先座標を格納
		switch (_index)
		{
		// Group1 moves down to -300 when _isAction is true and back up to 0 otherwise. Group3
		// moves the opposite way, so one panel leaves as the other arrives.
		case 0:
			{
				if (!this.isEx[IS_CMD_CHANGE_AC]) return true;

				_path = "Group1";

				if (_isAction)
					setSpeed = -1;

				break;
			}

		case 1:
			{
				if (!this.isEx[IS_CMD_CHANGE_CN]) return true;

				_path = "Group3";

				if (!_isAction)
					setSpeed = -1;

				break;
			}

		}

		RectTransform m_container = this.ui.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_Battle_Command, _path);

		float _min = 0f, _max = 0f, _last = 0f;

		if (setSpeed == 1)
		{
			//行動側の移動チェック
			if (m_container.anchoredPosition.y < 0)
			{
				//移動差分を取得
				_min = m_container.anchoredPosition.y;
				// Moving up: clamp between the current y and 0. A panel already at 0 or above
				// counts as done.
				_max = 0;
				_last = 0;
			}
			else
			{
				return true;
			}
		}
		else if (setSpeed == -1)
		{
			//表示側の移動チェック
			if (m_container.anchoredPosition.y > (-300))
			{
				// Moving down: clamp between -300 and the current y. A panel at -300 or below
				// counts as done.
				_min = -300;
				_max = m_container.anchoredPosition.y;
				_last = -300;
			}
			else
			{
				return true;
			}
		}

		//移動座標
		pos = Mathf.Clamp(m_container.anchoredPosition.y + (this.CommandChangeSpeed * setSpeed), _min, _max);

		//座標を移動
		m_container.anchoredPosition = new Vector2(m_container.anchoredPosition.x, pos);

		//移動判定
		if (Mathf.Abs(_last - pos) < 0.1f)
		{
			// Within 0.1 of the target the move is finished and its flag cleared. For example,
			// from -300 at speed 40, seven frames reach -20 and the clamp stops the eighth at 0.
			switch (_index)
			{
			case 0:
				this.isEx[IS_CMD_CHANGE_AC] = false;
				break;

			case 1:
				this.isEx[IS_CMD_CHANGE_CN] = false;
				break;
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// 敵の座標を取得する
	/// </summary>
	private Vector2 GetEnemyUIntPosition(int m_index, float _anchorX, float _anchorY)
	{
		// Finds the enemy image by its index as the child name. The anchor values are fractions of
		// the image size, and the result is converted from the centred canvas layout to screen
		// pixels.
		RectTransform m_enemyChild = this.ui.GetUI<RectTransform>(UserUI.eUIKind.Canvas_Battle_Enemy);
		Vector2 m_pos = m_enemyChild.anchoredPosition;

		RectTransform m_enemyImage = (RectTransform)m_enemyChild.Find(m_index.ToString());
		m_pos += m_enemyImage.anchoredPosition;

		m_pos.x += (m_enemyImage.sizeDelta.x * _anchorX);
		m_pos.y += (m_enemyImage.sizeDelta.y * _anchorY);

		float m_widthRate = (OriginalGameData.CONST_CANVAS_WIDTH * 0.5f) + m_pos.x;
		float m_heightRate = (OriginalGameData.CONST_CANVAS_HEIGHT * 0.5f) + m_pos.y;

		float _xRate = m_widthRate / OriginalGameData.CONST_CANVAS_WIDTH;
		float _yRate = m_heightRate / OriginalGameData.CONST_CANVAS_HEIGHT;

		m_pos.x = Screen.width * _xRate;
		m_pos.y = Screen.height * _yRate;
		return m_pos;
	}

	//TRUE COMPLETE FALSE NOT COMPLETE
	/// <summary>
	/// アクションコマンドを移動させる
	/// 完了したらTrue
	/// </summary>
	private bool MoveCommandButtonPosition(bool _isAction)
	{
		// Slides the command panels by WindowInSpeed per call. With _isAction, Group1 goes to y
		// -300, Group2 to x 300 and Group4 to x -300; otherwise all return to 0. Completion is
		// judged from the values left by the last panel handled, Group4.
		if (!this.isEx[IS_TURN_END_CMD_MOVE]) return true;

		//動かす対象
		RectTransform _container = null;

		UserUI.eUIKind _kind = UserUI.eUIKind.Canvas_Battle_EnemyState;

		//移動座標
		float _targetX = 0f;
		//移動先座標
		float _targetY = 0f;

		//移動スピード
		float _levelMoveCmd = this.WindowInSpeed;

		for (int i = 0; i < 3; ++i)
		{
			switch (i)
			{
			case 0:
				_kind = UserUI.eUIKind.Canvas_Battle_Command;

				if (!_isAction) _targetY = 0f;
				else _targetY = -300f;

				break;

			case 1:
				_kind = UserUI.eUIKind.Canvas_Battle_Command;

				if (!_isAction) _targetY = 0f;
				else _targetY = 300f;

				break;

			case 2:
				_kind = UserUI.eUIKind.Canvas_Battle_Command;

				if (!_isAction) _targetY = 0f;
				else _targetY = -300f;

				break;
			}

			//既に移動先にある場合はそのまま
			_targetX = _targetY;

			if (i == 0) {
				_container = this.ui.GetUIChild<RectTransform>(_kind, "Group1");

				if (_container.anchoredPosition.y > _targetY)
				{
					_targetX = Mathf.Clamp(_container.anchoredPosition.y - _levelMoveCmd, _targetY, _container.anchoredPosition.y);

				}
				else if (_container.anchoredPosition.y < _targetY)
				{
					_targetX = Mathf.Clamp(_container.anchoredPosition.y + _levelMoveCmd, _container.anchoredPosition.y, _targetY);
				}

				_container.anchoredPosition = new Vector2 (_container.anchoredPosition.x, _targetX);
			}
			else if (i == 1)
			{
				_container = this.ui.GetUIChild<RectTransform>(_kind, "Group2");

				if (_container.anchoredPosition.x > _targetY)
				{
					_targetX = Mathf.Clamp(_container.anchoredPosition.x - _levelMoveCmd, _targetY, _container.anchoredPosition.x);

				}
				else if (_container.anchoredPosition.x < _targetY)
				{
					_targetX = Mathf.Clamp(_container.anchoredPosition.x + _levelMoveCmd, _container.anchoredPosition.x, _targetY);
				}

				_container.anchoredPosition = new Vector2 (_targetX, _container.anchoredPosition.y);

			}
			else  if (i == 2)
			{
				_container = this.ui.GetUIChild<RectTransform>(_kind, "Group4");

				if (_container.anchoredPosition.x > _targetY)
				{
					_targetX = Mathf.Clamp(_container.anchoredPosition.x - _levelMoveCmd, _targetY, _container.anchoredPosition.x);
				}
				else if (_container.anchoredPosition.x < _targetY)
				{
					_targetX = Mathf.Clamp(_container.anchoredPosition.x + _levelMoveCmd, _container.anchoredPosition.x, _targetY);
				}

				_container.anchoredPosition = new Vector2 (_targetX, _container.anchoredPosition.y);

			}


		}

		//移動判定
		if (_targetY == _targetX)
		{
			this.isEx[IS_TURN_END_CMD_MOVE] = false;
			return true;
		}

		return false;
	}

	/// <summary>
	/// 自動戦闘の初期化
	/// </summary>
	private void SetAutoButton(bool _isActive)
	{
		// Sets the flag and the button label; the label shows the action the next press will
		// perform.
		this.isEx[IS_AUTO_BATTLE] = _isActive;

		if (this.isEx[IS_AUTO_BATTLE])
		{
			this.AutoButtonText.text = "解除";
		}
		else
		{
			this.AutoButtonText.text = "自动";
		}
	}

	/// <summary>
	/// スキルの攻撃がミスした際に記録する
	/// </summary>
	public void SetMissShow(int _type)
	{
		// TalkWaitingSetEffect shows a miss marker on side _type when the action produced no
		// number, and then clears the flag.
		this.isEx[IS_SKILL_MISS] = true;
		this.exData[I_SKILL_MISS_SIDE] = _type;
	}

	/// <summary>
	/// 戦闘中にフラッシュさせる際の初期化
	/// </summary>
	private void FlashImageInit()
	{
		// Counts the occupied party slots and takes that many party images, then takes one Image
		// from each child of the enemy canvas.
		this.FlashImageSetColor(0.5f);
		this.FlashColor.a = 1f;

		//パーティを取得する
		int _index = 0;

		for (int i = 0; i < 4; ++i)
		{
			if (this.dt.dataParty[i] == -1) continue;
			++_index;
		}

		this.FlashImagePlayer = new Image[_index];

		for (int i = 0; i < _index; ++i)
		{
			this.FlashImagePlayer[i] = this.ui.GetUIChild<Image> (this.GetPlayerUIKind (), this.GetPlayerPath (i));
		}

		Transform _parent = this.ui.GetUI<Transform>(UserUI.eUIKind.Canvas_Battle_Enemy);

		this.FlashImageEnemy = new Image[this.dt.TableEnemyID.Length];

		_index = 0;

		foreach (Transform _child in _parent)
		{
			this.FlashImageEnemy [_index] = _child.gameObject.GetComponent<Image> ();
			++_index;
		}



	}

	/// <summary>
	/// フラッシュセット
	/// </summary>
	private void FlashImageSet(int _kind)
	{
		// _kind is the side that took damage: 0 flashes the party images, 1 the enemies.
		this.isEx[IS_FLASH_IMAGE_PROC] = true;
		this.exData[I_FLASH_IMAGE_KIND] = _kind;
		this.exDataf[F_FLASH_IMAGE_TIME] = 0f;

		this.FlashImageSetColor(0.5f);
	}

	private void FlashImageSetColor(float _val)
	{
		this.FlashColor.r = _val;
		this.FlashColor.g = _val;
		this.FlashColor.b = _val;
	}

	/// <summary>
	/// フラッシュを行う処理
	/// </summary>
	private void FlashImageProc()
	{
		if (!this.isEx[IS_FLASH_IMAGE_PROC])
			return;

		// Once progress passes 1, the images return to 0.5 and the flash ends. Until then the
		// colour follows FlashCurve over progress 0 to 1.
		if (this.exDataf[F_FLASH_IMAGE_TIME] > 1f)
		{
			this.FlashImageEnd();
			return;
		}

		this.exDataf[F_FLASH_IMAGE_TIME] += Time.deltaTime / this.FlashTime;

		float _val = Mathf.Clamp(this.exDataf[F_FLASH_IMAGE_TIME], 0f, 1f);

		this.FlashImageSetColor(this.FlashCurve.Evaluate(_val));

		this.FlashImageProcColor();


	}

	private void FlashImageProcColor()
	{
		switch (this.exData[I_FLASH_IMAGE_KIND])
		{
		case 0:
			for (int i = 0, m_max = this.FlashImagePlayer.Length; i < m_max; ++i)
			{
				this.FlashImagePlayer[i].color = this.FlashColor;
			}
			break;

		case 1:
			for (int i = 0, m_max = this.FlashImageEnemy.Length; i < m_max; ++i)
			{
				this.FlashImageEnemy[i].color = this.FlashColor;
			}
			break;
		}
	}

	/// <summary>
	/// フラッシュ終了
	/// </summary>
	private void FlashImageEnd()
	{
		// Restores the resting colour on the flashed side. It does nothing when no flash is
		// running.
		if (!this.isEx[IS_FLASH_IMAGE_PROC])
			return;

		this.isEx[IS_FLASH_IMAGE_PROC] = false;
		this.FlashImageSetColor(0.5f);
		this.FlashImageProcColor();
	}

	/// <summary>
	/// ステートアイコンの表示場所を取得する
	/// </summary>
	private StateIconCreator GetStateIconCreator(int _type)
	{
		if (_type == 0)
		{
			return this.ui.GetUIChild<StateIconCreator>(UserUI.eUIKind.Canvas_Battle_PlayerState, "Group1/BarBack/StateArea");
		}
		else
		{
			return this.ui.GetUIChild<StateIconCreator>(UserUI.eUIKind.Canvas_Battle_EnemyState, "Group1/BarBack/StateArea");
		}
	}

	/// <summary>
	/// ステートアイコンの登録
	/// </summary>
	public void AddStateIcon(int _type, int _kind, int _turn)
	{
		// Kinds 17 and 18 get neither an icon nor a comment. Kinds below 19 queue comment kind +
		// 2. From 19 up the comment is 21 + (kind - 19), plus 5 when _turn is negative, so kind 19
		// with 3 turns gives 21 and with -3 gives 26.
		if (!this.IsCheckStateIcon(_kind)) return;
		this.GetStateIconCreator(_type).AddState(this, _kind, _turn);

		if (_kind < 19)
		{
			this.AddOnEffWin(_kind + 2, _type);
		}
		else
		{
			this.AddOnEffWin(21 + (_kind - 19) + ((_turn >= 0) ? 0 : 5), _type);
		}

	}

	/// <summary>
	/// ステートアイコンの上書き
	/// </summary>
	public void OverrideStateIcon(int _type, int _kind, int _turn)
	{
		if (!this.IsCheckStateIcon(_kind)) return;
		// Queues the comment only when the new length exceeds the remaining turns. For example, 2
		// left and 3 new queues it, while 3 left and -2 new does not.
		int befo = this.GetStateIconCreator(_type).GetStateNowTurn(_kind);
		this.GetStateIconCreator(_type).OverrideState(this, _kind, _turn);

		if (befo >= Mathf.Abs(_turn))
			return;

		if (_kind < 19)
		{
			this.AddOnEffWin(_kind + 2, _type);
		}
		else
		{
			this.AddOnEffWin(21 + (_kind - 19) + ((_turn >= 0) ? 0 : 5), _type);
		}
	}

	/// <summary>
	/// ステートアイコンの削除
	/// </summary>
	public void RemoveStateIcon(int _type, int _kind)
	{
		if (!this.IsCheckStateIcon(_kind)) return;
		this.GetStateIconCreator(_type).RemoveState(this, _kind);
	}

	/// <summary>
	/// ステートアイコンの更新
	/// </summary>
	public void UpdateStateIcon(int _type)
	{
		this.GetStateIconCreator(_type).UpdateState(this);
	}

	/// <summary>
	/// スキップアイコンのキャンセル操作
	/// </summary>
	public void CancelSkipStateIcon(int _type)
	{
		this.GetStateIconCreator(_type).CancelSkip();
	}

	/// <summary>
	/// 表示してもいいステートか判定する
	/// </summary>
	private bool IsCheckStateIcon(int _kind)
	{
		// Only kinds 17 and 18 are refused.
		if (_kind >= 17 && _kind < 19) return false;

		return true;
	}
	#endregion
	private void CreateTalkData(int _playerCount, int _enemyCount)
	{
		// Allocates one talk row per party member and enemy. Every ID starts at -1 so that
		// SetTalkData can find free rows.
		this.playerTalkID = new int[_playerCount];
		this.enemyTalkID = new int[_enemyCount];
		this.playerExNum = new int[_playerCount];
		this.enemyExNum = new int[_enemyCount];

		this.playerTalkAT = new string[_playerCount, TALK_AT_P_LENGTH];
		this.playerTalkDF = new string[_playerCount, TALK_DF_P_LENGTH];
		this.enemyTalkAT = new string[_enemyCount, TALK_AT_E_LENGTH];
		this.enemyTalkDF = new string[_enemyCount, TALK_DF_E_LENGTH];

		for (var i = 0; i < _playerCount; ++i) 
		{
			this.playerTalkID[i] = -1;
		}

		for (var i = 0; i < _enemyCount; ++i) 
		{
			this.enemyTalkID[i] = -1;
		}
	}
		#region 戦闘会話関連
	/// <summary>
	/// 戦闘会話の初期化
	/// </summary>
	private void SetTalkData()
	{
		 
		// Runs each party member's and each enemy's talk event in turn, using the event name from
		// column 1 of the name tables. GetTalkEventData sets TalkEventID before each run.
		int _playerSize = this.dt.BattlePartyLength;
		int _enemySize = this.dt.TableEnemyID.Length;

		this.CreateTalkData (_playerSize, _enemySize);

		int _tmpInt = 0;

		//プレイヤーのキャラデータを、格納する
		for (int i = 0; i < _playerSize; ++i)
		{
			_tmpInt = this.dt.dataParty[i];
			this.GetTalkEventData(_tmpInt, "ev_talk_p", this.dt.charStr[_tmpInt, 1]);
		}

		//敵のキャラデータを、格納する
		for (int i = 0; i < _enemySize; ++i)
		{
			_tmpInt = this.dt.TableEnemyID[i];
			this.GetTalkEventData(_tmpInt, "ev_talk_e", this.dt.enemyStr[_tmpInt, 1]);
		}
	}

	/// <summary>
	/// イベント初期化
	/// </summary>
	private void SetBattleEventData()
	{
		// Resets the battle event manager, then runs this battle's event file.
		SingletonMonoBehaviour<BattleEventerManager>.Instance.Init();

		this.SetEventer(this.dt.TableFileName, this.dt.TableEvName);

		this.IsPlayAllEvent();
	}

	protected override void OnSceneChangeAfterChild ()
	{
		// BGM starts two seconds after the scene change completes.
		base.StartCoroutine (this.BgmPlayLoadWait (2f));
	}

	IEnumerator BgmPlayLoadWait(float _wait)
	{
		// Waits _wait seconds of game time, then waits until the BGM for TableBGM is loaded, then
		// plays it.
		float m_endTime = Time.time + _wait;

		while (m_endTime > Time.time)
		{
			yield return null;
		}

		AudioManager m_audio = SingletonMonoBehaviour<AudioManager>.Instance;
		string m_bgmName = ((AUDIO.eBgmName)this.dt.TableBGM).GetName();

		while (!m_audio.BgmDic.ContainsKey(m_bgmName))
		{
			yield return null;
		}

		m_audio.PlayBgm(m_bgmName, -1f, -1f);
	}

	private void Update()
	{
		// isPush is always true, so the XOR below flips the auto flag on each press.
		bool isPush = true;
		this.dt.UpdatePlayTime();

		// While a scene change is running, or once one has been requested, nothing else is
		// processed.
		if (this.IsSceneChange())
		{
			return;
		}


		if (this.IsCheckSceneChange())
		{
			return;
		}

		this.OnSceneChangeAfter();

		//ライト管理
		this.FlashImageProc ();

		if (this.debug.IsCheckDebugProc())
		{
			return;
		}

		{
			// Capture handling and UpdateBefore can each hold the battle for this frame.
			CaptureManager _capture = SingletonMonoBehaviour<CaptureManager>.Instance;
			_capture.ProcCapture();
			if (_capture.IsCheckCapture())
			{
				return;
			}

			if (!this.UpdateBefore ())
			{
				return;
			}
		}

		//残未実行イベントチェック
		if (this.IsPlayAllEventNowPlaying())
		{
			// Events that are still playing hold the battle.
			return;
		}
		//----------
		//自動戦闘ボタンをタッチしたら
		if (this.isEx[IS_CAN_INPUT_AUTO])
		{
			// Auto can be toggled only after the first command input has been reached.
			if (this.ui.IsButtonEventUnique(UserUI.eButtonUniquType.Battle_Auto) || hardKey.GetInputKey(eHardKeyKind.R, eHardKeyInput.Down))
			{
				this.SetAutoButton(this.isEx[IS_AUTO_BATTLE] ^ isPush);
			}
		}

		// Waits while the key focus group is being set.
		if (hardKey.IsGroupSetWaiting()) return;

		//状態が変わったら同じフレームで次の処理を行う
		bool _isStop = false;

		// A handler returns false after it moves to a new state, so the new state runs in the same
		// frame; returning true ends the frame. An unknown state stops the loop.
		while (!_isStop)
		{
			switch (this.exData[I_TURN_STATE])
			{
			case 0:
				_isStop = this.EnemyAppear();
				break;

			case 1:
				_isStop = this.EnemyAppearComment();
				break;

			case 5:
				_isStop = this.InputCommand();
				break;

			case 9:
				_isStop = this.EnemyTurnStart();
				break;

			case 10:
				_isStop = this.EnemyAction();
				break;

			case 11:
				_isStop = this.PlayerTurnStart();
				break;

			case 16:
				_isStop = this.OnWinEnemyHide();
				break;

			case 17:
				_isStop = this.OnWinWindowShow();
				break;

			case 18:
				_isStop = this.OnLoseWindowShow();
				break;

			case 19:
				_isStop = this.OnLoseInput();
				break;

			case 20:
				_isStop = this.CheckEscape();
				break;

			case 21:
				_isStop = this.OnEscapeSuccess();
				break;

			case 22:
				_isStop = this.OnEscapeFailure();
				break;

			case 23:
				_isStop = this.SetItem();
				break;

			case 24:
				_isStop = this.SelectItem();
				break;

			case 27:
				_isStop = this.SetSkill();
				break;

			case 28:
				_isStop = this.SelectSkill();
				break;

			case 31:
				_isStop = this.OnPrevEvent();
				break;

			case 32:
				_isStop = this.ShowBattleUIWindowIn();
				break;

			case 33:
				_isStop = this.CommandTapWait();
				break;

			case 34:
				_isStop = this.CommandTapWaitEnd();
				break;

			case 35:
				_isStop = this.OnTalkOffense(this.exData[I_PLAYER_KIND]);
				break;

			case 36:
				_isStop = this.OnBattleEffect(this.exData[I_PLAYER_KIND]);
				break;

			case 37:
				_isStop = this.OnTalkDefense(this.exData[I_PLAYER_KIND]);
				break;

			case 38:
				_isStop = this.EnemyAttackComment();
				break;

			default:
				_isStop = true;
				break;
			}
		}

		if (debug.IsDebugViewState)
		{
			DebugStateView();
		}
	}
	void DebugStateView()
	{
		// Refreshes the debug stat panel every 30th frame.
		_______debugCount++;

		if (_______debugCount < 30) return;

		_______debugCount = 0;

		this.ui.SetUIActive(UserUI.eUIKind.Canvas_BattleDebug, true);

		string _type, _res;
		Text _resObj = null;

		for (int p = 0; p < 2; ++p)
		{

			if (p == 0)
			{
				_type = "【味方】\n";
				_resObj = this.ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_BattleDebug, "Player/Text");
			}
			else
			{
				_type = "【敵】\n";
				_resObj = this.ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_BattleDebug, "Enemy/Text");
			}

			_res = _type;

			//HP
			_res += "HP：" + dt.btAB[p][0] + " / " + dt.btAB[p][1];

			//AT
			_res += "     AT：" + dt.btAB[p][2];

			//DF
			_res += "     DF：" + dt.btAB[p][3];

			//CR
			_res += "     ｸﾘ：" + dt.btAB[p][4];

			//CM
			_res += "     ｺﾝﾎﾞ：" + dt.btAB[p][5];

			//AV
			_res += "     回避：" + dt.btAB[p][6];

			//GR
			_res += "     成長：" + dt.btAB[p][8];

			_res += "\n";

			_res += "攻撃力計算値：" + dt.GetCalcAttack(2, p);
			_res += "     防御力計算値：" + dt.GetCalcDefense(p);
			_res += "\n";

			_res += "ｸﾘ計算値：" + dt.GetCalcCritical(p);

			_res += "     ｺﾝﾎﾞ計算値：" + dt.GetCalcCombo(p);

			_res += "     回避計算値：" + dt.GetCalcAvoid(p);

			_resObj.text = _res;
		}

	}

	public void HRP_NextCritical()
	{
		// The flag is consumed by the damage calculation in dt. PlayerTurnStart clears IS_HERO_ON
		// only once this flag is false again.
		this.dt.HRP_NextCritical = true;
	}

	public void HRP_SkillCTReset()
	{
	}

	public void HRP_AddBuff()
	{
		// Sets the party's buff slot 0 to 3 turns. A negative value is cleared first along with
		// its icon (kind 19). The icon is then added if the slot is 0, or overridden if a positive
		// value remains.
		int m_num = 3;

		if (this.dt.btBF[0][0] < 0) {

			this.dt.btBF[0][0] = 0;

			this.RemoveStateIcon (0, 19);

		}

		if (this.dt.btBF[0][0] == 0) {

			this.AddStateIcon (0, 19, m_num);

		} else {
			
			this.OverrideStateIcon (0, 19, m_num);

		}

		this.dt.btBF[0][0] = m_num;

	}
		#endregion

	#region battle_flow

	/// <summary>
	/// 敵の出現
	/// </summary>
	private bool EnemyAppear()
	{
		// The first call shows the enemy canvases at alpha 0 and starts a fade to 1. Later calls
		// wait until alpha reaches 0.999, then move to state 32 with the UI-in delay.
		if (!this.isEx[IS_INIT_ENEMY_APPEAR])
		{
			this.isEx[IS_INIT_ENEMY_APPEAR] = true;

			this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_Enemy, true);
			this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_EnemyState, true);
			this.ui.SetUIAlpha(UserUI.eUIKind.Canvas_Battle_EnemyParent, 0f);
			this.ui.SetUIFade(UserUI.eUIKind.Canvas_Battle_EnemyParent, this.EnemyFadeInSpeed, 1f);

			this.SetInputButtonActive(false);
		}
		else if (this.ui.GetUIAlpha(UserUI.eUIKind.Canvas_Battle_EnemyParent) >= 0.999f)
		{
			this.SetChangeTurnTimeWait(32, this.nextActionWait[NE_AC_WAIT_UI_IN], false);
			return false;
		}

		return true;
	}

	/// <summary>
	/// 戦闘UIを画面内に移動させる
	/// </summary>
	private bool ShowBattleUIWindowIn()
	{
		// Slides Group1 of the enemy state, party, party state and command canvases to y 0, and
		// the command's Group2 and Group4 to x 0.
		if (this.CheckTurnTimeWait() == WAIT_KIND_WAIT) return true;

		RectTransform _container = null;
		UserUI.eUIKind _kind = UserUI.eUIKind.Canvas_Battle_EnemyState;

		//移動座標
		float _pos = 0f;
		//移動スピード
		float _speed = this.WindowInSpeed;

		for (int i = 0; i < 4; ++i)
		{
			switch (i)
			{
			case 0:
				_kind = UserUI.eUIKind.Canvas_Battle_EnemyState;
				break;
			case 1:
				_kind = this.GetPlayerUIKind();
				break;
			case 2:
				_kind = UserUI.eUIKind.Canvas_Battle_PlayerState;
				break;
			case 3:
				_kind = UserUI.eUIKind.Canvas_Battle_Command;
				break;
			}

			_container = this.ui.GetUIChild<RectTransform>(_kind, "Group1");
			_pos = 0f;

			if (_container.anchoredPosition.y > 0f)
			{
				_pos = Mathf.Clamp(_container.anchoredPosition.y - _speed, 0f, _container.anchoredPosition.y);
			}
			else if (_container.anchoredPosition.y < 0f)
			{
				_pos = Mathf.Clamp(_container.anchoredPosition.y + _speed, _container.anchoredPosition.y, 0f);
			}

			_container.anchoredPosition = new Vector2(_container.anchoredPosition.x, _pos);

			if (i == 3)
			{
				_container = this.ui.GetUIChild<RectTransform>(_kind, "Group2");
				_pos = 0f;

				if (_container.anchoredPosition.x > 0f)
				{
					_pos = Mathf.Clamp(_container.anchoredPosition.x - _speed, 0f, _container.anchoredPosition.x);
				}
				else if (_container.anchoredPosition.x < 0f)
				{
					_pos = Mathf.Clamp(_container.anchoredPosition.x + _speed, _container.anchoredPosition.x, 0f);
				}

				_container.anchoredPosition = new Vector2(_pos, _container.anchoredPosition.y);

				_container = this.ui.GetUIChild<RectTransform>(_kind, "Group4");
				_pos = 0f;

				if (_container.anchoredPosition.x > 0f)
				{
					_pos = Mathf.Clamp(_container.anchoredPosition.x - _speed, 0f, _container.anchoredPosition.x);
				}
				else if (_container.anchoredPosition.x < 0f)
				{
					_pos = Mathf.Clamp(_container.anchoredPosition.x + _speed, _container.anchoredPosition.x, 0f);
				}

				_container.anchoredPosition = new Vector2(_pos, _container.anchoredPosition.y);
			}
		}

		// Completion is taken from the last position moved, command Group4. The auto button is
		// then lifted out of Group2 to the command canvas root, and the party images move to the
		// front canvas before the first turn begins.
		if (_pos == 0f)
		{
			this.ui.GetUIChild<Transform>(UserUI.eUIKind.Canvas_Battle_Command, "Group2/AutoButton").SetParent(this.ui.GetUI<Transform>(UserUI.eUIKind.Canvas_Battle_Command), false);
			this.ChangePlayerCanvas();

			return this.ToInputCommandAction(1);
		}

		return true;
	}

	/// <summary>
	/// 敵出現時のコメント
	/// </summary>
	private bool EnemyAppearComment()
	{
		// Opens the comment window on the first run and writes the appearance text once it is
		// open. A click or key closes it and starts the party's turn.
		int _wait = this.CheckTurnTimeWait();

		if (_wait == WAIT_KIND_WAIT) return true;

		if (_wait == WAIT_KIND_RUN_INIT)
		{
			this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_Comment, true);
			this.CommentMessage.text = string.Empty;
			this.CommentWindow.SetChangeData(true);
			return true;
		}

		if (!this.CommentWindow.IsEnded) return true;

		if (this.CommentWindow.IsInitCheckEnded)
		{
			this.CommentWindow.IsInitCheckEnded = false;
			this.CommentMessage.text = "出现敌人！！！";
		}

		if (SingletonMonoBehaviour<TouchManager>.Instance.GetTouch(TouchManager.eTouchState.Clicked) || hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down) || hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
		{
			this.CommentMessage.text = string.Empty;
			this.CommentWindow.SetChangeData(false);

			return this.ToInputCommandAction(1);
		}

		return true;
	}

	/// <summary>
	/// プレイヤーのコマンド入力までの処理
	/// </summary>
	private bool ToInputCommandAction(int _turn)
	{
		// Walks the steps of the party's turn start in this order: 1 or 11 events, 2 regen, 4
		// incapacity, 3 turn skip and command input. Callers can enter at a later step, for
		// example 4 after backing out of the item or skill list.
		while (true)
		{
			switch (_turn)
			{
			case 1:
			case 11:
				//イベント
				if (this.IsCheckEvent(0, 0))
				{
					// Plays pending events. If one reserved a skill or talk, the battle moves to
					// it, and OnPrevEvent later resumes at step 11. Otherwise the same step is
					// checked again, which relies on the manager no longer reporting an event once
					// it has played.
					this.IsPlayAllEvent();
					this.IsPlayAllEvent();
					this.IsPlayAllEvent();

					if (this.IsMoveBattleEvent(0)) return false;

					continue;
				}

				_turn = 2;
				continue;

			case 2:
				//リジェネ
				if (this.IsCheckRegen(0))
				{
					// Regen runs as an action and comes back here at step 4 through
					// OnBattleEffect.
					this.SettingTalkData(0, 4);
					this.SetChangeTurnTimeWait(35, this.nextActionWait[NE_AC_WAIT_REGEN], false);
					return false;
				}

				_turn = 4;
				continue;

			case 4:
				//行動不能
				if (this.IsCheckNotAction(0))
				{
					this.SettingTalkData(0, 3);
					this.SetChangeTurnTimeWait(35, this.nextActionWait[NE_AC_WAIT_NOT_AC], false);
					return false;
				}

				_turn = 3;
				continue;

			case 3:
				//ターンスキップ
				if (this.isEx[IS_TURN_SKIP])
				{
					// A turn skip goes straight to the party's end-of-turn chain.
					this.isEx[IS_TURN_SKIP] = false;
					return this.ToBadStateAction(7);
				}

				// Enters command input with the panel flagged to slide in.
				this.SetChangeTurnTimeWait(5, this.nextActionWait[NE_AC_WAIT_IN_CMD], false);
				this.isEx[IS_TURN_END_CMD_MOVE] = true;
				return false;

			default:
				return true;
			}
		}
	}

	/// <summary>
	/// コマンド入力
	/// </summary>
	private bool InputCommand()
	{
		// The command panel must finish sliding in first; only then can auto be toggled.
		if (!this.MoveCommandButtonPosition(false)) return true;

		this.isEx[IS_CAN_INPUT_AUTO] = true;

		int _wait = this.CheckTurnTimeWait();

		if (_wait == WAIT_KIND_WAIT) return true;

		if (_wait == WAIT_KIND_RUN_INIT)
		{
			// On the first run after the wait, the buttons are enabled and a pending button event
			// is read and ignored.
			this.exData[I_ATTACK_COUNT] = 0;
			this.SetInputButtonActive(true);
			this.ui.GetButtonEventUnique();

			EffectManager _eff = SingletonMonoBehaviour<EffectManager>.Instance;

			//スキル使用可能エフェクト
			for (int i = 0; i < this.dt.BattlePartyLength; ++i)
			{
				// Keeps one marker (effect 8) on each party member who can use a skill while the
				// party is not silenced, and removes it when that stops being true. _isReady also
				// plays effect 130 once at that member.
				bool _isReady = false;

				if (!this.dt.IsCheckSilence(0) && this.dt.IsCheckPlayerUseSkill(i, ref _isReady))
				{
					if (this.exData[I_SKILL_READY_EFF_0 + i] == -1)
					{
						this.exData[I_SKILL_READY_EFF_0 + i] = _eff.CreateEffectDataList(8, this.GetPlayerUIPosition(i), true, 0, 0, 2, true, true);
						_eff.PlayWaitingAnimetionIndex(this.exData[I_SKILL_READY_EFF_0 + i], 2);
					}
				}
				else if (this.exData[I_SKILL_READY_EFF_0 + i] != -1)
				{
					_eff.RequestDestoryIndex(this.exData[I_SKILL_READY_EFF_0 + i], 2);
					this.exData[I_SKILL_READY_EFF_0 + i] = -1;
				}

				if (_isReady)
				{
					_eff.PlayWaitingAnimetionIndex(_eff.CreateEffectDataList(130, this.GetPlayerUIPosition(i), false, 0, 0, 2, true, true), 2);
				}
			}
		}

		UserUI.eButtonUniquType _button = this.ui.GetButtonEventUnique();

		if (hardKey.IsCheckEnable())
		{
			if (this.HeroPointButton.interactable && hardKey.GetInputKey(eHardKeyKind.L, eHardKeyInput.Down))
			{
				_button = UserUI.eButtonUniquType.Battle_Hero;
				hardKey.SetInputKeyDelay();
			}
			else if (hardKey.GetInputKey(eHardKeyKind.X, eHardKeyInput.Down))
			{
				_button = UserUI.eButtonUniquType.Battle_Item;
				hardKey.SetInputKeyDelay();
				Debug.Log("INPUT_X");
			}
			else if (hardKey.GetInputKey(eHardKeyKind.Y, eHardKeyInput.Down))
			{
				_button = UserUI.eButtonUniquType.Battle_Escape;
				hardKey.SetInputKeyDelay();
			}
			else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisR))
			{
				hardKey.MoveGroup(-1, 0, true, true, -1);
			}
			else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisL))
			{
				hardKey.MoveGroup(1, 0, true, true, -1);
			}
			else if (hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
			{
				_button = hardKey.GetGroupButtonType();
				hardKey.SetInputKeyDelay();
			}
		}
		else if (hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
		{
			_button = UserUI.eButtonUniquType.Battle_Escape;
			hardKey.SetInputKeyDelay();
		}

		//自動戦闘なら攻撃
		if (this.isEx[IS_AUTO_BATTLE])
		{
			// Auto battle replaces any input with a basic attack.
			_button = UserUI.eButtonUniquType.Battle_Attack;
		}

		if (_button == UserUI.eButtonUniquType.None) return true;

		// The enum value is stored as the command kind. Later code compares it with 9 (attack) and
		// 10 (guard).
		this.exData[I_INPUT_COMMAND_KIND] = (int)_button;

		switch (_button)
		{
		case UserUI.eButtonUniquType.Battle_Auto:
			return true;

		case UserUI.eButtonUniquType.Battle_Attack:
		case UserUI.eButtonUniquType.Battle_Guard:
			// Attack and guard go straight to the offensive talk.
			this.SetInputButtonActive(false);
			this.SettingTalkData(0, 5);
			this.SetChangeTurnTimeWait(35, this.nextActionWait[NE_AC_WAIT_TALK_OF], false);
			return false;

		case UserUI.eButtonUniquType.Battle_Item:
			Debug.Log("SET_ITEM_WAIT");
			this.SetChangeTurnTimeWait(23, this.nextActionWait[NE_AC_WAIT_IT_SET], false);
			return false;

		case UserUI.eButtonUniquType.Battle_Escape:
			//ボス戦は逃走不可
			if (this.dt.IsTableBoss)
			{
				// Boss battles refuse the escape, and the battle stays in command input.
				Evt.SetSystemMessage(false, "BOSS战无法逃跑", true, 0.3f, 0, -1);
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(SingletonMonoBehaviour<SeList>.Instance.CanselSe.GetName(), 0f);
				return true;
			}

			this.SetChangeTurnTimeWait(20, this.nextActionWait[NE_AC_WAIT_CE_ESC], false);
			return false;

		case UserUI.eButtonUniquType.Battle_Skill_1:
		case UserUI.eButtonUniquType.Battle_Skill_2:
		case UserUI.eButtonUniquType.Battle_Skill_3:
		case UserUI.eButtonUniquType.Battle_Skill_4:
			switch (_button)
			{
			case UserUI.eButtonUniquType.Battle_Skill_1:
				// Each skill button selects a party slot. Both the slot and the character in it
				// are stored.
				this.exData[I_USE_SKILL_CHARA] = this.dt.dataParty[0];
				this.exData[I_SKILL_SEL_NUM_CHAR] = 0;
				break;
			case UserUI.eButtonUniquType.Battle_Skill_2:
				this.exData[I_USE_SKILL_CHARA] = this.dt.dataParty[1];
				this.exData[I_SKILL_SEL_NUM_CHAR] = 1;
				break;
			case UserUI.eButtonUniquType.Battle_Skill_3:
				this.exData[I_USE_SKILL_CHARA] = this.dt.dataParty[2];
				this.exData[I_SKILL_SEL_NUM_CHAR] = 2;
				break;
			case UserUI.eButtonUniquType.Battle_Skill_4:
				this.exData[I_USE_SKILL_CHARA] = this.dt.dataParty[3];
				this.exData[I_SKILL_SEL_NUM_CHAR] = 3;
				break;
			}

			// Saves the key focus so it can be restored when the skill list closes.
			hardKey.SetGroupSave(0);
			this.SetChangeTurnTimeWait(27, this.nextActionWait[NE_AC_WAIT_SK_SET], false);
			return false;
		}

		if (_button == UserUI.eButtonUniquType.Battle_Hero)
		{
			// Opens the purchase dialog. Its callback sets dt.HRP_NextCritical and disables the
			// hero button for this turn.
			Evt.SetConsumeUI(false, 3, this.BattleHeroCount, 31, () =>
				{
					this.HRP_NextCritical();
					this.isEx[IS_HERO_ON] = true;
					this.HeroPointButton.interactable = false;
					SingletonMonoBehaviour<FbAnalytics>.Instance.AnalyticsSend(3, -1, true);
				}, null);
		}

		return true;
	}

	/// <summary>
	/// コマンド後のタップ待ち
	/// </summary>
	private bool CommandTapWait()
	{
		// Waits for the command panels to swap and for the state delay.
		if (!this.RunChangeCommandButton(true)) return true;

		if (this.CheckTurnTimeWait() == WAIT_KIND_WAIT) return true;

		EffectManager _eff = SingletonMonoBehaviour<EffectManager>.Instance;

		//キャンセル
		if (this.ui.GetButtonEventUnique() == UserUI.eButtonUniquType.Battle_Command_Cansel)
		{
			for (int i = 0; i < this.TapWaitEffIndexList.Count; ++i)
			{
				_eff.RequestDestoryIndex(this.TapWaitEffIndexList[i], 2);
			}

			this.SetChangeCommandButton();
			this.SetChangeTurnTimeWait(5, this.nextActionWait[NE_AC_WAIT_BACK_CMD_TAP], false);
			return false;
		}

		bool _isTap = false;

		// A click inside either rectangle counts as a tap, and auto battle counts as one every
		// frame.
		if (SingletonMonoBehaviour<TouchManager>.Instance.GetTouch(TouchManager.eTouchState.Clicked, new Rect(0f, Screen.height * 0.3f, Screen.width, Screen.height)) || this.isEx[IS_AUTO_BATTLE])
		{
			_isTap = true;
		}

		if (!_isTap && SingletonMonoBehaviour<TouchManager>.Instance.GetTouch(TouchManager.eTouchState.Clicked, new Rect(0f, 0f, Screen.width * 0.6f, Screen.height)))
		{
			_isTap = true;
		}

		if (!_isTap) return true;

		this.isEx[IS_CMD_CHANGE_AC] = true;
		this.isEx[IS_CMD_CHANGE_CN] = true;

		for (int i = 0; i < this.TapWaitEffIndexList.Count; ++i)
		{
			_eff.RequestDestoryIndex(this.TapWaitEffIndexList[i], 2);
		}

		int _effID = -1;

		switch (this.exData[I_INPUT_COMMAND_KIND])
		{
		// Attack and guard both use effect 10.
		case 9:
			_effID = 10;
			break;
		case 10:
			_effID = 10;
			break;
		}

		// The effect is created at the screen centre and played. State 34 waits until it stops
		// showing.
		this.exData[I_CMD_TAP_END_EFF_VIEW_ID] = _eff.CreateEffectDataList(_effID, Camera.main.ScreenToWorldPoint(new Vector2(Screen.width / 2, Screen.height / 2)), false, 0, 0, 2, true, true);
		this.SetChangeTurnTimeWait(34, this.nextActionWait[NE_AC_WAIT_CMD_TAP_END], false);
		_eff.PlayWaitingAnimetionIndex(this.exData[I_CMD_TAP_END_EFF_VIEW_ID], 2);

		return false;
	}

	/// <summary>
	/// コマンド後のタップ待ち終了
	/// </summary>
	private bool CommandTapWaitEnd()
	{
		if (!this.RunChangeCommandButton(false)) return true;

		if (this.CheckTurnTimeWait() == WAIT_KIND_WAIT) return true;

		// Once the tap effect has finished, the command continues into the offensive talk.
		if (this.exData[I_CMD_TAP_END_EFF_VIEW_ID] != -1 && !SingletonMonoBehaviour<EffectManager>.Instance.GetViewList(this.exData[I_CMD_TAP_END_EFF_VIEW_ID]).IsView)
		{
			this.SettingTalkData(0, 5);
			this.SetChangeTurnTimeWait(35, this.nextActionWait[NE_AC_WAIT_TALK_OF], false);
			return false;
		}

		return true;
	}

	/// <summary>
	/// 攻撃側の会話
	/// </summary>
	private bool OnTalkOffense(int _type)
	{
		// Waits for the command panels to slide away and for the state delay.
		if (!this.MoveCommandButtonPosition(true)) return true;

		int _wait = this.CheckTurnTimeWait();

		if (_wait == WAIT_KIND_WAIT) return true;

		int _atID = (this.exData[I_TALK_PREV_ACTION] == 5) ? this.exData[I_INPUT_COMMAND_KIND] : this.exData[I_EN_ACTION_KIND];
		bool _isNormalAction = (this.exData[I_TALK_PREV_ACTION] == 5 || this.exData[I_TALK_PREV_ACTION] == 10);

		//会話を飛ばすか
		bool _isSkipTalk = false;

		// Inside an event: with neither a skill nor an AT line, go straight to the defensive talk;
		// with a skill but no AT line, play the skill without talk.
		if (this.isEx[IS_PREV_EV])
		{
			if (!this.isEx[IS_EV_BT_SK] && !this.isEx[IS_EV_BT_AT_TALK])
			{
				this.SetChangeTurnTimeWait(37, this.nextActionWait[NE_AC_WAIT_TALK_DF], false);
				return false;
			}

			if (this.isEx[IS_EV_BT_SK] && !this.isEx[IS_EV_BT_AT_TALK])
			{
				_isSkipTalk = true;
			}
		}

		if (!_isSkipTalk)
		{
			// Incapacity, regen, bad state and escape have no offensive line. A skill speaks only
			// when isSkill[id, 1] is set.
			switch (this.exData[I_TALK_PREV_ACTION])
			{
			case 3:
			case 4:
			case 8:
			case 22:
				_isSkipTalk = true;
				break;

			case 29:
				if (!this.dt.isSkill[this.exData[I_USE_SKILL_ID], 1])
				{
					_isSkipTalk = true;
				}
				break;
			}
		}

		// A basic attack never has an offensive line.
		if (_isNormalAction && _atID == 9)
		{
			_isSkipTalk = true;
		}

		if (_isSkipTalk)
		{
			// The action is resolved before its effects are created, because the effects and
			// numbers read its results.
			this.TalkWaitingSetAction(_type);
			this.TalkWaitingSetEffect(_type);
			this.SetChangeTurnTimeWait(36, this.nextActionWait[NE_AC_WAIT_ON_EFF], false);
			return false;
		}

		if (_wait == WAIT_KIND_RUN_INIT)
		{
			// On the talk path the action is resolved when the window opens, so the line chosen
			// afterwards can see the flags it set, such as a critical.
			this.InitTalkWindow();
			this.TalkWaitingSetAction(_type);
			return true;
		}

		if (!this.IsTalkWindowShow()) return true;

		// Effects are created on the frame the text is filled; the line then waits for a click.
		if (this.TalkWindowShowInitProc(true, _type))
		{
			this.TalkWaitingSetEffect(_type);
			return true;
		}

		if (this.ClickTalkWindowHide(true))
		{
			// After the click, event talk without a skill and an escape go on to the defensive
			// talk. A guard ends the turn of the side that guarded. Anything else plays its
			// effect.
			bool _isToDefense = false;

			if (this.isEx[IS_PREV_EV] && !this.isEx[IS_EV_BT_SK])
			{
				_isToDefense = true;
			}

			if (!_isToDefense && this.exData[I_TALK_PREV_ACTION] == 22)
			{
				_isToDefense = true;
			}

			if (_isToDefense)
			{
				this.SetChangeTurnTimeWait(37, this.nextActionWait[NE_AC_WAIT_TALK_DF], false);
				return false;
			}

			//防御した場合はターン終了
			if (_isNormalAction && _atID == 10)
			{
				if (this.exData[I_TALK_PREV_ACTION] == 5)
					return this.ToBadStateAction(7);

				return this.ToBadStateActionEnemy(7);
			}

			this.SetChangeTurnTimeWait(36, this.nextActionWait[NE_AC_WAIT_ON_EFF], false);
			return false;
		}

		return true;
	}

	/// <summary>
	/// 行動の演出とダメージ処理
	/// </summary>
	private bool OnBattleEffect(int _type)
	{
		// Waits for the talk window animation and for the state delay. The first run starts the
		// queued effects, and _isInit tells the HP animation to apply its change.
		if (!this.IsTalkWindowShow()) return true;

		int _wait = this.CheckTurnTimeWait();

		if (_wait == WAIT_KIND_WAIT) return true;

		bool _isInit = false;

		if (_wait == WAIT_KIND_RUN_INIT)
		{
			SingletonMonoBehaviour<EffectManager>.Instance.PlayWaitingAllAnimetion(2);
			this.isEx[IS_DAMAGE_NUM_VIEW] = false;
			_isInit = true;
		}

		bool _isEnd = true;

		switch (this.exData[I_TALK_PREV_ACTION])
		{
		case 5:
		case 10:
			{
				int _atID = (this.exData[I_TALK_PREV_ACTION] == 5) ? this.exData[I_INPUT_COMMAND_KIND] : this.exData[I_EN_ACTION_KIND];

				if (_atID == 9)
				{
					// A basic attack damages the opposing side. A guard changes no HP and counts
					// as finished at once.
					_isEnd = this.RunDamage(this.dt.GetEnemyType(_type), _isInit);
				}
				break;
			}

		case 25:
		case 29:
			_isEnd = this.RunSkillDamage(_type, _isInit);
			break;

		case 4:
			_isEnd = this.RunRegen(_type, _isInit);
			break;

		case 8:
			_isEnd = this.RunBadState(_type, _isInit);
			break;
		}

		if (!_isEnd) return true;

		//エフェクトの終了待ち
		if (this.exData[I_PLAY_EFF_VIEW_LIST] != -1)
		{
			// Damage numbers are released only after the last effect has stopped showing.
			if (SingletonMonoBehaviour<EffectManager>.Instance.GetViewList(this.exData[I_PLAY_EFF_VIEW_LIST]).IsView) return true;

			if (!this.isEx[IS_DAMAGE_NUM_VIEW] && this.exData[I_BT_NUM_VIEW_ID] != -1)
			{
				this.ViewDamageNumber();
			}
		}

		//ダメージ数値の表示終了待ち
		if (this.exData[I_BT_NUM_VIEW_ID] != -1 && this.ui.GetUIChild<BattleNumberCreator>(UserUI.eUIKind.Canvas_Battle_Damage, "View").ViewList[this.exData[I_BT_NUM_VIEW_ID]].IsView) return true;

		//効果コメントの表示
		if (this.OnEffWindList.Count > 0)
		{
			// Comments are shown one per window opening. PREV opens the window, AFTER fills it
			// once open, and a click, key or skip timeout closes it and drops the head of the
			// queue. The steal and bad-state-death flags clear when the queue empties.
			if (this.isEx[IS_ON_EFF_WIN_PREV])
			{
				if (!this.CommentWindow.IsEnded) return true;

				this.isEx[IS_ON_EFF_WIN_PREV] = false;
				this.isEx[IS_ON_EFF_WIN_AFTER] = true;

				this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_Comment, true);
				this.CommentMessage.text = this.GetOnEffWinComment();
				this.CommentWindow.SetChangeData(true);
				this.CommentMessage.text = string.Empty;
			}

			if (this.isEx[IS_ON_EFF_WIN_AFTER])
			{
				if (!this.CommentWindow.IsEnded) return true;

				if (this.CommentWindow.IsInitCheckEnded)
				{
					this.CommentWindow.IsInitCheckEnded = false;
					this.CommentMessage.text = this.GetOnEffWinComment();
					this.SetTalkSkipTime();
					return true;
				}
			}

			bool _isSkip = this.IsCheckTalkSkip();

			if (SingletonMonoBehaviour<TouchManager>.Instance.GetTouch(TouchManager.eTouchState.Clicked) || hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down) || hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down) || _isSkip)
			{
				this.isEx[IS_ON_EFF_WIN_AFTER] = false;
				this.CommentMessage.text = string.Empty;
				this.CommentWindow.SetChangeData(false);

				this.OnEffWindList.RemoveAt(0);
				this.OnEffTargList.RemoveAt(0);

				if (this.OnEffWindList.Count > 0)
				{
					this.isEx[IS_ON_EFF_WIN_PREV] = true;
				}
				else
				{
					this.isEx[IS_STEAL] = false;
					this.isEx[IS_BAD_STATE_DEAD] = false;
				}
			}

			return true;
		}

		// Defeat is checked before victory, so a party death outweighs an enemy death in the same
		// action.
		if (this.isEx[IS_LOSE])
		{
			this.SetLose();
			return false;
		}

		if (this.isEx[IS_WIN])
		{
			this.SetWin();
			return false;
		}

		// After an event interruption without defensive lines, the flow returns to the interrupted
		// turn.
		if (this.isEx[IS_PREV_EV] && !this.isEx[IS_EV_BT_DF_TALK] && this.IsCheckPrevEvent()) return false;

		// Routing by action. Regen goes back to the same side's incapacity check. Incapacity
		// clears counters and ends the turn. Bad state skips past the bad-state check. Escape and
		// item end the party's turn.
		switch (this.exData[I_TALK_PREV_ACTION])
		{
		case 4:
			if (_type == 0) return this.ToInputCommandAction(4);
			return this.ToEnemyAction(4);

		case 3:
			this.dt.ResetBattleCountData(_type);
			if (_type == 0) return this.ToBadStateAction(7);
			return this.ToBadStateActionEnemy(7);

		case 8:
			if (_type == 0) return this.ToBadStateAction(8);
			return this.ToBadStateActionEnemy(8);

		case 29:
			{
				//防御側の会話が無いスキル
				if (!this.dt.isSkill[this.exData[I_USE_SKILL_ID], 2])
				{
					// A skill without a defensive line, or one whose target is asleep or frozen
					// (codes 5 and 6), ends the turn here. Any other skill falls through to the
					// defensive talk.
					if (_type == 0) return this.ToBadStateAction(7);
					return this.ToBadStateActionEnemy(7);
				}

				//相手が眠りや氷なら会話しない
				int _notAction = this.dt.CheckNotAction(this.dt.GetEnemyType(_type));

				if (_notAction == 5 || _notAction == 6)
				{
					if (_type == 0) return this.ToBadStateAction(7);
					return this.ToBadStateActionEnemy(7);
				}
				break;
			}

		case 22:
		case 25:
			return this.ToBadStateAction(7);
		}

		// Basic actions end the acting side's turn. Anything else, including event talk, goes to
		// the defensive talk.
		switch (this.exData[I_TALK_PREV_ACTION])
		{
		case 5:
			return this.ToBadStateAction(7);

		case 10:
			return this.ToBadStateActionEnemy(7);

		default:
			this.SetChangeTurnTimeWait(37, this.nextActionWait[NE_AC_WAIT_TALK_DF], false);
			return false;
		}
	}

	/// <summary>
	/// ダメージ数値を表示する
	/// </summary>
	public void ViewDamageNumber()
	{
		// Releases the damage numbers created in TalkWaitingSetEffect. OnBattleEffect calls this
		// once per action.
		this.isEx[IS_DAMAGE_NUM_VIEW] = true;
		this.ui.GetUIChild<BattleNumberCreator>(UserUI.eUIKind.Canvas_Battle_Damage, "View").PlayWaitingAllAnimation();
	}

	/// <summary>
	/// 防御側の会話
	/// </summary>
	private bool OnTalkDefense(int _type)
	{
		// Event talk without defensive lines returns to the interrupted flow.
		if (this.isEx[IS_PREV_EV] && !this.isEx[IS_EV_BT_DF_TALK] && this.IsCheckPrevEvent()) return false;

		//ミスした場合は会話しない
		if (this.isEx[IS_TALK_MISS] && this.exData[I_SKILL_MISS_SIDE] == this.dt.GetEnemyType(_type))
		{
			// No defensive line after a miss on the target side; the turn ends instead.
			this.isEx[IS_TALK_MISS] = false;

			if (_type == 0) return this.ToBadStateAction(7);
			return this.ToBadStateActionEnemy(7);
		}

		int _wait = this.CheckTurnTimeWait();

		if (_wait == WAIT_KIND_WAIT) return true;

		if (_wait == WAIT_KIND_RUN_INIT)
		{
			this.InitTalkWindow();
			return true;
		}

		if (!this.IsTalkWindowShow()) return true;

		// The defender speaks, so the opposing side's type is passed.
		if (this.TalkWindowShowInitProc(false, this.dt.GetEnemyType(_type))) return true;

		if (this.ClickTalkWindowHide(false))
		{
			if (this.isEx[IS_PREV_EV] && this.IsCheckPrevEvent()) return false;

			if (_type == 0) return this.ToBadStateAction(7);
			return this.ToBadStateActionEnemy(7);
		}

		return true;
	}

	/// <summary>
	/// プレイヤーの状態異常処理から敵のターンまで
	/// </summary>
	private bool ToBadStateAction(int _turn)
	{
		// The party's end-of-turn chain. Step 7 resets the turn save data and checks timing-1
		// events, step 2 handles a party bad state, and step 8 hands over to the enemy's turn
		// start (state 9).
		while (true)
		{
			switch (_turn)
			{
			case 7:
				this.dt.InitBattleDataTurnSave();

				//イベント
				if (this.IsCheckEvent(0, 1))
				{
					this.IsPlayAllEvent();
					this.IsPlayAllEvent();
					this.IsPlayAllEvent();

					if (this.IsMoveBattleEvent(1)) return false;

					continue;
				}

				_turn = 2;
				continue;

			case 2:
				//状態異常
				if (this.IsCheckBadState(0))
				{
					this.SettingTalkData(0, 8);
					this.SetChangeTurnTimeWait(35, this.nextActionWait[NE_AC_WAIT_AB_ST], false);
					return false;
				}

				_turn = 8;
				continue;

			case 8:
				this.SetChangeTurnTimeWait(9, this.nextActionWait[NE_AC_WAIT_EN_START], false);
				return false;

			default:
				return true;
			}
		}
	}

	/// <summary>
	/// 敵の反撃コメント
	/// </summary>
	private bool EnemyAttackComment()
	{
		// Opens the comment window on the first run and writes the counterattack text once. A
		// click, key or skip timeout closes it and starts the enemy's turn.
		if (!this.IsTalkWindowShow()) return true;

		int _wait = this.CheckTurnTimeWait();

		if (_wait == WAIT_KIND_WAIT) return true;

		if (_wait == WAIT_KIND_RUN_INIT)
		{
			this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_Comment, true);
			this.CommentMessage.text = string.Empty;
			this.CommentWindow.SetChangeData(true);
			return true;
		}

		if (!this.CommentWindow.IsEnded) return true;

		if (this.CommentWindow.IsInitCheckEnded)
		{
			this.CommentWindow.IsInitCheckEnded = false;
			this.CommentMessage.text = "敌方的反击！！";
			this.SetTalkSkipTime();
		}

		bool _isSkip = this.IsCheckTalkSkip();

		if (SingletonMonoBehaviour<TouchManager>.Instance.GetTouch(TouchManager.eTouchState.Clicked) || hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down) || hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down) || _isSkip)
		{
			this.CommentMessage.text = string.Empty;
			this.CommentWindow.SetChangeData(false);
			this.SetChangeTurnTimeWait(9, this.nextActionWait[NE_AC_WAIT_EN_START], false);
			return false;
		}

		return true;
	}

	/// <summary>
	/// 敵のターン開始
	/// </summary>
	private bool EnemyTurnStart()
	{
		if (this.CheckTurnTimeWait() == WAIT_KIND_WAIT) return true;

		// At the enemy's turn start, dt.UpdateState(1) runs, then the party's counter 6 and the
		// party's skill CT and use-turn data advance.
		this.dt.UpdateState(1);
		this.dt.btCount[0][6]++;
		this.dt.UpdateBattleSkillDataCT(0);
		this.dt.UpdateBattleSkillDataUseTurn(0);

		return this.ToEnemyAction(9);
	}

	/// <summary>
	/// 敵の行動までの処理
	/// </summary>
	private bool ToEnemyAction(int _turn)
	{
		// The enemy's pre-action chain: 9 regen, 4 incapacity, 3 timing-2 events, 2 turn skip,
		// then the action choice in state 10.
		while (true)
		{
			switch (_turn)
			{
			case 9:
				//リジェネ
				if (this.IsCheckRegen(1))
				{
					this.SettingTalkData(1, 4);
					this.SetChangeTurnTimeWait(35, this.nextActionWait[NE_AC_WAIT_REGEN], false);
					return false;
				}

				_turn = 4;
				continue;

			case 4:
				//行動不能
				if (this.IsCheckNotAction(1))
				{
					this.SettingTalkData(1, 3);
					this.SetChangeTurnTimeWait(35, this.nextActionWait[NE_AC_WAIT_NOT_AC], false);
					return false;
				}

				_turn = 3;
				continue;

			case 3:
				//イベント
				if (this.IsCheckEvent(1, 2))
				{
					this.IsPlayAllEvent();
					this.IsPlayAllEvent();
					this.IsPlayAllEvent();

					if (this.IsMoveBattleEvent(2)) return false;
				}
				else
				{
					_turn = 2;
				}
				continue;

			case 2:
				//ターンスキップ
				if (this.isEx[IS_TURN_SKIP])
				{
					this.isEx[IS_TURN_SKIP] = false;
					return this.ToBadStateActionEnemy(7);
				}

				this.SetChangeTurnTimeWait(10, this.nextActionWait[NE_AC_WAIT_EN_AC], false);
				return false;

			default:
				return true;
			}
		}
	}

	/// <summary>
	/// 敵の行動を決定する
	/// </summary>
	private bool EnemyAction()
	{
		if (this.CheckTurnTimeWait() == WAIT_KIND_WAIT) return true;

		int _action;

		if (this.debug.DebugSetEnemyAction == -1)
		{
			// TableAction is a five-entry pattern walked by I_EN_AC_COUNT, which wraps from 5 to
			// 0. The debug setting pins the entry.
			_action = this.dt.TableAction[this.exData[I_EN_AC_COUNT]];
		}
		else
		{
			_action = this.dt.TableAction[this.debug.DebugSetEnemyAction];
		}

		bool _isDecided = false;

		while (!_isDecided)
		{
			//ランダム行動
			switch (_action)
			{
			// Random codes are resolved first: 5 gives 1 or 2, 6 gives 2 or 3, and 4 gives 1 or 3,
			// each at even odds.
			case 5:
				_action = (UnityEngine.Random.Range(0, 2) == 0) ? 1 : 2;
				break;
			case 6:
				_action = (UnityEngine.Random.Range(0, 2) == 0) ? 2 : 3;
				break;
			case 4:
				_action = (UnityEngine.Random.Range(0, 2) == 0) ? 1 : 3;
				break;
			}

			switch (_action)
			{
			// 0 moves to the next entry. 1 attacks (kind 9) and 2 guards (kind 10). 3 uses the
			// entry's skill (kind 14) if btSK_EN has one, it is usable and the enemy is not
			// silenced; otherwise the next entry is tried. Any other code ends the search with the
			// kind unchanged.
			case 0:
				//何もしない場合は次の行動へ
				this.exData[I_EN_AC_COUNT]++;
				if (this.exData[I_EN_AC_COUNT] >= 5) this.exData[I_EN_AC_COUNT] = 0;
				_action = this.dt.TableAction[this.exData[I_EN_AC_COUNT]];
				break;

			case 1:
				this.exData[I_EN_ACTION_KIND] = 9;
				_isDecided = true;
				break;

			case 2:
				this.exData[I_EN_ACTION_KIND] = 10;
				_isDecided = true;
				break;

			case 3:
				this.exData[I_EN_ACTION_KIND] = 14;

				if (this.dt.btSK_EN[this.exData[I_EN_AC_COUNT], 0] != -1 && this.dt.IsCheckEnemyUseSkill(this.exData[I_EN_AC_COUNT]) && !this.dt.IsCheckSilence(1))
				{
					_isDecided = true;
				}
				else
				{
					//スキルが使えない場合は次の行動へ
					this.exData[I_EN_AC_COUNT]++;
					if (this.exData[I_EN_AC_COUNT] >= 5) this.exData[I_EN_AC_COUNT] = 0;
					_action = this.dt.TableAction[this.exData[I_EN_AC_COUNT]];
				}
				break;

			default:
				_isDecided = true;
				break;
			}
		}

		int _talkAction = -1;
		int _skillID = -1;
		int _charID = -1;

		if (this.exData[I_EN_ACTION_KIND] == 14)
		{
			// The skill user and skill are read at the chosen entry before the counter moves on to
			// the next one.
			_charID = this.dt.TableUser[this.exData[I_EN_AC_COUNT]];
			_skillID = this.dt.btSK_EN[this.exData[I_EN_AC_COUNT], 0];
		}

		this.exData[I_EN_AC_COUNT]++;
		if (this.exData[I_EN_AC_COUNT] >= 5) this.exData[I_EN_AC_COUNT] = 0;

		switch (this.exData[I_EN_ACTION_KIND])
		{
		case 9:
		case 10:
			_talkAction = 10;
			break;
		case 14:
			_talkAction = 29;
			break;
		}

		this.SettingTalkData(1, _talkAction, _charID, _skillID);
		this.SetChangeTurnTimeWait(35, this.nextActionWait[NE_AC_WAIT_TALK_OF], false);

		return false;
	}

	/// <summary>
	/// 敵の状態異常処理からプレイヤーのターンまで
	/// </summary>
	private bool ToBadStateActionEnemy(int _turn)
	{
		// The enemy's end-of-turn chain. Step 7 resets the turn save data and handles an enemy bad
		// state; step 8 flags the command panel to slide in and hands over to the party's turn
		// start (state 11).
		while (true)
		{
			switch (_turn)
			{
			case 7:
				this.dt.InitBattleDataTurnSave();

				//状態異常
				if (this.IsCheckBadState(1))
				{
					this.SettingTalkData(1, 8);
					this.SetChangeTurnTimeWait(35, this.nextActionWait[NE_AC_WAIT_AB_ST], false);
					return false;
				}

				_turn = 8;
				continue;

			case 8:
				this.isEx[IS_TURN_END_CMD_MOVE] = true;
				this.SetChangeTurnTimeWait(11, this.nextActionWait[NE_AC_WAIT_START], false);
				return false;

			default:
				return true;
			}
		}
	}

	/// <summary>
	/// プレイヤーのターン開始
	/// </summary>
	private bool PlayerTurnStart()
	{
		// IS_HERO_ON is cleared only once dt.HRP_NextCritical has been reset, so the hero button
		// stays disabled until then.
		if (this.CheckTurnTimeWait() == WAIT_KIND_WAIT) return true;

		this.dt.UpdateState(0);

		if (!this.dt.HRP_NextCritical)
		{
			this.isEx[IS_HERO_ON] = false;
		}

		// The enemy side's counter 6 and the enemy's skill CT and use-turn data advance at the
		// party's turn start.
		this.dt.btCount[1][6]++;
		this.dt.UpdateBattleSkillDataCT(1);
		this.dt.UpdateBattleSkillDataUseTurn(1);

		return this.ToInputCommandAction(11);
	}

	/// <summary>
	/// アイテム一覧の表示
	/// </summary>
	private bool SetItem()
	{
		// If OnItemList returns false, command input resumes at the incapacity step.
		int _wait = this.CheckTurnTimeWait();

		if (_wait == WAIT_KIND_WAIT) return true;

		if (_wait == WAIT_KIND_RUN_INIT)
		{
			this.exData[I_ITEM_LIST_ID] = -1;

			if (!this.OnItemList(I_ITEM_LIST_ID, true))
			{
				return this.ToInputCommandAction(4);
			}

			this.SetChangeTurnTimeWait(24, this.nextActionWait[NE_AC_WAIT_IT_CALC], false);
			return false;
		}

		return true;
	}

	/// <summary>
	/// アイテムの選択
	/// </summary>
	private bool SelectItem()
	{
		if (this.CheckTurnTimeWait() == WAIT_KIND_WAIT) return true;

		// While SelectItemList returns true, the list stays open this frame.
		if (this.SelectItemList(I_ITEM_LIST_ID, true, true)) return true;

		bool _isYes = false;

		if (this.YesNoItemList(I_ITEM_LIST_ID, ref _isYes))
		{
			if (_isYes)
			{
				//消費しないアイテム以外は減らす
				if (!this.dt.isItem[this.exData[I_ITEM_LIST_ID], 1])
				{
					// Items with isItem[id, 1] set are not consumed.
					this.dt.AddItem(this.exData[I_ITEM_LIST_ID], -1);
				}

				hardKey.SetGroup(eHardKeyButtonKind.Battle_Command, 0, false, true, true);
				this.SetInputButtonActive(false);

				// The item runs as action 25 with the skill from column 7 of its item data.
				int _skillID = this.dt.itemData[this.exData[I_ITEM_LIST_ID], 7];
				this.SettingTalkData(0, 25, -1, _skillID, this.exData[I_ITEM_LIST_ID]);
				this.SetChangeTurnTimeWait(35, this.nextActionWait[NE_AC_WAIT_TALK_OF], false);
				return false;
			}

			return true;
		}

		if (this.BackItemList())
		{
			// Backing out restores the command key group and returns to input at the incapacity
			// step.
			hardKey.SetGroup(eHardKeyButtonKind.Battle_Command, 0, false, true, true);
			return this.ToInputCommandAction(4);
		}

		return true;
	}

	/// <summary>
	/// スキル一覧の表示
	/// </summary>
	private bool SetSkill()
	{
		int _wait = this.CheckTurnTimeWait();

		if (_wait == WAIT_KIND_WAIT) return true;

		if (_wait == WAIT_KIND_RUN_INIT)
		{
			// If OnSkillList returns false, command input resumes at the incapacity step.
			this.exData[I_SKILL_LIST_ID] = -1;

			if (!this.OnSkillList(I_SKILL_LIST_ID, true, this.exData[I_USE_SKILL_CHARA], this.exData[I_SKILL_SEL_NUM_CHAR], this.dt.IsCheckSilence(0)))
			{
				return this.ToInputCommandAction(4);
			}

			this.SetChangeTurnTimeWait(28, this.nextActionWait[NE_AC_WAIT_SK_CALC], false);
			return false;
		}

		return true;
	}

	/// <summary>
	/// スキルの選択
	/// </summary>
	private bool SelectSkill()
	{
		if (this.CheckTurnTimeWait() == WAIT_KIND_WAIT) return true;

		// Confirming passes the party slot as the talk character; TalkWindowShowInitProc resolves
		// it through dataParty for party skills.
		UserUI.eButtonUniquType _button = this.SelectSkillList(I_SKILL_LIST_ID, true, this.exData[I_USE_SKILL_CHARA], this.dt.IsCheckSilence(0), this.exData[I_SKILL_SEL_NUM_CHAR]);

		switch (_button)
		{
		case UserUI.eButtonUniquType.Back:
			hardKey.ResotreGroupSave(0);
			return this.ToInputCommandAction(4);

		case UserUI.eButtonUniquType.Skill_Use:
			hardKey.ResotreGroupSave(0);
			this.SetInputButtonActive(false);
			this.SettingTalkData(0, 29, this.exData[I_SKILL_SEL_NUM_CHAR], this.exData[I_SKILL_LIST_ID]);
			this.SetChangeTurnTimeWait(35, this.nextActionWait[NE_AC_WAIT_TALK_OF], false);
			return false;
		}

		return true;
	}

	/// <summary>
	/// 勝利
	/// </summary>
	private void SetWin()
	{
		// Starts the victory sequence: enemy fade-out (16), then the result window (17).
		this.SetChangeTurnTimeWait(16, this.nextActionWait[NE_AC_WAIT_WIN_EN_HIDE], false);
	}

	/// <summary>
	/// 勝利時に敵を消す
	/// </summary>
	private bool OnWinEnemyHide()
	{
		int _wait = this.CheckTurnTimeWait();

		if (_wait == WAIT_KIND_WAIT) return true;

		if (_wait == WAIT_KIND_RUN_INIT)
		{
			// The first run starts the enemy fade to alpha 0 and stops the BGM. Later calls wait
			// until alpha drops to 0.0001.
			this.ui.SetUIFade(UserUI.eUIKind.Canvas_Battle_EnemyParent, this.WinEnemyFadeOutTime, 0f);
			SingletonMonoBehaviour<AudioManager>.Instance.StopBgm();
		}

		if (this.ui.GetUIAlpha(UserUI.eUIKind.Canvas_Battle_EnemyParent) > 0.0001f) return true;

		this.SetChangeTurnTimeWait(17, this.nextActionWait[NE_AC_WAIT_WIN_RS_UI], false);
		return false;
	}

	/// <summary>
	/// 勝利時のリザルト表示
	/// </summary>
	private bool OnWinWindowShow()
	{
		int _wait = this.CheckTurnTimeWait();

		if (_wait == WAIT_KIND_WAIT) return true;

		ResultUIController m_resultCtrl = this.ui.GetUI<ResultUIController>(UserUI.eUIKind.Canvas_Battle_Result);

		if (_wait == WAIT_KIND_RUN_INIT)
		{
			// The result items are fetched into exStr so the hero callback below can set up the
			// window again with the same values.
			this.dt.GetResultItem(ref this.exStr[STR_GET_ITEM_0], ref this.exStr[STR_GET_ITEM_1]);
			m_resultCtrl.InitSetting(true, this.dt.GetResultGold(), this.dt.GetResultEXP(), this.exStr[STR_GET_ITEM_0], this.exStr[STR_GET_ITEM_1], false);

			Evt.SetFadeColor(Color.black);
			Evt.FadeIn(0f);
			return true;
		}

		// Waits for the EXP animation, then for a tap. While the controller reports a hero button
		// wait, the tap is held back; a hero purchase redraws the result with the bonus flag.
		if (!m_resultCtrl.ProcExpUI()) return true;

		bool _isTap = m_resultCtrl.ProcTapWait();

		if (m_resultCtrl.IsCheckHeroButtonWait()) return true;

		if (m_resultCtrl.IsHeroButtonEnable())
		{
			if (this.ui.GetButtonEventUnique() == UserUI.eButtonUniquType.Result_Hero || hardKey.GetInputKey(eHardKeyKind.X, eHardKeyInput.Down))
			{
				Evt.SetConsumeUI(false, 5, this.ResultHeroCount, 31, () =>
					{
						m_resultCtrl.InitSetting(true, this.dt.GetResultGold(), this.dt.GetResultEXP(), this.exStr[STR_GET_ITEM_0], this.exStr[STR_GET_ITEM_1], true);
						SingletonMonoBehaviour<FbAnalytics>.Instance.AnalyticsSend(4, -1, true);
					}, null);

				return true;
			}
		}

		if (_isTap)
		{
			// The tap requests the field scene, which IsCheckSceneChange picks up on the next
			// frame.
			this.isEx[IS_CHANGE_FIELD] = true;
		}

		return true;
	}

	/// <summary>
	/// 敗北
	/// </summary>
	private void SetLose()
	{
		// Starts the defeat sequence: game-over fade-in (18), then input (19).
		this.SetChangeTurnTimeWait(18, this.nextActionWait[NE_AC_WAIT_LOSE_SHOW], false);
		SingletonMonoBehaviour<FbAnalytics>.Instance.AnalyticsSend(9, -1, true);
	}

	/// <summary>
	/// 敗北時のGameOver画面表示
	/// </summary>
	private bool OnLoseWindowShow()
	{
		int _wait = this.CheckTurnTimeWait();

		if (_wait == WAIT_KIND_WAIT) return true;

		if (_wait == WAIT_KIND_RUN_INIT)
		{
			// The first run shows the game-over screen at alpha 0, fills or hides the tips, starts
			// the fade and creates both lose effects. Only the first effect plays now.
			this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_GameOver, true);
			this.ui.SetUIAlpha(UserUI.eUIKind.Canvas_Battle_GameOver, 0f);

			//Tips
			ScrollText _tips = this.ui.GetUIChild<ScrollText>(UserUI.eUIKind.Canvas_Battle_GameOver, "Tips/Rect/Text");
			GameObject _tipsRoot = _tips.transform.parent.parent.gameObject;

			if (this.dt.IsCheckTipsShow(2))
			{
				if (!_tipsRoot.activeInHierarchy)
				{
					_tipsRoot.SetActive(true);
				}

				_tips.SetText(this.dt.tipsStr[this.dt.GetShowTips(2)]);
			}
			else if (_tipsRoot.activeInHierarchy)
			{
				_tipsRoot.SetActive(false);
			}

			this.ui.SetUIFade(UserUI.eUIKind.Canvas_Battle_GameOver, this.LoseUIFadeInTime, 1f);

			EffectManager _eff = SingletonMonoBehaviour<EffectManager>.Instance;
			Vector2 _center = Camera.main.ViewportToWorldPoint(new Vector2(0.5f, 0.5f));

			this.exData[I_LOSE_EFF_0] = _eff.CreateEffectDataList(79, _center, false, 0, 0, 2, true, false);
			this.exData[I_LOSE_EFF_1] = _eff.CreateEffectDataList(80, _center, true, 0, 0, 2, true, true);
			_eff.PlayWaitingAnimetionIndex(this.exData[I_LOSE_EFF_0], 2);

			this.exDataf[F_LOSE_EFF_WAIT_TIME] = 0f;

			this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_Command, false);
			// IS_LOSE is consumed here so that a revival does not trigger another defeat.
			this.isEx[IS_LOSE] = false;
		}

		if (this.ui.GetUIAlpha(UserUI.eUIKind.Canvas_Battle_GameOver) < 0.9999f) return true;

		this.SetChangeTurnTimeWait(19, this.nextActionWait[NE_AC_WAIT_LOSE_IN], false);
		return false;
	}

	/// <summary>
	/// 敗北時の入力
	/// </summary>
	private bool OnLoseInput()
	{
		EffectManager m_eff = SingletonMonoBehaviour<EffectManager>.Instance;

		// Effect 1 plays once it is not already showing and LoseEffectWaitTime has passed, and
		// effect 0 is removed at that point.
		if (!m_eff.GetViewList(this.exData[I_LOSE_EFF_1]).IsView)
		{
			this.exDataf[F_LOSE_EFF_WAIT_TIME] += Time.deltaTime;

			if (this.exDataf[F_LOSE_EFF_WAIT_TIME] > this.LoseEffectWaitTime)
			{
				m_eff.PlayWaitingAnimetionIndex(this.exData[I_LOSE_EFF_1], 2);
				m_eff.RequestDestoryIndex(this.exData[I_LOSE_EFF_0], 2);
			}
		}

		int _wait = this.CheckTurnTimeWait();

		if (_wait == WAIT_KIND_WAIT) return true;

		if (_wait == WAIT_KIND_RUN_INIT)
		{
			this.isEx[IS_LOSE_CHECK] = false;
			this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_GameOver_Button, true);
			this.ui.SetUIChildActive(UserUI.eUIKind.Canvas_Battle_GameOver_Button, "Check", false);
			hardKey.SetGroup(eHardKeyButtonKind.Battle_Lose, 0, false, true, true);
			return true;
		}

		if (!this.isEx[IS_LOSE_CHECK])
		{
			UserUI.eButtonUniquType m_button = this.ui.GetButtonEventUnique();

			if (hardKey.IsCheckEnable())
			{
				if (hardKey.GetInputAxis(eHardKeyKind.L_AxisR))
				{
					hardKey.MoveGroup(1, 0, false, true, -1);
				}
				else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisL))
				{
					hardKey.MoveGroup(-1, 0, false, true, -1);
				}
				else if (hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
				{
					m_button = hardKey.GetGroupButtonType();
				}
			}
			else if (hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
			{
				m_button = UserUI.eButtonUniquType.Battle_Lose_Back;
			}

			// Revival asks for payment without a confirm window. The callback restores the party,
			// closes the game-over UI and resumes at the party's turn start (state 11). If IS_WIN
			// was already set, it goes straight to victory.
			if (m_button == UserUI.eButtonUniquType.Battle_Revial)
			{
				//その場で復活
				Evt.SetConsumeUI(false, 4, this.RivivalHeroCount, 31, () =>
					{
						this.isEx[IS_LOSE_CHECK] = true;
						this.exData[I_LOSE_CHECK_KIND] = (int)m_button;

						this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_GameOver, false);
						this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_GameOver_Button, false);

						if (m_eff.GetViewList(this.exData[I_LOSE_EFF_0]).IsView)
						{
							m_eff.RequestDestoryIndex(this.exData[I_LOSE_EFF_0], 2);
						}

						if (m_eff.GetViewList(this.exData[I_LOSE_EFF_1]).IsView)
						{
							m_eff.RequestDestoryIndex(this.exData[I_LOSE_EFF_1], 2);
						}

						this.dt.RevivalDataReset();
						this.SetPlayerHPImage();

						this.isEx[IS_TURN_END_CMD_MOVE] = true;
						this.SetChangeTurnTimeWait(11, this.nextActionWait[NE_AC_WAIT_START], false);

						SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(SingletonMonoBehaviour<SeList>.Instance.RecovarySe.GetName(), 0f);

						this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_Command, true);
						this.SetAutoButton(false);

						SingletonMonoBehaviour<FbAnalytics>.Instance.AnalyticsSend(6, -1, true);

						hardKey.InitGroup();
						hardKey.SetGroup(eHardKeyButtonKind.Battle_Command, 0, false, true, true);

						if (this.isEx[IS_WIN])
						{
							this.SetWin();
						}
					}, null);
			}
			else if (m_button == UserUI.eButtonUniquType.Battle_Retry || m_button == UserUI.eButtonUniquType.Battle_Lose_Back)
			{
				// Retry and Back open the confirm window and record which button asked for it.
				this.isEx[IS_LOSE_CHECK] = true;
				this.exData[I_LOSE_CHECK_KIND] = (int)m_button;
				this.SetLoseCheckWindow(m_button);
				return true;
			}

			return true;
		}

		//確認ウィンドウ
		bool _isYes = false;
		bool _isDecide = false;

		if (hardKey.IsCheckEnable())
		{
			if (hardKey.GetInputAxis(eHardKeyKind.L_AxisR))
			{
				hardKey.MoveGroup(-1, 0, false, true, -1);
			}
			else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisL))
			{
				hardKey.MoveGroup(1, 0, false, true, -1);
			}
			else if (hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
			{
				_isDecide = hardKey.GetGroupButtonYesNo(ref _isYes);
			}
			else if (hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
			{
				_isDecide = true;
				_isYes = false;
			}
		}
		else if (hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
		{
			_isDecide = true;
			_isYes = false;
		}

		// Yes on Retry reloads the battle after BattlePrevData. Yes on Back goes to the title. No
		// closes the window and restores the key focus.
		if (_isDecide || this.ui.IsButtonEventYesNo(ref _isYes))
		{
			if (_isYes)
			{
				switch ((UserUI.eButtonUniquType)this.exData[I_LOSE_CHECK_KIND])
				{
				case UserUI.eButtonUniquType.Battle_Revial:
					return false;

				case UserUI.eButtonUniquType.Battle_Retry:
					this.isEx[IS_RELOAD_SCENE] = true;
					this.dt.BattlePrevData();
					return true;

				case UserUI.eButtonUniquType.Battle_Lose_Back:
					this.isEx[IS_CHANGE_TITLE] = true;
					return true;
				}
			}
			else
			{
				this.isEx[IS_LOSE_CHECK] = false;
				this.ui.SetUIChildActive(UserUI.eUIKind.Canvas_Battle_GameOver_Button, "Check", false);
				hardKey.ResotreGroupSave(0);
				return true;
			}
		}

		return true;
	}

	/// <summary>
	/// 敗北時の確認ウィンドウの表示
	/// </summary>
	private void SetLoseCheckWindow(UserUI.eButtonUniquType _e)
	{
		// Every case uses the same Yes and No labels; only the message differs.
		string _message = string.Empty;
		string _yes = string.Empty;
		string _no = string.Empty;

		switch (_e)
		{
		case UserUI.eButtonUniquType.Battle_Revial:
			_message = "要使用★使队伍原地复活吗？\n使用过的道具效果等将全部保留";
			_yes = "是的";
			_no = "取消";
			break;

		case UserUI.eButtonUniquType.Battle_Retry:
			_message = "要重新开始这场战斗吗？\n使用过的道具等也将被重置";
			_yes = "是的";
			_no = "取消";
			break;

		case UserUI.eButtonUniquType.Battle_Lose_Back:
			_message = "要返回标题画面吗？";
			_yes = "是的";
			_no = "取消";
			break;
		}

		this.ui.SetUIChildActive(UserUI.eUIKind.Canvas_Battle_GameOver_Button, "Check", true);
		this.ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Battle_GameOver_Button, "Check/Window/Message").text = _message;
		this.ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Battle_GameOver_Button, "Check/Window/Yes/Text").text = _yes;
		this.ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Battle_GameOver_Button, "Check/Window/No/Text").text = _no;

		hardKey.SetGroupSave(0);
		hardKey.SetGroup(eHardKeyButtonKind.Battle_LoseCheck, 0, false, true, true);
	}

	/// <summary>
	/// 逃走の成否判定
	/// </summary>
	private bool IsCheckEscape()
	{
		// Rolls once per attempt; see ESCAPE_SUCCESS_RATE.
		if (ESCAPE_SUCCESS_RATE > UnityEngine.Random.Range(0, 100))
			return true;

		return false;
	}

	/// <summary>
	/// 逃走の確認
	/// </summary>
	private bool CheckEscape()
	{
		int _wait = this.CheckTurnTimeWait();

		if (_wait == WAIT_KIND_WAIT) return true;

		// The first run opens the escape dialog and moves the key focus to it.
		if (_wait == WAIT_KIND_RUN_INIT)
		{
			this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_EscapeWindow, true);
			this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_EscapeButton, true);
			this.ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Battle_EscapeWindow, ESCAPE_PATH).text = "要回避这场战斗吗？";

			hardKey.SetGroupSave(0);
			hardKey.SetGroup(eHardKeyButtonKind.Battle_Escape, 0, false, true, true);
		}

		bool _isYes = false;
		bool _isDecide = false;

		if (hardKey.IsCheckEnable())
		{
			if (hardKey.GetInputAxis(eHardKeyKind.L_AxisR))
			{
				hardKey.MoveGroup(-1, 0, false, true, -1);
			}
			else if (hardKey.GetInputAxis(eHardKeyKind.L_AxisL))
			{
				hardKey.MoveGroup(1, 0, false, true, -1);
			}
			else if (hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
			{
				_isDecide = hardKey.GetGroupButtonYesNo(ref _isYes);
			}
			else if (hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
			{
				_isDecide = true;
				_isYes = false;
			}
		}
		else if (hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
		{
			_isDecide = true;
			_isYes = false;
			hardKey.SetInputKeyDelay();
		}

		// Nothing was decided this frame.
		if (!_isDecide && !this.ui.IsButtonEventYesNo(ref _isYes)) return true;

		hardKey.ResotreGroupSave(0);
		hardKey.SetInputKeyDelay();

		// Yes records the escape attempt (code 7) and rolls. Success waits the raw delay, failure
		// the scaled one.
		if (_isYes)
		{
			this.dt.ResetBattleCountData(0);
			this.dt.btCount[0][10] = 7;

			bool _isSuccess = this.IsCheckEscape();

			this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_EscapeButton, false);

			if (_isSuccess)
			{
				this.ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Battle_EscapeWindow, ESCAPE_PATH).text = "战术性撤退成功！";
				this.SetChangeTurnTimeWait(21, this.nextActionWait[NE_AC_WAIT_ESC_SUC], true);
			}
			else
			{
				this.ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Battle_EscapeWindow, ESCAPE_PATH).text = "运气不好，没溜掉……";
				this.SetChangeTurnTimeWait(22, this.nextActionWait[NE_AC_WAIT_ESC_FAI], false);
			}

			return false;
		}

		// No closes the dialog and resumes command input at the incapacity step.
		this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_EscapeWindow, false);
		this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_EscapeButton, false);

		return this.ToInputCommandAction(4);
	}

	/// <summary>
	/// 逃走成功
	/// </summary>
	private bool OnEscapeSuccess()
	{
		int _wait = this.CheckTurnTimeWait();

		if (_wait == WAIT_KIND_WAIT) return true;

		// The escape sound plays once. A click or key then requests the field scene.
		if (_wait == WAIT_KIND_RUN_INIT)
		{
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(SingletonMonoBehaviour<SeList>.Instance.EscapeSe.GetName(), 0f);
		}

		if (SingletonMonoBehaviour<TouchManager>.Instance.GetTouch(TouchManager.eTouchState.Clicked) || hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down) || hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
		{
			this.isEx[IS_CHANGE_FIELD] = true;
		}

		return true;
	}

	/// <summary>
	/// 逃走失敗
	/// </summary>
	private bool OnEscapeFailure()
	{
		if (this.CheckTurnTimeWait() == WAIT_KIND_WAIT) return true;

		// On tap, the failed escape runs as action 22, with comment 37 queued to follow it.
		if (SingletonMonoBehaviour<TouchManager>.Instance.GetTouch(TouchManager.eTouchState.Clicked) || hardKey.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down) || hardKey.GetInputKey(eHardKeyKind.B, eHardKeyInput.Down))
		{
			this.ui.SetUIActive(UserUI.eUIKind.Canvas_Battle_EscapeWindow, false);
			this.SetInputButtonActive(false);
			this.SettingTalkData(0, 22);
			this.SetChangeTurnTimeWait(35, this.nextActionWait[NE_AC_WAIT_TALK_OF], false);
			this.AddOnEffWin(37, 0);
			return false;
		}

		return true;
	}

	/// <summary>
	/// 突発イベント後に元の処理へ戻す
	/// </summary>
	private bool IsCheckPrevEvent()
	{
		// Ends an event interruption. State 31 makes OnPrevEvent resume the recorded flow, and
		// after a reserved skill the turn save data is reset.
		if (!this.isEx[IS_PREV_EV]) return false;

		this.isEx[IS_PREV_EV] = false;
		this.exData[I_TURN_STATE] = 31;
		this.isEx[IS_TURN_END_CMD_MOVE] = true;

		if (this.isEx[IS_EV_BT_SK])
		{
			this.dt.InitBattleDataTurnSave();
		}

		this.BattleEventDataInit();

		return true;
	}

	/// <summary>
	/// 突発イベント前のターンに戻る
	/// </summary>
	private bool OnPrevEvent()
	{
		// Resumes the flow recorded by IsMoveBattleEvent: the party's turn start, the party's turn
		// end, or the enemy's incapacity check.
		switch (this.exData[I_PREV_EV_TURN])
		{
		case 0:
			return this.ToInputCommandAction(11);
		case 1:
			return this.ToBadStateAction(7);
		case 2:
			return this.ToEnemyAction(4);
		}

		return true;
	}

	#endregion
}
