using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void StartLoadsTheRoundWithTheMainWindowOnANewProfile()
	{
		Boot();

		Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.True(GameLevel.Instance);
		Assert.True(Window<InGameMainWnd>.Exist);
		Assert.True(new[] { Window<RoadWnd>.Exist, Window<BallWnd>.Exist, Window<PlayWnd>.Exist, Window<RankWnd>.Exist, Window<GameSettingWnd>.Exist }.All(x => x));
		Assert.False(Window<LoadingWnd>.Exist);
		Assert.Equal("1", Text(Window<InGameMainWnd>.Instance, "AnchorTop/GameObject/SpriteLv/LabelLv"));
		Assert.Equal("10", Text(Window<InGameMainWnd>.Instance, "AnchorTop/GameObject/SpriteZuan/LabelZuan"));
		Assert.Equal(1000, User.Role);
	}
}
