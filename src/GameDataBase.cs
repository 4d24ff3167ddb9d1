using UnityEngine;

/// <summary>
/// Saved data shared by every game: play count, current character, sign-in count and the auto
/// sign-in flag.
/// </summary>
public class GameDataBase : MonoBehaviour {
	private static readonly string PLAY_COUNT = "PlayCount";
	private static readonly string CURRENT_CHARACTER = "CurrentCharacter";
	private static readonly string LOGIN_COUNT = "LoginCount";
	private static readonly string AUTO_LOGIN = "AutoLogin";

	protected int playCount;
	private int currentCharacter;
	private int loginCount;
	private bool autoLoginFlag = true;

	public int PlayCount {
		get { return playCount; }
	}

	public int LoginCount {
		get { return loginCount; }
	}

	/// <summary>
	/// A new character is saved and unlocks its achievement.
	/// </summary>
	public int CurrentCharacter {
		get { return currentCharacter; }
		set {
			if(currentCharacter != value) {
				currentCharacter = value;
				GameCenter.Instance.UnlockAchievementCharacter(value);
				SaveGameData();
			}
		}
	}

	/// <summary>
	/// True until the player disconnects.
	/// </summary>
	public bool AutoLoginFlag {
		get { return autoLoginFlag; }
		set {
			autoLoginFlag = value;
			SaveGameData();
		}
	}

	protected virtual void LoadGameData() {
		playCount = PlayerPrefs.GetInt(PLAY_COUNT, 0);
		currentCharacter = PlayerPrefs.GetInt(CURRENT_CHARACTER, 0);
		loginCount = PlayerPrefs.GetInt(LOGIN_COUNT, 0);
		autoLoginFlag = (PlayerPrefs.GetInt(AUTO_LOGIN, 1) != 0);
	}

	protected virtual void SaveGameData() {
		PlayerPrefs.SetInt(PLAY_COUNT, playCount);
		PlayerPrefs.SetInt(CURRENT_CHARACTER, currentCharacter);
		PlayerPrefs.SetInt(LOGIN_COUNT, loginCount);
		PlayerPrefs.SetInt(AUTO_LOGIN, autoLoginFlag ? 1 : 0);
		PlayerPrefs.Save();
	}

	public virtual void OnGameCenterConnected() {
		++loginCount;
		autoLoginFlag = true;
		SaveGameData();
	}

	public virtual void UnlockAchievementPageWithIdSuccess(int index) {
	}
}
