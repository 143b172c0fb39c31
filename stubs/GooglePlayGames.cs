// Stand-in for Google Play Games, a sign-in service that can't be had here: its screens print one line.
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build () {
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Instance { get; private set; }

		public static void InitializeInstance (PlayGamesClientConfiguration configuration) {
			Instance = new PlayGamesPlatform();
		}

		public static void Activate () { }

		public void ShowLeaderboardUI (string leaderboardId) {
			Console.WriteLine("Leaderboard shown: " + leaderboardId);
		}

		public void ShowAchievementsUI () {
			Console.WriteLine("Achievements shown");
		}
	}
}
