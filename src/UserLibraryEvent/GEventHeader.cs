/*
 * Defines the shared constants for the event system and a message controller subclass.
 * GEventHeader holds only compile-time values: a cap on managed effects, text templates and
 * fragments for the item-consume prompt, child paths for the hero point UI, and integer event
 * command codes. The command codes are grouped into blocks of a thousand: character commands in
 * the 5000s, game data commands in the 6000s and data-list commands in the 7000s, each block
 * bounded by a RANGE_S/RANGE_E pair. GMessage, at the end of the file, specializes the adventure
 * message base for itself and answers its custom-script check with a fixed result.
 */
using UnityEngine;

namespace UserLibraryEvent
{
	public class GEventHeader 
	{
		/*名前:設定方針
		　　*:この条件以外の名前禁止
		　　_:スペースの代わりにアンダーバー_を使用
		　　*:大文字禁止
		*/

		//======================================
		//エフェクトの統括管理番号
		//数字を200増やしてもおｋ
		//======================================
		public const int	EVENT_EFF_INDEX_MAX_LENGTH		= 30;						//エフェクトの最大管理数(基本設定で使用する場合は１００超えてはダメです）

		//------------------
		// アイテム(所持品）表示
		//------------------
		public const string LOST_SEL_TEXT_RE_TYPE				= "【種類】";		//表示指定文字(種類）
		public const string LOST_SEL_TEXT_RE_VALUE				= "【消費】";		//表示指定文字（値）
		public const string LOST_SEL_TEXT_RE_ACTION				= "【実行】";		//表示置換文字（実行）
		public const string LOST_SEL_TEXT_RE_NOW				= "【所持】";		//表示置換文字（所持）
		/// <summary>
		/// The template holds the four markers declared above, and the type marker appears twice.
		/// If every marker is replaced wherever it occurs, type GOLD, cost 100, the treasure action
		/// text and 350 held give "GOLD を 100 消費して\n宝箱を開けますか？\n所持GOLD：350".
		/// </summary>
		public const string LOST_SEL_TEXT						= "【種類】 を 【消費】 消費して\n【実行】\n所持【種類】：【所持】";

		public const string LOST_SEL_TYPE_TEXT_GOLD			= "GOLD";	//GOLDを選んだ時のゴールド表示文字
		/// <summary>
		/// This is a Unity rich-text colour tag around the star, so the hero item label is tinted
		/// only in Text components that have rich text enabled.
		/// </summary>
		public const string LOST_SEL_TYPE_TEXT_HERO			= "<color=#FFFF00> ★</color>";	//Heroが持つ特殊アイテム

		/// <summary>
		/// These action prompts are declared in the same order as the LOST_AC_KIND values 0 to 5
		/// below. Kind 6, LOST_AC_KIND_SHOW_ONLY, has no prompt of its own.
		/// </summary>
		public const string LOST_SEL_ACTION_TEXT_TREASURE			= "宝箱を開けますか？";	//宝箱表示（実行文字)
		public const string LOST_SEL_ACTION_TEXT_GATE				= "扉を開けますか？";		//扉表示（実行文字)
		public const string LOST_SEL_ACTION_TEXT_REC				= "HPを全回復しますか？";	//回復アイテム使用（実行文字)
		public const string LOST_SEL_ACTION_TEXT_BT					= "次の攻撃をクリティカルにしますか？";		//戦闘予約アイテム使用（実行文字)
		public const string LOST_SEL_ACTION_TEXT_REVIVAL			= "復活しますか？\n使用したアイテムなどは全て引き継がれます";	//復活アイテム使用（実行文字)
		public const string LOST_SEL_ACTION_TEXT_EXP				= "もう１度 EXP と GOLD を入手しますか？";	//戦闘後のEXP + GOLDの２倍です(実行文字)

		/// <summary>
		/// The kinds are consecutive integers from 0 to 6, so they can be used directly as indexes
		/// into a seven-entry table.
		/// </summary>
		public const int LOST_AC_KIND_TREASURE		= 0;	//宝箱
		public const int LOST_AC_KIND_GATE			= 1;	//扉
		public const int LOST_AC_KIND_REC			= 2;	//回復アイテム
		public const int LOST_AC_KIND_BT			= 3;	//戦闘予約アイテム
		public const int LOST_AC_KIND_REVIVAL		= 4;	//復活アイテム
		public const int LOST_AC_KIND_EXP			= 5;	//戦闘後のEXP + GOLDの２倍です
		public const int LOST_AC_KIND_SHOW_ONLY		= 6;	//アイテム表示のみ

		/// <summary>
		/// These are slash-separated hierarchy paths. Text, Yes and No sit under Window, and Charge
		/// sits under Shop. Renaming Window or Shop in a prefab would break every path built on it.
		/// </summary>
		public const string HERO_POINT_WINDOW_PATH			= "Window";		//基本のWindowパス
		public const string HERO_POINT_TEXT_PATH			= "Window/Text";		//Windowテキスト
		public const string HERO_POINT_YES_PATH				= "Window/Yes";			//YES
		public const string HERO_POINT_NO_PATH				= "Window/No";			//NO
		public const string HERO_POINT_SHOW_ONLY_PATH		= "ShowOnly";			//ShowOnly
		public const string HERO_POINT_SHOP_PATH			= "Shop";			//Shopルート
		public const string HERO_POINT_CHARGE_PATH			= "Shop/Charge";		//Shop Charge
		public const string HERO_POINT_SHOP_DIALOG_PATH		= "ShopDialog";			//ShopDialog


		//----------------
		//CHARACTER
		//----------------
		public	const int EV_CHAR_RANGE_S					= 5000;
		/// <summary>
		/// Each range's end value equals the next range's start (6000, 7000). A check that included
		/// both ends would therefore put 6000 and 7000 in two groups at once.
		/// </summary>
		public	const int EV_CHAR_RANGE_E					= 6000;

		/// <summary>
		/// Codes 5000 to 5003 cover the four combinations of movement by angle or by target
		/// position, with or without a fixed facing direction.
		/// </summary>
		public const	int	EV_C_MOVE						= 5000;			//sid,ang,speed…移動させる
		public const	int	EV_C_MOVE_HOLD_DIR				= 5001;			//sid,speed…移動させるが向きは変えない
		public const	int	EV_C_MOVE_POS					= 5002;			//sid,pos_x,pos_y,speed…移動に対して向きはオートで 向きが本当は違うがまあいいや
		public const	int	EV_C_MOVE_POS_HOLD_DIR			= 5003;			//sid,pos_x,pos_y,speed…移動、向きは固定

		public const	int	EV_C_POS						= 5004;			//sid,pos_x,pos_y…鑑賞の位置を変更させる 主にコマ送りイベント
		public const	int	EV_C_DIR						= 5005;			//sid,dir…inputの方向指定
		public const	int	EV_C_DIR_MAIN_PLAYER			= 5006;			//dir…主人公単体方向指定
		public const	int	EV_C_ACTIVE						= 5007;			//active…無効・有効
		public const	int	EV_C_ACTIVE_MULTI				= 5008;			//id,id,id,..,active…複数のActive
		public const	int	EV_C_ACTIVE_FRAME				= 5009;			//time,alpha 点滅
		public const	int	EV_C_ACTIVE_TIME				= 5010;			//time,alpha
		/// <summary>
		/// The rate multiplies the normal event movement speed. For example, a rate of 2 doubles
		/// it, and a rate of 0 halts the character.
		/// </summary>
		public const	int	EV_C_MOVE_SPEED					= 5011;			//sid,rate…通常移動速度の倍率で指定(Eventによる移動限定）。０で停止
		public const	int	EV_C_MOVING_WAIT				= 5012;			//主人公の「MapCharacterMove」移動のウェイトオンリー

		//ここから新
		public const	int	EV_C_PARTY_CALL					= 5013;			//離れている場合主人公の方へ移動して仲間にする
		public const	int EV_C_MOVE_STOP					= 5014;			//ちょっとスポットだけ向きを無視して移動分のみ移動して止まる(5002を元に）
		public const	int EV_ON_ENCOUNT					= 5015;			//エンカウントフラグのオンオフ制御
		public const	int EV_C_CHANGE_ANIM				= 5016;			//アニメーションの変更
		public const	int EV_C_CHANGE_ANIM_SET				= 5017;			//アニメーションの一括変更
		public const	int EV_C_SET_SCALE					= 5018;			//XYの絶対サイズ変更を指定
		public const	int EV_C_INIT_SCALE					= 5019;			//変更したサイズ値を戻す
		public const	int EV_C_SET_ROTATE					= 5020;			//回転値を指定
		public const	int EV_C_INIT_ROTATE				= 5021;			//変更した回転を戻す
		public const	int EV_C_NPC_ADD_PARTY				= 5022;			//NPC(スキル習得NPCとか)を追加する
		public const	int EV_C_NPC_DEL_PARTY				= 5023;			//NPC(スキル習得NPCとか)を削除する
		public const	int EV_C_CHANGE_PARTY_NUMBER		= 5024;			//Mainプレイヤーを入れ替える為のパーティー変更
		public const	int EV_C_SET_SPRITE_POS				= 5025;			//スプライトの位置を指定
		public const	int EV_C_ADD_SPRITE_POS				= 5026;			//スプライトの位置を増減

		/// <summary>
		/// Code 5027 is not assigned, so this block skips from 5026 to 5028.
		/// </summary>
		public const	int EV_C_NOT_PLAY_ON				= 5028;			//再生停止
		public const	int EV_C_NOT_PLAY_OFF				= 5029;			//再生スタート
		public const	int EV_C_PAD_ZERO_ON				= 5030;			//キー反映Off（反映したかったらキャラ指定で5025を）
		public const	int EV_C_PAD_ZERO_OFF				= 5031;			//キー反映On（反映したかったらキャラ指定で5026を）
		public const	int EV_C_ALL_SUB_ON					= 5032;			//同時移動する仲間を除外
		public const	int EV_C_ALL_SUB_OFF				= 5033;			//同時移動する仲間を除外
		public const	int EV_C_COLL_ON					= 5034;			//接触判定を行う
		public const	int EV_C_COLL_OFF					= 5035;			//接触判定を行わない
		public const	int EV_C_POS_TO_CHARA				= 5036;			//別キャラの位置に対象キャラを移動

		/// <summary>
		/// This constant lacks the C_ prefix, like EV_ON_ENCOUNT above. Its value still lies inside
		/// the character range, which is decided by number, not by name.
		/// </summary>
		public const	int EV_PARTY_DIR_HOLD_ON			= 5037;			//パーティー追従のDir固定化
		public const	int EV_PARTY_DIR_HOLD_OFF			= 5038;			//パーティー追従のDir固定化解除
		public const	int EV_C_PARTY_CALL_NOT_DISABLE		= 5039;			//強制で仲間にする
		public const	int EV_C_PARTY_STOP					= 5040;			//何かしら動作停止(予定：敵が動く）
	
		//================
		//GAME_DATA
		//================
		public const	int EV_GAME_DATA_RANGE_S			= 6000;
		/// <summary>
		/// All game data codes declared below run from 6000 to 6054, so they stay within this
		/// range.
		/// </summary>
		public const	int EV_GAME_DATA_RANGE_E			= 7000;
		/// <summary>
		/// Codes 6000 to 6006 are the basic game data operations: set, check, add, subtract,
		/// multiply, divide and delete.
		/// </summary>
		public const	int EV_GD_SET						= 6000;
		public const	int EV_GD_CHECK						= 6001;
		public const	int EV_GD_ADD						= 6002;
		public const	int EV_GD_SUB						= 6003;
		public const	int EV_GD_MUL						= 6004;
		public const	int EV_GD_DIV						= 6005;
		public const	int EV_GD_DEL						= 6006;
		public const	int EV_SET_BT_EV					= 6007;		//戦闘直前に起動するイベント
		public const	int EV_SET_EV_FLG					= 6008;		//FLGにプレイヤー操作なしを立てる。動かないので注意
		public const	int EV_SET_EV_GD					= 6009;		//EV_SET_EV_FLGでもいいんだけど、戦闘シーンから戻ったら消去するデータ用
		public const	int EV_BT_SK						= 6010;		//戦闘スキル列の追加
		public const	int EV_SET_BT_TALK_PLAYER			= 6011;		//戦闘発生時の固定会話を自分
		public const	int EV_SET_BT_TALK_ENEMY			= 6012;		//戦闘発生時の固定会話を相手

		public const	int EV_CHANGE_MAP					= 6013;		//マップ移動

		public const	int EV_SET_EFFECT					= 6014;		//エフェクトの追加・削除
		public const	int EV_ADD_PARTY					= 6015;		//加入者を該当のプレイヤー郡に管理させる
		public const	int EV_DEL_PARTY					= 6016;		//加入者を脱退させる

		public const	int EV_SET_WEATHER					= 6017;		//天候を設定　スキル使ったりイベントで使うやつ
		public const	int EV_CHANGE_WEATHER				= 6018;		//天候を変更する　実際の変更はターン等で実行される
		public const	int EV_CHECK_WEATHER				= 6019;		//天候の取得

		public const	int EV_SET_SHOP						= 6020;		//ショップウィンドウのオープン
		/// <summary>
		/// This code and the next change a shared display state. Each must be switched back after
		/// use, as its own comment says.
		/// </summary>
		public const	int EV_ON_SHOP_BUY					= 6021;		//ヒーローウインドウ　購入　使い終わったら戻しておくこと
		public const	int EV_ON_SHOP_SELL					= 6022;		//ゴールドを表示　使い終わったら戻しておくこと

		public const	int EV_BT_OF_TALK					= 6023;		//戦闘発生時の固定会話を自分　上書き
		public const	int EV_BT_DF_TALK					= 6024;		//戦闘発生時の固定会話を相手　上書き

		public const	int EV_CHAPTER_UPDATE				= 6025;		//章の巻き戻し
		public const	int EV_HERO_SET						= 6026;		//ヒーローポイントの表示設定
		public const	int EV_HERO_WAIT					= 6027;		//ヒーローポイントの選択ウェイト

		//エフェクトの個別管理のための用途
		public const	int EV_SET_EFF_USE_ID				= 6028;		//表示専用エフェクトー個別削除のためのID
		public const	int EV_DEL_EFF_USE_ID				= 6029;		//表示専用エフェクトー個別削除のためのID解除
		public const	int EV_WAIT_EFF_USE_ID				= 6030;		//EV_SET_EFF_USE_IDで設定したエフェクトの停止を待つ

		public const	int EV_ON_RESULT_WINDOW				= 6031;		//戦闘後などのリザルトウィンドウ追加(PARTYの残りHPにエフェクト追加)
		public const	int EV_RESULT_WAIT					= 6032;		//戦闘後などのリザルトウィンドウ入力待ち

		public const	int EV_GO_TO_TITLE					= 6033;		//タイトルに戻る

		public const	int EV_PLAY_EFF_USE_ID				= 6034;		//非表示/EV_SET_EFFECT表示のエフェクトを再

		public const	int EV_SET_EFF_USE_ID_C				= 6035;		//キャンセルに対応した削除エフェクトの登録(EV_WAIT_EFF_USE_IDでキャンセルした時の対応

		public const	int EV_ITEM_REPLACE					= 6036;		//アイテムを合成する

		/// <summary>
		/// Autosave comes as a disable/enable pair plus an explicit run. A sequence that disables
		/// autosave needs a matching enable to restore it.
		/// </summary>
		public const	int EV_AUTO_SAVE_DISABLE			= 6037;		//オートセーブの無効化
		public const	int EV_AUTO_SAVE_ENABLE				= 6038;		//オートセーブの有効化
		public const	int EV_RUN_AUTO_SAVE				= 6039;		//オートセーブの実行

		public const	int EV_CLEAR_ANALYTICS				= 6040;		//ゲームクリアをアナリティクスに送信	

		public const	int EV_MINIMAP_INIT					= 6041;

		public const	int EV_EFF_SET_TRAKING				= 6042;		//エフェクトを追跡に変更

		public const	int EV_EFF_DEL_TRAKING				= 6043;		//追跡から戻す

		public const	int EV_CHAPTER_UPDATE_NO_SAVE		= 6044;		//章の巻き戻しのみ

		public const	int EV_SET_TILE_SET					= 6045;		//タイルセットを設定
		public const	int EV_CHANGE_TILE_SET				= 6046;		//タイルセットを変更

		public const	int EV_FADE_TOUCH_ENABLE			= 6047;		//UI入力を止めてクロースする（別の場所への移動時に切り替わる間の入力防止）

		/// <summary>
		/// Showing and waiting are separate commands. The wait covers every full-screen ad
		/// requested before it, so the show must come first.
		/// </summary>
		public const	int EV_SHOW_INTERSTITIAL			= 6048;		//広告導入実装サンプル　これ以降の全画面広告の表示
		public const	int EV_WAIT_INTERSTITIAL			= 6049;		//広告導入実装サンプル　これまで実行された全画面広告の終了を待つ

		public const	int EV_MAP_MAIN_EVENT_END			= 6050;		//マップメインイベントの終了・再度動く場合はイベントメイン

		public const	int EV_EFF_SET_CAMERA_USE_ID		= 6051;		//エフェクトを常時追跡に変更

		public const	int EV_FIELD_UI_SHOW				= 6052;		//フィールドのUI等表示

		/// <summary>
		/// This disable/enable pair sets input state that lasts after returning to the field. An
		/// event that disables input should re-enable it on some path.
		/// </summary>
		public const	int EV_UI_INPUT_DISABLE				= 6053;		//フィールドに戻っても操作を無効にする
		public const	int EV_UI_INPUT_ENABLE				= 6054;		//フィールドに戻った時に操作を解除


		//---------------
		//データ参照
		//---------------
		public const	int EV_DATA_LIST_RANGE_S			= 7000;
		/// <summary>
		/// Data-list codes and data-reference lookups share this block.
		/// </summary>
		public const	int EV_DATA_LIST_RANGE_E			= 8000;
		/// <summary>
		/// Codes 7000 to 7012 each select one data list to reference.
		/// </summary>
		public const	int EV_DATA_LIST_SKILL_DATA			= 7000;
		public const	int EV_DATA_LIST_SKILL_EF_DATA		= 7001;
		public const	int EV_DATA_LIST_ITEM_DATA			= 7002;
		public const	int EV_DATA_LIST_SKILL_FLG_DATA		= 7003;
		public const	int EV_DATA_LIST_WEAPON_DATA		= 7004;
		public const	int EV_DATA_LIST_CHARA_DATA			= 7005;
		public const	int EV_DATA_LIST_EFFECT_DATA		= 7006;
		public const	int EV_DATA_LIST_ENEMY_DATA		= 7007;
		public const	int EV_DATA_LIST_ENC_DATA		= 7008;
		public const	int EV_DATA_LIST_ENC_TABLE_DATA		= 7009;
		public const	int EV_DATA_LIST_EXP_DATA		= 7010;
		public const	int EV_DATA_LIST_SKILL_EX_TALK_DATA		= 7011;
		public const	int EV_DATA_LIST_MAP_DATA		= 7012;
		/// <summary>
		/// This code and EV_SET_MAP_EVENT write back to the location that a preceding get
		/// referenced, so a get must run before them.
		/// </summary>
		public const	int EV_SET_MAP_CHAR				= 7013;		//Getで参照した場所に書き出し
		public const	int EV_SET_MAP_EVENT			= 7014;		//Getで参照した場所に書き出し

		public const	int EV_DATA_LIST_CHAPTER_BIG_DATA			= 7015;
		public const	int EV_DATA_LIST_CHAPTER_SMALL_DATA			= 7016;

		public const	int EV_DATA_LIST_GROW_DATA		= 7017;

		//フィールド操作
		public const	int EV_SET_TREASURE		= 7018;		//宝箱を配置
		/// <summary>
		/// Field placement (7018 to 7020), help (7022 to 7024) and panel codes (7025, 7026) have
		/// values in the data-list range even though their names differ.
		/// </summary>
		public const	int EV_SET_FIELD_ITEM	= 7019;		//移動可視アイテムを配置
		public const	int EV_SET_GATE			= 7020;		//Gateを配置

		public const	int EV_TALK_CHARA_IMAGE			= 7021;		//話している人の画像を
		
		public const	int EV_HELP_SELECT		= 7022;		//ヘルプシーン
		public const	int EV_HELP_TITLE		= 7023;		//ヘルプシーンタイトル
		public const	int EV_HELP_BODY		= 7024;		//ヘルプシーン説明BODY

		public const	int EV_SET_PANEL_GROUP	= 7025;		//フィールドパネル
		public const	int EV_SET_PANEL_DATA	= 7026;		//フィールドパネル

		/// <summary>
		/// 7027 is the highest data-list code, well below the 8000 range end.
		/// </summary>
		public const	int EV_DATA_LIST_TIPS_DATA		= 7027;	//TIPS
		 
	}


}//end namespace

	#region "UL_MessageController"
//	gMessageController.cs
//	マネージャークラス定義
//	メッセージ（文章入力などのスクリプトを簡略出来る）

	namespace UserLibrary
{
/// <summary>
/// The class passes itself as the base's type argument, so members of the generic base that are
/// typed by that parameter work with GMessage directly.
/// </summary>
public class GMessage : UserLibrary.AdventureMessage<UserLibrary.GMessage>
 

	{
		/// <summary>
		/// This method does nothing of its own beyond forwarding to the parent. Any setup added
		/// here should keep the base.Awake call, or the parent's initialization would be skipped.
		/// </summary>
		protected void Awake()
		{
			//親は必ず呼ぶ
			base.Awake();
		}

		//カスタムスクリプト
		public override bool CheckCustomScript(bool _isGoNext)
		{
			// The result is true for every call, whatever value _isGoNext has. Any custom script
			// handling would be added before this return.
			return true;
		}
	}
}
#endregion

	//EOF
