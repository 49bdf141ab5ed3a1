/*
 * Checks the title's flows other than a plain new game: continue, starting over, new game plus,
 * the EULA, the page link, quitting, the news display and returning from the field. Tests that
 * need a saved player first run Played, which goes through NewGame to the field, applies the
 * caller's data and saves it. They then call Title on the same folder as a second launch. Yes and
 * No click a dialog's buttons and wait half a second, so each press is handled before the next
 * step.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UserLibrary;
using Xunit;

/// <summary>The title's jobs beside the new game, each from the start, on the saves a
/// previous run left in the same folder.</summary>
public class TitleJobTests
{
	const string TOP = "TitleUI/CanvasTitle/ButtonSpace/";
	const string EULA = "TitleUI/Canvas_Eula";
	const string NAME = "TitleUI/CanvasTitle_NameInput";
	const string CHECK = "TitleUI/CanvasTitle_NewGame_Check";
	const string PLUS = "TitleUI/Canvas_NewGamePlus";
	const string EXIT = "TitleUI/Canvas_Title_ExitCheck";
	const string PERMISSION = "TitleUI/Canvas_Capture/PermissionCheck";

	/// <summary>
	/// Fetched on each use because Title restarts the engine and its singletons.
	/// </summary>
	static OriginalGameData Dt { get { return SingletonMonoBehaviour<OriginalGameData>.Instance; } }

	/// <summary>Starts a run on the save folder and taps past the touch prompt to the title menu.</summary>
	static string Title(string saves = null)
	{
		saves = Run.Start(saves);
		// Ten seconds of loading, then a tap past the touch prompt to reach the menu.
		Run.Commands("wait 10", "tap", "wait 1");
		return saves;
	}

	static void Yes(string dialog, string buttons = "/Window/ButtonSpace")
	{
		// The default button path fits most dialogs; the name dialog's confirmation sits in a
		// nested Check window.
		Run.Commands("click " + dialog + buttons + "/Yes", "wait 0.5");
	}

	static void No(string dialog)
	{
		Run.Commands("click " + dialog + "/Window/ButtonSpace/No", "wait 0.5");
	}

	/// <summary>A first run that plays: agrees to the EULA, names the hero, grants the storage
	/// permission and reaches the field; then sets what playing there would have led to (the
	/// caller's data) and saves it with the game's own save calls, as the field's auto-save does.</summary>
	static string Played(Action<OriginalGameData> play)
	{
		string saves = NewGame();
		play(Dt);
		// Both save calls follow play, so the second launch reads what play set.
		Dt.SaveGameData(true, 0, 1);
		Dt.SaveGameData(true, 1, 12);
		return saves;
	}

	/// <summary>A first run's new game, from the title to the field.</summary>
	static string NewGame()
	{
		string saves = Title();
		Run.Commands("click " + TOP + "NewGame", "wait 0.5");
		Yes(EULA);
		// Types the name into the field; Confirm then opens the check window.
		Run.Commands("type " + NAME + "/Window/NameField Aki", "wait 0.5", "click " + NAME + "/Window/ButtonSpace/Confirm", "wait 0.5");
		Yes(NAME, "/Check/Window/ButtonSpace");
		Yes(PERMISSION);
		Run.Commands("wait 2");
		Assert.Equal(Scenes.FIELD, Engine.ActiveScene);
		return saves;
	}

	static void Party(OriginalGameData dt)
	{
		// Values away from a new game's, so Continue has to load them from the save.
		dt.UserMapID = 2;
		dt.UseMapX = 5;
		dt.UseMapY = 3;
		dt.dataParty[1] = 1;
		dt.UserGold = 120;
		dt.dataItem[0] = 3;
		dt.HeroPoint = 7;
	}

	[Fact]
	public void ContinueLoadsTheSavedGame()
	{
		string saves = Played(Party);

		Title(saves);
		Assert.True(Run.Active(TOP + "Continue"));
		Run.Commands("click " + TOP + "Continue", "wait 1");
		Assert.False(Run.Active(EULA));
		Run.Commands("wait 2");
		Assert.Equal(Scenes.FIELD, Engine.ActiveScene);
		Assert.Equal(new[] { 2, 5, 3 }, new[] { Dt.UserMapID, Dt.UseMapX, Dt.UseMapY });
		// The position is also checked in world units, not only in the data.
		AssertPlayerOnTile(5, 3);
		// dataParty[1] = 1 adds one follower; -1 marks an empty slot.
		Assert.Equal(1, Engine.FindPath("FieldScene/SubPlayers").childCount);
		Assert.Equal(new short[] { 0, 1, -1, -1 }, Dt.dataParty);
		Assert.Equal(120, Dt.UserGold);
		Assert.Equal(3, Dt.dataItem[0]);
		Assert.Equal("Aki", Dt.dataName[(int)eSystemData.NAME]);
	}

	[Fact]
	public void StartOverAsksTwiceThenWipesTheSaveKeepingStars()
	{
		string saves = Played(Party);
		Title(saves);

		Run.Commands("click " + TOP + "NewGame", "wait 0.5");
		Assert.True(Run.Active(CHECK));
		// A No to the first question cancels and leaves the menu as it was.
		No(CHECK);
		Assert.False(Run.Active(CHECK));
		Assert.True(Run.Active(TOP + "Continue"));

		Run.Commands("click " + TOP + "NewGame", "wait 0.5");
		Yes(CHECK);
		// The second question is a different text; No here still keeps the save file.
		Assert.Equal("确定要删除游戏存档吗？", Engine.FindPath(CHECK + "/Window/Text").GetComponent<UnityEngine.UI.Text>().text);
		No(CHECK);
		Assert.False(Run.Active(CHECK));
		Assert.True(File.Exists(Path.Combine(saves, "SD_ORIGINAL_1_0")));

		Run.Commands("click " + TOP + "NewGame", "wait 0.5");
		Yes(CHECK);
		Yes(CHECK);
		Assert.True(Run.Active(NAME));
		// Only user file 9 remains, the one that holds the stars.
		Assert.Equal(new[] { "SD_ORIGINAL_1_9" }, Directory.GetFiles(saves, "SD_ORIGINAL_1_*").Select(Path.GetFileName));
		Assert.True(Dt.IsInitPlayUser());
		Assert.Equal(0, Dt.UserGold);
		Assert.Equal(0, Dt.dataItem[0]);
		Assert.Equal("", Dt.dataName[(int)eSystemData.NAME]);
		// The 7 stars set by Party survive the wipe.
		Assert.Equal(7, Dt.HeroPoint);
	}

	[Fact]
	public void NewGamePlusKeepsTheHeroAndClearsTheWorld()
	{
		string saves = Played(dt => {
			Party(dt);
			dt.dataChara[0] = new[] { 9, 800, 4, 5, 1, 1 };
			dt.dataChara[1] = new[] { 7, 500, 4, -1, 1, 0 };
			SingletonMonoBehaviour<GEvent>.Instance.ef[3] = 8;
			dt.dataTreasure[0] = 1;
			dt.dataGate[0] = 2;
			dt.dataPanel[0] = 16;
			// ゲームクリア：フィールドのタイトルへ戻る処理と同じ保存
			dt.NewGamePlus = true;
			dt.SysGameClear = true;
		});

		Title(saves);
		Run.Commands("click " + TOP + "NewGamePlus", "wait 0.5");
		Assert.True(Run.Active(PLUS));
		Yes(PLUS);
		Run.Commands("wait 2");
		Assert.Equal(Scenes.FIELD, Engine.ActiveScene);
		Assert.Equal(2, Dt.UserMapID);
		// New game plus starts on its own tile (4, 6), not on the saved (5, 3).
		AssertPlayerOnTile(4, 6);
		// The hero keeps his first two values while the rest are reset to -1, -1, 0, 0; the second
		// character keeps its first two values.
		Assert.Equal(new[] { 9, 800, -1, -1, 0, 0 }, Dt.dataChara[0]);
		Assert.Equal(new[] { 7, 500 }, Dt.dataChara[1].Take(2));
		Assert.Equal("Aki", Dt.dataName[(int)eSystemData.NAME]);
		Assert.Equal(120, Dt.UserGold);
		Assert.Equal(7, Dt.HeroPoint);
		Assert.Equal(0, Dt.dataItem[0]);
		Assert.Equal(new short[] { 0, -1, -1, -1 }, Dt.dataParty);
		// Every event flag is cleared, along with treasure, gate and panel state.
		Assert.All(SingletonMonoBehaviour<GEvent>.Instance.ef, f => Assert.Equal(0, f));
		Assert.Equal(new[] { 0, 0, 0 }, new[] { Dt.dataTreasure[0], Dt.dataGate[0], Dt.dataPanel[0] });
		Assert.False(Dt.NewGamePlus);
	}

	[Fact]
	public void EulaIsAskedOnceAndNoReturnsToTheTouchPrompt()
	{
		string saves = Title();
		Run.Commands("click " + TOP + "NewGame", "wait 0.5");
		Assert.True(Run.Active(EULA));
		// No returns to the touch prompt and hides the menu.
		No(EULA);
		Assert.False(Run.Active(EULA));
		Assert.True(Run.Active("TitleUI/CanvasTitle/TouchScreen"));
		Assert.False(Run.Active(TOP + "NewGame"));

		Run.Commands("tap", "wait 0.5", "click " + TOP + "NewGame", "wait 0.5");
		Yes(EULA);
		Assert.True(Run.Active(NAME));

		// A new launch on the same folder: the agreement is remembered, so the name dialog comes
		// next.
		Title(saves);
		Run.Commands("click " + TOP + "NewGame", "wait 0.5");
		Assert.False(Run.Active(EULA));
		Assert.True(Run.Active(NAME));
	}

	[Fact]
	public void FacebookOpensThePage()
	{
		Title();
		Run.Commands("click " + TOP + "Facebook", "wait 0.5");
		Assert.Contains("open url: https://www.facebook.com/example.studio", Engine.Output);
	}

	[Fact]
	public void BOnTheMenuAsksToQuit()
	{
		Title();
		// Escape is the back key; the quit dialog must open and the game must end only after Yes.
		Run.Commands("key Escape", "wait 0.5");
		Assert.True(Run.Active(EXIT));
		No(EXIT);
		Assert.False(Run.Active(EXIT));
		Assert.True(Run.Active(TOP + "NewGame"));
		Assert.False(Engine.Ended);

		Run.Commands("key Escape", "wait 0.5");
		Yes(EXIT);
		Assert.True(Engine.Ended);
		Assert.Contains("quit", Engine.Output);
	}

	[Fact]
	public void NewsShowsOnTheTitleHidesForThePermissionAndIsReleasedOnLeaving()
	{
		Title();
		Assert.Equal(new[] { "news shown" }, News());
		Run.Commands("click " + TOP + "NewGame", "wait 0.5");
		Yes(EULA);
		Run.Commands("type " + NAME + "/Window/NameField Aki", "wait 0.5", "click " + NAME + "/Window/ButtonSpace/Confirm", "wait 0.5");
		Yes(NAME, "/Check/Window/ButtonSpace");
		Assert.True(Run.Active(PERMISSION));
		// Opening the permission dialog hides the news; leaving the title releases it.
		Assert.Equal(new[] { "news shown", "news hidden" }, News());
		Yes(PERMISSION);
		Assert.Equal(new[] { "news shown", "news hidden", "news released" }, News());
	}

	[Fact]
	public void BackToTheTitleFromTheFieldLandsOnAWorkingTitle()
	{
		NewGame();
		// 村に入った時の会話をタップで送る
		for (int i = 0; i < 10 && GMessage.Instance.IsActive; i++) Run.Commands("tap", "wait 0.5");
		// メニューを開いてフィールドへ戻ってから
		Run.Commands("click FieldUI/Canvas_Field/ItemMenu", "wait 2", "click MenuUI/Canvas_Menu_Top/BackButton");
		FieldRun.Until(FieldRun.MenuButtonOn);
		// Escape on the field asks whether to go back to the title.
		Run.Commands("key Escape", "wait 0.5");
		Assert.True(Run.Active("FieldUI/Canvas_Field_TitleBack"));
		Yes("FieldUI/Canvas_Field_TitleBack");
		Run.Commands("wait 2");
		Assert.Equal(Scenes.TITLE, Engine.ActiveScene);

		Run.Commands("tap", "wait 0.5");
		Assert.True(Run.Active(TOP + "Continue"));
		Run.Commands("click " + TOP + "Continue", "wait 2");
		Assert.Equal(Scenes.FIELD, Engine.ActiveScene);
		// 続きのフィールドが入力を受ける：パッドで歩き、メニューが開く
		Run.Commands("tap");
		FieldRun.Until(FieldRun.MenuButtonOn);
		// A 60 px pad drag moves the hero one tile, to (5, 6).
		Run.Commands("drag FieldUI/Canvas_Pad 60", "wait 0.5");
		Assert.Equal((5, 6), FieldRun.Tile(FieldRun.Field.MainPlayer));
		Run.Commands("click FieldUI/Canvas_Field/ItemMenu");
		FieldRun.Until(() => Run.Active("MenuUI/Canvas_Menu_Top"));
	}

	/// <summary>The field's hero stands at the centre of the tile (tiles 0.24 wide, rows downward).</summary>
	static void AssertPlayerOnTile(int x, int y)
	{
		Vector3 p = Engine.FindPath("FieldScene/Player").localPosition;
		// Tile centre: x * 0.24 + 0.12 and y negated; e.g. tile (5, 3) gives (1.32, -0.84).
		Assert.Equal(x * 0.24f + 0.12f, p.x, 3);
		Assert.Equal(-(y * 0.24f + 0.12f), p.y, 3);
	}

	static string[] News()
	{
		return Engine.Output.Where(l => l.StartsWith("news ")).ToArray();
	}
}
