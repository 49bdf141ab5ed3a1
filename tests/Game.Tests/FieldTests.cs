/*
 * Drives the field scene end to end with scripted input and checks what it leaves behind. Each
 * test starts either the full title flow through Run.Start or a new game through FieldRun.NewGame.
 * It then sends key, tap, click, drag and wait steps through Run.Commands or FieldRun.Walk.
 * Results are read from the OriginalGameData singleton, from the field scene and from UI objects
 * found by hierarchy path. The tests depend on the start map's tile layout and on waits long
 * enough for text, walking and scene changes to finish. The last group checks AStar, NPC blocking,
 * worn-item counts and encounter areas more directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The field jobs, played from a new game through FieldScene as the player joins it. The
/// start map (map 2, src/Resources/make_maps.py): the party starts on (4,6) facing down; the elder
/// stands on (4,8), the shopkeeper on (2,6), the sage on (3,8), the villager on (6,8), the chest on (6,6); the field item
/// lies on (4,5), the gate (key: the chest's old key) is on (4,4) in a wall row, the exit to map 3
/// on (4,2).</summary>
public class FieldTests
{
	/// <summary>
	/// Hierarchy path prefixes ending in a slash so a child name can be appended; Run.Active on a
	/// whole canvas is given the path without it, as the shop check does with
	/// "FieldUI/Canvas_Shop".
	/// </summary>
	const string FIELD = "FieldUI/Canvas_Field/";
	const string SHOP = "FieldUI/Canvas_Shop/";
	const string SELECT = "System/Canvas_Select/";

	/// <summary>
	/// Expression-bodied, so each access looks the singleton up again instead of holding one
	/// reference across restarts and scene changes.
	/// </summary>
	static OriginalGameData Dt => SingletonMonoBehaviour<OriginalGameData>.Instance;
	/// <summary>
	/// Looked up by scene kind on every read, so it still works after the exit to map 3 or after
	/// returning from another scene.
	/// </summary>
	static FieldScene Field => SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);

	/// <summary>Faces the NPC, starts its talk with A and reads the first message.</summary>
	static void Talk()
	{
		// Return presses A at the faced NPC, the one-second wait lets the first message type out,
		// and the tap moves past it; callers then click a choice button or read the next message.
		Run.Commands("key Return", "wait 1", "tap", "wait 0.5");
	}

	[Fact]
	public void NewGameLoadsTheStartMapWithTheNamedPartyAndShowsTheUIAfterTheStartEvent()
	{
		// Run.Start with no save folder boots from the logos; the 10-second wait covers the logo
		// sequence before the title takes a tap.
		Run.Start();
		Run.Commands("wait 10", "tap", "wait 1", "click TitleUI/CanvasTitle/ButtonSpace/NewGame", "wait 0.5");
		Assert.True(Run.Active("TitleUI/Canvas_Eula"));
		Run.Commands("click TitleUI/Canvas_Eula/Window/EulaCheck", "wait 0.5",
			"click TitleUI/Canvas_Eula/Window/ButtonSpace/Yes", "wait 0.5");
		Button confirm = Engine.FindPath("TitleUI/CanvasTitle_NameInput/Window/ButtonSpace/Confirm").GetComponent<Button>();
		// The name confirm button is disabled while the field is empty and becomes interactable
		// once a name is typed.
		Assert.False(confirm.interactable);
		Run.Commands("type TitleUI/CanvasTitle_NameInput/Window/NameField Hero", "wait 0.2");
		Assert.True(confirm.interactable);
		Run.Commands("click TitleUI/CanvasTitle_NameInput/Window/ButtonSpace/Confirm", "wait 0.5",
			"click TitleUI/CanvasTitle_NameInput/Check/Window/ButtonSpace/Yes", "wait 0.5",
			"click TitleUI/Canvas_Capture/PermissionCheck/Window/ButtonSpace/Yes", "wait 2");

		// The new game puts the party on map 2, stores the typed name in the first name slot and
		// places the leader on the start tile (4,6).
		Assert.Equal(2, Dt.UserMapID);
		Assert.Equal("Hero", Dt.charStr[0, 0]);
		Assert.Equal((4, 6), FieldRun.Tile(Field.MainPlayer));
		Assert.Equal("这里是村子。", Engine.FindPath("System/Canvas_Talk/Message").GetComponent<Text>().text);
		// While the start event's message is up, the item menu button is not interactable; one tap
		// ends the event and enables it along with the pad canvas.
		Assert.False(Engine.FindPath(FIELD + "ItemMenu").GetComponent<Button>().IsInteractable());
		Run.Commands("tap", "wait 1");
		Assert.True(Engine.FindPath(FIELD + "ItemMenu").GetComponent<Button>().IsInteractable());
		Assert.True(Run.Active("FieldUI/Canvas_Pad"));
	}

	[Fact]
	public void ArrowKeysWalkTileByTileFollowersTrailAWallStopsAndTheCameraStaysInside()
	{
		FieldRun.NewGame();
		Transform player = Field.MainPlayer;
		// Right then up goes (4,6) to (5,6) to (5,5); a further up leaves the party on (5,5)
		// because (5,4) is in the wall row.
		FieldRun.Walk("RightArrow", "UpArrow");
		Assert.Equal((5, 5), FieldRun.Tile(player));
		FieldRun.Walk("UpArrow");
		Assert.Equal((5, 5), FieldRun.Tile(player));
		// The first follower is one step behind, on (5,6), the tile the leader left on its last
		// successful move.
		Transform follower = Field.SubPlayerParent.GetChild(0);
		Assert.Equal((5, 6), FieldRun.Tile(follower));
		Camera cam = Camera.main;
		// The camera's left edge (x minus orthographicSize times aspect) must not pass x 0, and
		// its top edge must not pass y 0, each within 0.01.
		Assert.True(cam.transform.position.x - cam.orthographicSize * cam.aspect >= -0.01f);
		Assert.True(cam.transform.position.y + cam.orthographicSize <= 0.01f);
	}

	[Fact]
	public void WithoutHardKeysThePadWalksTheParty()
	{
		// The false argument turns hard keys off, so movement has to come from the on-screen pad.
		FieldRun.NewGame("Hero", false);
		Transform player = Field.MainPlayer;
		// A 60-unit horizontal drag on the pad moves the leader one tile right, (4,6) to (5,6).
		Run.Commands("drag FieldUI/Canvas_Pad 60", "wait 0.5");
		Assert.Equal((5, 6), FieldRun.Tile(player));
	}

	[Fact]
	public void TheItemButtonsListSetsTheHighlightedItemAsTheQuickItem()
	{
		FieldRun.NewGame("Hero", false);
		Run.Commands("drag FieldUI/Canvas_Pad 0 60", "wait 1", "click FieldUI/Canvas_Field/ItemButton", "wait 0.5");
		Assert.True(Run.Active("FieldUI/Canvas_List_Item"));
		// With the list open no quick item is set yet (-1), and the first row starts highlighted.
		Assert.Equal(-1, Dt.UserSelectItem);
		string row = "FieldUI/Canvas_List_Item/ScrollView/Content/Row0";
		Assert.True(Run.Active(row + "/Select"));
		// Clicking the highlighted row stores its SelectNumber as the quick item and closes the
		// list.
		int id = Engine.FindPath(row).GetComponent<ButtonController>().SelectNumber;
		Run.Commands("click " + row, "wait 0.3");
		Assert.Equal(id, Dt.UserSelectItem);
		Assert.False(Run.Active("FieldUI/Canvas_List_Item"));

		// the villager (6,8) takes a potion shown as the quick item
		HardKeyManager.Instance.IsProc = true;
		// Hard keys were switched back on just above, so these arrow keys walk the party to face
		// the villager.
		FieldRun.Walk("DownArrow", "RightArrow", "DownArrow", "RightArrow", "DownArrow");
		Talk();
		Assert.Equal("谢谢，这瓶药水我收下了。", Engine.FindPath("System/Canvas_Talk/Message").GetComponent<Text>().text);
		Assert.Equal(1, Dt.GetItem(id));
	}

	[Fact]
	public void TheEldersTalkTypesItsTextAndTheChoiceTakesItsBranch()
	{
		FieldRun.NewGame();
		// One step down from (4,6) reaches (4,7), facing the elder on (4,8).
		FieldRun.Walk("DownArrow");
		Text message = Engine.FindPath("System/Canvas_Talk/Message").GetComponent<Text>();
		Run.Commands("key Return", "wait 0.05");
		// After 0.05 s only part of the question has typed out; after a further second the whole
		// text is shown, with no choices yet.
		Assert.True(message.text.Length < "年轻人，你愿意帮助村子吗？".Length);
		Run.Commands("wait 1");
		Assert.Equal("年轻人，你愿意帮助村子吗？", message.text);
		Assert.False(Run.Active(SELECT + "Button0"));
		Run.Commands("tap", "wait 0.5");
		// The two choice buttons appear only after a tap past the question.
		Assert.True(Run.Active(SELECT + "Button0") && Run.Active(SELECT + "Button1"));
		Assert.Equal("愿意", Engine.FindPath(SELECT + "Button0/Text").GetComponent<Text>().text);
		Run.Commands("click " + SELECT + "Button0", "wait 1");
		// The first choice sets event flag 11 and shows that branch's reply.
		Assert.True(SingletonMonoBehaviour<UserLibrary.GEvent>.Instance.CheckFlag(11));
		Assert.Equal("那就拜托你了。去东边的森林看看吧。", message.text);
		Run.Commands("tap", "wait 1");

		// Talking to the elder again with flag 11 set and picking the second choice adds 100 gold;
		// after the closing tap the talk canvas is gone.
		int gold = Dt.UserGold;
		Talk();
		Run.Commands("click " + SELECT + "Button1", "wait 1", "tap", "wait 1");
		Assert.Equal(gold + 100, Dt.UserGold);
		Assert.False(Run.Active("System/Canvas_Talk"));
	}

	[Fact]
	public void TheShopSellsWithinTheGoldAndBuysBack()
	{
		FieldRun.NewGame();
		FieldRun.Walk("LeftArrow");
		HardKeyManager.Instance.IsProc = false;	// the list by touch (with keys on, the key cursor picks the row)
		Talk();
		Run.Commands("click " + SELECT + "Button0", "wait 1");
		Assert.True(Run.Active(SHOP + "ScrollView/Content/Row0"));
		// A new game starts at 0 gold, so clicking the preselected row shows a refusal message and
		// no count check.
		Assert.Equal(0, Dt.UserGold);
		// the first row starts picked, so one click asks to buy it
		Run.Commands("click " + SHOP + "ScrollView/Content/Row0", "wait 0.5");
		Assert.False(Run.Active(SHOP + "Check"));
		Assert.Equal("钱不够哟", Engine.FindPath("System/SystemMessage").GetComponent<Text>().text);
		Run.Commands("tap", "wait 0.2");

		Dt.UserGold = 25;	// the elder's gold, given here
		Run.Commands("click " + SHOP + "ScrollView/Content/Row0", "wait 0.2");
		Assert.True(Run.Active(SHOP + "Check"));
		// Up raises the count before Yes; gold goes 25 to 5, so the purchase cost 20, and the
		// shop's gold label shows "5 G".
		Run.Commands("click " + SHOP + "Check/Count/Up", "wait 0.2", "click " + SHOP + "Button/Yes", "wait 0.5");
		Assert.Equal(2, Dt.GetItem(0));
		Assert.Equal(5, Dt.UserGold);
		Assert.Equal("5 G", Engine.FindPath(SHOP + "Frame/Gold").GetComponent<Text>().text);
		Run.Commands("click " + SHOP + "Back", "wait 0.5");
		Assert.False(Run.Active("FieldUI/Canvas_Shop"));

		Talk();
		// The second choice opens the sell list: selling row 0 removes one of item 0 (2 to 1) and
		// adds 5 gold (5 to 10).
		Run.Commands("click " + SELECT + "Button1", "wait 1");
		Run.Commands("click " + SHOP + "ScrollView/Content/Row0", "wait 0.2", "click " + SHOP + "Button/Yes", "wait 0.5");
		Assert.Equal(1, Dt.GetItem(0));
		Assert.Equal(10, Dt.UserGold);
	}

	/// <summary>From the start: the chest on the right (the key), the field item above, the gate.</summary>
	static void OpenChestTakeItemOpenGate()
	{
		// From (4,6), right to (5,6) faces the chest on (6,6) and Return opens it; left and up
		// step onto the field item at (4,5); the next up faces the gate on (4,4) and Return acts
		// on it.
		FieldRun.Walk("RightArrow");
		Run.Commands("key Return", "wait 0.5");
		FieldRun.Walk("LeftArrow", "UpArrow");
		FieldRun.Walk("UpArrow");
		Run.Commands("key Return", "wait 0.5");
	}

	[Fact]
	public void TheChestTheFieldItemAndTheGateWorkOnce()
	{
		FieldRun.NewGame();
		Transform icons = Engine.FindPath(FIELD + "MiniMap/Frame/Mask/MiniMap");
		// Count of minimap icons before the chest, compared after opening: one icon fewer.
		int iconCount = icons.childCount;
		FieldRun.Walk("RightArrow");
		Run.Commands("key Return", "wait 0.5");
		// The chest gives one key (item 1) and sets treasure flag 0; a second Return at the opened
		// chest leaves the key count at 1.
		Assert.Equal(1, Dt.GetItem(1));
		Assert.True(Dt.GetTreasure(0));
		Assert.Equal(iconCount - 1, icons.childCount);
		Run.Commands("key Return", "wait 0.5");
		Assert.Equal(1, Dt.GetItem(1));

		// Stepping onto (4,5) picks the field item up once: item 0 goes to 2 and field item flag 0
		// is set; stepping off and back on adds nothing.
		FieldRun.Walk("LeftArrow", "UpArrow");
		Assert.Equal(2, Dt.GetItem(0));
		Assert.True(Dt.GetFieldItem(0));
		FieldRun.Walk("DownArrow", "UpArrow");
		Assert.Equal(2, Dt.GetItem(0));

		// Up from (4,5) is refused while the gate is shut, so the leader stays there facing it.
		FieldRun.Walk("UpArrow");
		Assert.Equal((4, 5), FieldRun.Tile(Field.MainPlayer));
		Dt.UserSelectItem = 1;	// the key as the quick item (the item button's list)
		// Return at the gate with the key as quick item opens gate 0, uses up the key (count 0)
		// and clears the quick item to -1.
		Run.Commands("key Return", "wait 0.5");
		Assert.True(Dt.GetGate(0));
		Assert.Equal(0, Dt.GetItem(1));
		Assert.Equal(-1, Dt.UserSelectItem);
		// The opened gate tile (4,4) can now be walked onto.
		FieldRun.Walk("UpArrow");
		Assert.Equal((4, 4), FieldRun.Tile(Field.MainPlayer));
	}

	[Fact]
	public void TheExitLoadsTheOtherMapAtItsTileAndAutosaves()
	{
		string saves = FieldRun.NewGame();
		OpenChestTakeItemOpenGate();
		// The autosave is removed first, so the later Exists check shows it was written by the map
		// change.
		System.IO.File.Delete(System.IO.Path.Combine(saves, "SD_ORIGINAL_1_0"));
		// Up twice goes (4,5) to (4,4) to (4,3); the third up steps onto the exit on (4,2), and
		// the wait covers the load of map 3.
		FieldRun.Walk("UpArrow", "UpArrow");
		FieldRun.Walk("UpArrow");
		Run.Commands("wait 3");
		Assert.Equal(3, Dt.UserMapID);
		// Map 3 places the party on (2,2), re-enables the item menu and holds exactly one
		// encounter area.
		Assert.Equal((2, 2), FieldRun.Tile(Field.MainPlayer));
		Assert.True(Engine.FindPath(FIELD + "ItemMenu").GetComponent<Button>().IsInteractable());
		Assert.Single(Field.EncParent.GetComponentsInChildren<EncountData>());
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(saves, "SD_ORIGINAL_1_0")));
	}

	/// <summary>Talks to the sage (from the start: left, down) and picks choice _n.</summary>
	static void Sage(int n, bool walk = false)
	{
		// Left then down is (4,6) to (3,6) to (3,7), facing the sage on (3,8); later calls pass
		// walk false and talk from where the party stands.
		if (walk) FieldRun.Walk("LeftArrow", "DownArrow");
		Talk();
		Run.Commands("click " + SELECT + "Button" + n, "wait 1");
	}

	[Fact]
	public void ScriptResultsGiveItemsChangeThePartyAndTheTileSetAndClearTheGame()
	{
		FieldRun.NewGame();
		int gold = Dt.UserGold;
		Sage(0, true);
		// Choice 0 opens the battle-result window with its item space; after it closes, item 0 is
		// at 2 and gold is 50 higher.
		Assert.True(Run.Active("FieldUI/Canvas_Battle_Result/Window/GetSpace"));
		Run.Commands("wait 2", "tap", "wait 1");
		Assert.False(Run.Active("FieldUI/Canvas_Battle_Result"));
		Assert.Equal(2, Dt.GetItem(0));
		Assert.Equal(gold + 50, Dt.UserGold);

		// Choice 1 puts member 1 in the third party slot and adds a second follower; choice 2 sets
		// the slot back to -1, and the follower is gone after a short wait.
		Sage(1);
		Assert.Equal(1, Dt.dataParty[2]);
		Assert.Equal(2, Field.SubPlayerParent.childCount);
		Sage(2);
		Assert.Equal(-1, Dt.dataParty[2]);
		Run.Commands("wait 0.2");
		Assert.Equal(1, Field.SubPlayerParent.childCount);

		Sage(3);
		// Choice 3 switches to the night tile set, and the map's tileset asset changes with it.
		Assert.Equal(eTileSetKind.Night, Dt.UserTileSet);
		Assert.Equal("tileset_night", Field.MapData.Tileset.name);

		Sage(4);
		// Choice 4 clears the game: New Game Plus is set and the review window shows; No, then Yes
		// on its check, returns to the title scene.
		Assert.True(Dt.NewGamePlus);
		Assert.True(Run.Active("FieldUI/Canvas_Review/Window"));
		Run.Commands("click FieldUI/Canvas_Review/Window/ButtonSpace/No", "wait 0.5",
			"click FieldUI/Canvas_Review/CheckWindow/ButtonSpace/Yes", "wait 3");
		Assert.NotNull(SingletonMonoBehaviour<SceneManager>.Instance.GetScene<TitleScene>(UserScene.eSceneKind.Title));
	}

	[Fact]
	public void TheBigMapChapterAndRouteGuideShowTheWayToTheChapterGoal()
	{
		FieldRun.NewGame();
		Run.Commands("click " + FIELD + "MiniMap/Button", "wait 0.5");
		Assert.True(Run.Active("FieldUI/Canvas_BigMap"));
		// The big map's text shows the goal of the first sub-chapter.
		Assert.Equal("和村里的长老谈谈", Engine.FindPath("FieldUI/Canvas_BigMap/Window/Down/ScrollText").GetComponent<Text>().text);
		Run.Commands("click FieldUI/Canvas_BigMap/Back", "wait 0.5");
		Assert.False(Run.Active("FieldUI/Canvas_BigMap"));

		// the goal of the first sub-chapter is (5,5) on this map: arrows from (4,7) along the route
		FieldRun.Walk("DownArrow");
		Run.Commands("click " + FIELD + "GuideButton", "wait 0.5");
		Assert.True(Field.GuideParent.childCount >= 2);

		Talk();
		// Taking the elder's first choice advances to the next sub-chapter: the chapter banner
		// shows its goal and any guide markers are removed.
		Run.Commands("click " + SELECT + "Button0", "wait 1", "tap", "wait 1");
		Assert.Equal("前往东边的森林", Engine.FindPath(FIELD + "Chapter/Window/Down/ScrollText").GetComponent<Text>().text);
		Assert.Equal(0, Field.GuideParent.childCount);
		Run.Commands("click " + FIELD + "MiniMap/Button", "wait 0.5");
		Assert.Equal("前往东边的森林", Engine.FindPath("FieldUI/Canvas_BigMap/Window/Down/ScrollText").GetComponent<Text>().text);
		Run.Commands("click FieldUI/Canvas_BigMap/Back", "wait 0.5", "click " + FIELD + "GuideButton", "wait 0.5");
		// The new goal is on another map, so the guide shows a message and places no markers.
		Assert.StartsWith("目的地不在这块区域内", Engine.FindPath("System/SystemMessage").GetComponent<Text>().text);
		Assert.Equal(0, Field.GuideParent.childCount);

		// arriving in the forest finishes the second sub-chapter: chapter 2, the guide to the boss's (6,6)
		Run.Commands("tap", "wait 0.5");
		FieldRun.Walk("UpArrow");
		FieldRun.ToForest();
		Assert.Equal("击败森林里的魔物", Engine.FindPath(FIELD + "Chapter/Window/Down/ScrollText").GetComponent<Text>().text);
		Assert.Equal("CHAPTER 2", Engine.FindPath(FIELD + "Chapter/Window/Up/Chapter").GetComponent<Text>().text);
		Run.Commands("click " + FIELD + "GuideButton", "wait 0.5");
		(int x, int y) next = FieldRun.Tile(Field.GuideParent.GetChild(0));
		Assert.Equal(1, System.Math.Abs(next.x - 6) + System.Math.Abs(next.y - 6));
	}

	[Fact]
	public void ThePadModeIsSavedAndTheBackKeyReturnsToTheTitle()
	{
		string saves = FieldRun.NewGame("Hero", false);
		// The pad mode flips and the front-check button appears.
		bool fixedPad = Dt.SysPadFixed;
		Run.Commands("click " + FIELD + "PadChangeButton", "wait 0.5");
		Assert.Equal(!fixedPad, Dt.SysPadFixed);
		Assert.True(Run.Active(FIELD + "FrontCheckButton"));

		// Escape opens the back-to-title confirmation; Yes loads the title scene.
		Run.Commands("key Escape", "wait 0.5");
		Assert.True(Run.Active("FieldUI/Canvas_Field_TitleBack"));
		Run.Commands("click FieldUI/Canvas_Field_TitleBack/Window/ButtonSpace/Yes", "wait 3");
		Assert.NotNull(SingletonMonoBehaviour<SceneManager>.Instance.GetScene<TitleScene>(UserScene.eSceneKind.Title));

		// Restarting on the same save folder reads the flipped pad mode back, so it was stored.
		Run.Start(saves);
		Run.Commands("wait 10");
		Assert.Equal(!fixedPad, Dt.SysPadFixed);
	}

	// ---- rules the jobs rest on -------------------------------------------------------------------

	[Fact]
	public void AStarFindsTheShortestFourWayRouteGoalFirstAndFailsWhenWalledOff()
	{
		// 4 x 3, a wall down column 1 except the bottom row
		string[] rows = { ".#..", ".#..", "...." };
		bool[] walk = new bool[12];
		// Row-major grid, index x + y * 4; '.' is walkable and '#' is not.
		for (int y = 0; y < 3; y++) for (int x = 0; x < 4; x++) walk[x + y * 4] = rows[y][x] == '.';
		var path = new List<AStar.sPoint>();
		// With the wall, the route from (0,0) to (2,0) runs down column 0, along the bottom row
		// and up column 2: 7 tiles including both ends, listed goal first.
		Assert.True(new AStar().Create(walk, 0, 0, 2, 0, 4, 3, path));
		Assert.Equal(7, path.Count);
		Assert.Equal((2, 0), (path[0].x, path[0].y));
		Assert.Equal((0, 0), (path[6].x, path[6].y));
		// Each step moves exactly one tile in one of four directions.
		for (int i = 1; i < path.Count; i++)
			Assert.Equal(1, System.Math.Abs(path[i].x - path[i - 1].x) + System.Math.Abs(path[i].y - path[i - 1].y));

		// Walling (1,2) closes the only gap, so Create returns false and the list that held 7
		// points is left empty.
		walk[1 + 2 * 4] = false;
		Assert.False(new AStar().Create(walk, 0, 0, 2, 0, 4, 3, path));
		Assert.Empty(path);
	}

	[Fact]
	public void AnNpcBlocksThePartyAsAWallDoes()
	{
		FieldRun.NewGame();
		// The second down is refused because the elder stands on (4,8), so the leader stays on
		// (4,7); only three of the four lefts move it, ending on (1,7).
		FieldRun.Walk("DownArrow", "DownArrow");
		Assert.Equal((4, 7), FieldRun.Tile(Field.MainPlayer));
		FieldRun.Walk("LeftArrow", "LeftArrow", "LeftArrow", "LeftArrow");
		Assert.Equal((1, 7), FieldRun.Tile(Field.MainPlayer));
	}

	[Fact]
	public void AddingAnEquippedItemKeepsTheWornCopy()
	{
		FieldRun.NewGame("Hero", false);
		OriginalGameData dt = Dt;
		// Equip slot 0's item: none is held free (0), but counting the worn copy with true gives
		// 1. Adding one gives 2 with the worn copy and 1 free; removing one leaves the worn copy
		// alone.
		int sword = dt.GetEquipATID(0);
		Assert.Equal(0, dt.GetItem(sword));
		Assert.Equal(1, dt.GetItem(sword, true));
		dt.AddItem(sword, 1);
		Assert.Equal(2, dt.GetItem(sword, true));
		Assert.Equal(1, dt.GetItem(sword));
		dt.AddItem(sword, -1);
		Assert.Equal(1, dt.GetItem(sword, true));
	}

	[Fact]
	public void AnEncounterAreaCountsItsStepsAndPicksOneOfItsTables()
	{
		FieldRun.NewGame("Hero", false);
		EncountData area = new GameObject("Area").AddComponent<EncountData>();
		// The area covers x 2 to 3 on row 3 only, so (3,3) is inside while (4,3) and (2,4) are
		// outside.
		area.AreaX = 2; area.AreaY = 3; area.AreaW = 2; area.AreaH = 1;
		Assert.True(area.IsCheckInside(3, 3));
		Assert.False(area.IsCheckInside(4, 3));
		Assert.False(area.IsCheckInside(2, 4));
		area.Level = GameDataHeader.GDH.ENC_HIGH;
		var picks = new HashSet<int>();
		area.TableIDList = new List<int> { 0, 1 };
		// Fifty draws each give a step count within the high-level bounds, and with two table ids
		// both must be picked at least once.
		for (int i = 0; i < 50; i++)
		{
			int steps = area.GetStepCount();
			Assert.InRange(steps, GameDataHeader.GDH.ENC_HIGH_MIN, GameDataHeader.GDH.ENC_HIGH_MAX);
			picks.Add(area.PickTableID());
		}
		Assert.Equal(new HashSet<int> { 0, 1 }, picks);
		area.TableIDList.Clear();
		// With no tables the pick returns -1.
		Assert.Equal(-1, area.PickTableID());
	}
}
