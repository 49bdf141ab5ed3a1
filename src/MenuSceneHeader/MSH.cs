/*
 * Holds the menu's shared constants: integer ids for menu turns, hard-key cursor items and
 * deep-setting kinds, the hierarchy paths of menu UI objects, and a few display strings. Paths are
 * slash-separated child names. Some are full paths from a panel root, while those that start with
 * a slash, or are bare names, are pieces joined onto another path. Each group is its own number
 * space, so equal values in different groups are unrelated.
 */
using UnityEngine;

namespace MenuSceneHeader
{
	// メニューヘッダー
	public class MSH
	{
		// 便利クラス
		//   回復アイテム
		public const int REC_ITEM_ID = 0;

		// UI用
		//   ターン
		public const int TURN_TOP			= 0;	// ターン：TOP
		/// <summary>
		/// TURN_* run from 0 to 8 with no gaps, so each menu state has one number, and a new state
		/// would take 9.
		/// </summary>
		public const int TURN_CONFIG		= 1;	// ターン：コンフィグ
		public const int TURN_RECOVARY		= 2;	// ターン：回復
		public const int TURN_STATUS		= 3;	// ターン：ステータス
		public const int TURN_EQUIP			= 4;	// ターン：装備
		public const int TURN_SKILL			= 5;	// ターン：スキル
		public const int TURN_HELP_SELECT	= 6;	// ターン：ヘルプセレクト
		public const int TURN_HELP_PAGE		= 7;	// ターン：ヘルプページ
		public const int TURN_DEEP_CONFIG	= 8;	// 深い設定
		//   ハードキー情報
		//     ハードキー操作コンフィグ
		public const int HK_TOP_SEL_RIGHT	= 0;	// 決定がA
		/// <summary>
		/// The SEL and BUTTON values both start at 0, so a value only has meaning within the group
		/// it came from; for example, 1 is L-confirm in one group and the status button in the
		/// other.
		/// </summary>
		public const int HK_TOP_SEL_LEFT	= 1;	// 決定がL
		public const int HK_TOP_BUTTON_REC	= 0;	// 離すボタン：回復
		public const int HK_TOP_BUTTON_STA	= 1;	// 離すボタン：ステータス
		public const int HK_TOP_BUTTON_CON	= 2;	// 離すボタン：コンフィグ
		//     コンフィグ
		public const int HK_CONFIG_BGM		= 0;	// BGM
		/// <summary>
		/// Config items take 0 to 4, HK_CONFIG_TITLE_BACK takes 6, and 5 is not assigned here.
		/// </summary>
		public const int HK_CONFIG_SE		= 1;	// SE
		public const int HK_CONFIG_BUTTON	= 2;	// ハードキー操作設定
		public const int HK_CONFIG_HELP		= 3;	// ヘルプ

		public const int HK_CONFIG_DEEP		= 4;	// 深い設定
		// おまけ
		public const int HK_CONFIG_TITLE_BACK=6;	// タイトルへ

		//     深い設定
		public const int HK_D_MAP_ALPHA		= 0;	// マップ透明度
		/// <summary>
		/// HK_D_CONFIG_BUTTON and HK_D_PAD_SIZE share the value 2, so a comparison against either
		/// name matches the same item. From HK_D_PAD_SIZE on, each HK_D value is its DC_KIND_*
		/// counterpart plus 2; for example, HK_D_FPS_MODE 3 pairs with DC_KIND_FPS_MODE 1.
		/// </summary>
		public const int HK_D_PAD_ALPHA		= 1;	// パッド透明度
		public const int HK_D_CONFIG_BUTTON	= 2;	// 追加した項目の内容
		public const int HK_D_PAD_SIZE	= 2;	// パッドサイズ
		public const int HK_D_FPS_MODE	= 3;	// FPS描画モード
		public const int HK_D_CHANGE_DIR= 4;		// 自動方向統一
		public const int HK_D_BATTLE_TALK=5;		// 戦闘会話モード
		public const int HK_D_FCM		= 6;		// fcm
		public const int HK_D_HK		= 7;		// hk



		// ゲームオブジェクト
		//   名前・パス

		public const string PLAYER_SPACE_PATH			= "PlayerSpace";									// プレイヤー情報全部
		/// <summary>
		/// These paths all begin at "PlayerSpace", the root named by PLAYER_SPACE_PATH.
		/// PLAYER_LEVEL_PATH instead starts with a slash, so it reads as a suffix; joined to
		/// PLAYER_IMAGE_PATH it gives "PlayerSpace/PlayerImage/Player/Level".
		/// </summary>
		public const string PLAYER_IMAGE_PATH	= "PlayerSpace/PlayerImage/Player";					// プレイヤーが使える（プレイヤー、ペット）
		public const string PLAYER_LEVEL_PATH	= "/Level";													// レベルパス
		public const string PLYAER_STATUS_PATH	= "PlayerSpace/PlayerImage/StatusSpace";				// ステータスパス
		public const string PLAYER_HIT_POINT_PATH = "PlayerSpace/PlayerImage/StatusSpace/HitPoint";			// HPの値
		public const string PLAYER_HP_GAUGE_FRONT_PATH = "PlayerSpace/PlayerImage/StatusSpace/HpFrame/HpBack/HpMask/HpFront";// HP残量を表すゲージ前面
		public const string PLAYER_GOLD_PATH	= "PlayerSpace/PlayerImage/StatusSpace/UseGold";	// 所持ゴールド数
		public const string PLAYER_STAR_PATH	= "PlayerSpace/PlayerImage/StatusSpace/UseStar";	// 所持星屑数

		/// <summary>
		/// Most chapter paths sit under ChapterSpace. CHAPTER_GAME_TITLE_PATH starts at BackWindow
		/// instead, and the three scroll names are single names rather than full paths.
		/// </summary>
		public const string CHAPTER_SPACE_PATH	= "ChapterSpace";									// チャプターの情報全部
		public const string CHAPTER_TEXT_SPACE_PATH	= "ChapterSpace/TextSpace";						// チャプターの文字情報全部
		public const string CHAPTER_SCROLL_SPACE_PATH = "ChapterSpace/ScrollSpace";					// スクロール範囲
		public const string CHAPTER_GAME_TITLE_PATH = "BackWindow/TitleFrame/GameTitle";				// タイトル
		public const string CHAPTER_COUNT_PATH	= "ChapterSpace/TextSpace/NowChapter/Count";		// チャプターのカウント
		public const string CHAPTER_SUB_GOAL_PATH= "ChapterSpace/TextSpace/ChapterGoal";			// サブゴール
		public const string CHAPTER_GAUGE_FRONT_PATH = "ChapterSpace/TextSpace/GaugeBack/GaugeFront";// ゲージ
		public const string CHAPTER_GAUGE_VALUE_PATH = "ChapterSpace/TextSpace/GaugeBack/GaugeValue";// ゲージ値
		public const string CHAPTER_SCROLL_CONTENT_PATH = "ChapterSpace/ScrollSpace/ScrollView/Viewport/Content";// ゲージスクロール
		public const string CHAPTER_SCROLL_NUMBER_0_PATH = "Number_0";									// 証拠文
		public const string CHAPTER_SCROLL_NUMBER_1_PATH = "Number_1";									// 証拠文
		public const string CHAPTER_SCROLL_TEXT_PATH = "Text";											// 証拠文

		/// <summary>
		/// The left and right cursor buttons sit under ChapterSpace, not ButtonSpace, and the back
		/// button is a root name.
		/// </summary>
		public const string BUTTON_SPACE_PATH		= "ButtonSpace";									// ボタン情報全部
		public const string BUTTON_REC_COUNT_PATH= "ButtonSpace/RecovaryButton/Count";		// 回復回数文字
		public const string BUTTON_REC_ICON_PATH = "ButtonSpace/RecovaryButton/Icon";		// 回復アイコン
		public const string TOP_BUTTON_BACK_PATH	= "BackButton";										// 戻るボタン
		public const string TOP_BUTTON_RECOVARY_PATH= "ButtonSpace/RecovaryButton";				// 回復ボタン
		public const string TOP_BUTTON_STATE_PATH	= "ButtonSpace/StatusButton";					// ステータスボタン
		public const string TOP_BUTTON_CONFIG_PATH	= "ButtonSpace/ConfigButton";					// 設定ボタン
		public const string TOP_BUTTON_LEFT_PATH	= "ChapterSpace/TextSpace/NowChapter/Left";		// カーソル左
		public const string TOP_BUTTON_RIGHT_PATH	= "ChapterSpace/TextSpace/NowChapter/Right";	// カーソル右



		/// <summary>
		/// The recovery window paths all start at Window. The SingleButton variants repeat Count
		/// and Icon one level deeper than REC_COUNT_PATH and REC_ICON_PATH.
		/// </summary>
		public const string REC_WINDOW_PATH			= "Window";										// 回復選択ウィンドウ
		public const string REC_PLAYER_PATH			= "Window/PlayerImage/Player";					// 回復選択ウィンドウ画像
		public const string REC_HIT_POINT_PATH		= "Window/HpFrame/HitPoint";					// 回復選択ウィンドウHP
		public const string REC_HP_GAUGE_FRONT_PATH = "Window/HpFrame/HpBack/HpMask/HpFront";		// 回復選択ゲージ
		public const string REC_COUNT_PATH			= "Window/Count";								// 回復選択ウィンドウ個数
		public const string REC_STAR_COUNT_PATH		= "Window/StarCount";							// 回復選択ウィンドウ個数
		public const string REC_ICON_PATH			= "Window/Icon";								// 回復選択ウィンドウアイコン
		public const string REC_SINGLE_BUTTON		= "Window/SingleButton";						// 回復選択ウィンドウ単一ボタン
		public const string REC_SINGLE_COUNT_PATH	= "Window/SingleButton/Count";					// 回復選択ウィンドウ個数
		public const string REC_SINGLE_ICON_PATH	= "Window/SingleButton/Icon";					// 回復選択ウィンドウアイコン

		/// <summary>
		/// The value paths hang under ValueSpace, the root named in ST_VALUE_SPACE_PATH.
		/// </summary>
		public const string ST_VALUE_SPACE_PATH		= "ValueSpace";									// 素ステータス情報全部
		public const string ST_HP_VALUE_PATH		= "ValueSpace/HP";								// HP値
		public const string ST_AT_VALUE_PATH		= "ValueSpace/AT";								// AT値
		public const string ST_DF_VALUE_PATH		= "ValueSpace/DF";								// DF値
		public const string ST_PLAYER_SPACE_PATH	= "PlayerSpace/Player";							// プレイヤー情報全部

		/// <summary>
		/// Every value from here to ST_ARROW_PATH starts with a slash, so each one is a suffix.
		/// ST_PLAYER_BACK_PATH is the slash alone, so joining it adds only a separator.
		/// </summary>
		public const string ST_PLAYER_BACK_PATH		= "/";											// 基底配列
		public const string ST_PLAYER_NAME_PATH		= "/Name";										// 名前
		public const string ST_PLAYER_LV_PATH		= "/Level";										// レベル
		public const string ST_PLAYER_HP_PATH		= "/HP";										// HP
		public const string ST_PLAYER_AT_PATH		= "/AT";										// AT
		public const string ST_PLAYER_DF_PATH		= "/DF";										// DF
		public const string ST_PLAYER_PATH			= "/Player";									// プレイヤー画像
		public const string ST_PLAYER_AT_TEXT_PATH	= "/ButtonSpace/ATButton/Text";					// AT文字
		public const string ST_PLAYER_DF_TEXT_PATH	= "/ButtonSpace/DFButton/Text";					// DF文字
		public const string ST_PLAYER_AT_ICON_PATH	= "/ButtonSpace/ATButton/Icon";					// ATアイコン
		public const string ST_PLAYER_DF_ICON_PATH	= "/ButtonSpace/DFButton/Icon";					// DFアイコン
		public const string ST_PLAYER_HP_CHANGE_PATH= "/HPChange";									// HP素上昇値
		public const string ST_PLAYER_AT_CHANGE_PATH= "/ATChange";									// AT素上昇値
		public const string ST_PLAYER_DF_CHANGE_PATH= "/DFChange";									// DF素上昇値
		public const string ST_ARROW_PATH			= "/Arrow";										// 矢印

		/// <summary>
		/// These two roots end with a slash and the names below them have none; for example,
		/// ST_PLAYER_PRE_EQU_PATH + ST_PLATER_EQ_NAME_PATH gives
		/// "PlayerSpace/Player1/PreEquip/Name".
		/// </summary>
		public const string ST_PLAYER_PRE_EQU_PATH	= "PlayerSpace/Player1/PreEquip/";				// プレイヤー画像
		public const string ST_PLAYER_NEX_EQU_PATH	= "PlayerSpace/Player1/NexEquip/";				// プレイヤー画像
		public const string ST_PLATER_EQ_NAME_PATH	= "Name";										// 装備名
		public const string ST_PLATER_ICON_PATH		= "Icon";										// 装備アイコン
		public const string ST_PLATER_AT_ICON_PATH	= "ATIcon";										// 攻撃力増減アイコン
		public const string ST_PLATER_DF_ICON_PATH	= "DFIcon";										// 防御力増減アイコン
		public const string ST_PLATER_EQ_VALUE_PATH	= "Value";										// 装備攻撃
		public const string ST_PLATER_EQ_EFF_PATH	= "Effect";										// 装備効果文
		public const string ST_BACK_CHECK_PATH		= "BackCheck";									// ステータスから戻るときの確認ウィンドウ

		public const string ST_PLAYER_SCROLL_VIEW_PATH = "PlayerSpace/Scroll/ScrollView";			// スクロール
		public const string ST_PLAYER_SCROLL_CONTENT_PATH = "PlayerSpace/Scroll/ScrollView/Content";// 中身


		/// <summary>
		/// The help paths are relative to a window root and share the Window prefix with the
		/// recovery and version paths.
		/// </summary>
		public const string HELP_SEL_PERMIT_PATH	= "Window/Content/HelpSelPermit";				// 開いているかのフラグ
		public const string HELP_PAGE_TITLE_PATH	= "Window/Title";								// ヘルプタイトル
		public const string HELP_PAGE_PATH			= "Window/ScrollView/Viewport";					// ヘルプページ
		public const string HELP_PAGE_SCROLL_PATH	= "Window/ScrollView";							// ヘルプページ（スクロール）

		public const string VERSION_PATH			= "Window/Version/Text";						// バージョン情報

		public const string CHECK_TITLE_PATH		= "CheckTitleBack";								// タイトル戻りるボタン押したときの確認



		public const string OTOIAWASE_PATH			= "Window/ButtonSpace/Otoiawase";				// 問い合わせボタン



		public const string CONFIG_BGM_SLIDER_PATH	= "Window/SliderSpace/BgmVol/Slider";			// BGM音量
		public const string CONFIG_SE_SLIDER_PATH	= "Window/SliderSpace/SeVol/Slider";			// SE音量

		/// <summary>
		/// DEEP_CONFIG_PATH and DC_CONTENT_PATH hold the same string, and both slider paths extend
		/// it by an item name followed by "/Slider".
		/// </summary>
		public const string DEEP_CONFIG_PATH		= "Window/ScrollView/Viewport/Content";			// 深い設定の親
		public const string DC_MAP_ALPHA			= "Window/ScrollView/Viewport/Content/MapAlpha/Slider";	// マップ透明度
		public const string DC_PAD_ALPHA			= "Window/ScrollView/Viewport/Content/PadAlpha/Slider";	// パッド透明度
		public const string DC_SCROLL_VIEW_PATH		= "Window/ScrollView";							// スクロールビュー
		public const string DC_CONTENT_PATH			= "Window/ScrollView/Viewport/Content";			// 内容



		// 文字列関連
		//   レベル表示
		public const string LEVEL_TEXT			= "Lv.";
		public const string WEAPON_LIST_NON_USE	= "変更できる装備がありません";		// 変更できるものがない
		/// <summary>
		/// The trailing space separates the prefix from whatever version text follows it.
		/// </summary>
		public const string VERSION_TEXT		= "Ver ";

		// 深い設定種類
		public const int DC_KIND_PAD_SIZE	= 0;	// パッドサイズ
		/// <summary>
		/// DC_KIND_* run from 0 to 5, in the same order as HK_D_PAD_SIZE through HK_D_HK.
		/// </summary>
		public const int DC_KIND_FPS_MODE	= 1;	// FPS描画モード
		public const int DC_KIND_CHANGE_DIR	= 2;	// 自動向き統一
		public const int DC_KIND_BT_TALK	= 3;	// 戦闘会話モード
		public const int DC_KIND_FCM		= 4;	// fcm
		public const int DC_KIND_HK			= 5;	// hk

	}
};
