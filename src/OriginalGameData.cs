/*
 * Keeps one player's save data, the master game tables and the battle arithmetic in a single
 * SaveDataManager subclass. Fixed-size int, short and string arrays (dataSys, dataUser, dataParty,
 * dataChara, dataItem, the bit-flag arrays and the one-slot arrays) are what DataReadWrite copies
 * into and out of save buffers, together with GEvent's ef array, and the properties map named
 * settings onto fixed slots of them. The Load* methods rebuild the master tables from GEvent's
 * sequential reader, most lists ending at a -1 id. LoadCharaData must run before LoadWeaponData,
 * which sizes its character bitmask from charData. Battles copy party and enemy totals into
 * two-row bt* arrays (row 0 player, row 1 enemy); skill effects are staged in the check* arrays
 * and applied only by UpdateBattleDataTurnSave.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Overrides Init, AllSaveLoad, GetSaveDataSize and DataReadWrite of SaveDataManager. SaveGameData,
/// AsyncSaveGameData and the SaveDataWriteRead* helpers called below come from that base.
/// </summary>
public class OriginalGameData : SaveDataManager<OriginalGameData>
{
	/// <summary>
	/// Fifteen system-wide slots, stored as file 0 kind 0 (4 bytes each, 60 bytes). Slot 0 is the
	/// initialised marker tested by IsInitPlaySystem, and each of slots 1–14 belongs to one Sys*
	/// property below.
	/// </summary>
	[NonSerialized]
	public int[] dataSys		= new int[15];
	/// <summary>
	/// Eleven per-file slots, kind 0 (44 bytes). Slot 0 is the marker for IsInitPlayUser, then play
	/// time, gold, party HP, selected item, map id, map X, map Y, tileset, chapter and small
	/// chapter. Slot 3 at -1 makes GetPartyHP start from full HP.
	/// </summary>
	[NonSerialized]
	public int[] dataUser		= new int[11];
	/// <summary>
	/// Four party slots holding character ids, -1 for empty, saved as shorts (kind 2, 8 bytes).
	/// AddParty fills the first empty slot and DelParty shifts later members down, so filled slots
	/// stay packed at the front.
	/// </summary>
	[NonSerialized]
	public short[] dataParty	= new short[4];
	/// <summary>
	/// Per-character rows of six ints, allocated by SaveDataInit; until then each row is null and
	/// any access throws. Column 0 is level (-1 until GetLevel seeds it), 1 is experience, 2 and 3
	/// are equipped item ids, and 4 and 5 record that the default equipment for slot 2 or 3 has
	/// been handed out.
	/// </summary>
	[NonSerialized]
	public int[][] dataChara	= new int[10][];
	/// <summary>
	/// Owned count per item id, saved as shorts (kind 4, 510 bytes). For equipment this total
	/// includes copies worn by party members, and SetItem/AddItem clamp it to itemData column 6.
	/// </summary>
	[NonSerialized]
	public short[] dataItem		= new short[255];
	/// <summary>
	/// Copy of dataItem taken when a battle is set up, written back by BattlePrevData to undo items
	/// gained or spent in that battle.
	/// </summary>
	private short[] battlePrevSaveItem	= new short[255];
	/// <summary>
	/// The single name string, written through a fixed 100-byte block (kind 5).
	/// </summary>
	[NonSerialized]
	public string[] dataName	= new string[1];
	/// <summary>
	/// Twenty ints give 640 one-bit flags. The Get/Set accessors pick word index &gt;&gt; 5 and bit
	/// index &amp; 31, so flag 37 is bit 5 of word 1. The same layout holds for dataFieldItem and
	/// dataGate; the three arrays are saved as kinds 6, 7 and 8.
	/// </summary>
	[NonSerialized]
	public int[] dataTreasure	= new int[20];
	[NonSerialized]
	public int[] dataFieldItem	= new int[20];
	[NonSerialized]
	public int[] dataGate		= new int[20];
	/// <summary>
	/// Amount accumulated toward the next HeroPoint point for premium players; PremiumHRPRecProc
	/// adds PlayTimePrevAdd to it and resets it at 60.
	/// </summary>
	public int HRPRecCount		= 0;
	/// <summary>
	/// Whole units most recently moved from FPSManager.Duration into play time by UpdatePlayTime.
	/// PremiumHRPRecProc consumes it and zeroes it, so each amount is counted once.
	/// </summary>
	public int PlayTimePrevAdd	= 0;
	/// <summary>
	/// While true, ProcAutoSave and ProcAutoSaveSystem both return early. Within this class it is
	/// only ever set to true, by AutoSaveEventSkipOn.
	/// </summary>
	[NonSerialized]
	public bool IsEventAutoSaveSkip 	= false;
	/// <summary>
	/// Blocks ProcAutoSave for every timing except 4; AutoSaveInit clears it.
	/// </summary>
	[NonSerialized]
	public bool IsAutoSaveNowEventSkip	= false;
	/// <summary>
	/// Backing slot for HeroPoint (kind 9). dataGameClear backs NewGamePlus (kind 10), and
	/// dataPanel holds 32 one-bit panel flags (kind 11), using the same bit layout as dataTreasure.
	/// </summary>
	[NonSerialized]
	public int[] dataHRP		= new int[1];
	[NonSerialized]
	public int[] dataGameClear	= new int[1];
	[NonSerialized]
	public int[] dataPanel		= new int[1];

	#region DeepSetting
	/// <summary>
	/// Lookup tables indexed by SysPadSize (0–3), serialized so they can be tuned in the inspector.
	/// A SysPadSize outside 0–3 makes the GetSysPadSize* calls throw.
	/// </summary>
	[Header("----- Deep Setting -----")]
	[SerializeField]
	public float[] PadSizeSetting		= new float[4]{15, 20, 25 ,40};
	[SerializeField]
	public float[] PadPositionXSetting	= new float[4]{15, 15, 15 ,23};
	[SerializeField]
	public float[] PadPositionYSetting	= new float[4]{15, 15, 15 ,22};
	/// <summary>
	/// Indexed by SysDirTime. The default SysDirTime of 3 set in SaveDataInitCommon selects the
	/// last entry, -1.
	/// </summary>
	[SerializeField]
	public float[] ChangeDirSetting		= new float[4]{0, 0.2f, 0.6f, -1};
	/// <summary>
	/// Indexed by SysTalkTime; the default of 1 gives 1. GetSysTalkTime(true) always uses entry 0.
	/// </summary>
	[SerializeField]
	public float[] BattleTalkSetting	= new float[4]{0.5f, 1, 2, -1};
	#endregion

	#region AutoSave
	/// <summary>
	/// Master switch checked first by both auto-save entry points.
	/// </summary>
	[NonSerialized]
	public bool IsAutoSave			= true;
	/// <summary>
	/// Per-timing enables, all set true by AutoSaveInit. ProcAutoSave indexes this array with its
	/// _tim argument, so timings must be 0–9, or -1 to bypass the table.
	/// </summary>
	[NonSerialized]
	public bool[] IsAutoSaveTiming	= new bool[10];
	#endregion
	#region DataMasterClass
	// 武器データ.
	public int growType		= -1;
	/// <summary>
	/// Per-side battle stats, 19 columns. Column 0 is current HP, 1 max HP, 2 attack, 3 defense, 4
	/// critical, 5 combo, 6 avoid, 7 element bitmask, 8 the averaged level-like value GetCalcCombo
	/// compares, and 9–18 resistance to states 0–9.
	/// </summary>
	public int[][] btAB		= new int[][]{new int[19], new int[19]};
	/// <summary>
	/// Per-side resistance bonus for states 0–9, added to btAB columns 9–18 in GetStateResistRate.
	/// It changes only through checkSK_RS amounts that UpdateBattleDataTurnSave adds on.
	/// </summary>
	public int[][] btSK_RS	= new int[][]{new int[10], new int[10]};
	/// <summary>
	/// Per-side state values by state id 0–18 (GetStateName lists them). Ids 0–16 hold counters,
	/// where 0 means inactive, while 17 and 18 hold element bitmasks for half damage and no damage.
	/// </summary>
	public int[][] btST		= new int[][]{new int[19], new int[19]};
	/// <summary>
	/// Per-side buff/debuff for attack, defense, critical, combo and avoid (indices 0–4). A
	/// positive value is a buff and a negative one a debuff; UpdateState moves the value one step
	/// toward 0 each turn.
	/// </summary>
	public int[][] btBF		= new int[][]{new int[5], new int[5]};
	/// <summary>
	/// Per-side guard counter: SetGuard sets 1 and UpdateState counts it down. While above 0,
	/// GetCalcDefense doubles defense and kinds 5 and 6 of skill damage are halved.
	/// </summary>
	public int[][] btGU		= new int[][]{new int[1], new int[1]};
	/// <summary>
	/// Marks entries written by UpdateBattleDataTurnSave, so the next UpdateState tick of that side
	/// leaves them unchanged. UpdateState clears one side's marks before ticking the other side.
	/// </summary>
	public bool[][] btST_skip		= new bool[][]{new bool[19], new bool[19]};
	public bool[][] btBF_skip		= new bool[][]{new bool[5], new bool[5]};
	/// <summary>
	/// Staging arrays that CalcSkillDamage (and GetStateResistRate) fill during one action.
	/// InitBattleDataTurnSave zeroes them and UpdateBattleDataTurnSave applies them. In checkST the
	/// value -99999 means "remove this state" rather than a new value.
	/// </summary>
	public int[][] checkSK_RS	= new int[][]{new int[10], new int[10]};
	public int[][] checkST		= new int[][]{new int[19], new int[19]};
	public int[][] checkBF		= new int[][]{new int[5], new int[5]};
	/// <summary>
	/// Element bits nullified by state 18 during the current turn, recorded by CalcElementCorrect.
	/// UpdateState then strips those bits from btST column 18 and clears this entry.
	/// </summary>
	private int[] elementInvalidBit	= new int[2];
	[NonSerialized]
	public int TablePattrn	= -1;
	[NonSerialized]
	public int TableElement	= -1;
	[NonSerialized]
	public int TableScale	= -1;
	[NonSerialized]
	public int TableDraw	= -1;
	[NonSerialized]
	public int TableBG		= -1;
	[NonSerialized]
	public int TableBGM		= -1;
	[NonSerialized]
	public int TableSE		= -1;
	[NonSerialized]
	public string TableFileName	= string.Empty;
	[NonSerialized]
	public string TableEvName	= string.Empty;
	/// <summary>
	/// TableStealID_0 is cleared after a successful steal so the first item can be taken once.
	/// TableStealID_Save keeps the value SetTableData loaded, so BattlePrevData can restore it.
	/// </summary>
	private int TableStealID_0	= -1;
	private int TableStealID_Save	= -1;
	private int TableStealID_1	= -1;
	private int TableStealCount_0	= -1;
	private int TableStealCount_1	= -1;
	private int TableStealRate_0	= -1;
	private int TableStealRate_1	= -1;
	[NonSerialized]
	public int BattlePartyLength	= -1;
	/// <summary>
	/// Row indices into every two-row battle array; GetEnemyType maps one to the other.
	/// </summary>
	public const int BT_ST_PLAYER	= 0;
	public const int BT_ST_ENEMY	= 1;
	public const float CONST_CANVAS_WIDTH = 1334f, CONST_CANVAS_HEIGHT = 750f;	// 基準キャンバスサイズ（BattleScene の 1334x750 と同じ）
	/// <summary>
	/// Previous BT_SK_USE state per party slot and skill slot, compared by IsCheckPlayerUseSkill to
	/// report skills that have just become usable.
	/// </summary>
	public bool[,] btSK_PL_prev		= new bool[4,10];
	/// <summary>
	/// Per party slot (4) and skill slot (10), six fields addressed by the BT_SK_* constants: skill
	/// id, use count, usable flag, cooldown, hold turns and reset snapshot.
	/// </summary>
	public int[,,] btSK_PL			= new int[4,10,6];
	/// <summary>
	/// Five enemy action slots with the same six fields; slot 0 of a slot is -1 when that action
	/// uses no skill.
	/// </summary>
	public int[,] btSK_EN			= new int[5,6];
	[NonSerialized]
	public int[] TableEnemyID;
	[NonSerialized]
	public int[] TableAction;
	[NonSerialized]
	public int[] TableSkill;
	[NonSerialized]
	public int[] TableUser;
	[NonSerialized]
	public bool IsTableBoss	= false;
	/// <summary>
	/// Field indices into btSK_PL and btSK_EN. BT_SK_ID and BT_SK_CO also serve as btAB columns 0
	/// and 1 (current and max HP) in UpdateHitPoint and the HP-rate helpers, and
	/// BT_SK_USE..BT_SK_USE_TURN serve as columns 2–4 in IsCheckGameData.
	/// </summary>
	public const int BT_SK_ID			= 0;
	public const int BT_SK_CO			= 1;
	public const int BT_SK_USE			= 2;
	public const int BT_SK_CT			= 3;
	public const int BT_SK_USE_TURN		= 4;
	public const int BT_SK_RESET_COUNT	= 5;
	public const int BT_SK_MAX_LENGTH	= 6;
	public const int BT_SK_EN_COUNT		= 5;
	private int SkillUserCharID		= -1;
	[NonSerialized]
	public bool IsAttackElement		= false;
	/// <summary>
	/// Per-side action counters: the player row has 14 entries and the enemy row 12. Indices
	/// BT_COUNT_IT and BT_COUNT_USE_IT (12 and 13) therefore exist only on the player row.
	/// </summary>
	public int[][] btCount			= new int[][]{new int[14], new int[12]};
	/// <summary>
	/// Besides indexing btCount, BT_COUNT_NOW_AC's value 10 serves throughout as a plain count
	/// (character rows, skill slots, states 0–9), and BT_COUNT_USE_SK's 11 serves as a table column
	/// count. Changing either constant resizes those as well.
	/// </summary>
	public const int BT_COUNT_AT		= 0;
	public const int BT_COUNT_DF		= 1;
	public const int BT_COUNT_CR		= 2;
	public const int BT_COUNT_CO		= 3;
	public const int BT_COUNT_AV		= 4;
	public const int BT_COUNT_SK		= 5;
	public const int BT_COUNT_TURN		= 6;
	public const int BT_COUNT_NOW_AV	= 7;
	public const int BT_COUNT_NOW_CR	= 8;
	public const int BT_COUNT_NOW_CO	= 9;
	public const int BT_COUNT_NOW_AC	= 10;
	public const int BT_COUNT_USE_SK	= 11;
	public const int BT_EN_COUNT_MAX_LENGTH	= 12;
	public const int BT_COUNT_IT		= 12;
	public const int BT_COUNT_USE_IT	= 13;
	public const int BT_COUNT_MAX_LENGTH	= 14;
	[NonSerialized]
	private int[] battlePrevSaveEf	= new int[20];
	/// <summary>
	/// True while an async save started here is running; the coroutine's completion callback clears
	/// it. Further auto-save requests in the meantime are dropped, not queued.
	/// </summary>
	private bool IsAutoSaveProc		= false;
	/// <summary>
	/// Set by ProcAutoSave for every timing except 4. While an auto-save runs with it set,
	/// AllSaveLoad leaves the panel block out.
	/// </summary>
	private bool IsPanelSaveCancel	= false;
	/// <summary>
	/// Skill master tables from LoadSkillData, LoadSkillEfData and LoadSkillFlagData, indexed
	/// directly by id. In skillData, columns 1–5 list effect ids (-1 for none) and column 8 is the
	/// row in skillFlagData.
	/// </summary>
	public int[,]		skillData	= null;
	public string[,]	skillStr	= null;
	public bool[,]		isSkill		= null;
	public int[,]		skillEfData	= null;
	public int[,]		skillFlagData	= null;
	public string[,]	skillFlagStr	= null;
	public bool[,]		isSkillFlag		= null;
	[NonSerialized]
	public string[]	skillExTalkData	= null;
	/// <summary>
	/// Item rows by id. Column 1 is the item type (5 and 6 are equipment), column 6 the maximum
	/// count, and column 8 the weaponData row used by the GetEquip* helpers.
	/// </summary>
	public int[,]		itemData	= null;
	public string[,]	itemStr		= null;
	public bool[,]		isItem		= null;
	public int[,]		weaponData	= null;
	/// <summary>
	/// Character rows. Column 2 is the growth row, 4 the starting level, and 5 and 6 the default
	/// equipment for the two equipment slots.
	/// </summary>
	public int[,]		charData	= null;
	public int[,,]		charSkill	= null;
	public string[,]	charStr		= null;
	/// <summary>
	/// Enemy rows: column 1 HP, 2–17 stats added into btAB, 18 gold, 19 experience, 20–22 drop
	/// item, count and chance, and 23 onward skill ids.
	/// </summary>
	public int[,]		enemyData	= null;
	public string[,]	enemyStr	= null;
	[NonSerialized]
	public int[]		expData		= null;
	/// <summary>
	/// Chapter tables: chBData rows are indexed by id, while chSData rows are stored in read order,
	/// so a small-chapter row number is not its id.
	/// </summary>
	public int[,]		chBData	= null;
	public string[,]	chBStr	= null;
	public int[,]		chSData	= null;
	public string[,]	chSStr	= null;
	/// <summary>
	/// Shape depends on growType: for 0, per growth row a list of [minLevel, maxLevel, hp, at, df]
	/// segments; for 2, a single [id, hp slope, hp base, at slope, at base, df slope, df base] row.
	/// </summary>
	public int[][][]	growData	= null;
	/// <summary>
	/// Tip text, kind (0 matches any kind) and the flag list that makes each tip eligible.
	/// </summary>
	public string[]		tipsStr		= null;
	public int[,]		tipsData	= null;
	public int[][]		tipsFlag	= null;
	public Dictionary<string, TalkCharaImageClass>	talkCharaImageDic	= null;
	#region SaveIconCtrl
	private SaveIconController ___saveIconCtrl = null;
	/// <summary>
	/// Looked up through UIManager on first use and cached afterwards.
	/// </summary>
	private SaveIconController SaveIconCtrl
	{
		get
		{ 
			if(___saveIconCtrl == null)
				___saveIconCtrl = SingletonMonoBehaviour<UIManager>.Instance.GetUI<SaveIconController>(UserUI.eUIKind.Canvas_SaveIcon);
			return ___saveIconCtrl; 
		}
	}
	#endregion
	#endregion

	#region 初期化
	/// <summary>
	/// The base initialisation hook; only the auto-save defaults are set here.
	/// </summary>
	protected override void Init()
	{
		AutoSaveInit();
	}
	#endregion

	#region AppPause
	/// <summary>
	/// Unity sends this on pause and on resume: pausing schedules the chapter teaser and resuming
	/// removes the pending local message.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus) 
		{
			Debug.Log("APPLICATION : PAUSE");
			CreateFirebaseMessage();
		}
		else
		{
			Debug.Log("APPLICATION : RESUME");
			SingletonMonoBehaviour<FbMessag>.Instance.DeleteLocalMessage();
		}
	}
	#endregion

	#region QuitApp
	void OnApplicationQuit()
	{
		// Quitting schedules the same teaser as pausing.
		Debug.Log("APPLICATION : QUIT");
		CreateFirebaseMessage();
	}
	#endregion

	#region Message
	private void CreateFirebaseMessage()
	{
		// Nothing is scheduled once the game is cleared, while notifications are off, or before
		// any small chapter has been set.
		if(SysGameClear)
			return;

		if(!SysFCM)
			return;

		if(UserChapterSmall == -1)
			return;

		// UserChapterSmall is used as a row index into chSStr, whose rows LoadChapterSmallData
		// stores in read order; a teaser that is empty after the replace schedules nothing.
		string teaser = Util.StringReplace(chSStr[UserChapterSmall,0], "%r", string.Empty);
		if(string.IsNullOrEmpty(teaser))
			return;

		FbMessag fbmsg = SingletonMonoBehaviour<FbMessag>.Instance;

		fbmsg.DeleteLocalMessage();
		fbmsg.SetLocalMessage( new string[]{ "永夜钟塔" }, new string[]{ teaser }, new long[]{ 82800L } );
	}
	#endregion

	#region Premium
	public bool IsPremium()
	{
		// Premium status is the ads-removed flag in dataSys slot 13.
		return SysAdsDel;
	}

	public void UpdatePremium()
	{
		// The flag is saved right away as file 0 kind 0 (the dataSys block), before the analytics
		// and UI calls that follow.
		SysAdsDel = true;
		SaveGameData(true, 0, 0);
		if( !(SingletonMonoBehaviour<Billing>.Instance.IsShopGoToUpdate()) )
			SingletonMonoBehaviour<FbAnalytics>.Instance.AnalyticsSend( 2, -1, false );
		SingletonMonoBehaviour<UserLibrary.GEvent>.Instance.ConsumeUI.BuyDelAds();
		// The bonus goes through the HeroPoint setter (clamped to 999), then file 1 kind 9, the
		// dataHRP block, is saved.
		HeroPoint += 30;
		SaveGameData(true, 1, 9);

		// The field scene is optional here; its timer is restarted only when it exists.
		FieldScene scene = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
		if(scene != null)
			scene.TimerSet();
	}

	/// <summary>
	/// Runs after the shop closes and grants premium once: it returns when premium is already
	/// active, when Billing reports no ads-delete purchase, or when the flag is already set.
	/// </summary>
	public void ShopEndAfterProc()
	{
		if(IsPremium())
			return;
		// Premium follows a bought item only.
		if(!SingletonMonoBehaviour<Billing>.Instance.IsBougthAdsDelete())
			return;
		if(SysAdsDel)
			return;

		UpdatePremium();
		return;
	}

	public bool PremiumHRPRecProc(ref bool _isAdd)
	{
		// Returns false, meaning "not collecting", when HeroPoint is already at 30 or more or the
		// player is not premium; otherwise it returns true whether or not a point is granted.
		if(HeroPoint >= 30)
			return false;
		if(!IsPremium())
			return false;

		// Nothing new to add since the last call, so collection continues without change.
		if(PlayTimePrevAdd <= 0)
			return true;

		// Worked example: HRPRecCount 55 plus 7 gives 62, which reaches 60, so the counter resets
		// to 0 (the extra 2 is dropped), HeroPoint gains 1 and _isAdd becomes true. _isAdd is only
		// ever set to true, so the caller must pass it in as false.
		HRPRecCount += PlayTimePrevAdd;
		PlayTimePrevAdd = 0;

		if(HRPRecCount < 60)
			return true;

		HRPRecCount = 0;
		_isAdd = true;
		HeroPoint += 1;
		return true;
	}
	#endregion

	#region SaveDataInit
	/// <summary>
	/// Allocates dataChara rows before anything writes them, so this must run before the first load
	/// or reset of character data.
	/// </summary>
	public void SaveDataInit(bool _isSysInit)
	{
		// BT_COUNT_NOW_AC is used here as the character count (10 rows of 6).
		for(int i = 0; i < BT_COUNT_NOW_AC; i++)
		{
			dataChara[i] = new int[6];
		}

		// Captured before either reset zeroes HeroPoint, so a user-only reset can restore it.
		int hrpPrev = HeroPoint;
		if(_isSysInit)
		{
			SaveDataInitCommon();
		}

		SaveDataInitOriginal();

		// A user-only reset keeps the HeroPoint balance and saves it at once as file 1 kind 9; a
		// full reset leaves it at 0.
		if(!_isSysInit)
		{
			HeroPoint = hrpPrev;
			SaveGameData(true, 1, 9);
		}
	}

	private void SaveDataInitCommon()
	{
		// Slot 0 set to 1 marks system data as initialised for IsInitPlaySystem.
		dataSys[0]	= 1;
		SysBgmMute	= false;
		// Volumes are stored as whole percents, so 0.7 becomes about 70 in dataSys slot 1 (and
		// slot 3 for the effect sound volume).
		SysBgmVol	= 0.7f;
		SysSeMute	= false;
		SysSeVol	= 0.7f;
		HeroPoint	= 0;
		#region SystemSetting
		SysPadFixed	= false;
		SysPadAlpha	= 0.5f;
		SysMapAlpha	= 1;
		SysPadSize	= 1;
		SysFpsLow	= false;
		// These indices select entries of the DeepSetting tables: SysPadSize 1 gives pad size 20,
		// SysDirTime 3 gives -1 and SysTalkTime 1 gives 1.
		SysDirTime	= 3;
		SysTalkTime	= 1;
		SysFCM		= true;
		SysAdsDel	= false;
		SysGameClear	= false;
		#endregion
	}

	public void SaveDataInitOriginal(bool _isNewGamePlus = false)
	{
		// For new game plus, level, experience, gold, play time, HeroPoint and the name survive;
		// everything else below is reset. Rows of dataChara must already be allocated.
		if(!_isNewGamePlus) {
			dataUser[0]	= 1;
			dataUser[1]	= 0;
			UserGold		= 0;
			HeroPoint		= 0;
		}
		// Party HP, selected item, map id and map X and Y start at -1; -1 party HP means full HP
		// on the next GetPartyHP.
		dataUser[3]		= -1;
		dataUser[4]		= -1;
		dataUser[5]		= -1;
		dataUser[6]		= -1;
		dataUser[7]		= -1;
		UserTileSet	= eTileSetKind.Noon;
		UserChapter	= 1;
		UserChapterSmall	= -1;
		// The new game plus flag is cleared on every reset, including a new game plus reset.
		NewGamePlus	= false;
		// Clears the first 20 entries of GEvent's ef array, the same count that is saved as kind
		// 1.
		for(int ef = 0,max = 20; ef < max; ef++)
			SingletonMonoBehaviour<UserLibrary.GEvent>.Instance.ef[ef] = 0;

		// The party restarts as character 0 alone.
		dataParty[0]	= 0;
		dataParty[1]	= -1;
		dataParty[2]	= -1;
		dataParty[3]	= -1;
		// Equipment slots go back to -1 and the grant flags to 0, so the next
		// GetEquipATID/GetEquipDFID hands out the default equipment again and adds one copy of it
		// to dataItem, which was emptied just below.
		for(int i = 0; i < BT_COUNT_NOW_AC; i++)
		{
			if(!_isNewGamePlus)
			{
				dataChara[i][0]	= -1;
				dataChara[i][1]	= 0;
			}
			dataChara[i][2]	= -1;
			dataChara[i][3]	= -1;
			dataChara[i][4]	= 0;
			dataChara[i][5]	= 0;
		}
		for(int i = 0; i < 255; i++)
		{
			dataItem[i]	= 0;
		}
		if(!_isNewGamePlus)
		{
			for(int i = 0; i < 1; i++)
			{
				dataName[i]	= string.Empty;
			}
		}
		for(int i = 0; i < 20; i++)
		{
			dataTreasure[i]	= 0;
		}
		for(int i = 0; i < 20; i++)
		{
			dataFieldItem[i]	= 0;
		}
		for(int i = 0; i < 20; i++)
		{
			dataGate[i]	= 0;
		}
		for(int i = 0; i < 1; i++)
		{
			dataPanel[i]	= 0;
		}
	}	

	/// <summary>
	/// Clearing the marker makes IsInitPlaySystem report false.
	/// </summary>
	public void SaveDataCommonInitSetting()
	{
		dataSys[0]	= 0;
	}

	/// <summary>
	/// Clearing the marker makes IsInitPlayUser report false.
	/// </summary>
	public void SaveDataOriginalInitSetting()
	{
		dataUser[0]	= 0;
	}
	#endregion

	#region 各データ別に保存
	/// <summary>
	/// Groups block saves or loads: file 0 kind 1 handles the system block; any other file with
	/// kind 12 handles every per-file block in turn. It returns false for any other combination.
	/// </summary>
	protected override bool AllSaveLoad(bool _isSave, int _fileNumber, int _dataKind)
	{
		// 共通データ.
		if(_fileNumber == 0)
		{
			switch(_dataKind)
			{
				// eData_Kind_Common_System.
				case 1:
				{
					SaveGameData(_isSave, _fileNumber, (int)eDataKind.SysData);
					return true;
				}
			}
		}
		else
		{	// 個別データ.
			switch(_dataKind)
			{
				// 全て.
				case 12:
				{
					SaveGameData(_isSave, _fileNumber, (int)eDataKind.User);
					SaveGameData(_isSave, _fileNumber, (int)eDataKind.Event);
					SaveGameData(_isSave, _fileNumber, (int)eDataKind.Party);
					SaveGameData(_isSave, _fileNumber, (int)eDataKind.Chara);
					SaveGameData(_isSave, _fileNumber, (int)eDataKind.Item);
					SaveGameData(_isSave, _fileNumber, (int)eDataKind.Name);
					SaveGameData(_isSave, _fileNumber, (int)eDataKind.Treasure);
					SaveGameData(_isSave, _fileNumber, (int)eDataKind.FieldItem);
					SaveGameData(_isSave, _fileNumber, (int)eDataKind.Gate);

					SaveGameData(_isSave, _fileNumber, (int)eDataKind.Hrps);
					SaveGameData(_isSave, _fileNumber, (int)eDataKind.GameClear);
					// The panel block is skipped only while saving during an auto-save that
					// ProcAutoSave started with a timing other than 4; loads and other saves
					// always include it.
					if(!_isSave || !IsPanelSaveCancel || !IsAutoSaveProc)
						SaveGameData(_isSave, _fileNumber, (int)eDataKind.Panel);
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Byte size of each block, as element size times count; for example kind 3 is 4 bytes × 6 ints
	/// × 10 characters = 240. These sizes must match the array lengths read and written in
	/// DataReadWrite, and unknown kinds return -1.
	/// </summary>
	protected override int GetSaveDataSize(int _fileNumber, int _dataKind)
	{
		if(_fileNumber == 0)
		{
			switch(_dataKind)
			{
				case 0:		return (4 * 15);
			}
		}
		else
		{
			switch(_dataKind)
			{
				case 0:		return (4 * 11);
				case 1:		return (4 * 20);
				case 2:		return (2 * 4);
				case 3:		return (4 * 6 * 10);
				case 4:		return (2 * 255);
				// The name block is a fixed 100 bytes rather than a computed size.
				case 5:		return 100;
				case 6:		return (4 * 20);
				case 7:		return (4 * 20);
				case 8:		return (4 * 20);
				case 9:		return (4 * 1);
				case 10:		return (4 * 1);
				case 11:		return (4 * 1);
			}
		}

		return -1;
	}

	protected override void DataReadWrite(bool _isSave, int _fileNumber, int _dataKind, byte[] _buffer)
	{
		// Running byte offset, used only by the multi-row character block.
		int count = 0;

		// 共通データ.
		if(_fileNumber == 0)
		{
			switch(_dataKind)
			{
				// One method serves both directions: with _isSave true the arrays are written into
				// _buffer, otherwise they are filled from it.
				case 0:
				{
					// 読み込み開始.
					SaveDataWriteReadInt(_isSave, dataSys, 15, _buffer, 0);

					break;
				}
			}
		}
		else
		{	// 個別データ.
			switch(_dataKind)
			{
				case 0:
				{
					// 読み込み開始.
					SaveDataWriteReadInt(_isSave, dataUser, 11, _buffer, 0);

					break;
				}
				case 1:
				{
					SaveDataWriteReadInt(_isSave, SingletonMonoBehaviour<UserLibrary.GEvent>.Instance.ef, 20, _buffer, 0);
					break;
				}
				case 2:
				{
					SaveDataWriteReadShort(_isSave, dataParty, 4, _buffer, 0);
					break;
				}
				case 3:
				{
					// Each call returns the next offset, so the ten 6-int rows are packed back to
					// back in the 240-byte buffer.
					for(int i = 0; i < BT_COUNT_NOW_AC; i++)
					{
						count = SaveDataWriteReadInt(_isSave, dataChara[i], 6, _buffer, count);
					}
					break;
				}
				case 4:
				{
					SaveDataWriteReadShort(_isSave, dataItem, 255, _buffer, 0);
					break;
				}
				case 5:
				{
					// 読み込み開始.
					SaveDataWriteReadString(_isSave, dataName, 1, _buffer, 0);
					break;
				}
				case 6:
				{
					SaveDataWriteReadInt(_isSave, dataTreasure, 20, _buffer, 0);
					break;
				}
				case 7:
				{
					SaveDataWriteReadInt(_isSave, dataFieldItem, 20, _buffer, 0);
					break;
				}
				case 8:
				{
					SaveDataWriteReadInt(_isSave, dataGate, 20, _buffer, 0);
					break;
				}
				case 9:
				{
					SaveDataWriteReadInt(_isSave, dataHRP, 1, _buffer, 0);
					break;
				}
				case 10:
				{
					SaveDataWriteReadInt(_isSave, dataGameClear, 1, _buffer, 0);
					break;
				}
				case 11:
				{
					SaveDataWriteReadInt(_isSave, dataPanel, 1, _buffer, 0);
					break;
				}
			}
		}
	}
	#endregion

	#region System
	// 初期化が行われているかチェック.
	public bool IsInitPlaySystem()
	{
		// True only once SaveDataInitCommon has put 1 in slot 0.
		return (dataSys[0] == 1);
	}

	public bool IsInitPlayUser()
	{
		// True only once SaveDataInitOriginal has put 1 in dataUser slot 0.
		return (dataUser[0] == 1);
	}

	// BGMのミュート.
	public bool SysBgmMute
	{
		get
		{
			// Stored as 0 or 1 in slot 2; the setter writes 1 for true.
			return (dataSys[2] == 1);
		}
		set
		{
			dataSys[2] = (!value)? 0:1;
		}
	}

	// BGMの音量.
	public float SysBgmVol
	{
		get
		{
			// Muting reports 0 without touching the stored level, so unmuting brings back the
			// earlier volume.
			if(SysBgmMute)	return 0;
			return ( (float)dataSys[1] / 100.0f );
		}
		set
		{
			// The setter truncates to a whole percent: 0.555 is stored as 55 and read back as
			// 0.55.
			dataSys[1] = (int)(value * 100.0f);
		}
	}

	public void UpdateSysBgm()
	{
		// Pushes the current volume (0 when muted) to AudioManager; it does nothing while no
		// AudioManager instance exists.
		AudioManager audioMane	= SingletonMonoBehaviour<AudioManager>.Instance;
		if(audioMane == null)
			return;

		audioMane.BgmVolume	= SysBgmVol;
		audioMane.UpdateBgmVolume();
	}

	public bool SysSeMute
	{
		get
		{
			// Effect sound mute and volume use slots 4 and 3 with the same rules as the BGM pair.
			return (dataSys[4] == 1);
		}
		set
		{
			dataSys[4] = (!value)? 0:1;
		}
	}
	public float SysSeVol
	{
		get
		{
			if(SysSeMute)	return 0;
			return ( (float)dataSys[3] / 100.0f );
		}
		set
		{
			dataSys[3] = (int)(value * 100.0f);
		}
	}
	// SE用の音量処理をする。
	public void UpdateSysSe()
	{
		// Same as UpdateSysBgm, for the effect sound volume.
		AudioManager audioMane	= SingletonMonoBehaviour<AudioManager>.Instance;
		if(audioMane == null)
			return;

		audioMane.SeVolume	= SysSeVol;
		audioMane.UpdateSeVolume();
	}

	// コントローラーの位置固定.
	public bool SysPadFixed
	{
		get
		{
			// Slot 5 holds 1 for a fixed pad; any other stored value reads as false.
			if(dataSys[5] == 1)
				return true;
			else
				return false;
		}
		set
		{
			if(value == true)
			{
				dataSys[5] = 1;
			}
			else
			{
				dataSys[5] = 0;
			}
		}
	}

	// パッドの透明度.
	public float SysPadAlpha
	{
		get
		{
			// Pad and map opacity are stored as whole percents in slots 6 and 7, so 0.5 is kept as
			// 50.
			return ((float)dataSys[6] / 100.0f);
		}
		set
		{
			dataSys[6] = (int)(value * 100.0f);
		}
	}

	// マップの透明度.
	public float SysMapAlpha
	{
		get
		{
			return ((float)dataSys[7] / 100.0f);
		}
		set
		{
			dataSys[7] = (int)(value * 100.0f);
		}
	}

	// パッドのサイズ.
	public int SysPadSize
	{
		get
		{
			// Index 0–3 into the three pad tables; it is stored without range checks.
			return dataSys[8];
		}
		set
		{
			dataSys[8] = value;
		}
	}
	// 指定サイズを光度で取って来る.
	public float GetSysPadSize()
	{
		// Values outside 0–3 make this and the two position getters throw.
		return PadSizeSetting[SysPadSize];
	}
	// 指定サイズずれ見場を光度で取って来る.
	// スキンによってずれちゃうから、調整
	public float GetSysPadSizePositionX()
	{
		return PadPositionXSetting[SysPadSize];
	}
	public float GetSysPadSizePositionY()
	{
		return PadPositionYSetting[SysPadSize];
	}

	// fps低下設定.
	public bool SysFpsLow
	{
		get
		{
			// Slot 9, 0 or 1.
			return (dataSys[9] == 1);
		}
		set
		{
			dataSys[9] = (!value? 0:1);
		}
	}
	public void UpdateFpsLow()
	{
		// Does nothing while no FPSManager instance exists.
		FPSManager fpsMane	= SingletonMonoBehaviour<FPSManager>.Instance;
		if(fpsMane == null)
			return;
		FPSManager.eSyncType eType	= fpsMane.FrameRateSyncType;
		if(eType == FPSManager.eSyncType.ePerformanceFirst)
		{
			// In performance-first mode the low setting halves the applied rate, and
			// TargetFrameRate is put back afterwards so it keeps the full value: with 60 stored,
			// 30 is applied and 60 stays. A later call therefore halves 60 again instead of 30.
			int GoalFPS = fpsMane.TargetFrameRate;
			int Syncer = GoalFPS;
			if(SysFpsLow)	Syncer /= 2;
			fpsMane.ChangeTargetFrameRate(Syncer);
			fpsMane.TargetFrameRate = GoalFPS;
		}
		else
		{
			// In other modes the low setting selects power-save sync and the normal setting
			// selects normal sync; the sync count is refreshed only when the type actually
			// changes.
			FPSManager.eSyncType eSyncer = (!SysFpsLow)? FPSManager.eSyncType.eNormal : FPSManager.eSyncType.ePowerSave;
			if(eType == eSyncer)	return;
			fpsMane.FrameRateSyncType = eSyncer;
			fpsMane.UpdateFrameRateSyncCount();
		}
	}

	// 方向転換に掛かる時間.
	public int SysDirTime
	{
		get
		{
			// Slot 10, an index into ChangeDirSetting.
			return dataSys[10];
		}
		set
		{
			dataSys[10] = value;
		}
	}
	public float GetSysDirTime()
	{
		return ChangeDirSetting[SysDirTime];
	}

	// 会話の時間.
	public int SysTalkTime
	{
		get
		{
			// Slot 11, an index into BattleTalkSetting.
			return dataSys[11];
		}
		set
		{
			dataSys[11] = value;
		}
	}
	public float GetSysTalkTime(bool _isFast = false)
	{
		if(_isFast)	return BattleTalkSetting[0];
		return BattleTalkSetting[SysTalkTime];
	}

	// FCM設定.
	public bool SysFCM
	{
		get
		{
			// Slot 12; CreateFirebaseMessage checks it before scheduling anything.
			return ((dataSys[12] == 1)? true : false);
		}
		set
		{
			dataSys[12] = (!value)? 0:1;
		}
	}
	public void UpdateSysFCM()
	{
		// Turning notifications off also deletes the pending local message.
		if(SysFCM)
		{
			SingletonMonoBehaviour<FbMessag>.Instance.FCMOn();
		}
		else
		{
			SingletonMonoBehaviour<FbMessag>.Instance.FCMOff();
			SingletonMonoBehaviour<FbMessag>.Instance.DeleteLocalMessage();
		}
	}

	// 広告削除を買ったかどうかフラッグ
	public bool SysAdsDel
	{
		get
		{
			// Slot 13, which IsPremium reads; UpdatePremium sets it and saves it immediately.
			return ((dataSys[13] == 1)? true : false);
		}
		set
		{
			dataSys[13] = (!value)? 0:1;
		}
	}

	// クリア記録
	public bool SysGameClear
	{
		get
		{
			// Slot 14; once set, CreateFirebaseMessage stops scheduling teasers.
			return ((dataSys[14] == 1)? true : false);
		}
		set
		{
			dataSys[14] = (!value)? 0:1;
		}
	}
	#endregion

	#region User
	// プレイ時間データ処理.
	public int UserPlayTime
	{
		get
		{
			return dataUser[1];
		}
		set
		{
			// Every write is clamped into 0–359999, so negative results store 0.
			dataUser[1] = Mathf.Clamp(value, 0, 359999);
		}
	}
	// 直接ユーザーデータをいじった時用.
	public void UpdatePlayTime()
	{
		// Moves only whole units from FPSManager.Duration into play time and leaves the fraction
		// for later: a Duration of 2.7 adds 2 and leaves 0.7.
		FPSManager fpsMane	= SingletonMonoBehaviour<FPSManager>.Instance;
		float duration		= fpsMane.Duration;
		// Below one unit PlayTimePrevAdd is left as it was, not reset.
		if(duration < 1.0f)
			return;
		PlayTimePrevAdd		= (int)duration;
		fpsMane.Duration	-= PlayTimePrevAdd;
		UserPlayTime		+= PlayTimePrevAdd;
	}

	// ゴールド処理.
	public int UserGold
	{
		get
		{
			return dataUser[2];
		}
		set
		{
			// Every write is clamped into 0–999999, so subtracting more gold than owned stores 0.
			dataUser[2] = Mathf.Clamp(value, 0, 999999);
		}
	}

	// 使用したアイテム.
	public int UserSelectItem
	{
		get
		{
			// IsCheckGameData kind 24 compares against this value.
			return dataUser[4];
		}
		set
		{
			dataUser[4] = value;
		}
	}

	// 現在いるフィールドマップのID.
	public int UserMapID
	{
		get
		{
			return dataUser[5];
		}
		set
		{
			dataUser[5] = value;
		}
	}

	// フィールドマップ位置X
	public int UseMapX
	{
		get
		{
			return dataUser[6];
		}
		set
		{
			dataUser[6] = value;
		}
	}

	// フィールドマップ位置Y.
	public int UseMapY
	{
		get
		{
			return dataUser[7];
		}
		set
		{
			dataUser[7] = value;
		}
	}
	public void SetUserMapPosition(Vector3 _pos)
	{
		// Positions are divided by 0.24 and truncated toward zero, with y negated first: x 1.0
		// becomes 4 and y -0.5 becomes 2. Values on the other side of the origin truncate toward 0
		// rather than down.
		int X = (int)(_pos.x / 0.24f);
		int Y = (int)( (_pos.y * -1) / 0.24f);
		UseMapX = X;
		UseMapY = Y;
	}

	// フィールドマップタイルセット.
	public eTileSetKind UserTileSet
	{
		get
		{
			// Stored as the enum's int value in slot 8.
			return (eTileSetKind)dataUser[8];
		}
		set
		{
			dataUser[8] = (int)value;
		}
	}

	// 今の章.
	public int UserChapter
	{
		get
		{
			return dataUser[9];
		}
		set
		{
			dataUser[9] = value;
		}
	}

	// 今のサブ章.
	public int UserChapterSmall
	{
		// Slot 10; -1 means no small chapter yet. CreateFirebaseMessage uses the value as a chSStr
		// row.
		get
		{
			return dataUser[10];
		}
		set
		{
			dataUser[10] = value;
		}
	}

	// HP処理.
	public int HeroPoint
	{
		get
		{
			return dataHRP[0];
		}
		set
		{
			// Every write, including += from callers, is clamped into 0–999, and the field scene's
			// counter text is refreshed when that scene exists.
			dataHRP[0] = Mathf.Clamp(value, 0, 999);
			FieldScene scene = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
			if(scene != null)
				scene.SetStartCountText();
		}
	}

	// 周回済フラグ.
	public bool NewGamePlus
	{
		get
		{
			// Kept in its own one-slot block (kind 10), separate from dataUser.
			return (dataGameClear[0] == 1);
		}
		set
		{
			dataGameClear[0] = (!value)? 0:1;
		}
	}
	#endregion

	#region Item
	// アイテム所持数.
	public void SetItem(int _id, int _value)
	{
		// Clamped into 0 to the item's limit in itemData column 6, so LoadItemData must have run.
		// Excess beyond the limit is dropped.
		dataItem[_id] = (short)Mathf.Clamp(_value, 0, (int)itemData[_id,6]);
	}
	public void AddItem(int _id, int _value)
	{
		// The stored count includes the copies worn by the party, so the change builds on it (not
		// on GetItem's free count, which would drop the worn copies from the total).
		dataItem[_id] = (short)Mathf.Clamp(dataItem[_id] + _value, 0, (int)itemData[_id,6]);
	}
	/// <summary>
	/// With _isEquipCount false, equipment (types 5 and 6) reports only the copies not worn by
	/// current party members; otherwise, and for every other type, it returns the stored total.
	/// </summary>
	public int GetItem(int _id, bool _isEquipCount = false)
	{
		if(!_isEquipCount)
		{
			switch(itemData[_id,1])
			{
				case 5:
				case 6:
					int equipCount	= 0;
					for(int i = 0; i < 4; i++)
					{
						// Only characters in the party are counted; characters outside it keep
						// their equipment in the total.
						int charID	= dataParty[i];
						if(charID < 0)	continue;
						// 装備チェック.
						if(_id == dataChara[charID][2])
						{
							equipCount--;
						}
						// 装備チェック.
						if(_id == dataChara[charID][3])
						{
							equipCount--;
						}
					}
					// Worked example: 3 owned and worn in two party slots gives 3 - 2 = 1 free.
					return (dataItem[_id] + equipCount);
			}
		}
		return dataItem[_id];
	}

	public int GetItemArrayLength()
	{
		return itemData.GetLength(0);
	}

	public void ItemReplace(int _old, int _new)
	{
		// Counts how many party equipment slots hold _old.
		int equip	= GetItemEquipCount(_old);

		// 装備されていないので、移すだけでおｋ.
		if(equip == 0)
		{
			// With nothing worn the free count equals the stored total, so all copies move.
			// AddItem's clamp to _new's limit applies, and copies beyond it are dropped.
			AddItem(_new, GetItem(_old));
			SetItem(_old, 0);
			return;
		}

		// If _old is worn and _new is not equipment, the call changes nothing.
		if(!IsCheckItemWeapon(_new))
			return;

		// Moves the stored total, worn copies included, then repoints each party slot from _old to
		// _new, so the worn copies stay worn. Example: 2 owned, 1 worn gives _new +2, _old 0, and
		// that slot now holds _new.
		AddItem(_new, (int)dataItem[_old]);
		SetItem(_old, 0);
		for(int i = 0; i < 4; i++)
		{
			int charID	= dataParty[i];
			if(charID < 0)	continue;
			// 装備チェック.
			if(_old == dataChara[charID][2])
			{
				dataChara[charID][2]	= _new;
			}
			// 装備チェック.
			if(_old == dataChara[charID][3])
			{
				dataChara[charID][3]	= _new;
			}
		}
	}

	private bool IsCheckItemWeapon(int _id)
	{
		// Item types 5 and 6 are the equipment types throughout this class.
		switch(itemData[_id,1])
		{
			case 5:
			case 6:
				return true;
		}
		return false;
	}

	private int GetItemEquipCount(int _id)
	{
		// Counts current party slots (columns 2 and 3 of dataChara) holding _id; non-equipment
		// always gives 0.
		switch(itemData[_id,1])
		{
			case 5:
			case 6:
				int equipCount	= 0;
				for(int i = 0; i < 4; i++)
				{
					int charID	= dataParty[i];
					if(charID < 0)	continue;
					// 装備チェック.
					if(_id == dataChara[charID][2])
					{
						equipCount += 1;
					}
					// 装備チェック.
					if(_id == dataChara[charID][3])
					{
						equipCount += 1;
					}
				}
				return equipCount;
		}
		return 0;
	}
	#endregion

	#region "Treasure"
	// 取得フラグを取得する.
	public bool GetTreasure(int _index)
	{
        // Valid indices are 0–639. A negative index shifts to a negative word index and throws.
        if((dataTreasure[((_index) >> 5)] & (1 << ((_index) & 31))) != 0)
		{
			return true;
		}
		return false;
	}
	// トレジャーオン処理.
	public void SetTreasureOn(int _index)
	{
		// OR sets the one bit and leaves the other 31 flags in that word unchanged.
		dataTreasure[((_index) >> 5)] |= (1 << ((_index) & 31));
	}
	// トレジャーオフ処理.
	public void SetTreasureOff(int _index)
	{
		// AND with the inverted mask clears only that bit.
		dataTreasure[((_index) >> 5)] &= ~( 1 << ((_index) & 31) );
	}
	#endregion

	#region "FieldItem"
	// 取得フラグを取得する.
	public bool GetFieldItem(int _index)
	{
        // Same bit layout as the treasure flags, over dataFieldItem.
        if((dataFieldItem[((_index) >> 5)] & (1 << ((_index) & 31))) != 0)
		{
			return true;
		}
		return false;
	}
	// フィールドアイテムオン処理.
	public void SetFieldItemOn(int _index)
	{
		dataFieldItem[((_index) >> 5)] |= (1 << ((_index) & 31));
	}
	// フィールドアイテムオフ処理.
	public void SetFieldItemOff(int _index)
	{
		dataFieldItem[((_index) >> 5)] &= ~( 1 << ((_index) & 31) );
	}
	#endregion

	#region "Gate"
	// 開いているかどうか取得する.
	public bool GetGate(int _index)
	{
        // Same bit layout as the treasure flags, over dataGate.
        if((dataGate[((_index) >> 5)] & (1 << ((_index) & 31))) != 0)
		{
			return true;
		}
		return false;
	}
	// オープン処理.
	public void SetGateOn(int _index)
	{
		dataGate[((_index) >> 5)] |= (1 << ((_index) & 31));
	}
	// クローズ処理.
	public void SetGateOff(int _index)
	{
		dataGate[((_index) >> 5)] &= ~( 1 << ((_index) & 31) );
	}
	#endregion

	#region "Panel"
	// 取得したかどうか.
	public bool GetPanel(int _index)
	{
        // dataPanel has one word, so only indices 0–31 are valid; 32 and above throw.
        if((dataPanel[((_index) >> 5)] & (1 << ((_index) & 31))) != 0)
		{
			return true;
		}
		return false;
	}
	// ON処理.
	public void SetPanelOn(int _index)
	{
		dataPanel[((_index) >> 5)] |= (1 << ((_index) & 31));
	}
	// オフ処理.
	public void SetPanelOff(int _index)
	{
		dataPanel[((_index) >> 5)] &= ~( 1 << ((_index) & 31) );
	}

	public void InitPanel()
	{
		// Clears all 32 panel flags at once.
		for(int i = 0; i < 1; i++)
		{
			dataPanel[i]	= 0;
		}
	}
	#endregion

	#region AutoSave
	private void AutoSaveInit()
	{
		// Enables all ten timings and clears the in-progress and event-skip flags.
		IsAutoSaveTiming[ 0] = true;
		IsAutoSaveTiming[ 1] = true;
		IsAutoSaveTiming[ 2] = true;
		IsAutoSaveTiming[ 3] = true;
		IsAutoSaveTiming[ 4] = true;
		IsAutoSaveTiming[ 5] = true;
		IsAutoSaveTiming[ 6] = true;
		IsAutoSaveTiming[ 7] = true;
		IsAutoSaveTiming[ 8] = true;
		IsAutoSaveTiming[ 9] = true;
		IsAutoSaveProc					= false;
		IsAutoSaveNowEventSkip			= false;
	}

	public void ProcAutoSave(int _tim, int _file = 1, int _kind = (int)eDataKind.All, bool _isIconShow = true)
	{
		// Order of checks: master switch, the timing's enable (skipped for -1), one save already
		// running, the event skip, then the chapter-change exception.
		if(!IsAutoSave)
			return;

		if(_tim != -1 && !IsAutoSaveTiming[_tim])
			return;

		if(IsAutoSaveProc)
			return;

		if(IsEventAutoSaveSkip)
			return;
		
		// Only timing 4 gets past IsAutoSaveNowEventSkip.
		if( IsAutoSaveNowEventSkip && _tim != 4 ) // 章変更の時は無理.
			return;

		// Before saving user data to file 1, the field player's position is copied into dataUser,
		// so the saved map X and Y are current; without a field scene the old position stays.
		if( _file == 1 )
		{
			switch( _kind )
			{
				case (int)eDataKind.User:
				case (int)eDataKind.All:
					MainPlayerPositionSave();
					break;
			}
		}

		// Only timing 4 leaves the panel block in the save; AllSaveLoad reads this flag while
		// IsAutoSaveProc is true.
		IsPanelSaveCancel	= true;
		if(_tim == 4)
		{
			IsPanelSaveCancel	= false;
		}
		// Set before the coroutine starts and cleared only by its callback, so a second request
		// during the save is ignored.
		IsAutoSaveProc	= true;
		StartCoroutine(AsyncSaveGameData(true, _file, _kind, ()=>{ IsAutoSaveProc = false; } ) );
		if(_isIconShow)
		{
			SaveIconCtrl.AnimationSet();
		}
	}

	public void ProcAutoSaveSystem()
	{
		// Saves file 0 kind 0 (the dataSys block). It ignores the timing table and the event-skip
		// flag, but shares IsAutoSaveProc, so it never overlaps a file save.
		if(!IsAutoSave)
			return;

		if(IsAutoSaveProc)
			return;
		
		if(IsEventAutoSaveSkip)
			return;

		IsAutoSaveProc	= true;
		StartCoroutine(AsyncSaveGameData(true, 0, 0, ()=>{ IsAutoSaveProc = false; } ) );
	}

	public void MainPlayerPositionSave()
	{
		// Does nothing outside the field scene.
		FieldScene scene = SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
		if(scene == null)
			return;
		SetUserMapPosition(scene.MainPlayer.localPosition);
	}

	public void AutoSaveEventSkipOn()
	{
		IsEventAutoSaveSkip = true;
	}
	#endregion

	#region SkillData
	public void LoadSkillData()
	{
		// Reads a row count, then records until an id of -1. Each id is used directly as a row
		// index, so ids must be below the count. The (short) cast keeps the low 16 bits as a
		// signed value, so the sentinel compares as -1.
		UserLibrary.GEvent eventMane	= SingletonMonoBehaviour<UserLibrary.GEvent>.Instance;
		int len		= (short)eventMane.ReadEvent(2);
		skillData 	= null;
		// BT_COUNT_USE_SK's value 11 is used here as the column count.
		skillData 	= new int[len, BT_COUNT_USE_SK];
		skillStr 	= null;
		skillStr 	= new string[len, 4];
		isSkill 	= null;
		isSkill 	= new bool[len, 3];
		while(true)
		{
			int id = (short)eventMane.ReadEvent(2);
			// ここで終了.
			if(id == -1)	break;

			// Fields arrive in stream order, not column order: the strings come as 0, 2, 3, 1 and
			// the bool flags sit between numbers. Reordering these reads breaks every later field.
			skillData[id, 0]	= id;
			skillStr [id, 0]	= eventMane.ReadEventString();
			skillData[id, 1]	= (short)eventMane.ReadEvent(2);
			skillData[id, 2]	= (short)eventMane.ReadEvent(2);
			skillData[id, 3]	= (short)eventMane.ReadEvent(2);
			skillData[id, 4]	= (short)eventMane.ReadEvent(2);
			skillData[id, 5]	= (short)eventMane.ReadEvent(2);
			isSkill[id, 0]	= eventMane.GetReadEventBool();
			skillData[id, 6]	= (short)eventMane.ReadEvent(2);
			skillData[id, 7]	= (short)eventMane.ReadEvent(2);
			skillStr[id, 2]		= eventMane.ReadEventString();
			skillStr[id, 3]		= eventMane.ReadEventString();
			skillStr[id, 1]		= eventMane.ReadEventString();
			skillData[id, 8]	= (short)eventMane.ReadEvent(2);
			skillData[id, 9]	= (short)eventMane.ReadEvent(2);
			skillData[id, 10]	= (short)eventMane.ReadEvent(2);
			isSkill[id, 1]	= eventMane.GetReadEventBool();
			isSkill[id, 2]	= eventMane.GetReadEventBool();
		}
	}

	public void LoadSkillEfData()
	{
		// Sixteen columns per effect; column 4 is the only one read as 4 bytes. CalcSkillDamage
		// reads them as: 1 target (0 self, else opponent), 2 damage formula, 3 attack column, 4
		// power, 5 element, 6 element multiplier percent, 7 critical bonus, 8 state to inflict, 9
		// state chance, 10–11 reset time, 12 buff/debuff, 13 state to clear, 14 special, 15
		// self-damage percent.
		UserLibrary.GEvent eventMane	= SingletonMonoBehaviour<UserLibrary.GEvent>.Instance;
		int len 	= (short)eventMane.ReadEvent(2);
		skillEfData	= null;
		skillEfData	= new int[len, 16];
		while(true)
		{
			int id = (short)eventMane.ReadEvent(2);
			// ここで終了.
			if(id == -1)	break;

			skillEfData[id, 0]	= id;
			skillEfData[id, 1]	= (short)eventMane.ReadEvent(2);
			skillEfData[id, 2]	= (short)eventMane.ReadEvent(2);
			skillEfData[id, 3]	= (short)eventMane.ReadEvent(2);
			skillEfData[id, 4]	= eventMane.ReadEvent(4);
			skillEfData[id, 5]	= (short)eventMane.ReadEvent(2);
			skillEfData[id, 6]	= (short)eventMane.ReadEvent(2);
			skillEfData[id, 7]	= (short)eventMane.ReadEvent(2);
			skillEfData[id, 8]	= (short)eventMane.ReadEvent(2);
			skillEfData[id, 9]	= (short)eventMane.ReadEvent(2);
			skillEfData[id, 10]	= (short)eventMane.ReadEvent(2);
			skillEfData[id, 11]	= (short)eventMane.ReadEvent(2);
			skillEfData[id, 12]	= (short)eventMane.ReadEvent(2);
			skillEfData[id, 13]	= (short)eventMane.ReadEvent(2);
			skillEfData[id, 14]	= (short)eventMane.ReadEvent(2);
			skillEfData[id, 15]	= (short)eventMane.ReadEvent(2);
		}
	}

	public void LoadSkillFlagData()
	{
		// Flag rows feed IsCheckSkillData: columns 1–6 become IsCheckGameData's target, kind,
		// count argument, comparison type, value and comparator; column 7 is the limit mode (1 use
		// cap, 2 cooldown, 3 hold turns) and column 8 its amount.
		UserLibrary.GEvent eventMane	= SingletonMonoBehaviour<UserLibrary.GEvent>.Instance;
		int len 		= (short)eventMane.ReadEvent(2);
		skillFlagData	= null;
		skillFlagData	= new int[len, 9];
		skillFlagStr 	= null;
		skillFlagStr 	= new string[len, 1];
		isSkillFlag 	= null;
		isSkillFlag 	= new bool[len, 1];
		while(true)
		{
			int id = (short)eventMane.ReadEvent(2);
			// ここで終了.
			if(id == -1)	break;

			skillFlagData[id, 0]	= id;
			skillFlagStr [id, 0]	= eventMane.ReadEventString();
			skillFlagData[id, 1]	= (short)eventMane.ReadEvent(2);
			skillFlagData[id, 2]	= (short)eventMane.ReadEvent(2);
			skillFlagData[id, 3]	= (short)eventMane.ReadEvent(2);
			skillFlagData[id, 4]	= (short)eventMane.ReadEvent(2);
			// Both candidate values are always read so the stream stays aligned; column 5 takes
			// the second one only when the comparison type in column 4 is 3.
			int numA	= (short)eventMane.ReadEvent(2);
			int numB	= (short)eventMane.ReadEvent(2);
			if( skillFlagData[id, 4] == 3 )
				skillFlagData[id, 5]	= numB;
			else
				skillFlagData[id, 5]	= numA;
			skillFlagData[id, 6]	= (short)eventMane.ReadEvent(2);
			skillFlagData[id, 7]	= (short)eventMane.ReadEvent(2);
			skillFlagData[id, 8]	= (short)eventMane.ReadEvent(2);
			isSkillFlag[id, 0]	= eventMane.GetReadEventBool();
		}
	}
	#endregion
	#region ItemData
	public void LoadItemData()
	{
		// Eleven int columns (BT_COUNT_USE_SK), filled out of order: after the name come 1, 2, a
		// string, 7, 8, a string, 3, 4 and so on, with four bool flags interleaved.
		UserLibrary.GEvent eventMane	= SingletonMonoBehaviour<UserLibrary.GEvent>.Instance;
		int len		= (short)eventMane.ReadEvent(2);
		itemData 	= null;
		itemData	= new int[len,BT_COUNT_USE_SK];
		itemStr 	= null;
		itemStr 	= new string[len, 4];
		isItem 		= null;
		isItem 		= new bool[len,4];
		while(true)
		{
			int id = (short)eventMane.ReadEvent(2);
			// ここで終了.
			if(id == -1)	break;

			itemData[id, 0]	= id;
			itemStr [id, 0]	= eventMane.ReadEventString();
			itemData[id, 1]	= (short)eventMane.ReadEvent(2);
			itemData[id, 2]	= (short)eventMane.ReadEvent(2);
			itemStr [id, 1]	= eventMane.ReadEventString();
			itemData[id, 7]	= (short)eventMane.ReadEvent(2);
			itemData[id, 8]	= (short)eventMane.ReadEvent(2);
			itemStr [id, 2]	= eventMane.ReadEventString();
			itemData[id, 3]	= (short)eventMane.ReadEvent(2);
			itemData[id, 4]	= (short)eventMane.ReadEvent(2);
			isItem  [id, 0]	= eventMane.GetReadEventBool();
			itemData[id, 5]	= (short)eventMane.ReadEvent(2);
			itemData[id, 6]	= (short)eventMane.ReadEvent(2);
			itemStr [id, 3]	= eventMane.ReadEventString();
			itemData[id, 9]	= (short)eventMane.ReadEvent(2);
			itemData[id, 10]	= (short)eventMane.ReadEvent(2);
			isItem  [id, 1]	= eventMane.GetReadEventBool();
			isItem  [id, 2]	= eventMane.GetReadEventBool();
			isItem  [id, 3]	= eventMane.GetReadEventBool();
		}
	}

	public void LoadWeaponData()
	{
		// Uses charData's row count, so LoadCharaData must have run first.
		UserLibrary.GEvent eventMane	= SingletonMonoBehaviour<UserLibrary.GEvent>.Instance;
		int id;
		int len 	= (short)eventMane.ReadEvent(2);
		weaponData 	= null;
		weaponData 	= new int[len, 8];

		int weaponKind;
		int charCount	= charData.GetLength(0);
		while(true)
		{
			weaponKind = (short)eventMane.ReadEvent(2);
			if(weaponKind == -1)	break;

			weaponData[weaponKind, 0]	= weaponKind;
			// Columns 1 and 3 name the stat kind of the two bonuses and columns 2 and 4 their
			// amounts, as read by GetEquipHP, GetEquipAT, GetEquipDF and GetEquipAB.
			weaponData[weaponKind, 1]	= (short)eventMane.ReadEvent(2);
			weaponData[weaponKind, 2]	= (short)eventMane.ReadEvent(2);
			weaponData[weaponKind, 3]	= (short)eventMane.ReadEvent(2);
			weaponData[weaponKind, 4]	= (short)eventMane.ReadEvent(2);
			weaponData[weaponKind, 5]	= (short)eventMane.ReadEvent(2);
			weaponData[weaponKind, 6]	= (short)eventMane.ReadEvent(2);
			weaponData[weaponKind, 7]	= 0;
			// One bool per character row sets bit id of column 7: true, false, true gives 5. Only
			// 32 characters fit in the int mask.
			for(id = 0; id < charCount; id++)
			{
				if(eventMane.GetReadEventBool())
					weaponData[weaponKind,7]	|= 1<<id;
			}
		}
	}

	public void LoadCharaData()
	{
		// Reads a name and six numbers per character, then ten (skill id, required level) pairs
		// into charSkill.
		UserLibrary.GEvent eventMane	= SingletonMonoBehaviour<UserLibrary.GEvent>.Instance;
		int len 	= (short)eventMane.ReadEvent(2);
		charData 	= null;
		charData 	= new int[len, 7];
		charSkill 	= null;
		// BT_COUNT_NOW_AC (10) is the number of skill slots per character; SetPlayerSkillData
		// walks the same count.
		charSkill 	= new int[len, BT_COUNT_NOW_AC, 2];
		charStr 	= null;
		charStr 	= new string[len, 3];
		while(true)
		{
			int characterKind;
			characterKind = (short)eventMane.ReadEvent(2);
			if(characterKind == -1)	break;

			charData[characterKind, 0]	= characterKind;
			charStr[characterKind, 0]	= eventMane.ReadEventString();
			charData[characterKind, 1]	= (short)eventMane.ReadEvent(2);
			charStr[characterKind, 1]	= eventMane.ReadEventString();
			charData[characterKind, 2]	= (short)eventMane.ReadEvent(2);
			charStr[characterKind, 2]	= eventMane.ReadEventString();
			charData[characterKind, 3]	= (short)eventMane.ReadEvent(2);
			charData[characterKind, 4]	= (short)eventMane.ReadEvent(2);
			charData[characterKind, 5]	= (short)eventMane.ReadEvent(2);
			charData[characterKind, 6]	= (short)eventMane.ReadEvent(2);

			for(int i = 0; i < BT_COUNT_NOW_AC; i++)
			{
				charSkill[characterKind,i,0] = (short)eventMane.ReadEvent(2);
				charSkill[characterKind,i,1] = (short)eventMane.ReadEvent(2);
			}
		}
	}

	public void LoadEnemyData()
	{
		UserLibrary.GEvent eventMane	= SingletonMonoBehaviour<UserLibrary.GEvent>.Instance;
		// Thirty-six columns per enemy, two strings.
		int len 	= (short)eventMane.ReadEvent(2);
		enemyData 	= null;
		enemyData 	= new int[len, 36];
		enemyStr 	= null;
		enemyStr 	= new string[len, 2];
		while(true)
		{
			int enemyKind = (short)eventMane.ReadEvent(2);
			if(enemyKind == -1)	break;

			enemyData[enemyKind, 0]	= enemyKind;
			enemyStr[enemyKind, 0]	= eventMane.ReadEventString();

			// Columns 1, 19, 30 and 31 are read as 4 bytes and the rest as 2. Column 33 is read
			// after 34 and 35, so the stream order differs from the column order.
			enemyData[enemyKind, 1]	= eventMane.ReadEvent(4);
			enemyData[enemyKind, 2]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 3]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 4]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 5]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 6]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 7]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 8]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 9]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 10]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 11]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 12]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 13]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 14]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 15]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 16]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 17]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 18]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 19]	= eventMane.ReadEvent(4);
			enemyData[enemyKind, 20]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 21]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 22]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 23]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 24]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 25]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 26]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 27]	= (short)eventMane.ReadEvent(2);
			enemyStr[enemyKind, 1]	= eventMane.ReadEventString();
			enemyData[enemyKind, 28]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 29]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 30]	= eventMane.ReadEvent(4);
			enemyData[enemyKind, 31]	= eventMane.ReadEvent(4);
			enemyData[enemyKind, 32]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 34]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 35]	= (short)eventMane.ReadEvent(2);
			enemyData[enemyKind, 33]	= (short)eventMane.ReadEvent(2);
		}
	}

	public void LoadEXPData()
	{
		// Reads 4-byte values into consecutive slots until the value -999, which is not stored.
		UserLibrary.GEvent eventMane	= SingletonMonoBehaviour<UserLibrary.GEvent>.Instance;
		int len 	= (short)eventMane.ReadEvent(2);
		expData 	= null;
		expData 	= new int[len];
		int count	= 0;
		while(true)
		{
			int exp = eventMane.ReadEvent(4);
			// ここで終了.
			if(exp == -999)	break;

			expData[count]	= exp;
			count++;
		}

		// One more 2-byte value is read after the sentinel, which advances the reader past it.
		len = (short)eventMane.ReadEvent(2);
	}

	// SKILL_EXTALK.
	public void LoadSkillExTalkData()
	{
		// Each id indexes its string directly; reading stops at id -1.
		UserLibrary.GEvent eventMane	= SingletonMonoBehaviour<UserLibrary.GEvent>.Instance;
		int len 	= (short)eventMane.ReadEvent(2);
		skillExTalkData 	= null;
		skillExTalkData 	= new string[len];
		int count	= 0;
		while(true)
		{
			int id = (short)eventMane.ReadEvent(2);
			// ここで終了.
			if(id == -1)	break;

			skillExTalkData[id]	= eventMane.ReadEventString();
			count++;
		}
	}

	// 章（大）.
	public void LoadChapterBigData()
	{
		// Column 1 is the event flag that GetNowChapter tests to decide whether a chapter is
		// finished.
		UserLibrary.GEvent eventMane	= SingletonMonoBehaviour<UserLibrary.GEvent>.Instance;
		int len 	= (short)eventMane.ReadEvent(2);
		chBData 	= null;
		chBData 	= new int[len, 2];
		chBStr 		= null;
		chBStr 		= new string[len, 1];
		while(true)
		{
			int id = (short)eventMane.ReadEvent(2);
			// ここで終了.
			if(id == -1)	break;

			chBData[id, 0]	= id;
			chBStr[id, 0]	= eventMane.ReadEventString();
			chBData[id, 1]	= (short)eventMane.ReadEvent(2);
		}
	}

	// 章（小）.
	public void LoadChapterSmallData()
	{
		// Rows are filled in read order (cnt), with the id kept in column 0. Column 1 is the
		// parent chapter and column 3 the completion flag tested by GetChapterProgress and
		// GetChapterNowChild.
		UserLibrary.GEvent eventMane	= SingletonMonoBehaviour<UserLibrary.GEvent>.Instance;
		int len 	= (short)eventMane.ReadEvent(2);
		chSData 	= null;
		chSData 	= new int[len, 7];
		chSStr 		= null;
		chSStr 		= new string[len, 1];
		int id;
		int cnt = 0;
		while(true)
		{
			id = (short)eventMane.ReadEvent(2);
			// ここで終了.
			if(id == -1)	break;

			chSData[cnt, 0]	= id;
			chSData[cnt, 1]	= (short)eventMane.ReadEvent(2);
			chSStr[cnt, 0]	= eventMane.ReadEventString();
			chSData[cnt, 2]	= (short)eventMane.ReadEvent(2);
			chSData[cnt, 3]	= (short)eventMane.ReadEvent(2);
			chSData[cnt, 4]	= (short)eventMane.ReadEvent(2);
			chSData[cnt, 5]	= (short)eventMane.ReadEvent(2);
			chSData[cnt, 6]	= (short)eventMane.ReadEvent(2);
			cnt++;
		}
	}

	// GROW.
	public void LoadGrowData()
	{
		// growType is read right after the count and selects the layout. Only 0 and 2 build
		// growData; any other value leaves it null, and CalcGrowValue then returns -1.
		UserLibrary.GEvent eventMane	= SingletonMonoBehaviour<UserLibrary.GEvent>.Instance;
		int len 	= (short)eventMane.ReadEvent(2);
		growType	= (short)eventMane.ReadEvent(2);
		growData 	= null;
		switch(growType)
		{
			case 0:
			{
				growData = new int[len][][];
				while(true)
				{
					int id = (short)eventMane.ReadEvent(2);
					// ここで終了.
					if(id == -1)	break;

					// Layout 0: each growth row has n level segments of [minLevel, maxLevel, hp,
					// at, df].
					int n = (short)eventMane.ReadEvent(2);
					growData[id] = new int[n][];
					for(int i = 0; i < n; i++)
					{
						growData[id][i] = new int[5];
						growData[id][i][0]	= (short)eventMane.ReadEvent(2);
						growData[id][i][1]	= (short)eventMane.ReadEvent(2);
						growData[id][i][2]	= (short)eventMane.ReadEvent(2);
						growData[id][i][3]	= (short)eventMane.ReadEvent(2);
						growData[id][i][4]	= (short)eventMane.ReadEvent(2);
					}
				}
				break;
			}
			case 2:
			{
				growData = new int[len][][];
				while(true)
				{
					int id = (short)eventMane.ReadEvent(2);
					// ここで終了.
					if(id == -1)	break;
					// Layout 2: one row per id, [id, hp slope, hp base, at slope, at base, df
					// slope, df base].
					growData[id] = new int[1][];
					growData[id][0] = new int[7];
					growData[id][0][0]	= id;
					growData[id][0][1]	= (short)eventMane.ReadEvent(2);
					growData[id][0][2]	= (short)eventMane.ReadEvent(2);
					growData[id][0][3]	= (short)eventMane.ReadEvent(2);
					growData[id][0][4]	= (short)eventMane.ReadEvent(2);
					growData[id][0][5]	= (short)eventMane.ReadEvent(2);
					growData[id][0][6]	= (short)eventMane.ReadEvent(2);
				}
				break;
			}
		}
	}

	// TipsData.
	public void LoadTipsData()
	{
		// Each tip is stored by id: text, kind, then a flag list read until a 0.
		UserLibrary.GEvent eventMane	= SingletonMonoBehaviour<UserLibrary.GEvent>.Instance;
		int len 	= (short)eventMane.ReadEvent(2);
		tipsStr 	= null;
		tipsStr 	= new string[len];
		tipsData 	= null;
		tipsData 	= new int[len, 1];
		tipsFlag 	= null;
		tipsFlag 	= new int[len][];
		int id;
		int i;
		int max;
		List<int> flagTmp = new List<int>();
		while(true)
		{
			id = (short)eventMane.ReadEvent(2);
			// ここで終了.
			if(id == -1)	break;

			tipsStr[id]	= eventMane.ReadEventString();
			tipsData[id, 0]	= (short)eventMane.ReadEvent(2);

			flagTmp.Clear();
			while(true)
			{
				max		= (short)eventMane.ReadEvent(2);
				flagTmp.Add(max);
				if(max == 0)
					break;
			}
			// The terminating 0 is dropped unless it is the only entry: 5, 7, 0 gives [5, 7] and 0
			// alone gives [0]. A [0] list makes the tip always eligible in IsCheckTipsShow.
			max 	= flagTmp.Count;
			if(max > 1)
				max--;
			tipsFlag[id]	= new int[max];
			for(i = 0; i < max; i++)
				tipsFlag[id][i] = flagTmp[i];
		}
	}

	public void LoadTalkCharaImageData()
	{
		UserLibrary.GEvent eventMane	= SingletonMonoBehaviour<UserLibrary.GEvent>.Instance;
		// Count-prefixed rather than sentinel-terminated.
		int len 	= (short)eventMane.ReadEvent(2);
		talkCharaImageDic	= null;
		talkCharaImageDic	= new Dictionary<string, TalkCharaImageClass>();
		for(int i = 0; i < len; i++)
		{
			// Arguments are evaluated left to right, so the key is read before the animation name
			// and index. A repeated key makes Dictionary.Add throw.
			talkCharaImageDic.Add( eventMane.ReadEventString(), new TalkCharaImageClass(eventMane.ReadEventString(), (short)eventMane.ReadEvent(2)) );
		}
	}
	#endregion
	#region Getter
	// レベル.
	public int GetLevel(int _id)
	{
		// The first read after a reset seeds the level from charData column 4 and stores it.
		if(dataChara[_id][0] == -1)
		{
			dataChara[_id][0] = charData[_id, 4];
		}
		return dataChara[_id][0];
	}

	// 経験値処理.
	public void AddExp(int _id, int _value)
	{
		// Raises the level while the accumulated experience reaches the current threshold,
		// carrying the remainder. Example: level 1 with 0 exp, GetEXP(1) = 100, GetEXP(2) = 200,
		// adding 150 gives level 2 with 50.
		int level	= GetLevel(_id);
		int exp		= dataChara[_id][1];
		exp += _value;

		int goalExp	= GetEXP(level);
		while(exp >= goalExp)
		{
			dataChara[_id][0]++;
			// The level stays at 99 even if the loop keeps subtracting thresholds.
			if(dataChara[_id][0] >= 99)
			{
				dataChara[_id][0] = 99;
			}
			exp -= goalExp;
			goalExp = GetEXP(dataChara[_id][0]);
			LevelUp(false);
		}
		dataChara[_id][1] = exp;
	}

	public void LevelUp(bool _isBattle)
	{
	}

	private int CalcGrowValue(int _id, int _type, int _st)
	{
		// Returns the stat for _st 0 (HP), 2 (AT) or 3 (DF); any other _st leaves the column index
		// at -1 and throws.
		switch(growType)
		{
			case 0:			// ひし形成長.
			{
				int growID	= -1;
				int level	= GetLevel(_id);
				switch(_st)
				{
					case 0:		growID = 2;	break;
					case 2:		growID = 3;	break;
					case 3:		growID = 4;	break;
				}
				int grow;
				int maxGrow		= growData[_type].Length;
				int nowGrow		= -1;
				// Finds the segment whose [min, max] contains the level, falling back to the last
				// segment when none does.
				for(grow = 0; grow < maxGrow; grow++)
				{
					if(growData[_type][grow][0] <= level && level <= growData[_type][grow][1])
					{
						nowGrow		= grow;
						break;
					}
					if(grow == maxGrow-1)
					{
						nowGrow		= maxGrow-1;
					}
				}
				int value		= 0;
				int other		= 0;
				bool OverFlag	= false;
				// Sums rate × levels over every segment up to the current one. With segments
				// [1–10, HP 5] and [11–20, HP 3] at level 13: (11 - 1) × 5 + (14 - 11) × 3 = 50 +
				// 9 = 59.
				for(grow = 0; grow < (nowGrow+1); grow++)
				{
					if(grow < nowGrow)
					{
						other	= growData[_type][grow][1] + 1;
					}
					else if(grow == nowGrow)
					{
						other	= level + 1;
						OverFlag = true;
					}
					value	+= ( other - growData[_type][grow][0] ) * growData[_type][grow][growID];
					if(OverFlag)	break;
				}
				return value;
			}
			case 2:			// 傾き＆切片成長.
			{
				// Linear form: slope × (level - 1) + base, so slope 4, base 20 at level 5 gives
				// 36.
				int CalID	= -1;
				int ImoID	= -1;
				switch(_st)
				{
					case 0:		CalID = 1; ImoID = 2;	break;
					case 2:		CalID = 3; ImoID = 4;	break;
					case 3:		CalID = 5; ImoID = 6;	break;
				}
				// 傾き ×       （Level-1）
				int value	= growData[_type][0][CalID] * (GetLevel(_id) - 1);
				// ＋ 切片
				value	+= growData[_type][0][ImoID];
				return value;
			}
		}
		return -1;
	}

	public int CalcHP(int _id)
	{
		// Growth value plus the HP bonus of both equipped items. Calling GetEquipATID/GetEquipDFID
		// can hand out default equipment as a side effect, the first time for a character.
		int weaponID	= -1;
		int equipHP		= 0;
		weaponID	= GetEquipATID(_id);
		if(weaponID != -1)
		{
			equipHP += GetEquipHP(weaponID);
		}
		weaponID	= GetEquipDFID(_id);
		if(weaponID != -1)
		{
			equipHP += GetEquipHP(weaponID);
		}
		int type		= charData[_id,2];
		return (CalcGrowValue(_id, type, 0) + equipHP);
	}
	public int CalcAT(int _id)
	{
		// Same pattern as CalcHP, using attack bonuses and the AT growth column.
		int weaponID	= -1;
		int equipAT		= 0;
		weaponID	= GetEquipATID(_id);
		if(weaponID != -1)
		{
			equipAT += GetEquipAT(weaponID);
		}
		weaponID	= GetEquipDFID(_id);
		if(weaponID != -1)
		{
			equipAT += GetEquipAT(weaponID);
		}
		int type		= charData[_id,2];
		return (CalcGrowValue(_id, type, 2) + equipAT);
	}
	public int CalcDF(int _id)
	{
		// Same pattern as CalcHP, using defense bonuses and the DF growth column.
		int weaponID	= -1;
		int equipDF		= 0;
		weaponID	= GetEquipATID(_id);
		if(weaponID != -1)
		{
			equipDF += GetEquipDF(weaponID);
		}
		weaponID	= GetEquipDFID(_id);
		if(weaponID != -1)
		{
			equipDF += GetEquipDF(weaponID);
		}
		int type		= charData[_id,2];
		return (CalcGrowValue(_id, type, 3) + equipDF);
	}

	public int GetPartyMaxHP()
	{
		// Sum over occupied party slots; empty slots hold -1 and are skipped.
		int maxHP	= 0;
		for(int i = 0; i < 4; i++)
		{
			if(dataParty[i] == -1)	continue;
			maxHP	+= CalcHP( dataParty[i] );
		}
		return maxHP;
	}
	public int GetPartyHP()
	{
		// -1 means full HP. The stored value is clamped to the current maximum and written back:
		// 500 stored with a maximum now of 450 becomes 450.
		int hp		= dataUser[3];
		if(hp == -1)
			hp 		= GetPartyMaxHP();
		int maxHP	= GetPartyMaxHP();
		if(hp > maxHP)	hp = maxHP;
		dataUser[3]	= hp;
		return hp;
	}
	public void SetPartyHp(int _value)
	{
		// Only the upper bound is enforced; the value is otherwise stored as given.
		int hp			= GetPartyHP();
		int maxHP		= GetPartyMaxHP();
			hp			= _value;
		if(hp > maxHP)	hp = maxHP;
		dataUser[3]	= hp;
	}
	public int GetPartyAT()
	{
		// Sum of CalcAT over the occupied party slots.
		int at	= 0;
		for(int i = 0; i < 4; i++)
		{
			if(dataParty[i] == -1)	continue;
			at += CalcAT( dataParty[i] );
		}
		return at;
	}
	public int GetPartyDF()
	{
		// Sum of CalcDF over the occupied party slots.
		int df	= 0;
		for(int i = 0; i < 4; i++)
		{
			if(dataParty[i] == -1)	continue;
			df += CalcDF( dataParty[i] );
		}
		return df;
	}
	#endregion
	#region Equip
	public int GetEquipHP(int _id)
	{
		int eHP				= 0;
		// Looks up the item's weapon row, then adds each of its two bonuses whose stat kind is 0
		// or 1.
		int dataID			= (int)itemData[_id,8];

		if( weaponData[dataID,1] == 0 || weaponData[dataID,1] == 1 )
		{
			eHP += weaponData[dataID,2];
		}

		if( weaponData[dataID,3] == 0 || weaponData[dataID,3] == 1 )
		{
			eHP += weaponData[dataID,4];
		}
		return eHP;
	}

	public int GetEquipAT(int _id)
	{
		int eAT				= 0;
		// Adds each weapon bonus whose stat kind is 2.
		int dataID			= (int)itemData[_id,8];

		if(weaponData[dataID,1] == 2)
		{
			eAT += weaponData[dataID,2];
		}

		if( weaponData[dataID,3] == 2 )
		{
			eAT += weaponData[dataID,4];
		}
		return eAT;
	}

	public int GetEquipDF(int _id)
	{
		int eDF				= 0;
		// Adds each weapon bonus whose stat kind is 3.
		int dataID			= (int)itemData[_id,8];

		if( weaponData[dataID,1] == 3 )
		{
			eDF += weaponData[dataID,2];
		}

		if( weaponData[dataID,3] == 3 )
		{
			eDF += weaponData[dataID,4];
		}
		return eDF;
	}

	public int GetEquipAB(int _id, int _ab)
	{
		int eABData			= 0;
		// Adds each weapon bonus whose stat kind equals _ab; SetPlayerBattleDataInit uses it for
		// kinds 4, 5, 6 and 8.
		int dataID			= (int)itemData[_id,8];

		if( weaponData[dataID,1] == _ab )
		{
			eABData += weaponData[dataID,2];
		}

		if( weaponData[dataID,3] == _ab )
		{
			eABData += weaponData[dataID,4];
		}

		return eABData;
	}

	public int GetEquipATID(int _id)
	{
		// The first call per character (flag in column 4 still 0) marks the grant and adds one
		// copy of the item to dataItem, whether the item came from the save or from the default
		// below.
		if(dataChara[_id][2] != -1)
		{
			// 装備出来る状態かどうか.
			if(dataChara[_id][4] == 0)
			{
				dataChara[_id][4]	= 1;
				// 装備出来ない場合は、一時的にもらえる.
				int id	= dataChara[_id][2];
				if(id != -1)	AddItem(id, 1);
			}
			return dataChara[_id][2];
		}
		// An empty slot is filled with charData column 5; a default of -1 leaves the slot empty
		// and adds nothing.
		if(dataChara[_id][4] == 0)
		{
			dataChara[_id][4]	= 1;
			dataChara[_id][2]	= (int)charData[_id,5];
			int id	= dataChara[_id][2];
			if(id != -1)	AddItem(id, 1);
		}
		return dataChara[_id][2];
	}

	public int GetEquipDFID(int _id)
	{
		// Same grant-once logic for the second equipment slot, using flag column 5 and default
		// charData column 6.
		if(dataChara[_id][3] != -1)
		{
			// 装備出来る状態かどうか.
			if(dataChara[_id][5] == 0)
			{
				dataChara[_id][5]	= 1;
				// 装備出来ない場合は、一時的にもらえる.
				int id	= dataChara[_id][3];
				if(id != -1)	AddItem(id, 1);
			}
			return dataChara[_id][3];
		}
		if(dataChara[_id][5] == 0)
		{
			dataChara[_id][5]	= 1;
			dataChara[_id][3]	= (int)charData[_id,6];
			int id	= dataChara[_id][3];
			if(id != -1)	AddItem(id, 1);
		}
		return dataChara[_id][3];
	}
	#endregion

	#region DataPlayerHelper
	private int GetDataListIDIndex(int _id, int _ID, int[,] _data)
	{
		int max = _data.Length;
		for(int i = 0; i < max; i++)
		{
			if(_data[i, _ID] == _id)
			{
				return i;
			}
		}
		return -1;
	}
	#endregion

	#region BattleFunc
	// 次に発生するクリティカルをランダムで出すか.
	private bool ___nextCritical = false;
	/// <summary>
	/// One-shot forced critical: GetCalcCritical consumes it on the next player roll.
	/// </summary>
	public bool HRP_NextCritical
	{
		get{ return ___nextCritical; }
		set{ ___nextCritical = value; }
	}
	public void SetAllBattleDataInit()
	{
		// Every accumulator is zeroed first because SetPlayerBattleDataInit and
		// SetEnemyBattleDataInit build their values with +=. SetTableData must have run so the
		// enemy list exists.
		for(int i = 0; i < 19; i++)
		{
			btAB[0][i] = 0;
			btAB[1][i] = 0;
		}
		for(int i = 0; i < BT_COUNT_NOW_AC; i++)
		{
			btSK_RS[0][i] = 0;
			btSK_RS[1][i] = 0;
		}
		for(int i = 0; i < 19; i++)
		{
			btST[0][i] = 0;
			btST[1][i] = 0;
			btST_skip[0][i] = false;
			btST_skip[1][i] = false;
		}
		elementInvalidBit[0] = 0;
		elementInvalidBit[1] = 0;
		for(int i = 0; i < 5; i++)
		{
			btBF[0][i] = 0;
			btBF[1][i] = 0;
			btBF_skip[0][i] = false;
			btBF_skip[1][i] = false;
		}
		btGU[0][0]	= 0;
		btGU[1][0]	= 0;
		for(int id = 0; id < 4; id++)
		{
			for(int si = 0; si < BT_COUNT_NOW_AC; si++)
			{
				for(int ch = 0; ch < 6; ch++)
				{
					btSK_PL[id,si,ch] = 0;
				}
				btSK_PL_prev[id,si] = false;
			}
		}
		for(int si = 0; si < 5; si++)
		{
			for(int ch = 0; ch < 6; ch++)
			{
				btSK_EN[si,ch] = 0;
			}
		}
		for(int i = 0; i < BT_COUNT_NOW_AC; i++)
		{
			checkSK_RS[0][i] = 0;
			checkSK_RS[1][i] = 0;
		}
		for(int i = 0; i < 19; i++)
		{
			checkST[0][i] = 0;
			checkST[1][i] = 0;
		}
		for(int i = 0; i < 5; i++)
		{
			checkBF[0][i] = 0;
			checkBF[1][i] = 0;
		}

		for(int i = 0; i < BT_COUNT_MAX_LENGTH; i++)
		{
			btCount[0][i] = 0;
		}
		for(int i = 0; i < 12; i++)
		{
			btCount[1][i] = 0;
		}

		SetPlayerBattleDataInit();
		SetEnemyBattleDataInit();
		// Snapshots items and the 20 ef entries so BattlePrevData can roll the battle back.
		for(int i = 0; i < 255; i++)
		{
			battlePrevSaveItem[i]	= dataItem[i];
		}
		UserLibrary.GEvent eventMane = SingletonMonoBehaviour<UserLibrary.GEvent>.Instance;
		for(int i = 0; i < 20; i++)
		{
			battlePrevSaveEf[i]		= eventMane.ef[i];
		}

		HRP_NextCritical	= false;
	}
	public void SetPlayerBattleDataInit()
	{
		// HP comes from the saved party HP; columns 4, 5, 6 and 8 are summed per member and then
		// averaged.
		btAB[0][0]	= GetPartyHP();
		btAB[0][1]	= GetPartyMaxHP();
		btAB[0][2]	= GetPartyAT();
		btAB[0][3]	= GetPartyDF();
		int partyCount	= 0;
		for(int i = 0; i < 4; i++)
		{
			if(dataParty[i] == -1)	continue;
			partyCount++;
			int weaponIDAT	= GetEquipATID( dataParty[i] );
			int weaponIDDF	= GetEquipDFID( dataParty[i] );
			btAB[0][8]	+= GetLevel( dataParty[i] );
			// Each member adds a base combo of 10 (BT_COUNT_NOW_AC used as a number) plus
			// equipment.
			btAB[0][5]	+= BT_COUNT_NOW_AC;
			btAB[0][8]	+= GetEquipAB( weaponIDAT, 8 );
			btAB[0][5]	+= GetEquipAB( weaponIDAT, 5 );
			btAB[0][4]	+= GetEquipAB( weaponIDAT, 4 );
			btAB[0][6]	+= GetEquipAB( weaponIDAT, 6 );
			btAB[0][8]	+= GetEquipAB( weaponIDDF, 8 );
			btAB[0][5]	+= GetEquipAB( weaponIDDF, 5 );
			btAB[0][4]	+= GetEquipAB( weaponIDDF, 4 );
			btAB[0][6]	+= GetEquipAB( weaponIDDF, 6 );
		}
		// Integer average over members: levels 10 and 14 give 12 in column 8. An empty party
		// divides by zero.
		btAB[0][8]		/= partyCount;
		btAB[0][5]		/= partyCount;
		btAB[0][4]		/= partyCount;
		btAB[0][6]		/= partyCount;
		SetPlayerSkillData();
	}
	public void SetEnemyBattleDataInit()
	{
		// Stat columns are summed across enemies: two enemies with HP 100 and 150 start at 250.
		int max = this.TableEnemyID.Length;
		for(int i = 0; i < max; i++)
		{
			int id	= this.TableEnemyID[i];
			btAB[1][0] 	+= enemyData[id,1];
			btAB[1][2] 	+= enemyData[id,2];
			btAB[1][3] 	+= enemyData[id,3];
			btAB[1][4] 	+= enemyData[id,4];
			btAB[1][5] 	+= enemyData[id,5];
			btAB[1][6] 	+= enemyData[id,6];
			btAB[1][8] 	+= enemyData[id,7];
			btAB[1][9] 	+= enemyData[id,8];
			btAB[1][10] 	+= enemyData[id,9];
			btAB[1][11] 	+= enemyData[id,10];
			btAB[1][12] 	+= enemyData[id,11];
			btAB[1][13] 	+= enemyData[id,12];
			btAB[1][14] 	+= enemyData[id,13];
			btAB[1][15] 	+= enemyData[id,14];
			btAB[1][16] 	+= enemyData[id,15];
			btAB[1][17] 	+= enemyData[id,16];
			btAB[1][18] 	+= enemyData[id,17];
		}

		// 全体攻撃（敵）.
		btAB[1][7]	= 1 << this.TableElement;

		// Max HP equals the summed HP; columns 8, 5, 6 and 4 are averaged by the enemy count, and
		// an empty list divides by zero.
		btAB[1][1]	= btAB[1][0];
		btAB[1][8] 	/= max;
		btAB[1][5] 	/= max;
		btAB[1][6] 	/= max;
		btAB[1][4] 	/= max;

		SetEnemySkillData();
	}
	public void SetPlayerSkillData()
	{
		for(int i = 0; i < 4; i++)
		{
			SetPlayerSkillData(i);
		}
	}
	public void SetPlayerSkillData(int _count)
	{
		// Empty party slots get -1 in every skill slot; otherwise a slot keeps its skill id only
		// when the character's level has reached the required level.
		int charID	= dataParty[_count];
		if(charID == -1)
		{
			for(int si = 0; si < BT_COUNT_NOW_AC; si++)
			{
				btSK_PL[_count,si,0] = -1;
			}
		}
		else
		{
			for(int si = 0; si < BT_COUNT_NOW_AC; si++)
			{
				if(charSkill[charID,si,1] <= GetLevel(charID))
				{
					btSK_PL[_count,si,0] = charSkill[charID,si,0];
				}
				else
				{
					btSK_PL[_count,si,0] = -1;
				}
			}
		}
	}
	public void SetEnemySkillData()
	{
		// Actions 3, 4 and 6 use a skill. TableSkill is 1-based, so a value of 2 reads enemyData
		// column 24 of the enemy in TableUser. Any other action gets -1.
		int skillID		= 0;
		for(int i = 0; i < 5; i++)
		{
			switch(TableAction[i])
			{
				case 3: 
				case 4: 
				case 6: 
					skillID	= this.TableSkill[i] - 1;
					btSK_EN[i,0] = this.enemyData[this.TableUser[i], (23 + skillID)];
					break;
				default:
					btSK_EN[i,0] = -1;
					break;
			}
		}
	}
	public void RevivalDataReset()
	{
		// Restores player HP to max and removes states 0–9, debuffs and negative resistance
		// bonuses, clearing the matching icons; the battle scene must exist.
		BattleScene scene	= SingletonMonoBehaviour<SceneManager>.Instance.GetScene<BattleScene>(UserScene.eSceneKind.Battle);
		btAB[0][0]			= btAB[0][1];
		for(int i = 0; i < 19; i++)
		{
			// Only states below 10 are cleared; 10–18 are kept.
			if(i >= BT_COUNT_NOW_AC)	continue;
			if(btST[0][i] > 0)
			{
				btST[0][i]		= 0;
				scene.RemoveStateIcon(0, i);
			}
		}
		for(int i = 0; i < 5; i++)
		{
			if(btBF[0][i] < 0)
			{
				btBF[0][i]		= 0;
				scene.RemoveStateIcon(0, i + 19);
			}
		}
		for(int i = 0; i < BT_COUNT_NOW_AC; i++)
		{
			if(btSK_RS[0][i] < 0)
			{
				btSK_RS[0][i]		= 0;
			}
		}
	}
	public void BattlePrevData()
	{
		// Puts items, the first steal item and the 20 ef entries back as they were when
		// SetAllBattleDataInit ran.
		for(int i = 0; i < 255; i++)
		{
			dataItem[i]		= battlePrevSaveItem[i];
		}
		TableStealID_0 = TableStealID_Save;
		UserLibrary.GEvent eventMane = SingletonMonoBehaviour<UserLibrary.GEvent>.Instance;
		for(int i = 0; i < 20; i++)
		{
			eventMane.ef[i]	= battlePrevSaveEf[i];
		}
	}

	public int GetCalcCombo(int _type, int _count = 0)
	{
		// Only a first and second hit can chain; _count 2 or more never combos.
		if(_count >= 2)	return 0;

		int combo;
		combo	= btAB[_type][5];
		// 確定連続攻撃.
		if(btST[_type][12] > 0)
		{
			combo	+= 100;
			return 100;
		}
		// バフデバフ
		if(btBF[_type][3] > 0)
		{
			combo	+= 30;
		}
		else if(btBF[_type][3] < 0)
		{
			combo	+= ( -30 );
		}
		// 連続率の上昇_プレイヤーのみ
		if(_type == BT_ST_PLAYER)
		{
			// レベル有利補正.
			int HPCorrect	= btAB[BT_ST_PLAYER][8] - btAB[BT_ST_ENEMY][8];
			// Player only: level column 8 ahead by 4 or more adds 30, behind by 4 or more adds 0,
			// otherwise 10. Example: base 10, no buff, lead of 2 gives 20, and 10 on the second
			// hit.
			if(HPCorrect >= 4)
			{
				combo	+= 30;
			}
			else if(HPCorrect <= -4)
			{
				combo	+= 0;
			}
			else
			{
				combo	+= 10;
			}
		}
		else
		{
			combo	+= 0;
		}

		switch(_count)
		{
			case 0:		combo = (int)(combo * 1.0f);	break;
			case 1:		combo = (int)(combo * 0.5f);	break;
		}
		return Mathf.Clamp(combo, 0 ,100);
	}

	public int GetCalcAvoid(int _type)
	{
		int avoid;
		// Base avoid, +30 or -30 from the buff slot, clamped 0–100; state 11 returns 100 directly.
		avoid	= btAB[_type][6];
		// 強制回避.
		if(btST[_type][11] > 0)
		{
			avoid	+= 100;
			return 100;
		}
		// バフデバフ.
		if(btBF[_type][4] > 0)
		{
			avoid	+= 30;
		}
		else if(btBF[_type][4] < 0)
		{
			avoid	+= ( -30 );
		}

		return Mathf.Clamp(avoid, 0 ,100);
	}

	public int GetCalcCritical(int _type, int _skill = 0)
	{
		// 確定クリティカル
		if(HRP_NextCritical && _type == BT_ST_PLAYER)
		{
			HRP_NextCritical = false;
			return 10000;
		}

		int critical;
		critical	= btAB[_type][4];
		// 確定集中.
		if(btST[_type][13] > 0)
		{
			critical	+= 100;
			return 100;
		}
		// バフデバフ.
		if(btBF[_type][2] > 0)
		{
			critical	+= 30;
		}
		else if(btBF[_type][2] < 0)
		{
			critical	+= ( -30 );
		}
		// HP率で上昇変化を加える.
		if(_type == 0)
		{
			critical		+= (int)( ( btAB[1][1]-btAB[1][0] ) / 1.8f / ( btAB[1][1] / 100.0f ) );
		}
		else
		{
			critical		+= 0;
		}
		critical	+= _skill;
		return Mathf.Clamp(critical, 0 ,100);
	}

	/// <summary>
	/// Builds attack from btAB column _st (2 for a normal attack); for a skill, a column of 19 or
	/// more gives 0. Then weakness (state 8) halves it, the buff changes it by ±20%, later hits
	/// scale by 0.5 or 0.2, and a critical multiplies by 1.5. Example: 100 with buff gives 120,
	/// second hit 60, critical 90, truncated only at the end.
	/// </summary>
	public int GetCalcAttack(int _st, int _type, int _count = 0, bool _isCR = false, bool _isSkill = false)
	{
		float attack	= 0;
		if(!_isSkill)
		{
			attack	= btAB[_type][_st];
		}
		else
		{
			if(_st < 19)
			{
				attack	= btAB[_type][_st];
			}
		}

		// 無力状態.
		if(btST[_type][8] > 0)
		{
			attack	*= 0.5f;
		}
		// バフデバフ.
		if(btBF[_type][0] > 0)
		{
			attack	+= (attack * 0.2f);
		}
		else if(btBF[_type][0] < 0)
		{
			attack	+= (attack * (-0.2f) );
		}
		switch(_count)
		{
			case 0:		attack *= 1.0f;		break;
			case 1:		attack *= 0.5f;		break;
			case 2:		attack *= 0.2f;		break;
		}
		// クリティカルならここで1.5
		if(_isCR)
		{
			attack *= 1.5f;
		}
		return (int)attack;
	}

	public int GetCalcDefense(int _type)
	{
		// Weakness halves, buff or debuff changes by ±20%, and guard doubles, truncated at the
		// end.
		float defense	= btAB[_type][3];
		// 無力状態.
		if(btST[_type][8] > 0)
		{
			defense	*= 0.5f;
		}
		// バフデバフ.
		if(btBF[_type][1] > 0)
		{
			defense	+= (defense * 0.2f);
		}
		else if(btBF[_type][1] < 0)
		{
			defense	+= (defense * (-0.2f) );
		}
		// ガードチェック.
		if(btGU[_type][0] > 0)
		{
			defense *= 2;
		}
		return (int)defense;
	}

	private int GetCalcDamage(int _player, int _enemy, int _attack, int _defense, int _skill = 100)
	{
		// attack × power% × (attack / defense) + 1, then a random factor from 0.9 to 1.1. Attack
		// 100, defense 50, power 100 gives 201 before the random factor; state 16 on the attacker
		// doubles and state 15 on the target halves.
		float damage	= (_attack * ( _skill * 0.01f ) ) * (float)((float)_attack / (float)_defense) + 1;
		damage	*= UnityEngine.Random.Range(0.9f, 1.1f);

		// バイキルト
		if(btST[_player][16] > 0)
		{
			damage	*= 2;
		}

		// バリア
		if(btST[_enemy][15] > 0)
		{
			damage	*= 0.5f;
		}

		return (int)damage;
	}

	public int GetEnemyType(int _type)
	{
		// Maps row 0 to 1 and any other value to 0.
		int type	= (_type==0)? 1:0;
		return type;
	}

	public int GetCalcAttackDamage(int _type, int _count, ref bool _isCombo)
	{
		int playerType	= GetEnemyType(_type);
		// A first hit counts as an attack and sets action kind 3; a second hit counts as a combo.
		// The combo roll happens before the dodge roll, so _isCombo can be true for a dodged hit.
		if(_count == 0)
		{
			btCount[_type][BT_COUNT_AT]++;
			btCount[_type][BT_COUNT_NOW_AC]	= 3;
		}
		if(_count == 1)
		{
			btCount[_type][BT_COUNT_CO]++;
			btCount[_type][BT_COUNT_NOW_CO]	= 1;
		}

		int combo	= GetCalcCombo(_type, _count);
		_isCombo		= false;
		if(combo > UnityEngine.Random.Range(0, 100))
		{
			_isCombo		= true;
		}
		int avoid	= GetCalcAvoid(playerType);
		// A dodge is counted on the defender's row, shows the miss and returns -1 instead of
		// damage.
		if(avoid > UnityEngine.Random.Range(0, 100))
		{
			btCount[playerType][BT_COUNT_AV]++;
			btCount[playerType][BT_COUNT_NOW_AV]	= 1;
			SetMiss(playerType);
			return -1;
		}

		int critical	= GetCalcCritical(_type);
		bool isCritical	= (critical > UnityEngine.Random.Range(0, 100))? true:false;
		if(isCritical)
		{
			btCount[_type][BT_COUNT_NOW_CR]	= 1;
		}
		int attack	= GetCalcAttack(2, _type, _count, isCritical, false);
		int defense	= GetCalcDefense(playerType);

		return GetCalcDamage(_type, playerType, attack, defense);
	}

	public void UpdateHitPoint(int _type, int _value, bool _isDamage)
	{
		// Uses BT_SK_ID/BT_SK_CO as btAB columns 0 and 1: damage floors HP at 0 and healing caps
		// it at max HP.
		if(_isDamage)
		{
			btAB[_type][BT_SK_ID]	-= _value;
			if(btAB[_type][BT_SK_ID] < 0)
			{
				btAB[_type][BT_SK_ID]	= 0;
			}
		}
		else
		{
			btAB[_type][BT_SK_ID]	+= _value;
			if(btAB[_type][BT_SK_ID] > btAB[_type][BT_SK_CO])
			{
				btAB[_type][BT_SK_ID]	= btAB[_type][BT_SK_CO];
			}
		}
		return;
	}

	public bool IsDead(int _type)
	{
		// HP of 0 or less counts as dead.
		int dead	= (btAB[_type][BT_SK_ID] <= 0)? 1:0;
		return (dead == 1)? true:false;
	}

	public float GetHPRate(int _type)
	{
		// Current HP over max HP in btAB columns 0 and 1.
		return ( (float)(btAB[_type][BT_SK_ID]) / (float)(btAB[_type][BT_SK_CO]) );
	}
	public float GetHPRate(int _type, int _value)
	{
		return ( (float)_value / (float)(btAB[_type][BT_SK_CO]) );
	}
	public float GetHPDamageRate(int _type, int _damage)
	{
		return ( (float)_damage / (float)(btAB[_type][BT_SK_CO]) );
	}

	public int GetRegenValue(int _type)
	{
		// 5% of max HP, truncated: 250 gives 12.
		return (int)(btAB[_type][BT_SK_CO] * 0.05f);
	}

	public int CheckNotAction(int _type)
	{
		// Reports the first active state among 3, 4, 5 and 6 in that order, or -1.
		if(btST[_type][3] > 0)
			return 3;
		if(btST[_type][4] > 0)
			return 4;
		if(btST[_type][5] > 0)
			return 5;
		if(btST[_type][6] > 0)
			return 6;
		return -1;
	}

	public int CheckBadState(int _type)
	{
		// Reports the first active state among 0, 1, 2 and 9 in that order, or -1.
		if(btST[_type][0] > 0)
			return 0;
		if(btST[_type][1] > 0)
			return 1;
		if(btST[_type][2] > 0)
			return 2;
		if(btST[_type][9] > 0)
			return 9;
		return -1;
	}

	public int GetCalcBadStateDamage(int _type, ref bool _isDead)
	{
		// States 0 and 1 deal 5% of max HP. State 2 counts up each turn, dealing 30% below 3 and
		// the full max with _isDead at 3; state 9 is lethal at 3. Otherwise -1. _isDead is only
		// ever set to true.
		if(btST[_type][0] > 0)
		{
			return (int)(btAB[_type][1] * 0.05f);
		}
		if(btST[_type][1] > 0)
		{
			return (int)(btAB[_type][1] * 0.05f);
		}
		if(btST[_type][2] > 0)
		{
			if(btST[_type][2] < 3)
			{
				return (int)(btAB[_type][1] * 0.3f);
			}
			else
			{
				_isDead = true;
				return (int)(btAB[_type][1] * 1f);
			}
		}
		if(btST[_type][9] > 0)
		{
			if(btST[_type][9] >= 3)
			{
				_isDead = true;
				return (int)(btAB[_type][1] * 1f);
			}
		}
		return -1;
	}

	public void UpdateState(int _type)
	{
		// 防御.
		if(btGU[_type][0] > 0)
		{
			btGU[_type][0]--;
		}

		// リセット.
		for(int i = 0; i < 19; i++)
		{
			btST_skip[_type][i]	= false;
		}
		for(int i = 0; i < 5; i++)
		{
			btBF_skip[_type][i]	= false;
		}
		SingletonMonoBehaviour<SceneManager>.Instance.GetScene<BattleScene>(UserScene.eSceneKind.Battle).CancelSkipStateIcon(_type);

		_type = GetEnemyType(_type);
		// 状態異常 + 自動回復.
		for(int i = 0; i < 19; i++)
		{
			if(btST_skip[_type][i])	continue;
			if(btST[_type][i] == 0)	continue;
			// Most states count down by one; 2 and 9 count up toward the lethal 3 in
			// GetCalcBadStateDamage; 17 is left alone; 18 loses the element bits nullified this
			// turn.
			switch(i)
			{
				// EndTurn処理.
				case   0:case   1:case   3:case   4:case   5:case   6:case   7:
				case   8:case  10:case  11:case  12:case  13:case  14:case  15:
				case  16:
					btST[_type][i]--;
					break;
				case  2:case  9:
					btST[_type][i]++;
					break;
				case  18:
					if(elementInvalidBit[_type] > 0)
					{
						btST[_type][i] &= ~elementInvalidBit[_type];
						elementInvalidBit[_type]	= 0;
					}
					break;
			}
		}

		// バフデバフ.
		for(int i = 0; i < 5; i++)
		{
			if(btBF_skip[_type][i])	continue;
			if(btBF[_type][i] == 0)	continue;
			switch(i)
			{
				case 0: case 1: case 2: case 3: case 4:		break;
				default:		continue;
			}
            // Buffs and debuffs move one step toward 0 per tick.
            if(btBF[_type][i] > 0)
            {
				btBF[_type][i]--;
            }
            else if(btBF[_type][i] < 0)
            {
				btBF[_type][i]++;
            }
		}
		SingletonMonoBehaviour<SceneManager>.Instance.GetScene<BattleScene>(UserScene.eSceneKind.Battle).UpdateStateIcon(_type);
	}

	public void SetGuard(int _type)
	{
		// Counts a defend action, sets action kind 4 and guards until the next UpdateState of this
		// side.
		btCount[_type][BT_COUNT_DF]++;
		btCount[_type][BT_COUNT_NOW_AC] = 4;
		btGU[_type][0] = 1;
	}

	private int GetCalcSkillDamage(int _type, int _id)
	{
		// Effect column 7 adds to the critical chance, column 3 picks the attack column and column
		// 4 is the power percent passed to GetCalcDamage.
		int playerType	= GetEnemyType(_type);

		int critical	= GetCalcCritical(_type, skillEfData[_id, 7]);
		bool isCritical	= (critical > UnityEngine.Random.Range(0, 100))? true:false;
		if(isCritical)
		{
			btCount[_type][BT_COUNT_NOW_CR]	= 1;
		}

		int attack	= GetCalcAttack(skillEfData[_id, 3], _type, 0, isCritical, true);
		int defense	= GetCalcDefense(playerType);

		return GetCalcDamage(_type, playerType, attack, defense, skillEfData[_id, 4]);
	}

	public void InitBattleDataTurnSave()
	{
		// Zeroes the staging arrays; CalcSkillDamage calls it first so effects from an earlier
		// action are not applied again.
		for(int i = 0; i < BT_COUNT_NOW_AC; i++)
		{
			checkSK_RS[0][i] = 0;
			checkSK_RS[1][i] = 0;
		}
		for(int i = 0; i < 19; i++)
		{
			checkST[0][i] = 0;
			checkST[1][i] = 0;
		}
		for(int i = 0; i < 5; i++)
		{
			checkBF[0][i] = 0;
			checkBF[1][i] = 0;
		}
		return;
	}

	public void UpdateBattleDataTurnSave()
	{
		// Applies the staged changes to both sides. For each side, resistance amounts are added,
		// then states, then buffs, updating the battle scene's icons as it goes.
		int playerType;
		BattleScene scene	= SingletonMonoBehaviour<SceneManager>.Instance.GetScene<BattleScene>(UserScene.eSceneKind.Battle);
		for(int i = 0; i < 2; i++)
		{
			playerType	= (i == BT_ST_PLAYER)? BT_ST_PLAYER:BT_ST_ENEMY;

			// 防御力低下など -> 行動不能の次に行う.
			for(int j = 0; j < BT_COUNT_NOW_AC; j++)
			{
				if(checkSK_RS[playerType][j] == 0)	continue;
				btSK_RS[playerType][j] += checkSK_RS[playerType][j];
			}

			// ステータス（行動不能 => 正の値になる「毒」など => 負の値になる「毒」などの処理.
			for(int j = 0; j < 19; j++)
			{
				if(checkST[playerType][j] == 0)	continue;
				// -99999 removes the state entirely.
				if(checkST[playerType][j] == -99999)
				{
					btST[playerType][j] = 0;
					scene.RemoveStateIcon(i, j);
				}
				else if(j < 17)
				{
					// States 0–16 are overwritten with the staged value; the icon shows 2 for
					// states 2 and 9, whose staged value starts at 1.
					int setValue	= checkST[playerType][j];
					switch(j)
					{
						case 2:		setValue = 2;	break;
						case 9:		setValue = 2;	break;
					}
					if(btST[playerType][j] == 0)
					{
						scene.AddStateIcon(i, j, setValue);
					}
					else
					{
						scene.OverrideStateIcon(i, j, setValue);
					}
					btST[playerType][j] = checkST[playerType][j];
					btST_skip[playerType][j]	= true;
				}
				else if(j <= 18)
				{
					if(btST[playerType][j] == 0)
					{
						scene.AddStateIcon(i, j, 1);
					}
					else
					{
						scene.OverrideStateIcon(i, j, 1);
					}
					// States 17 and 18 OR the staged element bits in rather than replacing them.
					btST[playerType][j] |= checkST[playerType][j];
					btST_skip[playerType][j]	= true;
				}
			}

			// バフデバフ.
			for(int j = 0; j < 5; j++)
			{
				if(checkBF[playerType][j] == 0)	continue;
				// An opposite-sign change cancels to 0 (buff 2 meeting -3 gives 0); otherwise the
				// staged value replaces the current one. Buff icons are numbered 19 and up.
				if((btBF[playerType][j] > 0 && checkBF[playerType][j] < 0)
					|| (btBF[playerType][j] < 0 && checkBF[playerType][j] > 0))
				{
					btBF[playerType][j] = 0;
					scene.RemoveStateIcon(i, j + 19);
				}
				else
				{
					if(btBF[playerType][j] == 0)
					{
						scene.AddStateIcon(i, j + 19, checkBF[playerType][j]);
					}
					else
					{
						scene.OverrideStateIcon(i, j + 19, checkBF[playerType][j]);
					}
					btBF[playerType][j] = checkBF[playerType][j];
					btBF_skip[playerType][j]	= true;
				}
			}
		}
	}

	public bool CalcSkillDamage(int _type, int _id, int _charID, ref int _selfDa, ref int _selfRe, ref int _enemyDa, ref int _enemyRe)
	{
		// Stages the whole skill and accumulates amounts into the ref outputs. An output still at
		// -1 is set to 0 before its first addition, so callers can pass -1 to tell whether
		// anything was added. It returns false only when a dodgeable skill is dodged.
		SkillUserCharID		= _charID;
		IsAttackElement		= false;
		InitBattleDataTurnSave();
		// バフデバフ状態 + スキルリセットタイム + クリア条件は保存しておいて、全部替える.
		int playerType	= GetEnemyType(_type);
		// Only skills with isSkill column 0 set can be dodged.
		if( isSkill[_id, 0] && GetCalcAvoid(playerType) > UnityEngine.Random.Range(0, 100) )
		{
			btCount[playerType][BT_COUNT_AV]++;
			btCount[playerType][BT_COUNT_NOW_AV]	= 1;
			SetMiss(playerType);
			return false;
		}

		int id;
		int btDamage;
		bool ret	= true;
		for(int i = 0; i < 5; i++)
		{
			// Up to five effect ids from skillData columns 1–5; -1 entries are skipped.
			id		= skillData[_id, (1 + i)];
			if(id == -1)	continue;
			btDamage	= 0;

			// 威力を攻撃力算出.
			if(skillEfData[id, 4] > 0)
			{
				// Column 2 picks the formula: 0 and 1 run GetCalcSkillDamage with row 0 or row 1
				// as the attacker, 3 and 5 take column 4 as a flat amount, and 2, 4 and 6 take
				// column 4 as a percent of the max HP of the side chosen by column 1.
				switch( skillEfData[id, 2] )
				{
					case 0:		btDamage = GetCalcSkillDamage( BT_ST_PLAYER, id );		break;
					case 1:		btDamage = GetCalcSkillDamage( BT_ST_ENEMY, id );		break;
					case 3:
					case 5:		btDamage = skillEfData[id, 4];						break;
					case 2:		// 自分自身の最大HPによるダメージ.
					case 4:		// 自分自身の最大HPによる回復.
					case 6:		// HP吸収.
					{
						float value	= skillEfData[id, 4] * 0.01f;
						if(skillEfData[id, 1] == 0)
						{
							btDamage = (int)( btAB[_type][BT_SK_CO] * value );
						}
						else
						{
							btDamage = (int)( btAB[playerType][BT_SK_CO] * value );
						}
						break;
					}
				}
				// Kinds 5 and 6 are halved when the side chosen by column 1 is guarding.
				switch( skillEfData[id, 2] )
				{
					case 5:
					{
						if(skillEfData[id, 1] == 0)
						{
							if(btGU[_type][0] > 0)
							{
								btDamage	= (int)(btDamage * 0.5f);
							}
						}
						else
						{
							if(btGU[playerType][0] > 0)
							{
								btDamage	= (int)(btDamage * 0.5f);
							}
						}
						break;
					}
					case 6:
					{
						if(skillEfData[id, 1] == 0)
						{
							if(btGU[_type][0] > 0)
							{
								btDamage	= (int)(btDamage * 0.5f);
							}
						}
						else
						{
							if(btGU[playerType][0] > 0)
							{
								btDamage	= (int)(btDamage * 0.5f);
							}
						}
						break;
					}
				}

				int eIndex;
				// Skipped when the multiplier is 0 or the element is 21. A matching element bit
				// applies the multiplier, so 100 × 150% gives 150. CalcElementCorrect then halves
				// it for state 17 or zeroes it for state 18.
				if(skillEfData[id, 6] != 0 && skillEfData[id, 5] != 21)
				{
					eIndex	= _type;
					if(skillEfData[id, 1] == 1)
						eIndex	= playerType;
					if( IsCheckElement(eIndex, skillEfData[id, 5] ) )
					{
						float value	= (float)skillEfData[id, 6] * 0.01f;
						btDamage	= (int)(btDamage * value);
						if(value > 1)
						{
							IsAttackElement		= true;
						}
					}
					btDamage	= (int)(btDamage * CalcElementCorrect(eIndex, skillEfData[id, 5]));
				}

				// 物理攻撃の時は解除する.
				if(skillEfData[id, 5] == 20)
				{
					if( IsCheckSleep( playerType ) )
					{
						RemoveSleep( playerType );
					}
					if( IsCheckFreeze( playerType ) )
					{
						btDamage *= 2;
					}
				}

				// Kinds 0, 1, 5 and 6 add to the damage outputs and kinds 2, 3 and 4 to the
				// recovery outputs, self or opponent by column 1.
				switch( skillEfData[id, 2] )
				{
					case 0:		// 確率ダメージ.
					case 1:		// 確定ダメージ.
					case 5:		// ガード解除
					case 6:		// ガード解除
					{
						if(skillEfData[id, 1] == 0)
						{
							if(_selfDa == -1)	_selfDa = 0;
							_selfDa	+= btDamage;
						}
						else
						{
							if(_enemyDa == -1)	_enemyDa = 0;
							_enemyDa	+= btDamage;
						}
						break;
					}
					case 2:		// 割合ダメージ.
					case 3:		// 確定ダメージ.
					case 4:		// 割合回復.
					{
						if(skillEfData[id, 1] == 0)
						{
							if(_selfRe == -1)	_selfRe = 0;
							_selfRe	+= btDamage;
						}
						else
						{
							if(_enemyRe == -1)	_enemyRe = 0;
							_enemyRe	+= btDamage;
						}
						break;
					}
				}
			}

			// Column 15 adds self-damage as a percent of the caster's max HP, whether or not
			// column 4 produced anything.
			if(skillEfData[id, 15] != 0)
			{
				if(_selfDa == -1)	_selfDa = 0;
				_selfDa	+= (int)(btAB[_type][BT_SK_CO] * (skillEfData[id, 15] * 0.01f));
			}

			// Column 8 is a single state id 0–18; 20 loops over states 0–9; 21 loops over 10–18;
			// 19 means none.
			if( skillEfData[id, 8] != 19 )
			{
				// VAL29~33でランダムするので注意.
				int len = skillEfData[id, 8];
				int tlen	= 0;
				while(true)
				{
					if(skillEfData[id, 8] == 20)
					{
						len		= tlen;
						if(len >= BT_COUNT_NOW_AC)	break;
					}
					if(skillEfData[id, 8] == 21)
					{
						len		= BT_COUNT_NOW_AC + tlen;
						if(len >= 19)	break;
					}
					tlen++;
					// 状態異常リセット.
					int resistRate	= 0;
					if(skillEfData[id, 1] == 0)
					{
						resistRate	= GetStateResistRate(_type, len);
					}
					else
					{
						resistRate	= GetStateResistRate(playerType, len);
					}
					int rate;
					// States 0–9 roll against half the chance minus resistance plus 30: chance 60
					// and resistance 20 give 40. A resistance of 99999 blocks the roll. States 10
					// and up use the chance as given.
					if(len < BT_COUNT_NOW_AC)
					{
						rate	= (int)(skillEfData[id, 9] * 0.5f - resistRate + 30);
					}
					else
					{
						rate	= skillEfData[id, 9];
					}
					if(rate > UnityEngine.Random.Range(0, 100))
					{
						// Any landed state means the action is not shown as a miss.
						ret			= false;
						int State	= GetHitState(len, skillEfData[id, 5]);
						// The element states 17 and 18 take the bit for element column 5 and OR it
						// in; the other states take their starting value from GetHitState.
						if(len == 17 || len == 18)
						{
							checkST[(skillEfData[id, 1]!=0)? playerType : _type][len] |= State;
						}
						else
						{
							checkST[(skillEfData[id, 1]!=0)? playerType : _type][len] = State;
						}
					}
					if(skillEfData[id, 8] < 19)		break;
				}
			}

			// Column 12: 10 means none, 0–4 stage a +3 buff on that stat, 11 buffs all five, 5–9
			// stage a -3 debuff on stat (value - 5), and 12 debuffs all five.
			if(skillEfData[id, 12] != BT_COUNT_NOW_AC)
			{
				int len = skillEfData[id, 12];
				int tlen = 0;
				if(len < 5 || len == BT_COUNT_USE_SK)
				{
					while(true)
					{
						if(skillEfData[id, 12] == BT_COUNT_USE_SK)
						{
							len		= tlen;
							if(len >= 5)	break;
							tlen++;
						}

						if(skillEfData[id, 1] == 0)
						{
							checkBF[_type][len] = 3;
						}
						else
						{
							checkBF[playerType][len] = 3;
						}

						if(skillEfData[id, 12] != BT_COUNT_USE_SK)
							break;
					}
				}
				else if(len < BT_COUNT_NOW_AC || len == 12)
				{
					while(true)
					{
						if(skillEfData[id, 12] == 12)
						{
							len		= 5 + tlen;
							if(len >= BT_COUNT_NOW_AC)	break;
							tlen++;
						}

						if(skillEfData[id, 1] == 0)
						{
							checkBF[_type][len - 5] = -3;
						}
						else
						{
							checkBF[playerType][len - 5] = -3;
						}

						if(skillEfData[id, 12] != 12)
							break;
					}
				}
			}

			// Column 13 uses the same coding as column 8, but stages -99999 to remove the state,
			// and only for states currently active.
			if(skillEfData[id, 13] != 19)
			{
				// VAL29~33でランダムするので注意.
				int len = skillEfData[id, 13];
				int tlen = 0;
				while(true)
				{
					if(skillEfData[id, 13] == 20)
					{
						len		= tlen;
						if(len >= BT_COUNT_NOW_AC)	break;
					}
					if(skillEfData[id, 13] == 21)
					{
						len		= BT_COUNT_NOW_AC + tlen;
						if(len >= 19)	break;
					}
					tlen++;
					if(skillEfData[id, 1] == 0)
					{
						if(btST[_type][len] != 0)
						{
							checkST[_type][len] = -99999;
						}
					}
					else
					{
						if(btST[playerType][len] != 0)
						{
							checkST[playerType][len] = -99999;
						}
					}
					if(skillEfData[id, 13] < 19)		break;
				}
			}

			// Skill reset-time column 10 below 10 sets a single slot. Value 20 with a nonzero
			// amount walks slots 0–9.
			if(skillEfData[id, 10] < BT_COUNT_NOW_AC || skillEfData[id, 10] == 20)
			{
				if(skillEfData[id, 11] != 0)
				{
					int len	= skillEfData[id, 10];
					int tlen = 0;
					while(true)
					{
						if(skillEfData[id, 10] == 20)
						{
							len		= tlen;
							if(len >= BT_COUNT_NOW_AC)	break;
							tlen++;
						}
						// The staged amount is later added to btSK_RS, not assigned, by
						// UpdateBattleDataTurnSave.
						if(skillEfData[id, 1] == 0)
						{
							checkSK_RS[_type][len] = skillEfData[id, 11];
						}
						else
						{
							checkSK_RS[playerType][len] = skillEfData[id, 11];
						}
						if(skillEfData[id, 10] < 19)		break;
					}
				}
			}

			// 特殊効果.
			if(skillEfData[id, 14] != 0)
			{
				int val	= skillEfData[id, 14];
				switch(val)
				{
					case 1:
					{
						// 盗む.
						bool isSteal	= false;
						int itemID		= -1;
						int count		= -1;
						// The first steal item is tried while it is still present and is cleared
						// once taken. The second is tried only after that and is not cleared, so
						// it can be taken again. Rates are compared against a 0–99 roll.
						if(TableStealID_0 != -1)
						{
							if(UnityEngine.Random.Range(0, 100) < TableStealRate_0)
							{
								isSteal	= true;
								itemID	= TableStealID_0;
								count	= TableStealCount_0;
								TableStealID_0	= -1;
							}
						}
						else if(TableStealID_1 != -1)
						{
							if(UnityEngine.Random.Range(0, 100) < TableStealRate_1)
							{
								isSteal	= true;
								itemID	= TableStealID_1;
								count	= TableStealCount_1;
							}
						}
						SingletonMonoBehaviour<SceneManager>.Instance.GetScene<BattleScene>(UserScene.eSceneKind.Battle).SetSteal(isSteal, itemID, count);
						if(itemID != -1)				AddItem(itemID, count);
						break;
					}
					case 2:
					{
						// ターンスキップ.
						SingletonMonoBehaviour<SceneManager>.Instance.GetScene<BattleScene>(UserScene.eSceneKind.Battle).SetTurnSkip();
						break;
					}
				}
			}

			// Any effect with content beyond a state roll clears the miss flag. A skill made only
			// of state rolls that all fail therefore shows a miss on the opponent.
			if(ret == true)
			if(!IsCheckSkillMiss(id))
			ret = false;
		}
		if(ret)
		{
			// ここで空振り.
			SetMiss(playerType);
		}
		return true;
	}

	private bool IsCheckSkillMiss(int _id)
	{
		// True only when the effect has no power, no self-damage, no state clear, no reset time,
		// no special and no buff, but does have a state to inflict, so its outcome rests on that
		// roll.
		if(skillEfData[_id, 4] > 0)
			return false;
		if(skillEfData[_id, 15] != 0)
			return false;
		if(skillEfData[_id, 13] != 19)
			return false;
		if(skillEfData[_id, 10] < BT_COUNT_NOW_AC || skillEfData[_id, 10] == 20)
		{
			if( skillEfData[_id, 11] != 0 )
				return false;
		}
		if(skillEfData[_id, 14] != 0)
			return false;
		if(skillEfData[_id, 12] != BT_COUNT_NOW_AC)
			return false;
		if(skillEfData[_id, 8] == 19)
			return false;
		return true;
	}

	private void SetMiss(int _type)
	{
		// Shows the miss marker on the given side in the battle scene, which must exist.
		SingletonMonoBehaviour<SceneManager>.Instance.GetScene<BattleScene>(UserScene.eSceneKind.Battle).SetMissShow(_type);
	}

	// false＝　耐性がない. true = 耐性がある.
	private bool IsCheckElement(int _type, int _element)
	{
		// Element 22 always matches and 21 never does; any other element matches only when its bit
		// is set in btAB column 7.
		if(_element == 22)
		{
			return true;
		}
		if(_element == 21)
		{
			return false;
		}
		if(btAB[_type][7] <= 0)
		{
			return false;
		}
		if( (btAB[_type][7] & ( 1 << _element ) ) > 0)
		{
			return true;
		}
		return false;
	}

	// 全体攻撃の耐性、無視
	private float CalcElementCorrect(int _type, int _element)
	{
		// State 18 nullifies the element (returning 0 and recording the bit for UpdateState);
		// state 17 halves it. Element 22 bypasses both and element 21 skips the checks.
		int bit		= 1 << _element;
		bool IsAllEL	= (_element == 22)? true:false;
		if(_element != 21)
		{
			if( ( btST[_type][18] & bit ) > 0 && !IsAllEL )
			{
				elementInvalidBit[_type]	|= bit;
				return 0;
			}
			if( ( btST[_type][17] & bit ) > 0 && !IsAllEL )
			{
				return 0.5f;
			}
		}
		return 1;
	}

	public string GetStateName(int _state)
	{
		// State ids here are the btST indices used throughout; 17 and 18 are the element bitmask
		// states.
		switch(_state)
		{
			case   0:		return "毒";
			case   1:		return "やけど";
			case   2:		return "猛毒";	// case1と同じ扱い.
			case   3:		return "転倒";
			case   4:		return "麻痺";
			case   5:		return "睡眠";
			case   6:		return "凍結";
			case   7:		return "沈黙";
			case   8:		return "弱化";
			case   9:		return "呪い";	// case1と同じ扱い.
			case  10:		return "リジェネ";
			case  11:		return "幻影";
			case  12:		return "激昂";
			case  13:		return "集中";
			case  14:		return "状態バリア";
			case  15:		return "バリア";
			case  16:		return "バイキルト";

			case  17:		return "属性耐性";
			case  18:		return "属性無効";
		}
		return string.Empty;
	}

	public string GetElementName(int _element)
	{
		// Element ids here are the bit positions used in btAB column 7 and btST columns 17 and 18;
		// 21 has no name.
		switch(_element)
		{
			case  0:		return "獣";
			case  1:		return "植物";
			case  2:		return "アンデッド";
			case  3:		return "昆虫";
			case  4:		return "ゴースト";
			case  5:		return "人";
			case  6:		return "水辺";
			case  7: 		return "ゼリー";
			case  8:		return "鳥獣";
			case  9:		return "蛇";
			case  10:		return "ドラゴン";
			case  11:		return "火";
			case  12:		return "水";
			case  13:		return "氷";
			case  14:		return "雷";
			case  15:		return "土";
			case  16:		return "風";
			case  17:		return "光";
			case  18:		return "闇";
			case  19:		return "癒し";
			case  20:		return "物理";
			case  22:		return "全ての";
		}
		return string.Empty;
	}

	private int GetStateResistRate(int _type, int _state)
	{
		// Only states 0–9 have resistance; 10 and up always give 0.
		if(_state < BT_COUNT_NOW_AC)
		{
			// An active state barrier (14) blocks the state and stages its own removal, so it is
			// spent on the first blocked attempt.
			if(btST[_type][14] > 0)
			{
				checkST[_type][14]	= -99999;
				return 99999;
			}
			if(btST[_type][_state] > 0)
			{
				return 99999;
			}
			// A state already present blocks itself, and states 0, 1, 2 and 9, like 3, 4, 5 and 6,
			// block the others of their group.
			switch(_state)
			{
				case 0:	case 1:	case 2:	case 9:
					if(btST[_type][0] > 0 || btST[_type][1] > 0  || btST[_type][2] > 0  || btST[_type][9] > 0)
					{
						return 99999;
					}
					break;
				case 3:	case 4:	case 5:	case 6:
					if(btST[_type][3] > 0 || btST[_type][4] > 0 || btST[_type][5] > 0 || btST[_type][6] > 0)
					{
						return 99999;
					}
					break;
			}
			// (btAB resistance + resistance bonus) × 0.8, truncated: 30 + 10 gives 32.
			return (int)((btAB[_type][(9 + _state)] + btSK_RS[_type][_state]) * 0.8f);
		}
		return 0;
	}

	// 当たる状態変数に変換する.
	public int GetHitState(int _state, int _value)
	{
		// Starting value staged for a landed state; for 17 and 18 the result is the bit for
		// element _value instead of a counter.
		switch(_state)
		{
			case 2:		case 9:	// 猛毒・呪い
		        return 1;
			case 0:					// 毒
		        return 3;
			case 1:					// やけど.
		        return 3;
			case 10:				// リジェネ
		        return 4;
			case 14:				// 状態バリア
		        return 3;
			case 3:				 	// 転倒
		        return 1;
			case 4:				 	// 麻痺
		        return 2;
			case 5:				 	// 睡眠
		        return 2;
			case 6:				 	// 凍結
		        return 1;
			case 7:				 	// 沈黙
		        return 3;
			case 8:				 	// 弱化
		        return 3;
			case 11:				// 幻影
			case 12:			 	// 激昂
			case 13:			 	// 集中
			case 15:			 	// バリア
			case 16:				// バイキルト
		        return 1;
		    
			case 17: case 18:
		        return(1 << _value);
		}
		return 1;
	}

	public bool IsCheckPlayerUseSkill(int _playerID, ref bool _isNew)
	{
		int id;
		bool ret	= false;
		// Evaluates every slot, which refreshes its BT_SK_USE flag, and returns true when any slot
		// is usable.
		for(int skCount = 0; skCount < BT_COUNT_NOW_AC; skCount++)
		{
			id			= btSK_PL[_playerID, skCount, BT_SK_ID];
			if(id < 0)	continue;
			// スキルの条件をクリアしていれば、その時点で文字を被せて行く.
			if( IsCheckSkillData(BT_ST_PLAYER, _playerID, id) )
			{
				ret	= true;
			}
		}
		for(int i = 0; i < BT_COUNT_NOW_AC; i++)
		{
			// _isNew becomes true when a slot is usable now but was not at the previous call; it
			// is only ever set to true.
			bool spCheck = btSK_PL[_playerID, i, BT_SK_USE] == 1;
			if( spCheck && spCheck != btSK_PL_prev[_playerID, i] )
			{
				_isNew = true;
			}
			btSK_PL_prev[_playerID, i] = spCheck;
		}
		return ret;
	}

	public bool IsCheckEnemyUseSkill(int _count)
	{
		// Evaluates the enemy action slot's skill and stores its usable flag.
		if( IsCheckSkillData(BT_ST_ENEMY, -1, btSK_EN[_count, BT_SK_ID]) )
		{
			return true;
		}
		return false;
	}

	public bool IsCheckSkillData(int _type, int _playerID, int _skID)
	{
		// Finds the flag row from skillData column 8 and the skill's slot, and stores 1 or 0 in
		// that slot's BT_SK_USE field.
		int id	= skillData[_skID,8];
		int BTId = GetBattleSkillDataID(_type, _playerID, _skID);
		bool ret = IsCheckSkillData(_type, _playerID, _skID, id, BTId);
		int res	= 0;
		if(ret)	res = 1;
		if(_type == BT_ST_PLAYER)
			btSK_PL[_playerID, BTId, BT_SK_USE]	= res;
		else
			btSK_EN[BTId, BT_SK_USE]	= res;
		return ret;
	}

	private bool IsCheckSkillData(int _type, int _playerID, int _skID, int _skFlgID, int _btID)
	{
		int count;
		// Mode 1 blocks once the use count reaches the limit in column 8; mode 2 blocks while the
		// cooldown is above 0.
		if(skillFlagData[_skFlgID, 7] == 1)
		{
            if(_type == BT_ST_PLAYER)
			{
				count = this.btSK_PL[_playerID, _btID, BT_SK_CO];
			}
			else
			{
				count = this.btSK_EN[_btID, BT_SK_CO];
			}

			if(skillFlagData[_skFlgID, 8] <= count)
			{
                return false;
			}
		}
		if(skillFlagData[_skFlgID, 7] == 2)
		{
            if(_type == BT_ST_PLAYER)
			{
                if(this.btSK_PL[_playerID, _btID, BT_SK_CT] > 0)
                    return false;
			}
			else
			{
                if(this.btSK_EN[_btID, BT_SK_CT] > 0)
                    return false;
            }
        }
        
		int addCount	= 0;
		bool isCountReset		= false;
		bool nextCount	= true;
		// For flag rows with reset enabled, count-based conditions (kinds 1–8) are measured since
		// the last use. Example: 7 attacks with a snapshot of 5 compares 2 against the target.
		// Kinds 20–23, 26 and 27 instead treat the live value as reset when the snapshot is
		// positive.
		if(isSkillFlag[_skFlgID,0])
		{
			addCount	= GetSkillUseResetCount_Count(_playerID, _skID);
			if(addCount >= 0)
			{
				nextCount	= false;
				addCount	= -addCount;
			}
			if(nextCount)
			{
				addCount	= GetSkillUseResetCount_Reset(_playerID, _skID);
				if(addCount > 0)
				{
					isCountReset = true;
				}
				addCount	= 0;
			}
		}
		bool ret	=  IsCheckGameData(_type, skillFlagData[_skFlgID, 1], skillFlagData[_skFlgID, 2], skillFlagData[_skFlgID, 3], skillFlagData[_skFlgID, 4], skillFlagData[_skFlgID, 5], skillFlagData[_skFlgID, 6], true, addCount, isCountReset);
		// Mode 3: a passing check arms BT_SK_USE_TURN with column 8, and while that count is above
		// 0 the skill stays usable even after the condition fails.
		if(skillFlagData[_skFlgID, 7] == 3)
		{
            if(ret)
            {
                if(_type == BT_ST_PLAYER)
                {
                    this.btSK_PL[_playerID, _btID, BT_SK_USE_TURN] = this.skillFlagData[_skFlgID, 8];
                }
                else
                {
                    this.btSK_EN[_btID, BT_SK_USE_TURN] = this.skillFlagData[_skFlgID, 8];
                }
            }
            else
            {
                if(_type == BT_ST_PLAYER)
                {
                    if(this.btSK_PL[_playerID, _btID, BT_SK_USE_TURN] <= 0)
                    {
                        return false;
                    }
				}
                else
                {
                    if(this.btSK_EN[_btID, BT_SK_USE_TURN] <= 0)
                    {
                        return false;
                    }
                }
                return true;
			}
		}
		return ret;
	}
	// _A当地はどっち
	public bool IsCheckGameData(int _type, int _aTarget, int _a, int _aNum, int _bType, int _b, int _c, bool _isBattle = true, int _addCount = 0, bool _isCountReset = false)
	{
		// Returns true at once for target 2, kind 0, comparison type 0 or comparator 6. Target 1
		// reads the opponent's row, any other target this side's.
		if(_aTarget == 2 || _a == 0 || _bType == 0 || _c == 6)		return true;

		int BattleType	= _type;
		if(_aTarget == 1)
		{
			BattleType	= GetEnemyType(_type);
		}

		int left = -1;
		int right = -1;
		switch(_a)
		{
			case  1:		// 攻撃したカウント.
			case  2:		// 防御したカウント.
			case  3:		// 会心したカウント.
			case  4:		// コンボカウント.
			case  5:		// 回避成功カウント.
			case  6:		// 使用したスキルカウント.
			case  7:		// 使用したアイテムカウント.
			case  8:		// ターン数.
			case 10:		// 最大HP.
			case 11:		// ちから.
			case 12:		// れんぞくになりやすさ.
			case 13:		// よけづらさ.
			case 14:		// かいしんのつよさ.
			case 15:		// カッコ良さ.
			case 16:		// 可愛さ.
			case 23:		// テンプレートを決めるカウント数.
			case 24:		// 使用したしょうの道具名ナンバー
			case 25:		// 持ってる道具名ナンバー
			case 26:		// 使用したアイテムのカウント.
			case 27:		// 使用したスキルのカウント.
			case 29:		// おかねの枚数
			case 31:		// ヒロポイント
			{
				switch(_a)
				{
					case  1:		left = btCount[BattleType][BT_COUNT_AT];	break;
					case  2:		left = btCount[BattleType][BT_COUNT_DF];	break;
					case  3:		left = btCount[BattleType][BT_COUNT_CR];	break;
					case  4:		left = btCount[BattleType][BT_COUNT_CO];	break;
					case  5:		left = btCount[BattleType][BT_COUNT_AV];	break;
					case  6:		left = btCount[BattleType][BT_COUNT_SK];	break;
					case  7:		left = btCount[BattleType][BT_COUNT_IT];	break;
					case  8:		left = btCount[BattleType][BT_COUNT_TURN];	break;
					// Kinds 10–16 read btAB columns 1, 2, 3, 4, 5, 6 and 8 in that order, with the
					// BT_SK_* constants used as plain column numbers.
					case 10:		left = btAB[BattleType][BT_SK_CO];	break;
					case 11:		left = btAB[BattleType][BT_SK_USE];	break;
					case 12:		left = btAB[BattleType][BT_SK_CT];	break;
					case 13:		left = btAB[BattleType][BT_SK_USE_TURN];	break;
					case 14:		left = btAB[BattleType][5];	break;
					case 15:		left = btAB[BattleType][6];	break;
					case 16:		left = btAB[BattleType][8];	break;
					case 23:		left = btCount[BattleType][BT_COUNT_NOW_AC];
									if(_isCountReset)	left = 0;
									break;
					case 26:		left = btCount[BattleType][BT_COUNT_USE_IT];
									if(_isCountReset)	left = -1;
									// Kinds 26 and 27 compare against _aNum instead of _b, and a
									// reset makes the left side -1.
									_b = _aNum;
									break;
					case 27:		left = btCount[BattleType][BT_COUNT_USE_SK];
									if(_isCountReset)	left = -1;
									_b = _aNum;
									break;
					case 29:		left = UserGold;	break;
					case 24:		left = UserSelectItem;	break;
					case 25:		left = GetItem(_aNum);	break;
					case 31:		left = HeroPoint;	break;
				}
				right	= _b;
				break;
			}
			case 9:		// HP
			{
				if(_isBattle)
				{
					left = btAB[BattleType][BT_SK_ID];
					right = btAB[BattleType][BT_SK_CO];
				}
				else
				{
					left = GetPartyHP();
					right = GetPartyMaxHP();
				}
				// HP can be compared as an absolute value (type 1) or as a percent of max HP (type
				// 2): 60 of 200 HP with type 2 and 50 compares 60 against 100.
				switch(_bType)
				{
					case 0: break;
					case 1:
						right	= _b;
						break;
					case 2:
						right	= (int)(right * (_b / 100.0f));
						break;
				}
				break;
			}
			// 属性関係
			case 17:
			{
				// Values 27 and up map to element ids (value - 27), except 48, which maps to
				// element 22.
				int val	= _b - 27;
				if(_b == 48)	val = 22;
				if( IsCheckElement(BattleType, val) )
				{
					left = 1;
					right = 1;
				}
				else
				{
					left = 0;
					right = 1;
				}
				break;
			}

			case 18:
			{
				// Values map to state id (value - 8); 25 tests any of states 0–9 and 26 any of
				// 10–16.
				int eCount	= _b - 8;
				int tCount	= 0;
				while(true)
				{
					if(_b == 25)
					{
						eCount			= tCount;
						if(eCount >= BT_COUNT_NOW_AC)	break;
					}
					else if(_b == 26)
					{
						eCount		= BT_COUNT_NOW_AC + tCount;
						if(eCount >= 17)	break;
					}
					tCount++;
					if(btST[BattleType][eCount] != 0)
					{
						left = 1;
						right = 1;
						break;
					}
					else
					{
						left = 0;
						right = 1;
					}
					if(_b != 25 && _b != 26)	break;
				}
				break;
			}
			// ステータス変化で揃えていけ.
			case 19:
			{
				// Values 49–53 test for a positive entry on buff slots 0–4 and 55–59 for a
				// negative one; 54 and 60 test all five.
				int eCount	= _b - 49;
				int tCount	= 0;
				bool Bad	= true;
				if(_b > 54)
				{
					eCount	= _b - 55;
					Bad		= false;
				}
				while(true)
				{
					if(_b == 54 || _b == 60)
					{
						eCount			= tCount;
						if(eCount >= 5)	break;
					}
					tCount++;
					if(Bad)
					{
						if(btBF[BattleType][eCount] > 0)
						{
							left = 1;
							right = 1;
							break;
						}
						else
						{
							left = 0;
							right = 1;
						}
					}
					else
					{
						if(btBF[BattleType][eCount] < 0)
						{
							left = 1;
							right = 1;
							break;
						}
						else
						{
							left = 0;
							right = 1;
						}
					}
					if(_b != 54 && _b != 60)	break;
				}
				break;
			}
			// 勝利時のみのカウント.
			case 20:		// よけカウント.
			case 21:		// クリティカルカウント.
			case 22:		// 連続カウント.
			{
				switch(_a)
				{
					case  20:	left = btCount[BattleType][BT_COUNT_NOW_AV];		break;
					case  21:	left = btCount[BattleType][BT_COUNT_NOW_CR];		break;
					case  22:	left = btCount[BattleType][BT_COUNT_NOW_CO];		break;
				}
				// Kinds 20–22 compare the current-action flag with 1 when _b is 1 and with 0
				// otherwise.
				if(_b == 1)
				{
					right = 1;
				}
				else
				{
					right = 0;
				}
				if(_isCountReset)	left = 0;
				break;
			}
			case 28:		// パッド入力.
			{
				FieldScene scene	= SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
				left	= scene.PadCtrl.GetPadEventAction();
				right	= _b;
				break;
			}
		}

		// _addCount shifts only the left side; an unknown comparator returns true.
		left += _addCount;
		switch(_c)
		{
			case 0: return (left == right);			// _A is _B
			case 1: return (left != right);		// _A isN't _B
			case 2: return (left >= right);		// _A ≧ _B
			case 3: return (left <= right);		// _A ≦ _B
			case 4: return (left > right);		// _A > _B
			case 5: return (left < right);		// _A < _B
		}
		return true;
	}

	public void GetSkilFlagCount(int _id, ref int _now, ref int _max)
	{
		// For count kinds 1–8, reports the current counter of the side in column 1 (1 gives the
		// enemy row) and the target in column 5; any other kind reports -1 for both.
		int act	= skillFlagData[_id,2];
		switch(act)
		{
			case  1:
			case  2:
			case  3:
			case  4:
			case  5:
			case  6:
			case  7:
			case  8:
			{
				int len	= 0;
				if(skillFlagData[_id,1] == 1)
				{
					len = 1;
				}
				switch(skillFlagData[_id,2])
				{
					case  1:		_now = btCount[len][BT_COUNT_AT];	break;
					case  2:		_now = btCount[len][BT_COUNT_DF];	break;
					case  3:		_now = btCount[len][BT_COUNT_CR];	break;
					case  4:		_now = btCount[len][BT_COUNT_CO];	break;
					case  5:		_now = btCount[len][BT_COUNT_AV];	break;
					case  6:		_now = btCount[len][BT_COUNT_SK];	break;
					case  7:		_now = btCount[len][BT_COUNT_IT];	break;
					case  8:		_now = btCount[len][BT_COUNT_TURN];	break;
				}
				_max = skillFlagData[_id,5];
				break;
			}
			default:
				_now = -1;
				_max = -1;
				break;
		}
		return;
	}

	public void ResetBattleCountData(int _type)
	{
		// Avoidance is recorded on the defender, so it is cleared on the opposite row. -1 in the
		// use fields means nothing used yet, and the item field exists only on the player row.
		btCount[GetEnemyType(_type)][BT_COUNT_NOW_AV] = 0;
		btCount[_type][BT_COUNT_NOW_CR] = 0;
		btCount[_type][BT_COUNT_NOW_CO] = 0;
		btCount[_type][BT_COUNT_NOW_AC] = 0;
		btCount[_type][BT_COUNT_USE_SK] = -1;
		if(_type == 0)
		btCount[_type][BT_COUNT_USE_IT] = -1;
	}

	public int GetBattleSkillDataID(int _type, int _playerID, int _skID)
	{
		// Returns the slot holding _skID on that side, or -1 when none does.
		if(_type == BT_ST_PLAYER)
		{
			for(int i = 0; i < BT_COUNT_NOW_AC; i++)
			{
				if(_skID == btSK_PL[_playerID, i, BT_SK_ID])
				{
					return i;
				}
			}
		}
		else
		{
			for(int i = 0; i < BT_SK_EN_COUNT; i++)
			{
				if(_skID == btSK_EN[i, BT_SK_ID])
				{
					return i;
				}
			}
		}
		return -1;
	}

	public void UpdateBattleSkillData(int _type, int _charID, int _skID)
	{
		// After a use, mode 1 counts the use and mode 2 starts the cooldown from column 8.
		int btFlagID	= skillData[_skID,8];
		int BTId = GetBattleSkillDataID(_type, _charID, _skID);
		if(skillFlagData[btFlagID, 7] == 1)
		{
			if(_type == BT_ST_PLAYER)
			{
				btSK_PL[_charID, BTId, BT_SK_CO]++;
			}
			else
			{
				btSK_EN[BTId, BT_SK_CO]++;
			}
		}
		if(skillFlagData[btFlagID, 7] == 2)
		{
			if(_type == BT_ST_PLAYER)
			{
                btSK_PL[_charID, BTId, BT_SK_CT] = skillFlagData[btFlagID, 8];
			}
			else
			{
                btSK_EN[BTId, BT_SK_CT] = skillFlagData[btFlagID, 8];
			}
		}
	}

	public void UpdateBattleSkillDataCT(int _type)
	{
		// Cooldowns tick down by one per call and stop at 0.
		if(_type == BT_ST_PLAYER)
		{
			for(int i = 0; i < 4; i++)
			{
				for(int s = 0; s < BT_COUNT_NOW_AC; s++)
				{
					if(btSK_PL[i, s, BT_SK_CT] > 0)
					btSK_PL[i, s, BT_SK_CT]--;
				}
			}
		}
		else
		{
			for(int i = 0; i < BT_SK_EN_COUNT; i++)
			{
                if(btSK_EN[i, BT_SK_CT] > 0)
                btSK_EN[i, BT_SK_CT]--;
			}
		}
	}

	public void UpdateBattleSkillDataUseTurn(int _type)
	{
		// Hold turns tick down by one per call and stop at 0.
		if(_type == BT_ST_PLAYER)
		{
			for(int i = 0; i < 4; i++)
			{
				for(int s = 0; s < BT_COUNT_NOW_AC; s++)
				{
					if(btSK_PL[i, s, BT_SK_USE_TURN] > 0)
					btSK_PL[i, s, BT_SK_USE_TURN]--;
				}
			}
		}
		else
		{
			for(int i = 0; i < BT_SK_EN_COUNT; i++)
			{
                if(btSK_EN[i, BT_SK_USE_TURN] > 0)
                btSK_EN[i, BT_SK_USE_TURN]--;
			}
		}
	}

	private int GetSkillUseResetCount_Count(int _playerID, int _skID)
	{
		// Returns the stored reset snapshot for count kinds 1–8, or -1 when the skill has no slot
		// or the kind differs.
		int btFlagID		= skillData[_skID, 8];
		int btMax			= btSK_PL.GetLength(1);
		int btsID			= -1;
		for(int i = 0; i < btMax; i++)
		{
			if(btSK_PL[_playerID, i, BT_SK_ID] == _skID)
			{
				btsID	= i;
				break;
			}
		}
		if(btsID == -1)	return -1;
		switch(skillFlagData[btFlagID,2])
		{
			case  1:
			case  2:
			case  3:
			case  4:
			case  5:
			case  6:
			case  7:
			case  8:
			{
				return btSK_PL[_playerID, btsID, BT_SK_RESET_COUNT];
			}
		}
		return -1;
	}

	private int GetSkillUseResetCount_Reset(int _playerID, int _skID)
	{
		// Returns the stored reset snapshot for kinds 20–23, 26 and 27, otherwise 0.
		int btFlagID		= skillData[_skID, 8];
		int btMax			= btSK_PL.GetLength(1);
			int btsID		= -1;
		for(int i = 0; i < btMax; i++)
		{
			if(btSK_PL[_playerID, i, BT_SK_ID] == _skID)
			{
				btsID	= i;
				break;
			}
		}
		if(btsID == -1)	return 0;
		switch(skillFlagData[btFlagID,2])
		{
			case  20:
			case  21:
			case  22:
			case  23:
			case  26:
			case  27:
				return btSK_PL[_playerID, btsID, BT_SK_RESET_COUNT];
		}
		return 0;
	}

	public void SkillUseCheckReset(int _playerID, int _skID)
	{
		// For flag rows with reset enabled, stores the snapshot that the two getters read. Kinds
		// 1–8 copy the player's current counter, kinds 20–23 store 1 when that flag is currently
		// set, and any other kind stores nothing. It always reads the player row.
		int btFlagID		= skillData[_skID, 8];
		if(!isSkillFlag[btFlagID,0])	return;
		int btMax			= btSK_PL.GetLength(1);
		int btsID			= -1;
		for(int i = 0; i < btMax; i++)
		{
			if(btSK_PL[_playerID, i, BT_SK_ID] == _skID)
			{
				btsID	= i;
				break;
			}
		}
		if(btsID == -1)	return;
		int target			= -1;
		switch(skillFlagData[btFlagID,2])
		{
			case  1:
			case  2:
			case  3:
			case  4:
			case  5:
			case  6:
			case  7:
			case  8:
			{
				switch(skillFlagData[btFlagID,2])
				{
					case  1:	target = BT_COUNT_AT;	break;
					case  2:	target = BT_COUNT_DF;	break;
					case  3:	target = BT_COUNT_CR;	break;
					case  4:	target = BT_COUNT_CO;	break;
					case  5:	target = BT_COUNT_AV;	break;
					case  6:	target = BT_COUNT_SK;	break;
					case  7:	target = BT_COUNT_IT;	break;
					case  8:	target = BT_COUNT_TURN;	break;
				}
				if(target == -1)	break;
				btSK_PL[_playerID,btsID, BT_SK_RESET_COUNT]	= btCount[0][target];
				break;
			}
			case  20:
			case  21:
			case  22:
			case  23:
			{
				switch(skillFlagData[btFlagID,2])
				{
					case  20:	target = BT_COUNT_NOW_AV;	break;
					case  21:	target = BT_COUNT_NOW_CR;	break;
					case  22:	target = BT_COUNT_NOW_CO;	break;
					case  23:	target = BT_COUNT_NOW_AC;	break;
				}
				if(target == -1)	break;
				if(btCount[0][target] == 0)	break;
				btSK_PL[_playerID, btsID, BT_SK_RESET_COUNT] = 1;
				break;
			}
			case  26:
			case  27:
				return;
			case  24:		// 選んだアイテム
				break;
			case  25:		// 持っているアイテム
				break;
		}
	}

	public int GetEXP(int _level)
	{
		// Level 1 reads entry 0; a level beyond the table returns -1, and level 0 or below indexes
		// -1 and throws.
		int id	= _level - 1;
		if(id >= expData.Length)
		{
			return -1;
		}
		return expData[id];
	}

	public void SetTableData(EncountTable.TableData _table)
	{
		// Copies one encounter. The steal item is kept in TableStealID_Save so a retried battle
		// can restore it, and the enemy and action arrays are rebuilt each time.
		TablePattrn		= _table.Pattrn;
		TableElement	= _table.Element;
		TableEnemyID	= null;
		TableAction		= null;
		TableSkill		= null;
		TableUser		= null;
		TableScale		= _table.Scale;				// 敵の大きさが異なるモノがいる敵のグループ.
		TableDraw		= _table.DrawPattrn;
		TableBG			= _table.BackGroundID;
		TableBGM		= _table.BgmID;
		TableSE			= _table.SeID;
		IsTableBoss		= _table.IsBoss;
		TableFileName	= _table.FileName;
		TableEvName		= _table.EvName;
		TableStealID_0		= _table.StealItemID_0;
		TableStealID_Save	= TableStealID_0;
		TableStealID_1		= _table.StealItemID_1;
		TableStealCount_0	= _table.StealItemCount_0;
		TableStealCount_1	= _table.StealItemCount_1;
		TableStealRate_0	= _table.StealItemRate_0;
		TableStealRate_1	= _table.StealItemRate_1;

		int len = _table.EnemyID.Count;
		TableEnemyID		= new int[len];
		for(int i = 0; i < len; i++)
		{
			TableEnemyID[i]	= _table.EnemyID[i];
		}
		// Always five action slots, so the table's action, skill and user lists need at least five
		// entries.
		len = 5;
		TableAction		= new int[len];
		TableSkill		= new int[len];
		TableUser		= new int[len];
		for(int i = 0; i < len; i++)
		{
			TableAction[i]	= _table.EnemyAction[i];
			TableSkill[i]	= _table.EnemySkillID[i];
			TableUser[i]	= _table.EnemySkillUse[i];
		}
	}

	public int GetResultGold()
	{
		// Sum of enemyData column 18 over the encounter's enemies.
		int gold	= 0;
		int count	= this.TableEnemyID.Length;
		for(int i = 0; i < count; i++)
		{
			gold	+= enemyData[ this.TableEnemyID[i], 18];
		}
		return gold;
	}

	public int GetResultEXP()
	{
		// Sum of enemyData column 19 over the encounter's enemies.
		int exp		= 0;
		int count	= this.TableEnemyID.Length;
		for(int i = 0; i < count; i++)
		{
			exp	+= enemyData[ this.TableEnemyID[i], 19];
		}
		return exp;
	}

	public void GetResultItem(ref string _name, ref string _num)
	{
		int id;
		int item;
		int probability;
		int count;
		List<int> ItemID		= new List<int>();
		List<int> ItemCount		= new List<int>();
		int max		= this.TableEnemyID.Length;
		// Each enemy rolls its own drop; equal items are merged into one line and every drop is
		// added to dataItem at once. Two enemies each dropping one of the same item give a single
		// line with ×2.
		for(int i = 0; i < max; i++)
		{
			id		= this.TableEnemyID[i];
			item	= enemyData[id,20];
			count	= enemyData[id,21];
			probability	= enemyData[id,22];
			if(item < 0)		continue;
			if(count <= 0)		continue;
			if(probability <= 0)	continue;
			if(UnityEngine.Random.Range(0, 100) < probability)
			{
				if( !ItemID.Contains(item) )
				{
					ItemID.Add(item);
					ItemCount.Add(count);
				}
				else
				{
					ItemCount[ ItemID.IndexOf(item) ]	+= count;
				}
				AddItem(item, count);
			}
		}
		// ここでアイテムそれぞれで文字生成いる.
		bool nameFirst	= string.IsNullOrEmpty(_name);
		bool countFirst	= string.IsNullOrEmpty(_num);
		max				= ItemID.Count;
		for(int i = 0; i < max; i++)
		{
			if(!nameFirst)
			{
				_name	+= "\n";
			}
			else
			{
				nameFirst	= false;
			}
			_name		+= itemStr[ ItemID[i] ,0];

			if(!countFirst)
			{
				_num	+= "\n";
			}
			else
			{
				countFirst	= false;
			}
			_num		+= "×" + ItemCount[i].ToString();
		}
	}

	public void GetResultItemEvent(int _count, int[] _id, int[] _len, ref string _name, ref string _num)
	{
		// Same text building for a fixed list, also adding each item to dataItem.
		bool nameFirst	= string.IsNullOrEmpty(_name);
		bool countFirst	= string.IsNullOrEmpty(_num);
		for(int i = 0; i < _count; i++)
		{
			if(!nameFirst)
			{
				_name	+= "\n";
			}
			else
			{
				nameFirst	= false;
			}
			_name		+= itemStr[ _id[i] ,0];

			if(!countFirst)
			{
				_num	+= "\n";
			}
			else
			{
				countFirst	= false;
			}
			_num		+= "×" + _len[i];
			AddItem(_id[i], _len[i]);
		}
	}

	public int GetEnemyTableID()
	{
		// Uniform pick from the encounter's enemy list; Random.Range with ints excludes len.
		int len = this.TableEnemyID.Length;
		return this.TableEnemyID[ UnityEngine.Random.Range(0, len) ];
	}
	public int GetEnemyTableLength()
	{
		return this.TableEnemyID.Length;
	}

	public void SetBattlePartyLength()
	{
		// Counts party slots holding an id of 0 or more.
		int count	= 0;
		for(int i = 0; i < 4; i++)
		{
			if(dataParty[i] >= 0)
			{
				count++;
			}
		}
		BattlePartyLength = count;
	}

	public int GetBattlePartyLength()
	{
		return BattlePartyLength;
	}

	public int GetNowChapter()
	{
		UserLibrary.GEvent eventMane	= SingletonMonoBehaviour<UserLibrary.GEvent>.Instance;
		// Returns the first chapter whose completion flag is not set, or the last chapter when all
		// are set.
		int len	= chBData.GetLength(0);
		for(int i = 0; i < len; i++)
		{
			if( !eventMane.CheckFlag(chBData[i, 1]) )
			{
				return chBData[i, 0];
			}
		}
		return chBData[len-1,0];
	}
	public int GetChapterProgress(int _id)
	{
		UserLibrary.GEvent eventMane	= SingletonMonoBehaviour<UserLibrary.GEvent>.Instance;
		int i;
		// Truncated percent of completed children: 3 of 8 gives 37.
		int max		= chSData.GetLength(0);
		int syt		= 0;
		int now		= 0;
		for(i = 0; i < max; i++)
		{
			if(_id == chSData[i, 1])
			{
				syt++;
				if( eventMane.CheckFlag(chSData[i, 3]) )
				{
					now++;
				}
			}
		}
		return (int)((float)now / (float)syt * 100.0f);
	}
	public int GetChapterNowChild(int _id)
	{
		UserLibrary.GEvent eventMane	= SingletonMonoBehaviour<UserLibrary.GEvent>.Instance;
		// Returns the row of the lowest-id unfinished child, or -1; ids of 999 or more are never
		// chosen.
		int maxID	= 999;
		int maxIndex	= -1;
		int max		= chSData.GetLength(0);
		for(int i = 0; i < max; i++)
		{
			if(_id != chSData[i, 1])	continue;
			if( !eventMane.CheckFlag(chSData[i, 3]) )
			{
				if(maxID > chSData[i, 0])
				{
					maxID		= chSData[i, 0];
					maxIndex	= i;
				}
			}
		}
		return maxIndex;
	}

	public void AddParty(int _id)
	{
		// An id already in the party or a full party leaves things unchanged; otherwise the field
		// scene, which must exist, is told of the new member.
		for(int i = 0; i < 4; i++)
		{
			if(dataParty[i] == _id)
			{
				return;
			}
		}
		// 入れられるかどうか.
		int id	= -1;
		for(int i = 0; i < 4; i++)
		{
			if(dataParty[i] < 0)
			{
				id	= i;
				break;
			}
		}
		if(id == -1)	return;
		dataParty[id]	= (short)_id;
		SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).AddParty(_id);
	}

	public void DelParty(int _id)
	{
		// Later members shift down one slot: [0, 3, 5, 7] without 3 becomes [0, 5, 7, -1], the
		// last slot cleared after the shift.
		bool isDel	= false;
		for(int i = 0; i < 4; i++)
		{
			if(!isDel)
			{
				if(dataParty[i] == _id)
				{
					dataParty[i]	= -1;
					isDel	= true;
				}
			}
			else
			{
				dataParty[i-1]	= dataParty[i];
			}
		}
		if(isDel)
		{
			CharacterManager.Instance.DelParty(_id);
		}

		if(isDel)
		{
			if(dataParty[3] >= 0)
			{
				// 末尾を空ける.
				dataParty[3] = -1;
			}
		}
	}

	public bool IsCheckSilence(int _type)
	{
		// Silence is state 7, sleep state 5 and freeze state 6.
		return (btST[_type][7] > 0);
	}

	public bool IsCheckSleep(int _type)
	{
		return (btST[_type][5] > 0);
	}

	public void RemoveSleep(int _type)
	{
		btST[_type][5] = 0;
		SingletonMonoBehaviour<SceneManager>.Instance.GetScene<BattleScene>(UserScene.eSceneKind.Battle).RemoveStateIcon(_type, 5);
	}

	public bool IsCheckFreeze(int _type)
	{
		return (btST[_type][6] > 0);
	}

	// kindは0は全部取る為の処理.
	public bool IsCheckTipsShow(int _kind)
	{
		// Kind 0 considers every tip; any other kind considers only tips of that kind or of kind
		// 0. True when a considered tip has a 0 flag or a set flag.
		if(tipsStr == null)		return false;
		int max	= tipsStr.Length;
		if(max == 0)			return false;
		UserLibrary.GEvent eventMane	= SingletonMonoBehaviour<UserLibrary.GEvent>.Instance;
		int j;
		int size;
		bool kindFlag	= (_kind == 0)? false:true;
		for(int i = 0; i < max; i++)
		{
			// 弾く.
			if(kindFlag)
			{
				if(tipsData[i,0] != 0)
				{
					if(_kind != tipsData[i,0])
					{
						continue;
					}
				}
			}
			size	= tipsFlag[i].Length;
			for(j = 0; j < size; j++)
			{
				if(tipsFlag[i][j] == 0)
				{
					return true;
				}
				if( eventMane.CheckFlag(tipsFlag[i][j]) )
				{
					return true;
				}
			}
		}
		return false;
	}

	public int GetShowTips(int _kind)
	{
		// The first tip with a set nonzero flag is returned immediately. Otherwise one tip whose
		// matching flag is 0 is picked at random; with none collected the list index throws, so
		// callers need a showable tip.
		UserLibrary.GEvent eventMane	= SingletonMonoBehaviour<UserLibrary.GEvent>.Instance;
		int i;
		int j;
		int max			= tipsStr.Length;
		int size;
		bool kindFlag	= (_kind == 0)? false:true;
		List<int> showTps	= new List<int>();
		for(i = 0; i < max; i++)
		{
			// 弾く.
			if(kindFlag)
			{
				if(tipsData[i,0] != 0)
				{
					if(_kind != tipsData[i,0])
					{
						continue;
					}
				}
			}
			size	= tipsFlag[i].Length;
			for(j = 0; j < size; j++)
			{
				if( eventMane.CheckFlag(tipsFlag[i][j]) )
				{
					if(tipsFlag[i][j] != 0)
					{
						return i;
					}
					showTps.Add(i);
					break;
				}
			}
		}
		return showTps[ UnityEngine.Random.Range(0, showTps.Count) ];
	}
	#endregion
	#region TalkCharaImageClass
	/// <summary>
	/// Pairs an animation name with an index for one talk-image entry.
	/// </summary>
	public class TalkCharaImageClass
	{
		public string	CharaAnimName	= string.Empty;
		public int		CharaAnimIndex	= -1;
		public TalkCharaImageClass(string _name, int _index)
		{
			CharaAnimName		= _name;
			CharaAnimIndex		= _index;
		}
	}
	#endregion
}
