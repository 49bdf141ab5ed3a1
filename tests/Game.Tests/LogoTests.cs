/*
 * Boots the game and samples the logo canvas at one-second steps. First the opening logo is
 * mid-fade while the second is hidden, then only the second is shown. Finally the engine output
 * reports InitScene requested and loaded, the logo canvas is gone and LoadingManager exists.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LogoTests
{
	static Image Logo(string name) { return Engine.FindPath("LogoCanvas/" + name).GetComponent<Image>(); }

	[Fact]
	public void LogosFadeInAndOutThenInitSceneIsLoaded()
	{
		Run.Start();
		Engine.Command("wait 1");
		Image first = Logo("PriritecLogo"), second = Logo("HitpointLogo");
		Assert.True(first.gameObject.activeSelf);
		Assert.InRange(first.color.a, 0.01f, 0.99f);
		Assert.False(second.gameObject.activeSelf);

		Engine.Command("wait 1");
		Assert.False(first.gameObject.activeSelf);
		Assert.True(second.gameObject.activeSelf);

		Engine.Command("wait 3");
		Assert.Contains("scene Scenes/InitScene requested", Engine.Output);
		Assert.Contains("scene Scenes/InitScene loaded", Engine.Output);
		Assert.Null(Engine.FindPath("LogoCanvas"));
		Assert.NotNull(SingletonMonoBehaviour<LoadingManager>.Instance);
	}
}
