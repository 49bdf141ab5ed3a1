/*
 * Constants describing save data: file kinds and name prefixes, the byte widths the read/write
 * helpers step by, kind numbers that pick which block of a file is meant, and slot indices within
 * each block. Most indices are chained as the previous value plus one and close with a DATA_SIZE
 * constant. Inserting a slot therefore shifts every later index and raises that size. The common
 * file and the original files number their kinds separately.
 */
namespace SaveDataHeader
{
	// *ｾｰﾌﾞﾃﾞｰﾀ前方宣言ｸﾗ*
	public class SDH
	{
		//=========================================================================
		// 共通ﾃﾞｰﾀ定数
		//=========================================================================
		// ﾌｧｲﾙ情報
		public const int FILE_KIND_COMMON	= 0;					// 共通ﾌｧｲﾙ
		/// <summary>
		/// CreateSaveDataFileName treats every file number other than FILE_KIND_COMMON as an
		/// original file, so 1 is just the first such number.
		/// </summary>
		public const int FILE_KIND_ORIGINAL	= 1;					// オリジナルファイル
		/// <summary>
		/// Name prefixes: common kind 3 becomes SD_COMMON_3, and original file 1, kind 3 becomes
		/// SD_ORIGINAL_1_3.
		/// </summary>
		public const string FILE_NAME_COMMON	= "SD_COMMON_";		// 共通SD名
		public const string FILE_NAME_ORIGINAL	= "SD_ORIGINAL_";	// オリジナルファイル名
		/// <summary>
		/// Byte widths that the SaveDataWriteRead helpers add to the buffer offset per element, so
		/// ten ints written from offset 0 end at offset 40.
		/// </summary>
		public const int SIZE_INT	 = 4;						// int     のﾊﾞｲﾄ数
		public const int SIZE_SHORT	 = 2;						// short   のﾊﾞｲﾄ数
		public const int SIZE_BYTE	 = 1;						// byte    のﾊﾞｲﾄ数

		// 要素数
		public const int SD_KIND_SYS			= 0;						// ｼｽﾃﾑ情報
		/// <summary>
		/// These kind numbers share values with the original-file kinds below (SD_KIND_SYS and
		/// SD_KIND_USER are both 0); the file number, through the name prefix, keeps them apart.
		/// </summary>
		public const int SD_KIND_COMMON_ALL		= 1;						// 共通ﾌｧｲﾙ全ﾃﾞｰﾀ(共通ﾃﾞｰﾀを全削除時などの処理用)
		
		// ｼｽﾃﾑ情報
		public const int SD_SYS_INIT_PLAY		= 0;						// SDﾃﾞｰﾀ初期化判定(0 : 未ﾌﾟﾚｲ, 1 : ﾌﾟﾚｲ中)
		/// <summary>
		/// Offsets inside the system block, each the previous plus one, so SD_SYS_BGM_VOL is 1 and
		/// SD_SYS_SE_MUTE is 4.
		/// </summary>
		public const int SD_SYS_BGM_VOL			= SD_SYS_INIT_PLAY + 1;		// BGM音量(up_bgm_vol全データの総和)
		public const int SD_SYS_BGM_MUTE		= SD_SYS_BGM_VOL   + 1;		// BGM消音判定(0 : ﾐｭｰﾄ解除, 1 : BGMがﾐｭｰﾄ)
		public const int SD_SYS_SE_VOL			= SD_SYS_BGM_MUTE  + 1;		// SE音量(up_se_vol全データの総和)
		public const int SD_SYS_SE_MUTE			= SD_SYS_SE_VOL    + 1;		// SE消音判定(0 : ﾐｭｰﾄ解除, 1 : SEがﾐｭｰﾄ)
		public const int SD_SYS_PAD_FIXED		= SD_SYS_SE_MUTE   + 1;		// ﾊﾟｯﾄﾞ固定判定(0 : 通常, 1 : 固定)
		public const int SD_SYS_PAD_ALPHA		= SD_SYS_PAD_FIXED + 1;		// ﾊﾟｯﾄﾞ透明度(0<＝1=<255)
		public const int SD_SYS_MAP_ALPHA		= SD_SYS_PAD_ALPHA + 1;		// 地図の透明度(0 <= 1 =< 255)
		public const int SD_SYS_PAD_SIZE		= SD_SYS_MAP_ALPHA + 1;		// ﾊﾟｯﾄﾞの大きさ
		public const int SD_SYS_FPS_LOW			= SD_SYS_PAD_SIZE  + 1;		// FPS低下判定(0 : 消費減少, 1 : FPS低下)
		public const int SD_SYS_DIR_TIME		= SD_SYS_FPS_LOW   + 1;		// 演出送り時間(0.0 <＝ 1.0 <= 2.0)
		public const int SD_SYS_TALK_TIME		= SD_SYS_DIR_TIME  + 1;		// ｾﾘﾌ送り時間(0.0 <＝ 1.0 <= 2.0)
		public const int SD_SYS_FCM				= SD_SYS_TALK_TIME + 1;		// 全年齢対象版プレイ判定(0 : 15歳以上, 1 : 全年齢向け)
		public const int SD_SYS_ADS_DEL			= SD_SYS_FCM       + 1;		// 広告削除判定(0 : 広告有, 1 : 広告無)
		public const int SD_SYS_GAME_CLEAR		= SD_SYS_ADS_DEL   + 1;		// クリア判定(0:未クリア, 1:clear)
		/// <summary>
		/// Ends the chain that starts with SD_SYS_INIT_PLAY at 0, so it equals the 15 slot indices
		/// before it; any slot added above raises it.
		/// </summary>
		public const int SD_SYS_DATA_SIZE		= SD_SYS_GAME_CLEAR+ 1;		// ﾃﾞｰﾀｻｲｽﾞ(ﾃﾞｰﾀ数 + 1)


		// ｵﾘｼﾞﾅﾙファイルデータ数
		public const int ORIGINAL_DATA_COUNT = 1;

		// 要素数
		public const int SD_KIND_USER			= 0;						// ﾕｰｻﾞｰ情報
		/// <summary>
		/// Each kind is the previous plus one, giving USER 0 through PANEL 11.
		/// </summary>
		public const int SD_KIND_FLAG			= SD_KIND_USER		+ 1;	// ﾌﾗｸﾞ
		public const int SD_KIND_PARTY			= SD_KIND_FLAG		+ 1;	// ﾊﾟｰﾃｨ情報
		public const int SD_KIND_CHAR			= SD_KIND_PARTY		+ 1;	// ｷｬﾗ情報
		public const int SD_KIND_ITEM			= SD_KIND_CHAR		+ 1;	// ｱｲﾃﾑ情報
		public const int SD_KIND_NAME			= SD_KIND_ITEM		+ 1;	// 各種呼び名
		public const int SD_KIND_TREASURE		= SD_KIND_NAME		+ 1;	// 宝箱座標情報
		public const int SD_KIND_FIELD_ITEM		= SD_KIND_TREASURE	+ 1;	// ﾌｨｰﾙﾄﾞｱｲﾃﾑ設置座標情報
		public const int SD_KIND_GATE			= SD_KIND_FIELD_ITEM+ 1;	// ｺﾞｰﾙﾄﾞ獲得型の除門の情報
		public const int SD_KIND_HRP			= SD_KIND_GATE		+ 1;	// 謎の歴史ﾍﾟｰｼﾞ情報
		public const int SD_KIND_GAME_CLEAR		= SD_KIND_HRP		+ 1;	// ｸﾘｱﾌﾗｸﾞ
		public const int SD_KIND_PANEL			= SD_KIND_GAME_CLEAR+ 1;	// 特定条件でたたかれたパネル
		/// <summary>
		/// Equals 12, one past the last kind; DeleteSaveData with _isAll loops kinds 0 to 11, so a
		/// new kind must be chained in before this to be deleted with the rest.
		/// </summary>
		public const int SD_KIND_ORIGINAL_ALL	= SD_KIND_PANEL		+ 1;


		//=========================================================================
		// ﾕｰｻﾞｰﾃﾞｰﾀ定数
		//=========================================================================
		public const int SD_USER_INIT_PLAY		= 0;						// SDﾃﾞｰﾀ初期化判定(0 : 未ﾌﾟﾚｲ, 1 : ﾌﾟﾚｲ中)
		/// <summary>
		/// User block offsets chained the same way; SE_USER_TILE_SET sits at 8 in that chain.
		/// </summary>
		public const int SD_USER_PLAY_TIME		= SD_USER_INIT_PLAY + 1;	// ﾌﾟﾚｲ中ﾀｲﾑ(ﾐﾘ秒 単位)
		public const int SD_USER_GOLD			= SD_USER_PLAY_TIME + 1;	// 所持Gold
		public const int SD_USER_HP				= SD_USER_GOLD		+ 1;	// 生命力
		public const int SD_USER_SELECT_ITEM	= SD_USER_HP		+ 1;	// 現在選択中のﾎﾟｰｼｮﾝ
		public const int SD_USER_MAP_ID			= SD_USER_SELECT_ITEM+ 1;	// 現在のﾏｯﾌﾟID
		public const int SD_USER_MAP_X			= SD_USER_MAP_ID	+ 1;	// 現在のﾏｯﾌﾟ座標x
		public const int SD_USER_MAP_Y			= SD_USER_MAP_X		+ 1;	// 現在のﾏｯﾌﾟ座標y
		public const int SE_USER_TILE_SET		= SD_USER_MAP_Y		+ 1;	// 現在のﾀｲﾙｾｯﾄ情報
		public const int SD_USER_CHAPTER		= SE_USER_TILE_SET	+ 1;	// 現在のﾏｯﾌﾟのﾌﾗｸﾞの範囲
		public const int SD_USER_CHAPTER_S		= SD_USER_CHAPTER	+ 1;	// 現在のﾏｯﾌﾟのﾌﾗｸﾞの範囲の開始番号
		/// <summary>
		/// Evaluates to 11, counting SD_USER_INIT_PLAY through SD_USER_CHAPTER_S.
		/// </summary>
		public const int SD_USER_DATA_SIZE		= SD_USER_CHAPTER_S	+ 1;	// ﾃﾞｰﾀサイズ(ﾃﾞｰﾀ数 + 1)


		//=========================================================================
		// ﾌﾗｸﾞﾃﾞｰﾀ定数
		//=========================================================================
		public const int SD_FLAG_DATA_SIZE		= 20;						// ﾃﾞｰﾀサイズ


		//=========================================================================
		// ﾊﾟｰﾃｨﾃﾞｰﾀ定数
		//=========================================================================
		public const int SD_PARTY_MAIN_PLAYER	= 0;						// 主人公ﾃﾞｰﾀ
		/// <summary>
		/// Four party slots starting at SD_PARTY_MAIN_PLAYER.
		/// </summary>
		public const int SD_PARTY_DATA_SIZE		= SD_PARTY_MAIN_PLAYER + 4;	// ﾃﾞｰﾀサイズ


		//=========================================================================
		// ｷｬﾗ情報
		//=========================================================================
		public const int SD_CHAR_ARRAY_LENGTH	= 10;						// 配列要素数(ｷｬﾗ10人 x 6種類 = 60)
		/// <summary>
		/// Per-character offsets from 0; SD_CHAR_EQUIP_INIT_AT and SD_CHAR_EQUIP_INIT_DF follow at
		/// 4 and 5.
		/// </summary>
		public const int SD_CHAR_LEVEL			= 0;						// Lv
		public const int SD_CHAR_EXP			= SD_CHAR_LEVEL + 1;		// 経験値
		public const int SD_CHAR_EQUIP_AT		= SD_CHAR_EXP   + 1;		// 現在装備中の攻撃力
		public const int SD_CHAR_EQUIP_DF		= SD_CHAR_EQUIP_AT + 1;		// 現在装備中の防御力
		public const int SD_CHAR_EQUIP_INIT_AT	= SD_CHAR_EQUIP_DF + 1;		// 現在装備中の攻撃力(出荷状態)
		public const int SD_CHAR_EQUIP_INIT_DF	= SD_CHAR_EQUIP_INIT_AT + 1;// 現在装備中の防御力(出荷状態)
		/// <summary>
		/// Evaluates to 6, so ten characters times six values give the 60 named in the
		/// SD_CHAR_ARRAY_LENGTH comment.
		/// </summary>
		public const int SD_CHAR_DATA_SIZE		= SD_CHAR_EQUIP_INIT_DF + 1;// ﾃﾞｰﾀサイズ

		public const int SD_CHAR_LEVEL_MAX		= 99;						// Lvﾏｰｸ


		//=========================================================================
		// ｱｲﾃﾑ情報
		//=========================================================================
		public const int SD_ITEM_DATA_SIZE		= 255;


		//=========================================================================	
		// 各種呼び名
		//=========================================================================	
		public const int SD_NAME_DATA_SIZE		= 1;


		//=========================================================================	
		// 宝箱座標情報
		//=========================================================================	
		public const int SD_TREASURE_DATA_SIZE	= 20;	// ﾃﾞｰﾀサイズ


		//=========================================================================	
		// ﾌｨｰﾙﾄﾞｱｲﾃﾑ座標情報
		//=========================================================================	
		public const int SD_FIELD_ITEM_DATA_SIZE	= 20;	// ﾃﾞｰﾀサイズ


		//=========================================================================	
		// ｺﾞｰﾙﾄﾞ獲得型の除門座標情報
		//=========================================================================	
		public const int SD_GATE_DATA_SIZE		= 20;		// ﾃﾞｰﾀサイズ


		//=========================================================================	
		// 謎の歴史ﾍﾟｰｼﾞ情報
		//=========================================================================	
		public const int SD_HRP					= 0;					// 情報複数あり
		/// <summary>
		/// A block of one slot at index 0; SD_GAME_CLEAR_DATA_SIZE below follows the same pattern
		/// and is also 1.
		/// </summary>
		public const int SD_HRP_DATA_SIZE		= SD_HRP + 1;			// ﾃﾞｰﾀサイズ


		//=========================================================================	
		// ｸﾘｱﾌﾗｸﾞ
		//=========================================================================	
		public const int SD_GAME_CLEAR			= 0;					// 情報複数あり
		public const int SD_GAME_CLEAR_DATA_SIZE= SD_GAME_CLEAR + 1;	// ﾃﾞｰﾀサイズ


		//=========================================================================	
		// 戦闘パネル情報
		//=========================================================================	
		public const int SD_PANEL_DATA_SIZE	= 1;	// ﾃﾞｰﾀサイズ
	}
}
