/*
 * These tests play battles through the real BattleScene and check the game data after each step.
 * Each test starts a new game and walks to the forest. Enter starts an encounter directly, while
 * ToBoss walks onto the boss's tile. Both wait until the attack command takes clicks. Input goes
 * through Run.Commands as clicks, taps and waits on UI paths, and results are read from the shared
 * OriginalGameData (Dt). The scene's private turn state is read by reflection. Because the game
 * data and scene are global, setup code must run after FieldRun.NewGame and before the encounter
 * starts, or the battle reads stale values.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The battle jobs, played through BattleScene as the player joins it: a new game, the walk
/// to the forest, then the battle the forest's encounter tables hold (ENCOUNT_TABLE_DATA: 0 slime +
/// bat, 1 the boss wolf), started as a script's encounter code (5015) starts one:
/// CharacterManager.OnEncount. One test walks in until the forest's own encounter, one to the boss's tile.</summary>
public class BattleTests
{
	/// <summary>
	/// Path prefixes under the battle UI, joined with child names to build the object paths that
	/// Run.Commands clicks and Engine.FindPath resolves.
	/// </summary>
	const string CMD = "BattleUI/Canvas_Battle_Command/";
	const string PLAYERS = "BattleUI/CanvasBattlePlayer_Front/";
	const string SKILLS = "BattleUI/Canvas_Battle_Skill/Base/Image/List/ScrollView/Content/";
	const string ITEMS = "BattleUI/Canvas_List_Item/";
	const string LOSE = "BattleUI/Canvas_Battle_GameOver_Button/";
	const string HERO = "BattleUI/Canvas_HeroPoint/Window/";

	/// <summary>
	/// Dt is the one game-data object FieldRun works on. Writes made here are what the battle
	/// reads, and FieldRun.NewGame at the start of each test resets it.
	/// </summary>
	static OriginalGameData Dt => FieldRun.Dt;
	/// <summary>
	/// The scene is looked up again on every access, so after a retry or a second encounter it
	/// returns the new BattleScene instance. A reference captured earlier keeps pointing at the old
	/// one.
	/// </summary>
	static BattleScene Scene => SingletonMonoBehaviour<SceneManager>.Instance.GetScene<BattleScene>(UserScene.eSceneKind.Battle);

	/// <summary>A new game into the forest; there the party and data are set as play would have left
	/// them (_party, _setup), the encounter of table _table starts, and the wait lasts until the
	/// command buttons take input.</summary>
	static BattleScene Enter(int table = 0, int[] party = null, System.Action<OriginalGameData> setup = null)
	{
		// The order matters. The new game and the walk to the forest must finish before the party
		// and setup writes, and those must come before OnEncount so the battle starts with them.
		FieldRun.NewGame();
		FieldRun.ToForest();
		HardKeyManager.Instance.IsProc = false;	// the battle by touch (with keys on, the key cursor picks list rows)
		// The party array needs at least four entries; a -1 entry is how the tests leave a slot
		// empty. Each id is narrowed to short to match dataParty.
		if (party != null) for (int i = 0; i < 4; i++) Dt.dataParty[i] = (short)party[i];
		setup?.Invoke(Dt);
		// Starts the encounter from table index `table` without walking, the same way a script's
		// encounter code does.
		CharacterManager.Instance.OnEncount(table);
		Until(CommandsOn);
		return Scene;
	}

	static bool CommandsOn()
	{
		// Ready means turn state 5 with the attack button both active and interactable. The state
		// alone is not enough, because the buttons may still be off while the state already reads
		// 5.
		return Scene != null && TurnState(Scene) == 5 && Run.Active(CMD + "Group1/AttackButton")
			&& Engine.FindPath(CMD + "Group1/AttackButton").GetComponent<Button>().interactable;
	}

	static void Until(System.Func<bool> done, float max = 10f) => FieldRun.Until(done, max);

	/// <summary>Attacks at each command input until the result window is up.</summary>
	static void AttackUntilWon(BattleScene s)
	{
		// Reaching state 16 or 17 counts as won and ends the attack loop.
		System.Func<bool> won = () => TurnState(s) == 16 || TurnState(s) == 17;
		// The loop is capped at ten attacks so a fight that never ends cannot hang the test. The
		// last Until then fails on its own time limit.
		for (int i = 0; i < 10 && !won(); i++)
		{
			// Each round waits up to 20 seconds, long enough for the enemy's turn and the
			// animations, until the battle is either won or back at state 5 with attack enabled.
			Until(() => won() || TurnState(s) == 5 && Engine.FindPath(CMD + "Group1/AttackButton").GetComponent<Button>().interactable, 20f);
			if (!won()) Run.Commands("click " + CMD + "Group1/AttackButton", "wait 0.5");
		}
		Until(() => TurnState(s) == 17, 10f);
	}

	/// <summary>
	/// The turn state is element 0 of the scene's non-public exData array. Other elements are read
	/// directly, for example index 34 in the enemy-turn test.
	/// </summary>
	static int TurnState(BattleScene s) => Ex<int[]>(s, "exData")[0];

	static T Ex<T>(object o, string field)
	{
		System.Type t = o.GetType();
		while (t.GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance) == null) t = t.BaseType;
		return (T)t.GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(o);
	}

	// ---- 1. Start --------------------------------------------------------------------------------

	[Fact]
	public void StartShowsTheTablesEnemiesWithTheirHpAndThePartysGaugeAndCommands()
	{
		BattleScene s = Enter();
		Assert.Equal(5, TurnState(s));
		Assert.True(Run.Active("BattleUI/Canvas_Battle_EnemyParent/EnemyImage/Canvas_Battle_Enemy/0"));
		Assert.True(Run.Active("BattleUI/Canvas_Battle_EnemyParent/EnemyImage/Canvas_Battle_Enemy/1"));
		// Table 0 holds two enemies, and their HP is pooled in btAB[1][0]: 40 + 30 = 70.
		Assert.Equal(40 + 30, Dt.btAB[1][0]);
		// The party's HP is likewise one pooled value, starting at the party's maximum.
		Assert.Equal(Dt.GetPartyMaxHP(), Dt.btAB[0][0]);
		Assert.True(Run.Active("BattleUI/Canvas_Battle_PlayerState/Group1/BarBack/BarRect/BarFront"));
		// The default party fills two slots, so Player3 must stay hidden.
		Assert.True(Run.Active(PLAYERS + "Player1") && Run.Active(PLAYERS + "Player2") && !Run.Active(PLAYERS + "Player3"));
		Assert.True(Engine.FindPath(CMD + "Group1/AttackButton").GetComponent<Button>().interactable);
	}

	// ---- 2. Attack and Guard ---------------------------------------------------------------------

	[Fact]
	public void AttackShowsDamageNumbersAndLowersTheEnemysHp()
	{
		BattleScene s = Enter();
		int hp = Dt.btAB[1][0];
		Run.Commands("click " + CMD + "Group1/AttackButton", "wait 0.7");
		// Damage numbers are checked 0.7 seconds after the click, while still on screen. The HP
		// drop is checked after a further 1.5 seconds, once the hit has landed.
		var numbers = Engine.FindPath("BattleUI/Canvas_Battle_Damage/View").GetComponent<BattleNumberCreator>();
		Assert.Contains(numbers.ViewList, v => v.IsView);
		Run.Commands("wait 1.5");
		Assert.True(Dt.btAB[1][0] < hp);
		// Exactly one party attack is counted for this first turn.
		Assert.Equal(1, Dt.btCount[0][OriginalGameData.BT_COUNT_AT]);
	}

	[Fact]
	public void GuardDoublesTheDefenceAgainstTheNextEnemyAction()
	{
		BattleScene s = Enter();
		// The defence is read before guarding, so the doubled value can be compared against it.
		// For example, a defence of 12 must read 24 once btGU[0][0] is 1.
		int df = Dt.GetCalcDefense(0);
		Run.Commands("click " + CMD + "Group1/GuardButton", "wait 0.5");
		Assert.Equal(1, Dt.btGU[0][0]);
		Assert.Equal(df * 2, Dt.GetCalcDefense(0));
	}

	// ---- 3. Skill and Item -----------------------------------------------------------------------

	[Fact]
	public void ASkillFromTheSecondSlotHealsAndStartsThatSlotsCoolDown()
	{
		// Lina (character 1) stands in slot 0, Allen (0) in slot 1: the cool-down goes to slot 0.
		BattleScene s = Enter(0, new[] { 1, 0, -1, -1 }, dt => dt.dataUser[3] = 40);
		// Clicking the first player portrait opens that slot's skill list.
		Run.Commands("click " + PLAYERS + "Player1", "wait 0.5");
		Assert.True(Run.Active(SKILLS + "Row0"));
		// Row0 takes two clicks before the skill runs. The 2-second wait lets the heal land before
		// the checks.
		Run.Commands("click " + SKILLS + "Row0", "wait 0.1", "click " + SKILLS + "Row0", "wait 2");
		// The slot index comes from the data rather than being fixed, so the cool-down check
		// follows wherever the skill actually sits.
		int slot = Dt.GetBattleSkillDataID(0, 0, 2);
		Assert.Equal(2, Dt.btSK_PL[0, slot, OriginalGameData.BT_SK_CT]);
		// dataUser[3] was set to 40 before the battle, so any heal lifts the party HP above 40.
		Assert.True(Dt.btAB[0][0] > 40);

		// 强击 (effect 0) of all the elements (22) passes the resistances
		s = Enter(0, null, dt => { dt.skillEfData[0, 5] = 22; dt.skillEfData[0, 6] = 100; });
		int hp = Dt.btAB[1][0];
		Run.Commands("click " + PLAYERS + "Player1", "wait 0.5", "click " + SKILLS + "Row0", "wait 0.1", "click " + SKILLS + "Row0", "wait 2");
		Assert.True(Dt.btAB[1][0] < hp);
	}

	[Fact]
	public void AnItemRunsItsSkillAndLowersItsCount()
	{
		// The party starts at 40 HP with two more of item 0 added, so both the heal and the
		// lowered count are visible.
		BattleScene s = Enter(0, null, dt => { dt.dataUser[3] = 40; dt.AddItem(0, 2); });
		int potions = Dt.GetItem(0);
		Run.Commands("click " + CMD + "Group2/ItemButton", "wait 0.5");
		Assert.True(Run.Active(ITEMS + "ScrollView/Content/Row0"));
		// Clicking the row twice and then Yes in the confirm window uses the item. The count must
		// then fall by exactly one.
		Run.Commands("click " + ITEMS + "ScrollView/Content/Row0", "wait 0.1", "click " + ITEMS + "ScrollView/Content/Row0", "wait 0.1",
			"click " + ITEMS + "Button/Yes", "wait 2");
		Assert.Equal(potions - 1, Dt.GetItem(0));
		Assert.True(Dt.btAB[0][0] > 40);
	}

	// ---- 4. Enemy turn ---------------------------------------------------------------------------

	[Fact]
	public void TheEnemyActsAfterThePartyByItsActionSlots()
	{
		BattleScene s = Enter();
		int hp = Dt.btAB[0][0];
		// Guarding spends the party's turn without hurting the enemy, so the enemy is sure to act
		// before state 5 returns.
		Run.Commands("click " + CMD + "Group1/GuardButton");
		Until(() => TurnState(s) == 5);
		Assert.Equal(1, Ex<int[]>(s, "exData")[34]);	// I_EN_AC_COUNT: the next slot
		Assert.Equal(1, Dt.btCount[1][OriginalGameData.BT_COUNT_AT]);	// slot 0 is an attack
		Assert.True(Dt.btAB[0][0] < hp);
	}

	[Fact]
	public void APoisonedPartyTakesItsDamageAtTheEndOfItsTurn()
	{
		BattleScene s = Enter();
		// Poison is written into the party status just after the battle starts, so the first end
		// of turn applies it.
		Dt.btST[0][0] = 3;	// poison
		int hp = Dt.btAB[0][0];
		Run.Commands("click " + CMD + "Group1/GuardButton");
		Until(() => TurnState(s) == 9 || TurnState(s) == 10);
		// Poison costs 5% of max HP, truncated. For example, max HP 130 loses (int)6.5 = 6.
		Assert.Equal(hp - (int)(Dt.btAB[0][1] * 0.05f), Dt.btAB[0][0]);
	}

	// ---- 5. Escape -------------------------------------------------------------------------------

	[Fact]
	public void EscapeAsksThenSucceedsOrFailsByItsChance()
	{
		BattleScene s = Enter();
		Run.Commands("click " + CMD + "Group2/EscapeButton", "wait 0.5");
		Assert.Equal("要回避这场战斗吗？", Engine.FindPath("BattleUI/Canvas_Battle_EscapeWindow/Image/Text").GetComponent<Text>().text);
		Run.Commands("click BattleUI/Canvas_Battle_EscapeButton/ButtonSpace/Yes", "wait 0.5");
		string said = Engine.FindPath("BattleUI/Canvas_Battle_EscapeWindow/Image/Text").GetComponent<Text>().text;
		// Both outcomes are accepted because the escape roll is random. The state then has to
		// match the text: 21 for the success text, 22 for the failure one.
		Assert.Contains(said, new[] { "战术性撤退成功！", "运气不好，没溜掉……" });
		Assert.Equal(said == "战术性撤退成功！" ? 21 : 22, TurnState(s));
	}

	/// <summary>A new game into the forest, then from the entry (2,2) down to row 6 and right onto the
	/// boss's tile (6,6), below the rocks, with the data set (setup) before the last step; waits until
	/// the boss battle takes commands.</summary>
	static BattleScene ToBoss(System.Action<OriginalGameData> setup = null)
	{
		FieldRun.NewGame();
		FieldRun.ToForest();
		// Steps down from the entry until row 6, at most eight times, so a blocked step cannot
		// loop forever.
		for (int i = 0; i < 8 && FieldRun.Tile(FieldRun.Field.MainPlayer).y < 6; i++) FieldRun.Walk("DownArrow");
		// Three steps right stop one tile short of the boss. Setup runs there, so its values are
		// in place when the last step starts the boss script.
		FieldRun.Walk("RightArrow", "RightArrow", "RightArrow");
		setup?.Invoke(Dt);
		FieldRun.Walk("RightArrow");
		// The boss's line must appear before the tap that moves the script on into the battle.
		Assert.Equal("巨大的狼挡住了去路！", Engine.FindPath("System/Canvas_Talk/Message").GetComponent<Text>().text);
		Run.Commands("tap");
		// Touch input is switched on again after the tap, as Enter does, so list rows are picked
		// by clicks.
		HardKeyManager.Instance.IsProc = false;
		Until(CommandsOn);
		return Scene;
	}

	[Fact]
	public void TheForestsBossIsMetOnItsTileOnceAndEscapeIsRefused()
	{
		BattleScene s = ToBoss();
		// The boss table holds a single enemy, id 2.
		Assert.Equal(new[] { 2 }, Dt.TableEnemyID);		// table 1: the wolf
		Run.Commands("click " + CMD + "Group2/EscapeButton", "wait 0.5");
		// Trying to escape keeps the battle at state 5 and opens no escape window. Only the system
		// message appears.
		Assert.Equal(5, TurnState(s));
		Assert.False(Run.Active("BattleUI/Canvas_Battle_EscapeWindow"));
		Assert.Equal("BOSS战无法逃跑", Engine.FindPath("System/SystemMessage").GetComponent<Text>().text);

		Run.Commands("tap", "wait 0.5");
		// Dropping the boss to 1 HP lets the first hit win.
		Dt.btAB[1][0] = 1;
		AttackUntilWon(s);
		// the result (the boss's EXP levels the party up: a tap a message)
		for (int i = 0; i < 10 && Engine.ActiveScene != Scenes.FIELD; i++) Run.Commands("wait 1", "tap");
		Until(FieldRun.MenuButtonOn);
		Run.Commands("wait 2");
		// After the battle the player stands on the boss's tile. The two-second wait above lets
		// the boss's script run on before the fade and the chapter progress are checked.
		Assert.Equal((6, 6), FieldRun.Tile(FieldRun.Field.MainPlayer));
		Assert.True(FieldRun.MenuButtonOn());
		// the boss's script goes on in the field: the screen uncovered, the third sub-chapter done
		Assert.Equal(0f, Engine.FindPath("System/Canvas_Fade").GetComponent<CanvasGroup>().alpha);
		Assert.Equal(100, Dt.GetChapterProgress(1));
		Run.Commands("drag FieldUI/Canvas_Pad 0 -60", "wait 0.5");
		// A drag on the pad moves the player one row down.
		Assert.Equal((6, 7), FieldRun.Tile(FieldRun.Field.MainPlayer));
	}

	// ---- 7. Win ----------------------------------------------------------------------------------

	[Fact]
	public void WalkingTheForestMeetsItsEncounterAndAWinReturnsToTheSameTileWithThePartysHpAndTheAutosave()
	{
		string saves = FieldRun.NewGame();
		FieldRun.ToForest();
		// The autosave file is deleted first, so its presence at the end proves the return from
		// battle wrote it.
		File.Delete(Path.Combine(saves, "SD_ORIGINAL_1_0"));
		(int x, int y) tile = (0, 0);
		// Walks down and up in turn, at most 30 steps, until the encounter effect shows. `tile`
		// keeps the last tile reached, which is where the battle began.
		for (int i = 0; i < 30 && !Run.Active("FieldUI/Canvas_Encount/Effect"); i++)
		{
			FieldRun.Walk(i % 2 == 0 ? "DownArrow" : "UpArrow");
			tile = FieldRun.Tile(FieldRun.Field.MainPlayer);
		}
		Assert.True(Run.Active("FieldUI/Canvas_Encount/Effect"));	// the encounter flash
		Until(CommandsOn);
		BattleScene s = Scene;
		Assert.Equal(new[] { 0, 1 }, Dt.TableEnemyID);				// table 0: slime and bat
		int gold = Dt.UserGold;
		AttackUntilWon(s);
		Run.Commands("wait 4");
		Assert.True(Run.Active("BattleUI/Canvas_Battle_Result/Window"));
		// Table 0's enemies give 5 + 4 gold.
		Assert.Equal(gold + 5 + 4, Dt.UserGold);
		// 6 + 5 = 11 EXP. Ten of it reaches level 2, and the remaining 1 stays in dataChara[0][1].
		Assert.Equal(2, Dt.GetLevel(0));			// 6 + 5 EXP: 10 to level 2, 1 over
		Assert.Equal(1, Dt.dataChara[0][1]);
		int hp = Dt.btAB[0][0];
		// The party must have taken damage, so the check at 259 shows the lowered HP carried into
		// the field rather than a full refill.
		Assert.True(hp < Dt.btAB[0][1]);

		Run.Commands("tap");
		Until(FieldRun.MenuButtonOn);
		Assert.Equal(3, Dt.UserMapID);
		Assert.Equal(tile, FieldRun.Tile(FieldRun.Field.MainPlayer));
		Assert.Equal(hp, Dt.dataUser[3]);
		Assert.True(File.Exists(Path.Combine(saves, "SD_ORIGINAL_1_0")));	// timing 1, back from battle
		FieldRun.Walk("RightArrow");
		Assert.Equal((tile.x + 1, tile.y), FieldRun.Tile(FieldRun.Field.MainPlayer));
	}

	/// <summary>The battle frees its images when it ends; the next encounter on the same map loads them
	/// again before the battle's Start reads them.</summary>
	[Fact]
	public void ASecondBattleOnTheSameMapStartsWithItsEnemies()
	{
		BattleScene s = Enter();
		Dt.btAB[1][0] = 1;
		Run.Commands("click " + CMD + "Group1/AttackButton");
		Until(() => TurnState(s) == 17, 20f);
		Run.Commands("wait 4", "tap");
		Until(FieldRun.MenuButtonOn);
		// Remembers how much output exists, so only lines written after the second encounter are
		// searched for exceptions.
		int lines = Engine.Output.Count;
		CharacterManager.Instance.OnEncount(0);
		Until(CommandsOn);
		// A new BattleScene must be running rather than the finished one.
		Assert.NotSame(s, Scene);
		Assert.DoesNotContain(Engine.Output.Skip(lines), l => l.StartsWith("exception"));
		Assert.True(Run.Active("BattleUI/Canvas_Battle_EnemyParent/EnemyImage/Canvas_Battle_Enemy/1"));
	}

	// ---- 8. Lose ---------------------------------------------------------------------------------

	static BattleScene Lose(System.Action<OriginalGameData> setup = null)
	{
		// The party starts at 1 HP against the boss table, and the caller's setup runs after that
		// write, so a guard turn leads to state 19 with the lose buttons shown.
		BattleScene s = Enter(1, null, dt => { dt.dataUser[3] = 1; setup?.Invoke(dt); });
		Run.Commands("click " + CMD + "Group1/GuardButton");
		Until(() => TurnState(s) == 19 && Run.Active(LOSE + "Retry"));
		return s;
	}

	[Fact]
	public void LoseOffersReviveForStarPointsAndRefusesItWithoutThem()
	{
		BattleScene s = Lose();
		Run.Commands("click " + LOSE + "Revival", "wait 0.5");
		// With no star points, Yes in the revive confirm window stays disabled.
		Assert.False(Engine.FindPath(HERO + "Yes").GetComponent<Button>().interactable);
		Run.Commands("wait 3", "click " + HERO + "No", "wait 0.5");
		// Two points against a cost of one: 2 − 1 = 1 remains, and the revive restores the party
		// to full HP.
		Dt.HeroPoint = 2;
		Run.Commands("click " + LOSE + "Revival", "wait 3.5", "click " + HERO + "Yes", "wait 0.5");
		Assert.Equal(1, Dt.HeroPoint);
		Assert.Equal(Dt.btAB[0][1], Dt.btAB[0][0]);
		Until(() => TurnState(s) == 5);
	}

	[Fact]
	public void RetryReloadsTheBattleWithTheItemsFromBeforeIt()
	{
		BattleScene s = Lose(dt => dt.AddItem(0, 3));
		int potions = Dt.GetItem(0);
		// The items are emptied after the loss, so matching the count again after the retry shows
		// it came from before the battle.
		Dt.SetItem(0, 0);
		Run.Commands("click " + LOSE + "Retry", "wait 0.3", "click " + LOSE + "Check/Window/Yes", "wait 4");
		Assert.NotSame(s, Scene);
		Assert.Equal(potions, Dt.GetItem(0));
		// Passes when the new scene is at state 5. For any other state it compares 0 with that
		// state, so the failure message shows it.
		Assert.Equal(0, TurnState(Scene) == 5 ? 0 : TurnState(Scene));
	}

	[Fact]
	public void BackToTitleLandsOnAWorkingTitleWhoseContinueReturnsToTheForestWithTheBossUnbeaten()
	{
		BattleScene s = ToBoss(dt => dt.dataUser[3] = 1);
		Run.Commands("click " + CMD + "Group1/GuardButton");
		Until(() => TurnState(s) == 19 && Run.Active(LOSE + "Retry"));
		// Back and then Yes in the check window leave the battle for the title. The four-second
		// wait covers the change of scene.
		Run.Commands("click " + LOSE + "Back", "wait 0.3", "click " + LOSE + "Check/Window/Yes", "wait 4");
		Assert.Equal(Scenes.TITLE, Engine.ActiveScene);
		Run.Commands("tap", "wait 0.5");
		Assert.True(Run.Active("TitleUI/CanvasTitle/ButtonSpace/Continue"));
		Run.Commands("click TitleUI/CanvasTitle/ButtonSpace/Continue");
		Until(FieldRun.MenuButtonOn);
		Assert.Equal(3, Dt.UserMapID);
		// Continuing from the save returns to the forest, and chapter 1's progress is still 0.
		Assert.Equal(0, Dt.GetChapterProgress(1));	// the boss's script ended with the battle left for the title
	}

	// ---- 6. Auto ---------------------------------------------------------------------------------

	[Fact]
	public void AutoAttacksEachTurnUntilStopped()
	{
		BattleScene s = Enter(1);
		Run.Commands("click " + CMD + "AutoButton");
		// Two counted attacks show auto acting on more than one turn.
		Until(() => Dt.btCount[0][OriginalGameData.BT_COUNT_AT] >= 2, 20f);
		Assert.Equal("解除", Engine.FindPath(CMD + "AutoButton/Text").GetComponent<Text>().text);
		Run.Commands("click " + CMD + "AutoButton");
		Until(() => TurnState(s) == 5);
		// Once auto is off and input is back at state 5, the attack count must stay fixed through
		// three seconds of waiting.
		int attacks = Dt.btCount[0][OriginalGameData.BT_COUNT_AT];
		Run.Commands("wait 3");
		Assert.Equal(attacks, Dt.btCount[0][OriginalGameData.BT_COUNT_AT]);
	}

	// ---- 9. ★ in battle --------------------------------------------------------------------------

	[Fact]
	public void StarPointsBuyTheNextCriticalThroughTheConfirmDialog()
	{
		BattleScene s = Enter(1, null, dt => dt.HeroPoint = 1);
		// The ★ check window needs 3.5 seconds before Yes is clicked. One point is spent and the
		// next attack is marked critical.
		Run.Commands("click " + CMD + "Group4/Hero", "wait 3.5", "click " + HERO + "Yes", "wait 0.5");
		Assert.Equal(0, Dt.HeroPoint);
		Assert.True(Dt.HRP_NextCritical);
		// After buying, the ★ command is disabled.
		Assert.False(Engine.FindPath(CMD + "Group4/Hero").GetComponent<Button>().interactable);
	}

	[Fact]
	public void TheSecondHelpingOfExpAndGoldTakesAStarPoint()
	{
		BattleScene s = Enter(0, null, dt => dt.HeroPoint = 1);
		AttackUntilWon(s);
		Run.Commands("wait 4");
		int gold = Dt.UserGold;
		Run.Commands("click BattleUI/Canvas_Battle_Result/Window/Hero", "wait 3.5", "click " + HERO + "Yes", "wait 4");
		Assert.Equal(0, Dt.HeroPoint);
		// The second helping gives the same 9 gold as the first (5 + 4) and costs the one star
		// point.
		Assert.Equal(gold + 9, Dt.UserGold);
	}

	// ---- rules -----------------------------------------------------------------------------------

	[Fact]
	public void DamageIsAttackTimesAttackOverDefencePlusOneWithinTenPercent()
	{
		Enter();
		OriginalGameData dt = Dt;
		dt.btAB[0][2] = 40; dt.btAB[1][3] = 20;		// AT, DF
		dt.btAB[0][5] = 0; dt.btAB[1][6] = 0;		// no combo, no avoid
		dt.btAB[0][4] = 0; dt.btAB[1][1] = dt.btAB[1][0];	// no critical (full enemy HP)
		bool combo = false;
		int damage = dt.GetCalcAttackDamage(0, 0, ref combo);
		// 40 × 40 / 20 + 1 = 81, and ±10% truncated gives the range 72 to 89.
		Assert.InRange(damage, (int)(81 * 0.9f), (int)(81 * 1.1f));
		dt.btAB[0][4] = 100;						// always critical: AT x1.5
		damage = dt.GetCalcAttackDamage(0, 0, ref combo);
		// Critical makes AT 40 × 1.5 = 60, so 60 × 60 / 20 + 1 = 181, giving the range 162 to 199.
		Assert.InRange(damage, (int)((60f * 60f / 20f + 1) * 0.9f), (int)((60f * 60f / 20f + 1) * 1.1f));
		Assert.Equal(1, dt.btCount[0][OriginalGameData.BT_COUNT_NOW_CR]);
	}

	[Fact]
	public void EscapeSucceedsFourTimesInFive()
	{
		BattleScene s = Enter();
		var check = typeof(BattleScene).GetMethod("IsCheckEscape", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		int ok = 0;
		// A thousand rolls of the private escape check give an expected 800 successes; the window
		// of 760 to 840 allows for chance.
		for (int i = 0; i < 1000; i++) if ((bool)check.Invoke(s, null)) ok++;
		Assert.InRange(ok, 760, 840);
	}

	[Fact]
	public void ResultExpRaisesTheLevelAndCarriesTheRest()
	{
		// 150 HP lets the party outlast the boss table, and its 1 HP enemy falls to the first
		// attack.
		BattleScene s = Enter(1, null, dt => { dt.dataUser[3] = 150; });
		Dt.btAB[1][0] = 1;
		Run.Commands("click " + CMD + "Group1/AttackButton");
		Until(() => TurnState(s) == 17, 20f);
		Run.Commands("wait 4");
		// 40 EXP from level 1: 10 to level 2, 25 to level 3, 5 over
		Assert.Equal(3, Dt.GetLevel(0));
		// dataChara[0][1] holds the EXP carried past the last level reached.
		Assert.Equal(5, Dt.dataChara[0][1]);
	}

	[Fact]
	public void TheStarCheckAllowsYesOnlyWhenThePointsCoverTheCost()
	{
		Enter(1, null, dt => dt.HeroPoint = 0);
		Run.Commands("click " + CMD + "Group4/Hero", "wait 0.2");
		// With zero points, Yes is disabled and No leaves the critical flag unset. With one point,
		// Yes becomes enabled.
		Assert.False(Engine.FindPath(HERO + "Yes").GetComponent<Button>().interactable);
		Run.Commands("wait 3.5", "click " + HERO + "No", "wait 0.3");
		Assert.False(Dt.HRP_NextCritical);
		Dt.HeroPoint = 1;
		Run.Commands("click " + CMD + "Group4/Hero", "wait 0.2");
		Assert.True(Engine.FindPath(HERO + "Yes").GetComponent<Button>().interactable);
	}
}
