/*
 * Checks a clean boot: all loading steps finish, the data tables fill, the title music plays, and
 * a tap on the touch prompt shows a menu with New Game but not Continue. ButtonEventTests checks
 * that a button press is consumed within its frame.
 */
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void BootLoadsTheTablesAndReachesAnInteractiveTitle()
	{
		Run.Start();
		Run.Commands("wait 10");
		// 35 is the full loading step count, the same one SystemTests expects.
		Assert.Equal(35, SingletonMonoBehaviour<LoadingManager>.Instance.NowProcCount);
		OriginalGameData dt = SingletonMonoBehaviour<OriginalGameData>.Instance;
		Assert.Equal(3, dt.charStr.GetLength(0));
		Assert.True(dt.itemData.GetLength(0) > 0 && dt.enemyData.GetLength(0) > 0 && dt.skillData.GetLength(0) > 0);
		Assert.True(dt.IsInitPlayUser());
		Assert.Equal("bgm_title", SingletonMonoBehaviour<AudioManager>.Instance.NowBgmName);
		Assert.True(Run.Active("TitleUI/CanvasTitle/TouchScreen"));
		// Until the tap, the button space is hidden.
		Assert.False(Run.Active("TitleUI/CanvasTitle/ButtonSpace"));

		Run.Commands("tap", "wait 1");
		Assert.False(Run.Active("TitleUI/CanvasTitle/TouchScreen"));
		Assert.True(Run.Active("TitleUI/CanvasTitle/ButtonSpace/NewGame"));
		Assert.False(Run.Active("TitleUI/CanvasTitle/ButtonSpace/Continue"));
	}
}

public class ButtonEventTests
{
	[Fact]
	public void APressIsSeenInItsFrameOnly()
	{
		Run.Start();
		Run.Commands("wait 10", "tap", "wait 1", "click TitleUI/CanvasTitle/ButtonSpace/NewGame");
		Assert.True(Run.Active("TitleUI/Canvas_Eula"));
		// By the time the click has been handled, the unique button event reads None again.
		Assert.Equal(UserUI.eButtonUniquType.None, SingletonMonoBehaviour<UIManager>.Instance.GetButtonEventUnique());
	}
}
