using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootReachesMainSceneWithTheDirectorAndTheThreeRoots()
	{
		TestGame.BootToMain();
		Assert.NotNull(Director.Instance);
		foreach (var root in new[] { "GameScene", "PopupWnd", "UIOverlay" })
			Assert.True(TestGame.Active(root), root);
		Assert.Empty(EngineHost.Exceptions);
	}
}
