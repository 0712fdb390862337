using UnityEngine;
using Xunit;

public class StackTests {
	[Fact]
	public void LaunchStartsTheFirstRoundAfterTheIntro () {
		using (Game game = new Game (false)) {
			Assert.Single (Engine.Roots, r => r.name == "SystemManager");
			Assert.True (game.Shown ("TitleUI"));
			game.Run ("wait 110");
			Assert.False (game.Shown ("TitleUI"));
			Assert.True (game.Shown ("InGameUI"));
			Assert.Equal (Floor.State.kMoving, Game.Get<Floor.State> (game.Current, "m_state"));
		}
	}
}
