/*
 * Connects GameCenter's calls to the Play Games platform. Start activates the platform, and Login
 * authenticates and reports the outcome back through the protected gameCenter field. Score posts
 * and achievement reports use the id fields that a subclass fills in. Leaderboard ids are chosen
 * per game mode. Achievement reports skip index 0 and any index past the end of the id array. Only
 * a successful page report is passed on to GameData.
 */
using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Android backend on the Play Games service; GameCenterAndroid fills in the ids.
/// </summary>
public class GameCenterAndroidBase : GameCenterImpl {
	protected GameCenter gameCenter;
	protected string LEADERBOARD_ARCADE;
	protected string LEADERBOARD_CLASSIC;
	protected string[] characterAhievementIds;
	protected string[] pageAhievementIds;

	public void Start() {
		PlayGamesPlatform.Activate();
	}

	public void Destroy() {
	}

	public void Login() {
		// The platform's result is handed unchanged to GameCenter.OnLoginResult, which counts the
		// sign-in and raises the connection event.
		PlayGamesPlatform.Instance.Authenticate((bool success) => gameCenter.OnLoginResult(success));
	}

	public bool Logout() {
		PlayGamesPlatform.Instance.SignOut();
		return true;
	}

	public bool IsConnected {
		get { return PlayGamesPlatform.Instance.IsAuthenticated(); }
	}

	/// <summary>
	/// Relax mode has no leaderboard.
	/// </summary>
	string LeaderboardOf(GameMode m) {
		// Any mode other than classic or arcade falls through to null, so PostHiScore sends
		// nothing for it.
		switch(m) {
		case GameMode.ClassicMode:
			return LEADERBOARD_CLASSIC;
		case GameMode.ArcadeMode:
			return LEADERBOARD_ARCADE;
		}
		return null;
	}

	public void PostHiScore(GameMode m, int score) {
		string board = LeaderboardOf(m);
		if(board != null) {
			// The report's outcome is ignored, so a failed post is neither retried nor shown.
			PlayGamesPlatform.Instance.ReportScore(score, board, (bool success) => {});
		}
	}

	/// <summary>
	/// GameMode.None, from the lobby, shows every leaderboard.
	/// </summary>
	public void ShowLeaderboardUI(GameMode gameMode) {
		PlayGamesPlatform.Instance.ShowLeaderboardUI(LeaderboardOf(gameMode));
	}

	public void ShowAchievementsUI() {
		PlayGamesPlatform.Instance.ShowAchievementsUI();
	}

	public void UnlockAchievementCharacter(int index) {
		// Index 0 is never reported, because it is the starting character that the player does not
		// unlock. For example, with 15 ids only indices 1 to 14 are sent; a larger index is
		// dropped without error.
		if(index > 0 && index < characterAhievementIds.Length) {
			PlayGamesPlatform.Instance.ReportProgress(characterAhievementIds[index], 100.0, (bool success) => {});
		}
	}

	public void UnlockAchievementPageWithId(int index) {
		if(index > 0 && index < pageAhievementIds.Length) {
			// Unlike character reports, a page report waits for the platform's answer and only
			// records success in GameData.
			PlayGamesPlatform.Instance.ReportProgress(pageAhievementIds[index], 100.0, (bool success) => {
				if(success) {
					GameData.Instance.UnlockAchievementPageWithIdSuccess(index);
				}
			});
		}
	}

	public void OnShareBtn(string filePath, string msg) {
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject curActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		// The screenshot path and the message are handed to a method on the app's current
		// activity.
		curActivity.Call("share_U", filePath, msg);
	}

	public string GetImageSaveDir() {
		// ShareRt joins this folder with "/screenshot.png" to find the file the capture wrote.
		return Application.persistentDataPath;
	}

	public void OnRateBtn() {
		Application.OpenURL(GameResources.Instance.androidRateUrl);
	}
}
