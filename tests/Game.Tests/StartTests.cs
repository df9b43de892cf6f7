using UnityEngine;
using Xunit;

// The game's objects are statics of one engine: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

[NoExceptionLogged]
public class StartTests
{
	[Fact]
	public void GuestLoginShowsHomeAndTapToPlayStartsARunThatMoves()
	{
		Host.Boot();
		Host.Do("Guest_Login");
		Assert.Equal(GameManager.CurrentMenu.intro, GameManager.action.currentMenu);
		Assert.Contains("tapToPlayLevelText: - KILL", Host.Show());

		Host.Do("tapToPlay");
		Assert.Equal(GameManager.CurrentMenu.play, GameManager.action.currentMenu);
		Vector3 start = FollowMotionPath.instance.transform.position;
		Host.Do("wait:2");
		Assert.True(Vector3.Distance(start, FollowMotionPath.instance.transform.position) > 10f);
		Host.Do("hit:CoinBig");
		Assert.Equal(500, Data.action.currentScore);
	}
}
