/*
 * Names special button actions, grouped as common, battle, title, field and menu. Values count up
 * from None = 0, and Battle_Attack is pinned at 9.
 */
namespace UserUI
{
	/// <summary>
	/// ボタンの特殊アクション種類（None は初期値なので使用できない）
	/// </summary>
	public enum eButtonUniquType
	{
		None,

		// 共通
		Back,
		Skill_Use,
		Capture_OK,
		CaptureNotPermit,
		SNS,
		HeroPointCharge,
		Billing_Shop,
		Billing_Check,

		// 戦闘（BattleScene は攻撃 9・防御 10 を敵の行動の番号と同じ数で比べる）
		Battle_Attack = 9,
		/// <summary>
		/// Guard is 10 only because it directly follows Battle_Attack. Inserting a member between
		/// them breaks the match with the enemy action numbers. A member added among the common
		/// group can collide with Battle_Attack's 9, since C# allows duplicate values.
		/// </summary>
		Battle_Guard,
		Battle_Item,
		Battle_Escape,
		Battle_Auto,
		Battle_Hero,
		Battle_Skill_1,
		Battle_Skill_2,
		Battle_Skill_3,
		Battle_Skill_4,
		Battle_Command_Cansel,
		Battle_Revial,
		Battle_Retry,
		Battle_Lose_Back,
		Result_Hero,

		// タイトル
		Title_NewGame,
		Title_Continue,
		Title_NewGamePlus,
		Title_NameConfirm,
		Title_Facebook,
		Eula_Check,

		// フィールド
		Filed_Menu,
		Filed_Item,
		Filed_PadChange,
		Filed_FrontCheck,
		Filed_Minimap_Chapter,
		Field_Guide,
		Field_Ads,
		Shop_Up,
		Shop_Down,

		// メニュー
		Menu_Chapter_Left,
		Menu_Chapter_Right,
		Menu_Recovary,
		Menu_Recovary_Signle,
		Menu_Recovary_All,
		Menu_Recovary_Hero,
		Menu_Status,
		Menu_Status_At,
		Menu_Status_Df,
		Menu_Status_Sk,
		Menu_Config,
		Menu_DeppSetting,
		Menu_Help,
		Menu_Eula,
		Menu_Otoiawase,
		Menu_Version,
		Menu_TitleBack,
	}
}
