// Stand-in for the sign-in, leaderboard and achievement service (GooglePlayGames). Not rebuilt:
// sign-in succeeds for a local player, reports print and call back success, and the two "show
// UI" calls print.
using System;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;
		bool signedIn;

		public static PlayGamesPlatform Instance {
			get {
				if(instance == null) instance = new PlayGamesPlatform();
				return instance;
			}
		}

		public static PlayGamesPlatform Activate() { return Instance; }

		public void Authenticate(Action<bool> callback)
		{
			signedIn = true;
			Console.WriteLine("[play games] signed in as local player");
			callback(true);
		}

		public bool IsAuthenticated() { return signedIn; }

		public void SignOut()
		{
			signedIn = false;
			Console.WriteLine("[play games] signed out");
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Console.WriteLine("[play games] score " + score + " to " + board);
			callback(true);
		}

		public void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			Console.WriteLine("[play games] achievement " + achievementId + " " + progress + "%");
			callback(true);
		}

		public void ShowAchievementsUI() { Console.WriteLine("[play games] show achievements"); }

		/// <summary>A null board shows all of them.</summary>
		public void ShowLeaderboardUI(string board) { Console.WriteLine("[play games] show leaderboard " + (board ?? "(all)")); }
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class TurnBasedMatch { }
	public class Invitation { }
}
