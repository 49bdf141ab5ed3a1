/*
 * Lists canvas kinds, with member names matching canvas names, grouped as common, title, field,
 * battle and menu. No value is given explicitly, so members number from 0 in order, and inserting
 * one shifts every later value.
 */
namespace UserUI
{
	/// <summary>
	/// UI キャンバスの種類（メンバー名がキャンバス名）
	/// </summary>
	public enum eUIKind
	{
		// 共通
		Canvas_Fade,
		/// <summary>
		/// HpLib_Message's talk window; its Image is the frame that TextWindowShow, TextWindowHide
		/// and TextWindowSetAlpha change.
		/// </summary>
		Canvas_Talk,
		Canvas_Select,
		Canvas_SaveIcon,
		Canvas_Capture,
		Canvas_HeroPoint,
		Canvas_List_Item,
		Canvas_Battle_Skill,

		// タイトル
		CanvasTitle,
		CanvasTitle_NameInput,
		CanvasTitle_NewGame_Check,
		Canvas_Eula,
		Canvas_NewGamePlus,
		Canvas_Title_ExitCheck,
		Canvas_Title_Facebook,

		// フィールド
		Canvas_Field,
		Canvas_Field_TitleBack,
		Canvas_Pad,
		Canvas_BigMap,
		Canvas_Shop,
		Canvas_Review,
		/// <summary>
		/// Canvas holding WorldSpaceUI's text that follows the player.
		/// </summary>
		Canvas_WorldSpace,

		// 戦闘
		Canvas_Battle_BackGround,
		Canvas_Battle_Enemy,
		Canvas_Battle_EnemyParent,
		Canvas_Battle_EnemyState,
		Canvas_Battle_Player,
		CanvasBattlePlayer_Front,
		Canvas_Battle_PlayerState,
		Canvas_Battle_Command,
		Canvas_Battle_Comment,
		Canvas_Battle_Damage,
		Canvas_Battle_Talk,
		Canvas_Battle_EscapeButton,
		Canvas_Battle_EscapeWindow,
		Canvas_Battle_GameOver,
		Canvas_Battle_GameOver_Button,
		Canvas_Battle_Result,
		Canvas_BattleDebug,

		// メニュー
		Canvas_Menu_Top,
		Canvas_Menu_Config,
		Canvas_Menu_DeepConfig,
		Canvas_Menu_Recovary,
		Canvas_Menu_Status,
		Canvas_Menu_Equip,
		Canvas_HelpSelect,
		Canvas_HelpPage,
	}
}
