using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LogoTests
{
	static Image Logo(string name) { return Engine.FindPath("LogoCanvas/" + name).GetComponent<Image>(); }

	[Fact]
	public void LogosFadeInAndOutThenInitSceneIsAskedFor()
	{
		Run.Start();
		Engine.Command("wait 1");
		Image first = Logo("PriritecLogo");
		Assert.True(first.gameObject.activeSelf);
		Assert.InRange(first.color.a, 0.01f, 0.999f);
		Assert.False(Logo("HitpointLogo").gameObject.activeSelf);

		Engine.Command("wait 4");
		Assert.False(first.gameObject.activeSelf);
		Assert.False(Logo("HitpointLogo").gameObject.activeSelf);
		Assert.False(Logo("Back").gameObject.activeSelf);
		Assert.Contains("scene Scenes/InitScene requested", Engine.Output);
	}
}
