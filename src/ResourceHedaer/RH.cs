/// <summary>
/// 使用リソースのヘッダー
/// </summary>
namespace ResourceHedaer
{
    /// <summary>
    /// 大本のセッティングやプレハブ等の大枠データ
    /// </summary>
    public class RH
    {
        /// <summary>
        /// データ管理
        /// </summary>
        //-----Sheet------//
        //　ユニット    等
        //　味方ユニット
        //　敵ユニット
        //----------------//

        //説明-------------------------------------------------------
        //・データ名　マスターとなるデータ名　_xxxと紐づいている
        //-----------------------------------------------------------
        //Parent GameDatabase->prefab内のGameDatabaseデータファイルフォルダ
        public const string DATA_LIST = "ev_data";
        //スキル
        public const string DATA_LIST_SKILL = "SKILL_DATA";
        //スキル効果
        public const string DATA_LIST_SKILL_EF = "SKILL_EF_DATA";
        //スキル付随フラグ
        public const string DATA_LIST_SKILL_FLAG = "SKILL_FLAG_DATA";
        //スキル発動時トーク
        public const string DATA_LIST_SKILL_TALK = "SKILL_EX_TALK_DATA";
        //アイテム
        public const string DATA_LIST_ITEM = "ITEM_DATA";
        //武器
        public const string DATA_LIST_WEAPON = "WEAPON_DATA";
        //キャラ
        public const string DATA_LIST_CHARA = "CHARA_DATA";
        //効果
        public const string DATA_LIST_EFFECT = "EFFECT_DATA";
        //敵
        public const string DATA_LIST_ENEMY = "ENEMY_DATA";
        //経験値
        public const string DATA_LIST_EXP = "EXP_DATA";
        //マップ
        public const string DATA_LIST_MAP = "MAP_DATA";
        //章
        public const string DATA_LIST_CHAPTER_BIG = "CHAPTER_BIG_DATA";
        //チャプター
        public const string DATA_LIST_CHAPTER_SMALL = "CHAPTER_SMALL_DATA";
        //成長値
        public const string DATA_LIST_GROW = "GROW_DATA";
        //TIPS
        public const string DATA_LIST_TIPS = "TIPS_DATA";

        //------------ソロマップ系プレハブ登録--------------
        /// <summary>
        /// マップチップ宝箱
        /// </summary>
        public const string TREASURE_DATA = "ev_map_t";
        /// <summary>
        /// Each lower-case ev_map_ constant here is paired with an upper-case SET_ name on the next
        /// line, and the same pairing repeats for field items, gates and panels.
        /// </summary>
        public const string TREASURE_DATA_00 = "SET_TREASURE_00";
        /// <summary>
        /// マップチップ拾えるアイテム
        /// </summary>
        public const string FIELD_ITEM_DATA = "ev_map_i";
        public const string FIELD_ITEM_DATA_00 = "SET_FIELD_ITEM_00";
        /// <summary>
        /// マップチップドア
        /// </summary>
        public const string GATE_DATA = "ev_map_g";
        /// <summary>
        /// Gates, like treasure and field items, use the ev_map_ prefix for the file name and a _00
        /// suffix on the set name.
        /// </summary>
        public const string GATE_DATA_00 = "SET_GATE_00";
        /// <summary>
        /// パネルイベント用の特殊マス
        /// </summary>
        public const string PANEL_FILE = "ev_map_panel";
        /// <summary>
        /// The panel file is the only one of these paired with two names, a group and a data entry.
        /// </summary>
        public const string PANEL_DATA_GROUP = "SET_PANEL_GROUP";
        public const string PANEL_DATA = "SET_PANEL_DATA";

        // プレイヤーバイナリデータ
        public const string TALK_PLAYER = "ev_talk_p";
        /// <summary>
        /// The talk constants share the ev_talk_ prefix for players, enemies and character images.
        /// </summary>
        public const string TALK_ENEMY = "ev_talk_e";
        /// <summary>
        /// Its partner TALK_CHARA_IMAGE_1 below repeats the lower-case ev_ and upper-case pairing
        /// used by the map constants, with the suffixes 0 and 1 telling the two apart.
        /// </summary>
        public const string TALK_CAHRA_IMAGE_0 = "ev_talk_c";
        public const string TALK_CHARA_IMAGE_1 = "TALK_CHARA_IMAGE";
        
        /// <summary>
        /// Help follows the same pattern, with ev_help as the file name and HELP_SELECT and
        /// HELP_PAGE_ as upper-case names.
        /// </summary>
        public const string DATA_HELP = "ev_help";
        public const string DATA_HELP_SEL = "HELP_SELECT";
        /// <summary>
        /// Ends in an underscore, so it reads as a prefix that needs a suffix appended before it
        /// names a complete entry.
        /// </summary>
        public const string DATA_HELP_PAGE = "HELP_PAGE_";

        //測定用
        public const string DEBUG_EVENT_FILE = "ev_debug";

    }
}
