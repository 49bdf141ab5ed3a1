/*
 * Tests the menu scene opened from a new game. MenuRun.Open starts the game with hard keys off and
 * writes a fixed party, gold, stars, items, play time and half HP into OriginalGameData. It runs
 * the caller's setup last, so the setup can override any of those values. Then it clicks the menu
 * button and polls until the menu scene exists, no scene change is running and the top canvas is
 * active. Each test clicks through canvases by path and checks label text, button state and stored
 * values; persistence tests call Run.Start on the save folder that Open returns.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Opens the menu of a played game: a new game from the title to the field (the hero named
/// 勇者), the game's data set as some play would have left it (莉娜 in the party in place of 格雷, who
/// joins at the start; gold, ★, items, play time, half HP), then the field's menu button (Filed_Menu)
/// pressed.</summary>
static class MenuRun
{
	public const string UI = "MenuUI/";
	public const string TOP = UI + "Canvas_Menu_Top/";
	public const string STATUS = UI + "Canvas_Menu_Status/";
	public const string EQUIP = UI + "Canvas_Menu_Equip/";
	public const string REC = UI + "Canvas_Menu_Recovary/";
	public const string CONFIG = UI + "Canvas_Menu_Config/";
	public const string DEEP = UI + "Canvas_Menu_DeepConfig/Window/ScrollView/Viewport/Content/";

	public static OriginalGameData Dt { get { return SingletonMonoBehaviour<OriginalGameData>.Instance; } }

	public static string Open(Action<OriginalGameData> setup = null)
	{
		string saves = FieldRun.NewGame("勇者", false);
		OriginalGameData dt = Dt;
		dt.dataParty[1] = 1;            // 莉娜 has joined in 格雷's place
		dt.GetPartyMaxHP();             // her starting equipment is handed out on its first read
		dt.UserGold = 120;
		dt.HeroPoint = 3;
		dt.SetItem(0, 4);               // 回复药
		dt.SetItem(3, 2);               // two 木杖, one worn by 莉娜
		dt.UserPlayTime = 3725;
		dt.SetPartyHp(dt.GetPartyMaxHP() / 2);
		// The setup runs after every default, so its values win, such as a zero potion count or an
		// emptied equip slot.
		if (setup != null) setup(dt);

		Run.Commands("click FieldUI/Canvas_Field/ItemMenu");
		// Polls instead of waiting a fixed time; all three conditions must hold before a test
		// reads the menu.
		FieldRun.Until(() => Scene != null && !SingletonMonoBehaviour<SceneChangeManager>.Instance.IsNowSceneChange && Run.Active(TOP.TrimEnd('/')));
		return saves;
	}

	public static MenuScene Scene
	{
		get { return SingletonMonoBehaviour<SceneManager>.Instance.GetScene<MenuScene>(UserScene.eSceneKind.Menu); }
	}

	public static string Text(string path)
	{
		return Engine.FindPath(path).GetComponent<Text>().text;
	}

	public static int Number(string path)
	{
		// int.Parse throws on labels that are not plain integers such as "× 4", so this is used
		// only on number-only labels.
		return int.Parse(Text(path));
	}

	/// <summary>Active, for a path that may end with "/".</summary>
	public static bool Shown(string path)
	{
		return Run.Active(path.TrimEnd('/'));
	}

	public static bool Printed(string start)
	{
		// True if any line of Engine.Output begins with start; matching by prefix lets a line end
		// in a value the test does not know.
		return Engine.Output.Any(l => l.StartsWith(start));
	}
}

public class MenuTests
{
	const string TOP = MenuRun.TOP, STATUS = MenuRun.STATUS, EQUIP = MenuRun.EQUIP, REC = MenuRun.REC, CONFIG = MenuRun.CONFIG, DEEP = MenuRun.DEEP;
	const string SKILL = MenuRun.UI + "Canvas_Battle_Skill/";
	const string HERO = MenuRun.UI + "Canvas_HeroPoint/";

	// 1
	[Fact]
	public void TopShowsThePartyGoldStarsPlayTimeAndChapter()
	{
		MenuRun.Open();
		OriginalGameData dt = MenuRun.Dt;
		const string st = TOP + "PlayerSpace/PlayerImage/";
		// Two members show Lv.1, and the empty third slot has an empty level label.
		Assert.Equal("Lv.1", MenuRun.Text(st + "Player1/Level"));
		Assert.Equal("Lv.1", MenuRun.Text(st + "Player2/Level"));
		Assert.Equal("", MenuRun.Text(st + "Player3/Level"));
		Assert.NotNull(Engine.FindPath(st + "Player2").GetComponent<Image>().sprite);
		Assert.Equal(dt.GetPartyHP() + " / " + dt.GetPartyMaxHP(), MenuRun.Text(st + "StatusSpace/HitPoint"));
		// The HP bar's front width is 200 times the HP fraction, about 100 at half HP, compared to
		// 2 decimal places.
		Assert.Equal(200f * dt.GetPartyHP() / dt.GetPartyMaxHP(), ((RectTransform)Engine.FindPath(st + "StatusSpace/HpFrame/HpBack/HpMask/HpFront")).sizeDelta.x, 2);
		Assert.Equal("120", MenuRun.Text(st + "StatusSpace/UseGold"));
		Assert.Equal("3", MenuRun.Text(st + "StatusSpace/UseStar"));
		int time = dt.UserPlayTime;      // 3725 s and the time played since
		// Formatted as hours:minutes:seconds, so 3725 s gives 01:02:05; the range allows up to 15
		// s played since Open.
		Assert.Equal(string.Format("{0:00}:{1:00}:{2:00}", time / 3600, time / 60 % 60, time % 60), MenuRun.Text(st + "StatusSpace/PlayTime"));
		Assert.InRange(time, 3725, 3740);
		// The chapter counter shows the first of two chapters, and the recovery button shows the 4
		// potions set by Open.
		Assert.Equal("1 / 2", MenuRun.Text(TOP + "ChapterSpace/TextSpace/NowChapter/Count"));
		Assert.Equal("× 4", MenuRun.Text(TOP + "ButtonSpace/RecovaryButton/Count"));
	}

	// 4
	[Fact]
	public void StatusShowsEachMembersStatsLevelAndEquipment()
	{
		MenuRun.Open();
		OriginalGameData dt = MenuRun.Dt;
		Run.Commands("click " + TOP + "ButtonSpace/StatusButton", "wait 0.1");
		// The status canvas replaces the top one.
		Assert.True(MenuRun.Shown(STATUS));
		Assert.False(MenuRun.Shown(TOP));
		Assert.Equal("勇者", MenuRun.Text(STATUS + "PlayerSpace/Player1/Name"));
		Assert.Equal("莉娜", MenuRun.Text(STATUS + "PlayerSpace/Player2/Name"));
		Assert.Equal("Lv.1", MenuRun.Text(STATUS + "PlayerSpace/Player1/Level"));
		// level 1 of grow row 0 (HP 60, AT 12, DF 8) with 铜剑 (AT+5) and 皮甲 (DF+4)
		Assert.Equal(60, MenuRun.Number(STATUS + "PlayerSpace/Player1/HP"));
		// With the gear the hero reads AT 12+5=17 and DF 8+4=12.
		Assert.Equal(17, MenuRun.Number(STATUS + "PlayerSpace/Player1/AT"));
		Assert.Equal(12, MenuRun.Number(STATUS + "PlayerSpace/Player1/DF"));
		Assert.Equal("铜剑", MenuRun.Text(STATUS + "PlayerSpace/Player1/ButtonSpace/ATButton/Text"));
		Assert.Equal("布袍", MenuRun.Text(STATUS + "PlayerSpace/Player2/ButtonSpace/DFButton/Text"));
		// The value panel's HP is the party's max HP, and the third member panel stays hidden for
		// a two-member party.
		Assert.Equal(dt.GetPartyMaxHP(), MenuRun.Number(STATUS + "ValueSpace/HP"));
		Assert.False(Run.Active(STATUS + "PlayerSpace/Player3"));

		Run.Commands("click " + STATUS + "BackButton", "wait 0.1");
		Assert.True(MenuRun.Shown(TOP));
	}

	// 5
	[Fact]
	public void EquippingAWeaponChangesTheStatsAndTheHeldCounts()
	{
		MenuRun.Open();
		OriginalGameData dt = MenuRun.Dt;
		const string row = EQUIP + "PlayerSpace/Scroll/ScrollView/Content/Row0";
		Run.Commands("click " + TOP + "ButtonSpace/StatusButton", "wait 0.1",
			"click " + STATUS + "PlayerSpace/Player1/ButtonSpace/ATButton", "wait 0.1");
		Assert.True(MenuRun.Shown(EQUIP));
		// the free 木杖 only (the 铜剑 is worn); the first row is previewed: AT 5 -> 3
		Assert.Equal("木杖", MenuRun.Text(row + "/Name"));
		Assert.Null(Engine.FindPath(EQUIP + "PlayerSpace/Scroll/ScrollView/Content/Row1"));
		Assert.Equal("铜剑", MenuRun.Text(EQUIP + "PlayerSpace/Player1/PreEquip/Name"));
		Assert.Equal("木杖", MenuRun.Text(EQUIP + "PlayerSpace/Player1/NexEquip/Name"));
		// The preview shows AT going down by 2 and HP going up by 20 with the staff.
		Assert.Equal("↓2", MenuRun.Text(EQUIP + "PlayerSpace/Player1/ATChange"));
		Assert.Equal("↑20", MenuRun.Text(EQUIP + "PlayerSpace/Player1/HPChange"));

		// Equipping puts item 3 in the hero's slot 2 and returns to status: AT 17-2=15, HP
		// 60+20=80; the free staff count drops to 0 and the removed sword (item 2) is now held
		// once.
		Run.Commands("click " + row, "wait 0.1");
		Assert.True(MenuRun.Shown(STATUS));
		Assert.Equal(3, dt.dataChara[0][2]);
		Assert.Equal(15, MenuRun.Number(STATUS + "PlayerSpace/Player1/AT"));
		Assert.Equal(80, MenuRun.Number(STATUS + "PlayerSpace/Player1/HP"));
		Assert.Equal("木杖", MenuRun.Text(STATUS + "PlayerSpace/Player1/ButtonSpace/ATButton/Text"));
		Assert.Equal(0, dt.GetItem(3));
		Assert.Equal(1, dt.GetItem(2));
	}

	// 5, an empty slot (MenuScene.cs EquipStatusChangeText and GetWeaponSprite indexed itemData with -1)
	[Fact]
	public void AMemberWithAnEmptySlotIsShownAndEquipped()
	{
		MenuRun.Open(dt => dt.dataChara[1][3] = -1);   // 莉娜 has taken her 布袍 off
		const string p2 = STATUS + "PlayerSpace/Player2/";
		Run.Commands("click " + TOP + "ButtonSpace/StatusButton", "wait 0.1");
		// An empty slot shows a dash line and no icon sprite.
		Assert.Equal("――――――――", MenuRun.Text(p2 + "ButtonSpace/DFButton/Text"));
		Assert.Null(Engine.FindPath(p2 + "ButtonSpace/DFButton/Icon").GetComponent<Image>().sprite);
		// Read before equipping so the change can be checked as a difference.
		int df = MenuRun.Number(p2 + "DF"), hp = MenuRun.Number(p2 + "HP");

		Run.Commands("click " + p2 + "ButtonSpace/DFButton", "wait 0.1");
		Assert.Equal("――――――――", MenuRun.Text(EQUIP + "PlayerSpace/Player1/PreEquip/Name"));
		Assert.Equal("布袍", MenuRun.Text(EQUIP + "PlayerSpace/Player1/NexEquip/Name"));
		// The preview for the robe shows DF up 2 and HP up 30; equipping it puts item 5 in slot 3
		// and adds exactly those amounts.
		Assert.Equal("↑2", MenuRun.Text(EQUIP + "PlayerSpace/Player1/DFChange"));
		Assert.Equal("↑30", MenuRun.Text(EQUIP + "PlayerSpace/Player1/HPChange"));

		Run.Commands("click " + EQUIP + "PlayerSpace/Scroll/ScrollView/Content/Row0", "wait 0.1");
		Assert.Equal(5, MenuRun.Dt.dataChara[1][3]);
		Assert.Equal(df + 2, MenuRun.Number(p2 + "DF"));
		Assert.Equal(hp + 30, MenuRun.Number(p2 + "HP"));
	}

	// 6
	[Fact]
	public void SkillsShowTheMembersSkillList()
	{
		MenuRun.Open();
		Run.Commands("click " + TOP + "ButtonSpace/StatusButton", "wait 0.1",
			"click " + STATUS + "PlayerSpace/Player1/ButtonSpace/SKButton", "wait 0.1");
		Assert.True(MenuRun.Shown(SKILL));
		Assert.False(MenuRun.Shown(STATUS));
		Assert.Equal("勇者的技能", MenuRun.Text(SKILL + "Base/Image/Title"));
		// at level 1 the hero knows 强击 (治愈 comes at level 3)
		Assert.Equal("强击", MenuRun.Text(SKILL + "Base/Image/List/ScrollView/Content/Row0/Name"));
		Assert.Null(Engine.FindPath(SKILL + "Base/Image/List/ScrollView/Content/Row1"));
		// The detail pane shows the first row's name in brackets.
		Assert.Equal("【强击】", MenuRun.Text(SKILL + "Menu/Name"));

		Run.Commands("click " + SKILL + "Base/BackButton", "wait 0.1");
		Assert.False(MenuRun.Shown(SKILL));
		Assert.True(MenuRun.Shown(STATUS));
	}

	// 3
	[Fact]
	public void RecoveryHealsWithAnItemOrStarsAndIsRefusedWithout()
	{
		MenuRun.Open();
		OriginalGameData dt = MenuRun.Dt;
		int max = dt.GetPartyMaxHP(), hp = dt.GetPartyHP();
		Run.Commands("click " + TOP + "ButtonSpace/RecovaryButton", "wait 0.1");
		Assert.True(MenuRun.Shown(REC));
		Run.Commands("click " + REC + "Window/SingleButton", "wait 0.1");
		// One potion heals max/5 with integer division, and item 0 and its label go from 4 to 3.
		Assert.Equal(hp + max / 5, dt.GetPartyHP());
		Assert.Equal(3, dt.GetItem(0));
		Assert.Equal("× 3", MenuRun.Text(REC + "Window/Count"));

		Run.Commands("click " + REC + "Window/HeroButton", "wait 0.1");
		Assert.True(MenuRun.Shown(HERO));
		Run.Commands("wait 3", "click " + HERO + "Window/Yes", "wait 0.1");
		// Using one star (3 to 2) fills HP to max and closes the star window.
		Assert.Equal(max, dt.GetPartyHP());
		Assert.Equal(2, dt.HeroPoint);
		Assert.False(MenuRun.Shown(HERO));
		Assert.False(MenuRun.Shown(REC));          // full HP leaves the screen

		// without the item or the stars
		MenuRun.Open(d => { d.SetItem(0, 0); d.HeroPoint = 0; });
		dt = MenuRun.Dt;
		hp = dt.GetPartyHP();
		Run.Commands("click " + TOP + "ButtonSpace/RecovaryButton", "wait 0.1",
			"click " + REC + "Window/SingleButton", "click " + REC + "Window/HeroButton", "wait 3",
			"click " + HERO + "Window/Yes", "wait 0.1");
		// With neither, both buttons are disabled, the clicks change no HP, and the star window
		// stays open.
		Assert.False(Engine.FindPath(REC + "Window/SingleButton").GetComponent<Button>().interactable);
		Assert.False(Engine.FindPath(HERO + "Window/Yes").GetComponent<Button>().interactable);
		Assert.Equal(hp, dt.GetPartyHP());
		Assert.True(MenuRun.Shown(HERO));
	}

	// 7
	[Fact]
	public void ConfigChangesAreSavedToTheSystemFileAndHoldAfterANewRun()
	{
		string saves = MenuRun.Open();
		Run.Commands("click " + TOP + "ButtonSpace/ConfigButton", "wait 0.1",
			"type " + CONFIG + "Window/SliderSpace/BgmVol/Slider 0.3",
			"type " + CONFIG + "Window/SliderSpace/SeVol/Slider 0.4",
			"click " + CONFIG + "Window/ButtonSpace/DeepSetting", "wait 0.1",
			"type " + DEEP + "PadAlpha/Slider 0.8",
			"click " + DEEP + "PadSize/Buttons/3", "click " + DEEP + "DirTime/Buttons/0",
			"click " + DEEP + "TalkTime/Buttons/2", "click " + DEEP + "FPSMode/Buttons/0",
			"click " + DEEP + "FCM/Buttons/1", "wait 0.1",
			"click " + MenuRun.UI + "Canvas_Menu_DeepConfig/BackButton", "wait 0.1",
			"click " + CONFIG + "BackButton", "wait 0.2");
		Assert.True(MenuRun.Shown(TOP));

		// A fresh start on the same save folder loads the stored config; floats are compared to 2
		// decimal places, FPSMode button 0 reads as SysFpsLow true and FCM button 1 as false.
		Run.Start(saves);
		Run.Commands("wait 10");
		OriginalGameData dt = MenuRun.Dt;
		Assert.Equal(0.3f, dt.SysBgmVol, 2);
		Assert.Equal(0.4f, dt.SysSeVol, 2);
		Assert.Equal(0.8f, dt.SysPadAlpha, 2);
		Assert.Equal(3, dt.SysPadSize);
		Assert.Equal(0, dt.SysDirTime);
		Assert.Equal(2, dt.SysTalkTime);
		Assert.True(dt.SysFpsLow);
		Assert.False(dt.SysFCM);
	}

	// 9
	[Fact]
	public void BackReturnsToTheFieldOnTheSameTileWithTheAutosaveAndTheFieldWalks()
	{
		string saves = MenuRun.Open();
		var tile = (4, 6);		// the start tile, where the menu was opened
		// The autosave is removed first, so its reappearance shows that leaving the menu wrote it.
		File.Delete(Path.Combine(saves, "SD_ORIGINAL_1_0"));
		Run.Commands("click " + TOP + "BackButton");
		FieldRun.Until(FieldRun.MenuButtonOn);
		Assert.Equal(2, MenuRun.Dt.UserMapID);
		Assert.Equal(tile, FieldRun.Tile(FieldRun.Field.MainPlayer));
		Assert.True(File.Exists(Path.Combine(saves, "SD_ORIGINAL_1_0")));	// timing 2, leaving the menu
		// Open turned hard keys off, so they are turned back on for the arrow key to walk.
		HardKeyManager.Instance.IsProc = true;
		FieldRun.Walk("RightArrow");
		Assert.Equal((5, 6), FieldRun.Tile(FieldRun.Field.MainPlayer));
	}

	// 9
	[Fact]
	public void TitleBackGoesToTheTitleWithTheAutosave()
	{
		MenuRun.Open();
		Run.Commands("click " + TOP + "ButtonSpace/ConfigButton", "wait 0.1",
			"click " + CONFIG + "Window/ButtonSpace/TitleBack", "wait 0.1");
		// A confirmation shows first; after Yes and a tap the title is active, the gold set by
		// Open is unchanged, and Continue is offered.
		Assert.True(Run.Active(CONFIG + "CheckTitleBack"));
		Run.Commands("click " + CONFIG + "CheckTitleBack/Window/ButtonSpace/Yes", "wait 2", "tap", "wait 1");
		Assert.Equal(Scenes.TITLE, Engine.ActiveScene);
		Assert.Equal(120, MenuRun.Dt.UserGold);
		Assert.True(Run.Active("TitleUI/CanvasTitle/ButtonSpace/Continue"));
	}

	// 2
	[Fact]
	public void ChapterViewerShowsTheChaptersReachedAndTheirText()
	{
		// The setup turns on event flag 11, the flag the elder's first choice sets, so the first
		// sub-chapter counts as done.
		MenuRun.Open(dt => SingletonMonoBehaviour<UserLibrary.GEvent>.Instance.ms_EV_EF_ON(11));
		const string text = TOP + "ChapterSpace/TextSpace/";
		const string list = TOP + "ChapterSpace/ScrollSpace/ScrollView/Viewport/Content";
		Assert.Equal("第一章 出发", MenuRun.Text(text + "ChapterGoal"));
		// One of two sub-chapters done shows as 50%.
		Assert.Equal("50%", MenuRun.Text(text + "GaugeBack/GaugeValue"));
		// newest first: the one in progress, then the one done
		Transform entries = Engine.FindPath(list);
		Assert.Equal(2, entries.childCount);
		Assert.Equal("前往东边的森林", entries.GetChild(0).Find("Text").GetComponent<Text>().text);
		Assert.Equal("和村里的长老谈谈", entries.GetChild(1).Find("Text").GetComponent<Text>().text);

		// Right moves to chapter 2, not yet unlocked, which shows placeholder text and an empty
		// list; another Right wraps back to 1 / 2.
		Run.Commands("click " + text + "NowChapter/Right", "wait 0.1");
		Assert.Equal("2 / 2", MenuRun.Text(text + "NowChapter/Count"));
		Assert.Equal("未解放のChapterです。", MenuRun.Text(text + "ChapterGoal"));
		Assert.Equal(0, Engine.FindPath(list).childCount);
		Run.Commands("click " + text + "NowChapter/Right", "wait 0.1");
		Assert.Equal("1 / 2", MenuRun.Text(text + "NowChapter/Count"));
	}

	// 8
	[Fact]
	public void HelpAndDeepSettingsOpenAndCloseEulaAndContactReachThePlugIns()
	{
		MenuRun.Open();
		const string select = MenuRun.UI + "Canvas_HelpSelect/", page = MenuRun.UI + "Canvas_HelpPage/";
		Run.Commands("click " + TOP + "ButtonSpace/ConfigButton", "wait 0.1",
			"click " + CONFIG + "Window/ButtonSpace/Help", "wait 0.1");
		Assert.True(MenuRun.Shown(select));
		// Help2 opens its help page; going back twice returns to the config screen.
		Run.Commands("click " + select + "Window/Content/Help2", "wait 0.1");
		Assert.True(MenuRun.Shown(page));
		Assert.Equal("装备", MenuRun.Text(page + "Window/Title"));
		Assert.Equal("在状态画面中更换武器和防具。", Engine.FindPath(page + "Window/ScrollView/Viewport").GetComponentInChildren<Text>().text);
		Run.Commands("click " + page + "BackButton", "wait 0.1", "click " + select + "BackButton", "wait 0.1");
		Assert.False(MenuRun.Shown(select));
		Assert.True(MenuRun.Shown(CONFIG));

		Run.Commands("click " + CONFIG + "Window/ButtonSpace/DeepSetting", "wait 0.1");
		Assert.True(Run.Active(MenuRun.UI + "Canvas_Menu_DeepConfig"));
		Run.Commands("click " + MenuRun.UI + "Canvas_Menu_DeepConfig/BackButton", "wait 0.1");
		Assert.True(MenuRun.Shown(CONFIG));

		// The EULA and contact buttons are checked only by the lines they print to engine output.
		Run.Commands("click " + CONFIG + "Window/ButtonSpace/Eula", "click " + CONFIG + "Window/ButtonSpace/Otoiawase", "wait 0.1");
		Assert.True(MenuRun.Printed("eula shown"));
		Assert.True(MenuRun.Printed("mail: inquiry AD01330000 purchase id="));
	}

	// rules: the recovery check
	[Fact]
	public void ARecoveryNeverPassesMaxHpAndFullHpLeavesTheScreen()
	{
		// HP is set 5 below max, so a potion's max/5 heal is cut off at max.
		MenuRun.Open(dt => dt.SetPartyHp(dt.GetPartyMaxHP() - 5));
		OriginalGameData dt = MenuRun.Dt;
		Run.Commands("click " + TOP + "ButtonSpace/RecovaryButton", "wait 0.1", "click " + REC + "Window/SingleButton", "wait 0.1");
		Assert.Equal(dt.GetPartyMaxHP(), dt.GetPartyHP());
		// The potion is still spent, the recovery screen closes, and the recovery button is
		// disabled at full HP.
		Assert.Equal(3, dt.GetItem(0));
		Assert.False(MenuRun.Shown(REC));
		Assert.False(Engine.FindPath(TOP + "ButtonSpace/RecovaryButton").GetComponent<Button>().interactable);
	}

	// rules: the config save happens on leaving the config screen
	[Fact]
	public void ConfigIsNotSavedBeforeLeavingTheConfigScreen()
	{
		string saves = MenuRun.Open();
		Run.Commands("click " + TOP + "ButtonSpace/ConfigButton", "wait 0.1",
			"type " + CONFIG + "Window/SliderSpace/BgmVol/Slider 0.1", "wait 0.5");
		// The new volume is in memory right after the slider moves, but a restart before leaving
		// config reads back the earlier stored 0.7.
		Assert.Equal(0.1f, MenuRun.Dt.SysBgmVol, 2);
		Run.Start(saves);
		Run.Commands("wait 10");
		Assert.Equal(0.7f, MenuRun.Dt.SysBgmVol, 2);
	}
}
