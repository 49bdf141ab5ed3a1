using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A new game played from the title into the field, as the battle and menu tests enter
/// their scenes. The start map (map 2): the party starts on (4,6); the chest (the gate's key) is on
/// (5,6), the field item on (4,5), the gate on (4,4), the exit to map 3 on (4,2). Map 3, the forest,
/// is one encounter area (ENCOUNT_LIST_DATA: table 0, middle level) with the encounter tables loaded.</summary>
static class FieldRun
{
	public static OriginalGameData Dt => SingletonMonoBehaviour<OriginalGameData>.Instance;
	public static FieldScene Field => SingletonMonoBehaviour<SceneManager>.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);

	/// <summary>New Game on the title up to the field with the start event's message read; _keys takes
	/// a keyboard as the hard-key device (as the menu's key setting does) so the arrow keys walk.</summary>
	public static string NewGame(string name = "Hero", bool keys = true)
	{
		string saves = Run.Start();
		Run.Commands("wait 10", "tap", "wait 1",
			"click TitleUI/CanvasTitle/ButtonSpace/NewGame", "wait 0.5",
			"click TitleUI/Canvas_Eula/Window/EulaCheck", "wait 0.5",
			"click TitleUI/Canvas_Eula/Window/ButtonSpace/Yes", "wait 0.5",
			"type TitleUI/CanvasTitle_NameInput/Window/NameField " + name, "wait 0.2",
			"click TitleUI/CanvasTitle_NameInput/Window/ButtonSpace/Confirm", "wait 0.5",
			"click TitleUI/CanvasTitle_NameInput/Check/Window/ButtonSpace/Yes", "wait 0.5",
			"click TitleUI/Canvas_Capture/PermissionCheck/Window/ButtonSpace/Yes", "wait 2",
			"tap");
		Until(MenuButtonOn);
		HardKeyManager.Instance.IsProc = keys;
		return saves;
	}

	public static void Walk(params string[] keys)
	{
		foreach (string k in keys) Run.Commands("key " + k, "wait 0.4");
	}

	/// <summary>From the start: the chest's key, the gate, the exit; waits until the forest takes input.</summary>
	public static void ToForest()
	{
		Walk("RightArrow");
		Run.Commands("key Return", "wait 0.5");
		Walk("LeftArrow", "UpArrow", "UpArrow");
		Run.Commands("key Return", "wait 0.5");
		Walk("UpArrow", "UpArrow", "UpArrow");
		Until(() => Dt.UserMapID == 3 && MenuButtonOn());
	}

	/// <summary>The field takes input: the scene change is over, no fade, load wait or event holds it and
	/// its menu button is on.</summary>
	public static bool MenuButtonOn()
	{
		Transform menu = Engine.FindPath("FieldUI/Canvas_Field/ItemMenu");
		return Field != null && !SingletonMonoBehaviour<SceneChangeManager>.Instance.IsNowSceneChange
			&& !Field.IsCheckCanselProc() && menu != null && menu.GetComponent<Button>().IsInteractable();
	}

	public static (int x, int y) Tile(Transform t) => ((int)(t.position.x / 0.24f), (int)(-t.position.y / 0.24f));

	/// <summary>Runs frames until the condition holds (at most _max seconds of play).</summary>
	public static void Until(System.Func<bool> done, float max = 10f)
	{
		for (float t = 0f; t < max && !done(); t += 0.1f) Run.Commands("wait 0.1");
		Assert.True(done());
	}
}
