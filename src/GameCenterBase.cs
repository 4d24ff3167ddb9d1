using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Sign-in, leaderboards, achievements, sharing and rating, handed to the platform's impl.
/// </summary>
public class GameCenterBase : MonoBehaviour {
	public static int appStoreAppId;
	public static string appStoreUrl;
	public static string playStoreUrl;

	protected GameCenterImpl impl;

	public event Action onConnectionStatusChanged = delegate {};

	void Start() {
		impl.Start();
		if(GameData.Instance.AutoLoginFlag) {
			Login();
		}
	}

	public bool IsConnected {
		get { return impl.IsConnected; }
	}

	public void Login() {
		impl.Login();
	}

	public void Logout() {
		impl.Logout();
		onConnectionStatusChanged();
	}

	/// <summary>
	/// Called by impl with the sign-in result.
	/// </summary>
	public void OnLoginResult(bool success) {
		if(success) {
			GameData.Instance.OnGameCenterConnected();
		}
		onConnectionStatusChanged();
	}

	public void PostHiScore(GameMode m, int score) {
		if(IsConnected) {
			impl.PostHiScore(m, score);
		}
	}

	public void UnlockAchievementPageWithId(int index) {
		if(IsConnected) {
			impl.UnlockAchievementPageWithId(index);
		}
	}

	public void UnlockAchievementCharacter(int index) {
		if(IsConnected) {
			impl.UnlockAchievementCharacter(index);
		}
	}

	public void ShowLeaderboardUI(GameMode m) {
		impl.ShowLeaderboardUI(m);
	}

	public void ShowAchievementsUI() {
		impl.ShowAchievementsUI();
	}

	public void OnShareBtn(string message) {
		StartCoroutine(ShareRt(message));
	}

	/// <summary>
	/// The screenshot is written at the end of the frame, so the file is handed on after it.
	/// </summary>
	IEnumerator ShareRt(string message) {
		string fileName = "screenshot.png";
		Application.CaptureScreenshot(fileName);
		yield return new WaitForEndOfFrame();
		impl.OnShareBtn(impl.GetImageSaveDir() + "/" + fileName, message);
	}

	public void OnRateBtn() {
		impl.OnRateBtn();
	}
}
