/*
 * Contract for a platform game-services backend: sign-in state, per-mode hi-score posting and
 * leaderboards, achievements, sharing, rating and an image save directory.
 */
using UnityEngine;

public interface GameCenterImpl {
	void Start ();
	void Destroy();
	void Login();
	bool Logout();
	bool IsConnected { get; }
	void PostHiScore(GameMode m, int score);
	void ShowLeaderboardUI(GameMode gameMode);
	void ShowAchievementsUI();
	void OnShareBtn(string filePath, string msg);
	string GetImageSaveDir();
	void UnlockAchievementCharacter(int index);
	void UnlockAchievementPageWithId(int index);
	void OnRateBtn();
}
