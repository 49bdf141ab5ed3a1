/*
 * Holds the game's shared constants as public const fields of one class with no methods or state:
 * save triggers, resource caps, character stat indices, battle formula rates, status and buff
 * tables, element codes and names, and code sets for targets, items, encounters, AI actions,
 * condition checks, collision and map panels. Other code reads these values; const values are
 * compiled into each caller, so changing one means rebuilding the code that uses it. Several
 * groups double as array indices and sizes, so their numbering must stay contiguous and in step
 * with their *_MAX_LENGTH companions.
 */
using UnityEngine;

namespace GameDataHeader
{
    /// <summary>
    /// Accessed only through the type name, as GDH.NAME; every member is a compile-time constant.
    /// </summary>
    public class GDH
    {
        /*************/
        /*  overall  */
        /*************/
        // local定数
        public const string BUILD_TIME = "2018/02/19\n14:15";
        /// <summary>
        /// Application identifier; the same string appears verbatim inside REVIEW_URL_ANDROID, so
        /// the two must change together.
        /// </summary>
        public const string PACKAGE_NAME = "priritec.melretor.tokeitou";
        public const string APP_ID = "YOUR_APP_ID";
        public const string REVIEW_URL_ANDROID = "market://details?id=priritec.melretor.tokeitou";
        public const string REVIEW_URL_IOS     = "https://itunes.apple.com/app/idYOUR_APP_STORE_ID?mt=8&action=write-review";
        public const string SHARE_URL          = "http://share.example/j/jxEH8";
        public const string FACE_BOOK_URL_JA   = "https://www.facebook.com/priritec.japan";
        public const string FACE_BOOK_URL_EN   = "https://www.facebook.com/priritec.global";

        public const string FB_MES_TITLE = "エバーダークの時計塔";

        /// <summary>
        /// Both delays are in seconds: 10 × 60 = 600 and 23 × 60 × 60 = 82,800. They are long, so
        /// arithmetic that mixes them with int times is done in long.
        /// </summary>
        public const long FB_MES_TIME_0 = 10 * 60;      // 10分
        public const long FB_MES_TIME_1 = 23 * 60 * 60; // 23時間

        /// <summary>
        /// Save-trigger codes run 0–9 with no gaps, so each can index an array of
        /// AT_SAVE_MAX_LENGTH entries.
        /// </summary>
        public const int AT_SAVE_CHANGE_MAP = 0;
        public const int AT_SAVE_END_BATTLE = 1;
        public const int AT_SAVE_CHANGE_MENU = 2;
        public const int AT_SAVE_CHAPTER_END = 3;
        public const int AT_SAVE_EVENT_CALL = 4;
        public const int AT_SAVE_TREASURE = 5;
        public const int AT_SAVE_FIELD_ITEM = 6;
        public const int AT_SAVE_TITLE_BACK = 7;
        public const int AT_SAVE_GET_HRP = 8;
        public const int AT_SAVE_PANEL = 9;
        /// <summary>
        /// Equals the number of trigger codes above (0 through 9); it has to grow whenever a new
        /// trigger code is appended.
        /// </summary>
        public const int AT_SAVE_MAX_LENGTH = 10;

        /// <summary>
        /// Money is kept within GOLD_MIN–GOLD_MAX, 0 to 999,999, at most six digits.
        /// </summary>
        public const int GOLD_MAX                       = 999999;   // お金の最大値
        public const int GOLD_MIN                       = 0;

        public const int HRP_MAX                        = 999;      // ヒーローポイントの最大値
        public const int HRP_MIN                        = 0;
        /// <summary>
        /// At HRP_REC_VALUE = 1 point every HRP_REC_COUNT = 60 seconds, regeneration from 0 reaches
        /// this cap of 30 after 30 × 60 = 1,800 seconds. HRP_MAX is higher, which leaves room above
        /// 30 for gains that are not regeneration, such as HRP_PREMIUM_ADD.
        /// </summary>
        public const int HRP_REC_MAX                    = 30;       // ヒーローポイント自然回復の最大値
        public const int HRP_REC_COUNT                  = 60;      // ヒーローポイント自然回復の秒数
        public const int HRP_REC_VALUE                  = 1;        // ヒーローポイント自然回復量
        public const int HRP_PREMIUM_ADD                = 30;       // ヒーローポイント追加量

        /// <summary>
        /// 359,999 seconds is 99 × 3600 + 59 × 60 + 59, i.e. 99:59:59, the largest time whose hours
        /// stay two digits.
        /// </summary>
        public const int PLAY_TIME_MAX                  = 359999;   // プレイ時間の最大値
        public const int PLAY_TIME_MIN                  = 0;

        
        /**************************/
        /*  各キャラクターステータス  */
        /**************************/
        public const int AB_MAX_LENGTH = AB_RS_CU + 1;              // 個人用ステータス配列の要素数
        /// <summary>
        /// The ten resistance slots run from AB_RS_PO (0x09) to AB_RS_CU (0x12). AB_MAX_LENGTH is
        /// AB_RS_CU + 1 = 19, so the stat array ends exactly at the last resistance slot.
        /// </summary>
        public const int AB_RS_MAX_LENGTH = 10;                     // 状態異常耐性配列の要素数

        // 個人用ステータス
        public const int AB_HP                  = 0x00;       // 体力
        /// <summary>
        /// AB_HP holds the current value and AB_HP_MAX its ceiling, in adjacent slots of the same
        /// stat array.
        /// </summary>
        public const int AB_HP_MAX              = 0x01;       // 最大体力
        public const int AB_AT                  = 0x02;       // 攻撃力
        public const int AB_DF                  = 0x03;       // 防御力
        public const int AB_CR                  = 0x04;       // 会心
        public const int AB_CO                  = 0x05;       // 集中
        public const int AB_AV                  = 0x06;       // 回避
        public const int AB_EL                  = 0x07;       // 属性

        /// <summary>
        /// Slot 0x08 holds a category rather than an amount and separates the core stats
        /// (0x00–0x07) from the resistance block.
        /// </summary>
        public const int AB_GR                  = 0x08;       // 成長タイプ
		/// <summary>
		/// The resistances follow the same order as ST_PO–ST_CU, so each slot is the status code
		/// plus 9. For example, ST_BU 0x01 maps to AB_RS_BU 0x0A.
		/// </summary>
		public const int AB_RS_PO               = 0x09;       // 毒
		public const int AB_RS_BU               = 0x0A;       // やけど
		public const int AB_RS_VE               = 0x0B;       // 猛毒
		public const int AB_RS_SLI              = 0x0C;       // 転倒
		public const int AB_RS_PA               = 0x0D;       // 麻痺
		public const int AB_RS_SLE              = 0x0E;       // 睡眠
		public const int AB_RS_FR               = 0x0F;       // 凍結
		public const int AB_RS_SI               = 0x10;       // 沈黙
		public const int AB_RS_WE               = 0x11;       // 弱化
		public const int AB_RS_CU               = 0x12;       // 呪い

        /// <summary>
        /// 0x13 equals AB_MAX_LENGTH and 0x14 lies beyond it. These two are selection codes for no
        /// stat and every stat, and they are never valid array indices.
        /// </summary>
        public const int AB_NONE                = 0x13;       // なし
        public const int AB_ALL                 = 0x14;       // 全て


        /***********************/
        /*  ダメージ計算用の定数  */
        /***********************/
        public const float DAMAGE_RATE_MIN      = 0.9F;       // ダメージの最低値
        /// <summary>
        /// With DAMAGE_RATE_MIN at 0.9, the pair spans ±10% around 1.0; a 100-point base gives 90
        /// to 110.
        /// </summary>
        public const float DAMAGE_RATE_MAX      = 1.1F;       // ダメージの最高値
        /// <summary>
        /// Integer floor for damage, the counterpart of the two float rate bounds above.
        /// </summary>
        public const int DAMAGE_RATE_0          = 1;          // ダメージの最小値

        // 攻撃力補正値
        public const float AT_CR_RATE           = 1.5F;       // 会心時の補正値

        // 攻撃回数補正値
        public const float AT_COUNT_RATE_0 = 1F;       // 通常時の補正値
        /// <summary>
        /// Repeated hits fall off in steps: ×1 for the first, ×0.5 for the second, ×0.2 for the
        /// third and later. Three hits of 100 sum to 100 + 50 + 20 = 170.
        /// </summary>
        public const float AT_COUNT_RATE_1 = 0.5F;     // 2回目の補正値
        public const float AT_COUNT_RATE_2 = 0.2F;     // 3回目以降の補正値

        // 会心の計算用データ
        public const int CR_VAL_MAX             = 100;        // 会心値の最大
        /// <summary>
        /// Critical values use a 0–100 scale, the same percent scale named by CR_BONUS_RATE_1.
        /// </summary>
        public const int CR_VAL_MIN             = 0;          // 会心値の最小

        /// <summary>
        /// A different factor from AT_CR_RATE (1.5); the two are separate values and not
        /// interchangeable.
        /// </summary>
        public const float CR_BONUS_RATE_0      = 1.8F;       // 会心発動確定時の補正値
        public const float CR_BONUS_RATE_1      = 100F;       // 深い意味はない…単なるパーセント

        /// <summary>
        /// Adds nothing when the target is an enemy, as does CO_BONUS_ENEMY_VAL.
        /// </summary>
        public const int CR_BONUS_ENEMY_VAL     = 0;          // 敵対象の場合の補正値

        // 集中の計算用データ
        public const int CO_PLEYER_DEF          = 10;         // 集中値の初期値(主人公)
        /// <summary>
        /// Concentration uses the same 0–100 scale as critical and evasion. The hero starts at
        /// CO_PLEYER_DEF = 10.
        /// </summary>
        public const int CO_VAL_MAX             = 100;        // 集中値の最大値
        public const int CO_VAL_MIN             = 0;          // 集中値の最小値

        /// <summary>
        /// Three bands: a value of 4 or more gives CO_BONUS_HIGH_VAL (30), a value of −4 or less
        /// gives CO_BONUS_LOW_VAL (0), and anything from −3 to 3 gives CO_BONUS_OTHER_VAL (10). For
        /// example, 2 falls in the middle band and yields 10.
        /// </summary>
        public const int CO_BONUS_HIGH_LINE     = 4;          // これ<=集中値なら(発動会心値の上る場合)
        public const int CO_BONUS_LOW_LINE      = -4;         // これ>=集中値なら(発動会心値の下がる場合)
        public const int CO_BONUS_HIGH_VAL      = 30;         // 発動会心値の上がる数値
        public const int CO_BONUS_LOW_VAL       = 0;          // 発動会心値の下がる数値
        public const int CO_BONUS_OTHER_VAL     = 10;         // 上記以外の場合の数値

        public const int CO_BONUS_ENEMY_VAL     = 0;          // 敵対象の場合の補正値
        
        // 攻撃回数補正値
        public const float CO_COUNT_RATE_0      = 1F;       // 通常時の補正値
        /// <summary>
        /// Two levels only, bounded by CO_COUNT_MAX = 2: ×1 at the first count and ×0.5 at the
        /// second.
        /// </summary>
        public const float CO_COUNT_RATE_1      = 0.5F;     // 二回目の補正値
        public const int CO_COUNT_MAX           = 2;        // カウントの最大

        // 回避の計算用データ
        public const int AV_VAL_MAX             = 100;          // 回避値の最大
        /// <summary>
        /// Evasion shares the 0–100 scale; ST_VI_AV_VAL sets it straight to this maximum.
        /// </summary>
        public const int AV_VAL_MIN             = 0;            // 回避値の最小

        /// <summary>
        /// The two defense factors are inverses: a defense of 40 becomes 80 under SU_GU_DF_RATE and
        /// 20 under SU_GU_DA_RATE.
        /// </summary>
        public const int SU_GU_TURN             = 1;          // 必殺のカウント係数
        public const float SU_GU_DF_RATE        = 2F;         // 必殺時の防御力倍率
        public const float SU_GU_DA_RATE        = 0.5F;         // 減退時の防御力倍率

        // 耐性の属性
        public const int EL_BEAST           = 0;
        /// <summary>
        /// Real element codes run 0–20 with no gaps, in the same order as the *_NAME strings below.
        /// Each B_EL_* condition code is its element code plus 27 (EL_PHYSICS 20 → B_EL_PHYSICS
        /// 47).
        /// </summary>
        public const int EL_PLANT           = 1;
        public const int EL_GRAVE           = 2;
        public const int EL_INSECT          = 3;
        public const int EL_GHOST           = 4;
        public const int EL_HUMAN           = 5;
        public const int EL_RIPARIAN        = 6;
        public const int EL_JELLY           = 7;
        public const int EL_ANIMAL          = 8;
        public const int EL_SNAKE           = 9;
        public const int EL_DRAGON          = 10;
        public const int EL_FIRE            = 11;
        public const int EL_WATER           = 12;
        public const int EL_ICE             = 13;
        public const int EL_THUNDER         = 14;
        public const int EL_EARTH           = 15;
        public const int EL_WIND            = 16;
        public const int EL_LIGHT           = 17;
        public const int EL_DARK            = 18;
        public const int EL_HEAL            = 19;
        public const int EL_PHYSICS         = 20;
        /// <summary>
        /// Selectors placed after the last real element; they are not elements themselves.
        /// </summary>
        public const int EL_NONE            = 21;
        public const int EL_ALL             = 22; 

        // 属性名
        public const string EL_BEAST_NAME    = "獣" ; // 獣["じゅう"]
        /// <summary>
        /// Display names in element-code order, one per code; the trailing comments give the
        /// readings.
        /// </summary>
        public const string EL_PLANT_NAME    = "植物"; // 植物["しょくぶつ"]
        public const string EL_GRAVE_NAME    = "アンデッド" ; // アンデッド["あんでっど"]
        public const string EL_INSECT_NAME   = "昆虫" ; // 昆虫["こんちゅう"]
        public const string EL_GHOST_NAME    = "ゴースト" ; // ゴースト["ごーすと"]
        public const string EL_HUMAN_NAME    = "人" ; // 人["ひと"]
        public const string EL_RIPARIAN_NAME = "水辺" ; // 水辺["みずべ"]
        public const string EL_JELLY_NAME    = "ゼリー" ; // ゼリー["ぜりー"]
        public const string EL_ANIMAL_NAME   = "鳥獣" ; // 鳥獣["ちょうじゅう"]
        public const string EL_SNAKE_NAME    = "蛇" ; // 蛇["へび"]
        public const string EL_DRAGON_NAME   = "ドラゴン" ; // ドラゴン["どらごん"]
        public const string EL_FIRE_NAME     = "火" ; // 火["ひ"]
        public const string EL_WATER_NAME    = "水" ; // 水["みず"]
        public const string EL_ICE_NAME      = "氷" ; // 氷["こおり"]
        public const string EL_THUNDER_NAME  = "雷" ; // 雷["かみなり"]
        public const string EL_EARTH_NAME    = "土" ; // 土["つち"]
        public const string EL_WIND_NAME     = "風" ; // 風["かぜ"]
        public const string EL_LIGHT_NAME    = "光" ; // 光["ひかり"]
        public const string EL_DARK_NAME     = "闇" ; // 闇["やみ"]
        public const string EL_HEAL_NAME     = "癒し" ; // 癒し["いやし"]
        public const string EL_PHYSICS_NAME  = "物理" ; // 物理["ぶつり"]
        public const string EL_NONE_NAME     = "なし" ; // なし["なし"]
        public const string EL_ALL_NAME      = "全ての"; // 全["すべて"]

        // 状態異常系
        public const int ST_MAX_LENGTH = ST_EL_UN + 1;              // 状態異常ステータス配列の要素数
        
        // 状態異常の種類
        public const int ST_PO          = 0x00;         // 毒
        /// <summary>
        /// Codes 0x00–0x09 are ailments in the same order as the AB_RS_* slots, and 0x0A–0x12 are
        /// supportive or protective states. ST_MAX_LENGTH is ST_EL_UN + 1 = 19, which sizes the
        /// per-character status array.
        /// </summary>
        public const int ST_BU          = 0x01;         // 火傷
        public const int ST_VE          = 0x02;         // 猛毒
        public const int ST_SLI         = 0x03;         // 転倒
        public const int ST_PA          = 0x04;         // 麻痺
        public const int ST_SLE         = 0x05;         // 睡眠
        public const int ST_FR          = 0x06;         // 凍結
        public const int ST_SI          = 0x07;         // 沈黙
        public const int ST_WE          = 0x08;         // 弱化
        public const int ST_CU          = 0x09;         // 呪い
        public const int ST_RE          = 0x0A;         // 回復
        public const int ST_VI          = 0x0B;         // 幻影
        public const int ST_RA          = 0x0C;         // 激昂
        public const int ST_CO          = 0x0D;         // 集中
        public const int ST_BA_AB       = 0x0E;         // 状態異常リフレク
        public const int ST_BA          = 0x0F;         // ブレイク
        public const int ST_TW          = 0x10;         // バイキルト
        public const int ST_EL_RS       = 0x11;         // 属性耐性
        public const int ST_EL_UN       = 0x12;         // 属性無効
        /// <summary>
        /// 0x13 equals ST_MAX_LENGTH, so this and the two ALL selectors after it sit outside the
        /// array and act only as query codes.
        /// </summary>
        public const int ST_NONE        = 0x13;         // null
        public const int ST_ALL_AB      = 0x14;         // 状態異常系全て(AIとか探すときに便利)
        public const int ST_ALL_SU      = 0x15;         // 補助状態全て(AIとか探すときに便利)

        //状態異常の名前
        public const string ST_PO_NAME     = "毒"; 
        /// <summary>
        /// The names follow status codes 0x00–0x12 one for one; the three selector codes have no
        /// name.
        /// </summary>
        public const string ST_BU_NAME     = "やけど"; 
        public const string ST_VE_NAME     = "猛毒"; 
        public const string ST_SLI_NAME    = "転倒"; 
        public const string ST_PA_NAME     = "麻痺"; 
        public const string ST_SLE_NAME    = "睡眠"; 
        public const string ST_FR_NAME     = "凍結"; 
        public const string ST_SI_NAME     = "沈黙"; 
        public const string ST_WE_NAME     = "弱化"; 
        public const string ST_CU_NAME     = "呪い"; 
        public const string ST_RE_NAME     = "リジェネ"; 
        public const string ST_VI_NAME     = "幻影"; 
        public const string ST_RA_NAME     = "激昂"; 
        public const string ST_CO_NAME     = "集中"; 
        public const string ST_BA_AB_NAME  = "状態バリア"; 
        public const string ST_BA_NAME     = "バリア"; 
        public const string ST_TW_NAME     = "バイキルト"; 
        public const string ST_EL_RS_NAME  = "属性耐性"; 
        public const string ST_EL_UN_NAME  = "属性無効"; 
        /******************/
        /*  状態異常補正値  */
        /******************/
        // 毒の補正値、ターン数
        public const float ST_PO_DAMAGE_RATE    = 0.05F;                // 毒ダメージ割合

        /// <summary>
        /// Poison and burn have the same shape: a 5% ratio for 3 turns. On a 200-point base that is
        /// 10 per turn and 30 in total.
        /// </summary>
        public const int ST_PO_TURN             = 3;                    // 毒継続ターン

        // やけどの補正値、ターン数
        public const float ST_BU_DAMAGE_RATE    = 0.05F;                // やけどダメージ割合

        public const int ST_BU_TURN             = 3;                    // やけど継続ターン

        // 猛毒の補正値、ターン数
        public const float ST_VE_DAMAGE_RATE_0  = 0.3F;                 // 猛毒ダメージ割合
        /// <summary>
        /// Severe poison has two ratios, 0.3 and 1.0, where poison and burn have one.
        /// </summary>
        public const float ST_VE_DAMAGE_RATE_1  = 1.0F;                 // 猛毒ダメージ割合

        /// <summary>
        /// Severe poison and curse are bounded by a continuation count of 3 rather than by a turn
        /// count like the other states.
        /// </summary>
        public const int ST_VE_NEXT_COUNT       = 3;                    // 猛毒継続数

        // 呪われたの補正値、継続数
        public const float ST_CU_DAMAGE_RATE    = 1F;                   // 呪われたダメージ割合

        public const int ST_CU_NEXT_COUNT       = 3;                    // 呪いの継続数

        // 転倒のターン数
        public const int ST_SLI_TURN            = 1;                    // 転倒継続ターン

        // 麻痺のターン数
        public const int ST_PA_TURN             = 2;                    // 麻痺継続ターン

        // 睡眠のターン数
        public const int ST_SLE_TURN            = 2;                    // 睡眠継続ターン

        // 凍結のターン数
        public const int ST_FR_TURN             = 1;                    // 凍結継続ターン

        // 沈黙のターン数
        public const int ST_SI_TURN             = 3;                    // 沈黙継続ターン

        // 弱化のターン数、補正値
        public const int ST_WE_TURN             = 3;                    // 弱化継続ターン
        /// <summary>
        /// Both attack and defense are halved for ST_WE_TURN (3) turns; an attack of 60 becomes 30.
        /// </summary>
        public const float ST_WE_AT_RATE        = 0.5F;                 // 弱化時の攻撃力割合
        public const float ST_WE_DF_RATE        = 0.5F;                 // 弱化時の防御力割合
                          
        // 回復のターン数、補正値
        public const float ST_RE_VAL            = 0.05F;                // リジェネ回復割合
        /// <summary>
        /// Regeneration lasts one turn longer than poison: 5% over 4 turns, 20% in total.
        /// </summary>
        public const int ST_RE_TURN             = 4;                    // リジェネ継続ターン
                          
        // 幻影のターン数、補正値
        public const int ST_VI_TURN             = 1;                    // 幻影継続ターン
        /// <summary>
        /// Raises evasion to AV_VAL_MAX (100) for a single turn.
        /// </summary>
        public const int ST_VI_AV_VAL           = 100;                  // 幻影の回避値

        // 激昂のターン数、補正値
        public const int ST_RA_TURN             = 1;                    // 激昂継続ターン
        /// <summary>
        /// Raises concentration to CO_VAL_MAX (100) for a single turn.
        /// </summary>
        public const int ST_RA_CO_VAL           = 100;                  // 激昂時の集中値

        // 集中のターン数、補正値
        public const int ST_CO_TURN             = 1;                    // 集中継続ターン
        /// <summary>
        /// Raises critical to CR_VAL_MAX (100) for a single turn.
        /// </summary>
        public const int ST_CO_CR_VAL           = 100;                  // 集中時の会心値
                                  
        // バリアのターン数
        public const int ST_BA_AB_TURN          = 3;                    // 状態異常リフレク継続ターン
                          
        /// <summary>
        /// The damage barrier lasts one turn and uses a 0.5 damage ratio, while the status barrier
        /// ST_BA_AB lasts three turns.
        /// </summary>
        public const int ST_BA_TURN             = 1;                    // バリア継続ターン
        public const float ST_BA_DAMAGE_RATE = 0.5f;                    // バリア時のダメージ割合

        // バイキルトのターン数
        public const int ST_TW_TURN             = 1;                    // バイキルトターン
        /// <summary>
        /// A 2× damage ratio for one turn, the inverse of the barrier's 0.5.
        /// </summary>
        public const float ST_TW_DAMAGE_RATE    = 2F;                   // バイキルトダメ割合

        // 割合判定用
        public const float ST_RS_RATE           = 0.8f;                 // 基礎耐性値

        /// <summary>
        /// ST_RATE_0 is a 0–1 fraction but ST_RATE_1 is an int, so the two are on different scales.
        /// </summary>
        public const float ST_RATE_0            = 0.50F;                // 確率判定0
        public const int ST_RATE_1              = 30;                   // 確率判定1

        /// <summary>
        /// A large negative marker far outside every stat, turn and rate range above, so it cannot
        /// clash with a real value.
        /// </summary>
        public const int ST_RE_FLAG             = -99999;               // 特殊用フラグ

        // 属性状態異常上昇率
        public const float ST_EL_UN_RATE        = 0.0F;                 // 属性無効上昇率
        /// <summary>
        /// Nullification uses 0.0 and resistance uses 0.5; this factor is the only difference
        /// between the two element states.
        /// </summary>
        public const float ST_EL_RS_RATE        = 0.50F;                // 属性耐性上昇率

        // バフ・デバフ系
        public const int BF_MAX_LENGTH = BF_AV + 1;              // バフ・デバフステータス配列の要素数

        // バフデバフの種類
        public const int BF_AT          = 0x00;         // バフ攻撃力
        /// <summary>
        /// Buff kinds 0x00–0x04 and debuff kinds 0x05–0x09 list the same five stats in the same
        /// order, so each debuff code is its buff code plus 5. BF_MAX_LENGTH is BF_AV + 1 = 5,
        /// which counts only the buff kinds.
        /// </summary>
        public const int BF_DF          = 0x01;         // バフ防御力
        public const int BF_CR          = 0x02;         // バフ会心
        public const int BF_CO          = 0x03;         // バフ集中
        public const int BF_AV          = 0x04;         // バフ回避

        public const int DBF_AT         = 0x05;         // デバフ攻撃力
        public const int DBF_DF         = 0x06;         // デバフ防御力
        public const int DBF_CR         = 0x07;         // デバフ会心
        public const int DBF_CO         = 0x08;         // デバフ集中
        public const int DBF_AV         = 0x09;         // デバフ回避

        /// <summary>
        /// Selector codes placed after the ten kinds: none, buffs only, and debuffs only.
        /// </summary>
        public const int BF_NONE        = 0x0A;         // バフデバフ無し
        public const int BF_ALL         = 0x0B;         // バフ系のみ
        public const int DBF_ALL        = 0x0C;         // デバフ系

        // バフ・デバフ補正値
        public const float BF_AT_RATE   = 0.2F;         // バフ攻撃力昇降レート 基本20%アップ
        /// <summary>
        /// Attack and defense change by ±20%, so 100 becomes 120 or 80. Critical, concentration and
        /// evasion use ±50% rates together with the flat ±30 amounts below.
        /// </summary>
        public const float DBF_AT_RATE  = -0.2F;        // デバフ攻撃力昇降レート
        public const float BF_DF_RATE   = 0.2F;         // バフ防御力昇降レート 基本20%アップ
        public const float DBF_DF_RATE  = -0.2F;        // デバフ防御力昇降レート
        public const float BF_CR_RATE   = 0.5F;         // バフ会心昇降レート
        public const float DBF_CR_RATE  = -0.5F;        // デバフ会心昇降レート
        public const float BF_CO_RATE   = 0.5F;         // バフ集中昇降レート
        public const float DBF_CO_RATE  = -0.5F;        // デバフ集中昇降レート
        public const float BF_AV_RATE   = 0.5F;         // バフ回避昇降レート
        public const float DBF_AV_RATE  = -0.5F;        // デバフ回避昇降レート

        /// <summary>
        /// Flat amounts that pair with the ±0.5 rates. A critical of 40 plus BF_CR_ADD gives 70,
        /// which stays within the 0–100 range.
        /// </summary>
        public const int BF_CR_ADD      = 30;           // バフ会心上昇量
        public const int DBF_CR_ADD     = -30;          // デバフ会心上昇量
        public const int BF_CO_ADD      = 30;           // バフ集中上昇量
        public const int DBF_CO_ADD     = -30;          // デバフ集中上昇量
        public const int BF_AV_ADD      = 30;           // バフ回避上昇量
        public const int DBF_AV_ADD     = -30;          // デバフ回避上昇量

        /// <summary>
        /// Buff and debuff durations are the same length with opposite signs.
        /// </summary>
        public const int BF_TURN        = 3;            // バフターン数
        public const int DBF_TURN       = -3;            // デバフターン数

        public const int BUY_KIND_NO    = 0;            // ガード時用無効値

        /**************/
        /*  対象選択  */
        /**************/
        public const int TA_SE  = 0; // 味方
        public const int TA_EN  = 1; // 敵
        public const int TA_NONE= 2; // 無関係
        public const int TA_ALL = 3; // 対象全て


        /************/
        /*  効果値  */
        /************/

        public const int SK_EF_CA_AT          = 0; // 攻撃力基準
        /// <summary>
        /// What an effect value is computed from: stat-based (0–2), status-based (3–6), or no basis
        /// (7).
        /// </summary>
        public const int SK_EF_CA_DF          = 1; // 防御力基準
        public const int SK_EF_CA_RE          = 2; // 回復基準
        public const int SK_EF_CA_RE_VA       = 3; // 状態異常基準：割合回復
        public const int SK_EF_CA_RE_RA       = 4; // 状態異常基準：固定数値
        public const int SK_EF_CA_DA_VA       = 5; // 状態異常基準：割合ダメージ
        public const int SK_EF_CA_DA_RA       = 6; // 状態異常基準：割合ダメージ
        public const int SK_EF_CA_NO          = 7; // 基準なし

        /**************/
        /*  アイテム  */
        /**************/
        public const int IT_KIND_REC          = 0; // 回復系
        /// <summary>
        /// Item kinds 0–6, with IT_KIND_NO = 7 meaning no kind.
        /// </summary>
        public const int IT_KIND_SU           = 1; // 状態異常から回復系
        public const int IT_KIND_DA           = 2; // ダメージ系
        public const int IT_KIND_AB_ST        = 3; // 状態異常系
        public const int IT_KIND_EV           = 4; // 回避系
        public const int IT_KIND_AT           = 5; // 攻撃系
        public const int IT_KIND_DF           = 6; // 守備系
        public const int IT_KIND_NO           = 7; // 種類なし

        /****************/
        /*  スキル特殊  */
        /****************/
        public const int SK_SP_NONE     = 0;                    // 特殊なし
        public const int SK_SP_STEAL    = 1;                    // 盗み
        public const int SK_SP_SKIP     = 2;                    // スキップ

        /**************/
        /*  エフェクト  */
        /**************/

        // 対象場所
        public const int EFF_TA_RND_FOOT    = 0;                    // 対象ランダム足元
        /// <summary>
        /// Each anchor combines a scope (random, single or all) with a position. Even codes are at
        /// the feet and odd codes at the center.
        /// </summary>
        public const int EFF_TA_RND_CENTER  = 1;                    // 対象ランダム中央
        public const int EFF_TA_SIN_FOOT    = 2;                    // 対象単体足元
        public const int EFF_TA_SIN_CENTER  = 3;                    // 対象単体中央
        public const int EFF_TA_ALL_FOOT    = 4;                    // 対象全体足元
        public const int EFF_TA_ALL_CENTER  = 5;                    // 対象全体中央

        /********/
        /*  時間 */
        /********/
        public const int WEATHER_NOON     = 0;                      // 昼
        public const int WEATHER_NIGHT    = 1;                      // 夜

        /**************************/
        /*  エンカウント負荷種類   */
        /**************************/
        public const int ENC_LOW    = 0;    // 低
        /// <summary>
        /// Load levels 0–2 each select one of the step ranges below.
        /// </summary>
        public const int ENC_MIDDLE = 1;    // 中
        public const int ENC_HIGH   = 2;    // 高

        // エンカウント歩数
        public const int ENC_LOW_MIN = 20;   // 低：最小歩数
        /// <summary>
        /// Step ranges shrink as the load rises: low 20–25, middle 15–20, high 10–15. Neighbouring
        /// ranges share an endpoint at 20 and at 15.
        /// </summary>
        public const int ENC_LOW_MAX = 25;   // 低：最大歩数

        public const int ENC_MIDDLE_MIN = 15;   // 中：最小歩数
        public const int ENC_MIDDLE_MAX = 20;   // 中：最大歩数

        public const int ENC_HIGH_MIN = 10;  // 高：最小歩数
        public const int ENC_HIGH_MAX = 15;  // 高：最大歩数

        /**************************/
        /*  敵AI行動パターン用定数 */
        /**************************/

        // 行動パターン
        public const int EN_AC_PT_NORMAL = 0;    // ノーマル
        public const int EN_AC_PT_RANDOM = 1;    // ランダム

        // 敵行動パターン用
        public const int EN_AC_NONE    = 0;      // 何もしない
        /// <summary>
        /// Codes 4–6 each pair two of the single actions 1–3.
        /// </summary>
        public const int EN_AC_AT      = 1;      // 攻撃
        public const int EN_AC_GU      = 2;      // 防御
        public const int EN_AC_SK      = 3;      // スキル
        public const int EN_AC_AT_SK   = 4;      // 攻撃＋スキル
        public const int EN_AC_AT_GU   = 5;      // 攻撃＋防御
        public const int EN_AC_GU_SK   = 6;      // 防御＋スキル

        // 移動系統
        public const int EN_MOVE_DEFAULT = 0;    // 床で歩くタイプ
        public const int EN_MOVE_FLY = 1;        // 空飛ぶタイプ

        /**************/
        /*  方向定数  */
        /**************/
        public const int DIR_U    = 0;            // 上
        /// <summary>
        /// Four directions 0–3, plus DIR_NONE = 4 for no direction.
        /// </summary>
        public const int DIR_D    = 1;            // 下
        public const int DIR_R    = 2;            // 右
        public const int DIR_L    = 3;            // 左
        public const int DIR_NONE = 4;            // 無し


        /********************/
        /* 選択クラス用定数  */
        /********************/
        public const int A_NONE = 0;        // null
        /// <summary>
        /// A_* codes select which value a condition reads: counters 1–8, stats 9–17, states and
        /// flags 18–23, equipment, items and skills 24–27, pad input 28, and resources 29–31.
        /// </summary>
        public const int A_AT_COUNT = 1;    // 攻撃回数
        public const int A_GU_COUNT = 2;    // ガード回数
        public const int A_CR_COUNT = 3;    // 会心回数
        public const int A_CO_COUNT = 4;    // 集中回数
        public const int A_AV_COUNT = 5;    // 回避回数
        public const int A_SK_COUNT = 6;    // スキル使用回数
        public const int A_IT_COUNT = 7;    // アイテム使用回数
        public const int A_TURN_COUNT = 8;  // ターン数

        /// <summary>
        /// A_AB_HP through A_AB_AV equal AB_* plus 9, but growth and element are swapped here (16
        /// and 17 against AB_GR 8 and AB_EL 7). No single offset converts the whole block.
        /// </summary>
        public const int A_AB_HP = 9;       // ステータス用：体力
        public const int A_AB_HP_MAX = 10;  // ステータス用：体力最大値
        public const int A_AB_AT = 11;      // ステータス用：攻撃力
        public const int A_AB_DF = 12;      // ステータス用：防御力
        public const int A_AB_CR = 13;      // ステータス用：会心値
        public const int A_AB_CO = 14;      // ステータス用：集中値
        public const int A_AB_AV = 15;      // ステータス用：回避値
        public const int A_AB_GR = 16;      // ステータス用：成長値
        public const int A_AB_EL = 17;      // ステータス用：属性

        public const int A_ST = 18;         // 状態異常の値
        public const int A_BF = 19;         // バフ・デバフの値
        public const int A_IS_AV = 20;      // キャラクターが回避したか
        public const int A_IS_CR = 21;      // キャラクターが会心を出したか
        public const int A_IS_CO = 22;      // キャラクターが集中したか
        public const int A_RUN_ACTION = 23; // 現在動いているかどうか
        public const int A_EQUIP_ITEM = 24; // 装備しているアイテム

        public const int A_HAVE_ITEM = 25;  // 所持している特定アイテム
        public const int A_USE_ITEM = 26;   // 使用したアイテム
        public const int A_USE_SKILL = 27;  // 使用したスキル

        public const int A_PAD_INPUT = 28;  // ギミック解除用のキー

        public const int A_GOLD = 29;       // お金
        public const int A_EXP = 30;        // 経験値
        public const int A_HERO_POINT = 31; // 行動するためのゲージ

        public const int B_NONE = 0;        // null
        /// <summary>
        /// B_* codes are the values a condition checks against: booleans 1–2, chosen action 3–7,
        /// status 8–26, element 27–48, buffs and debuffs 49–60, and pad keys 61–65.
        /// </summary>
        public const int B_TRUE = 1;        // 真
        public const int B_FALSE = 2;       // 偽
        public const int B_AC_AT = 3;       // 選択された行動が攻撃だったかどうか
        public const int B_AC_GU = 4;       // 同上
        public const int B_AC_SK = 5;       // 同上
        public const int B_AC_IT = 6;       // 同上
        public const int B_AC_ES = 7;       // 同上

        /// <summary>
        /// From here through B_ST_TW, each code is the matching ST_* code plus 8. For example,
        /// ST_BA_AB 0x0E + 8 = 22 gives B_ST_BA_ST.
        /// </summary>
        public const int B_ST_PO = 8;       // 状態異常の項目
        public const int B_ST_BI = 9;       // 同上
        public const int B_ST_VE = 10;      // 同上
        public const int B_ST_SLI = 11;     // 同上
        public const int B_ST_PA = 12;      // 同上
        public const int B_ST_SLE = 13;     // 同上
        public const int B_ST_FR = 14;      // 同上
        public const int B_ST_SI = 15;      // 同上
        public const int B_ST_WE = 16;      // 同上
        public const int B_ST_CU = 17;      // 同上
        public const int B_ST_RE = 18;      // 同上
        public const int B_ST_VI = 19;      // 同上
        public const int B_ST_RA = 20;      // 同上
        public const int B_ST_CO = 21;      // 同上
        public const int B_ST_BA_ST = 22;   // 同上
        public const int B_ST_BA = 23;      // 同上
        public const int B_ST_TW = 24;      // 同上
        public const int B_ST_BA_ANY = 25;  // 同上
        public const int B_ST_SU_ANY = 26;  // 同上

        public const int B_EL_BEAST = 27;       // 属性、ステータス用
        public const int B_EL_PLANT = 28;       // 属性、ステータス用
        public const int B_EL_GRAVE = 29;       // 属性、ステータス用
        public const int B_EL_INSECT = 30;      // 属性、ステータス用
        public const int B_EL_GHOST = 31;       // 属性、ステータス用
        public const int B_EL_HUMAN = 32;       // 属性、ステータス用
        public const int B_EL_RIPARIAN = 33;    // 属性、ステータス用
        public const int B_EL_JELLY = 34;       // 属性、ステータス用
        public const int B_EL_ANIMAL = 35;      // 属性、ステータス用
        public const int B_EL_SNAKE = 36;       // 属性、ステータス用
        public const int B_EL_DRAGON = 37;      // 属性、ステータス用
        public const int B_EL_FIRE = 38;        // 属性、ステータス用
        public const int B_EL_WATER = 39;       // 属性、ステータス用
        public const int B_EL_ICE = 40;         // 属性、ステータス用
        public const int B_EL_THUNDER = 41;     // 属性、ステータス用
        public const int B_EL_EARTH = 42;       // 属性、ステータス用
        public const int B_EL_WIND = 43;        // 属性、ステータス用
        public const int B_EL_LIGHT = 44;       // 属性、ステータス用
        public const int B_EL_DARL = 45;        // 属性、ステータス用
        public const int B_EL_HEAL = 46;        // 属性、ステータス用
        public const int B_EL_PHYSICS = 47;     // 属性、ステータス用
        /// <summary>
        /// Closes the element block; unlike EL_*, this block has no separate none code.
        /// </summary>
        public const int B_EL_ANY = 48;

        /// <summary>
        /// The buff and debuff blocks each end in an ANY code, so B_DBF_AT is B_BF_AT + 6, not + 5
        /// as it is for the BF_/DBF_ kind codes.
        /// </summary>
        public const int B_BF_AT = 49;      // バフ、デバフの判定項目
        public const int B_BF_DF = 50;      // 同上
        public const int B_BF_CR = 51;      // 同上
        public const int B_BF_CO = 52;      // 同上
        public const int B_BF_AV = 53;      // 同上
        public const int B_BF_ANY = 54;     // バフ、デバフの判定項目
        public const int B_DBF_AT = 55;     // 同上
        public const int B_DBF_DF = 56;     // 同上
        public const int B_DBF_CR = 57;     // 同上
        public const int B_DBF_CO = 58;     // 同上
        public const int B_DBF_AV = 59;     // 同上
        public const int B_DBF_ANY = 60;    // 同上
        /// <summary>
        /// The pad codes cover the center plus the four directions.
        /// </summary>
        public const int B_PAD_C = 61;      // ギミックのパッド
        public const int B_PAD_U = 62;      // ギミックのパッド
        public const int B_PAD_D = 63;      // ギミックのパッド
        public const int B_PAD_R = 64;      // ギミックのパッド
        public const int B_PAD_L = 65;      // ギミックのパッド

        public const int B_TYPE_NONE = 0;    // null
        /// <summary>
        /// Says whether the compared value is an amount, a rate or something else.
        /// </summary>
        public const int B_TYPE_VAL = 1;     // 値
        public const int B_TYPE_RATE = 2;    // 率
        public const int B_TYPE_OTHER = 3;   // その他

        /// <summary>
        /// Comparison operators 0–5, with C_NONE = 6 meaning no comparison.
        /// </summary>
        public const int C_EQUAL = 0;           // 比較用(==)
        public const int C_NOT_EQUAL = 1;       // 比較用(!=)
        public const int C_BIG_EQUAL = 2;       // 比較用(>=)
        public const int C_SMALL_EQUAL = 3;     // 比較用(<=)
        public const int C_BIG = 4;             // 比較用(>)
        public const int C_SMALL = 5;           // 比較用(<)
        public const int C_NONE = 6;            // なし

        /// <summary>
        /// Skill limit kinds: none, a use count, a reuse cooldown in turns, or a turn limit.
        /// </summary>
        public const int SK_LIMIT_NONE    = 0;      // 使用限度なし
        public const int SK_LIMIT_COUNT   = 1;      // 使用限度カウント
        public const int SK_LIMIT_CT      = 2;      // 再使用ターン
        public const int SK_LIMIT_TURN    = 3;      // 使用限度ターン

        // バトル中イベントのチェックタイミング
        public const int BT_EV_TIMING_PLAYER_AC_PREV = 0;    // プレイヤーの行動前
        public const int BT_EV_TIMING_PLAYER_AC_NEXT = 1;    // プレイヤーの行動後
        public const int BT_EV_TIMING_ENEMY_AC_PREV = 2;    // 敵の行動前
        public const int BT_EV_TIMING_PLAYER_ALL = 3;    // プレイヤーの行動前後
        public const int BT_EV_TIMING_AC_PREV = 4;    // 敵味方関係無く行動前
        public const int BT_EV_TIMING_PLAYER_AC_NEXT_ENEMY_AC_PREV = 5;    // プレイヤーの行動後、敵の行動前
        public const int BT_EV_TIMING_ALL = 6;    // 全てのタイミング

        /********************/
        /* オブジェクト比較  */
        /********************/

        public const int FLG_AND = 0;     // AND比較
        public const int FLG_OR = 1;     // OR比較

        /// <summary>
        /// RECT_NONE marks an unused rectangle; the other codes name what the rectangle follows.
        /// </summary>
        public const int RECT_NONE = 0;     // 使用してない
        public const int RECT_CHAR = 1;     // キャラクター
        public const int RECT_SELF_RECT = 2;     // 自身の矩形
        public const int RECT_PLAYER = 3;     // プレイヤー
        public const int RECT_FRONT_CHECK = 4;     // 前判定
        public const int RECT_PARTY = 5;     // パーティメンバー
        public const int RECT_NPC = 6;     // NPC

        /// <summary>
        /// Collision results: overlap, no overlap, or full containment.
        /// </summary>
        public const int COLL_COLL = 0;     // 当たる
        public const int COLL_NOT_COLL = 1;     // 当たらない
        public const int COLL_CONTAIN = 2;     // 内包

        /********************/
        /* イベント操作     */
        /********************/

        public const int COLL_OP_NONE = 0;     // 無し
        public const int COLL_OP_TIME_WAIT = 1;     // 時間を待つこと

        // 操作説明用
        public const int HELP_KIND_TEXT = 0;     
        public const int HELP_KIND_IMAGE = 1;

        // エフェクト描画用レイヤー
        public const int EFF_VIEW_LAYER_NORMAL = 0;
        public const int EFF_VIEW_LAYER_UNDER = 1;

        /********************/
        /*  キャラクター    */
        /********************/
        public const int GROW_TYPE_A = 0;
        public const int GROW_TYPE_B = 1;
        public const int GROW_TYPE_C = 2;

        /********************/
        /*  マスの種類      */
        /********************/
        public const int PANEL_TYPE_START = 0;          // 開始マス
        /// <summary>
        /// Type and state are separate axes. A panel has one type (start, normal or goal) and one
        /// state (usable, unusable, or excluded from skill effects).
        /// </summary>
        public const int PANEL_TYPE_NORMAL = 1;         // 通常
        public const int PANEL_TYPE_GOAL = 2;           // ゴール

        /********************/
        /*  マスの状態      */
        /********************/
        public const int PANEL_STATE_LIGHT = 0;         // 使用可能
        public const int PANEL_STATE_DARK = 1;          // 使用不可
        public const int PANEL_STATE_DISABLE = 2;       // スキル効果対象外

        /********************/
        /*  ヒント          */
        /********************/
        public const int TIPS_KIND_ALL = 0;             // 全種データ
        /// <summary>
        /// TIPS_KIND_ALL selects every tip; codes 1 and 2 select the result set or the defeat set.
        /// </summary>
        public const int TIPS_KIND_RESULT = 1;          // リザルト
        public const int TIPS_KIND_LOSE = 2;            // 敗北
    }
}
