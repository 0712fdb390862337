// Stand-in for Google Play Games (sign-in service): the client configuration and its builder.
namespace GooglePlayGames.BasicApi {
	public class PlayGamesClientConfiguration {
		PlayGamesClientConfiguration () {
		}

		public class Builder {
			public PlayGamesClientConfiguration Build () {
				return new PlayGamesClientConfiguration ();
			}
		}
	}
}
