/*
 * Holds persistent player data in PlayerPrefs: play counts, last and best scores per mode, event
 * item counts, the highest confirmed page achievement, and the audio setting. It also maps gold
 * and page counts to character and achievement indexes. The data loads in Awake, and most changes
 * save at once, except the last score, which is only flagged and then posted with PostHiScores.
 * Achievements are sent through GameCenter and recorded as confirmed when the success callback
 * arrives.
 */
using UnityEngine;

public class GameData : GameDataBase {
	static GameData instance;

	private static readonly string[] BEST_SCORE_KEYS = new string[] {
		"BestScoreClassic",
		"BestScoreNormal",
		"BestScoreRelax",
	};
	private static readonly string ACHIEVE_PAGE_LAST = "AchievePageLast";
	private static readonly string AUDIO_ENABLED = "AudioEnabled";

	/// <summary>
	/// Indexed by the GameMode value; the per-mode arrays all have ModeCount entries.
	/// </summary>
	private int[] playCounts = new int[(int)GameMode.ModeCount];
	private SecureInt[] lastScores = SecureIntMgr.Instance.CreateSecureIntArray((int)GameMode.ModeCount);
	private SecureInt[] bestScores = SecureIntMgr.Instance.CreateSecureIntArray((int)GameMode.ModeCount);
	private bool[] lastScoreNeedPost = new bool[(int)GameMode.ModeCount];
	private SecureInt[] eventItemCounts = SecureIntMgr.Instance.CreateSecureIntArray(2);
	private CountsForAchievements goldCountForCharacters = new CubeCountForCharacters();
	private CountsForAchievements pageCountForAchievements = new PageCountForAchievements();
	private SecureInt achievePageLast = SecureIntMgr.Instance.CreateSecureInt(0);
	private bool audioEnabled = true;

	public GameData() {
	}

	public static GameData Instance {
		get { return instance; }
	}

	#region MonoBehaviour native
	void Awake() {
		instance = this;
		LoadGameData();
	}

	void OnDestroy() {
		instance = null;
	}
	#endregion MonoBehaviour native

	public bool GameEventEnabled {
		get {
			return false;
		}
	}

	public void AddPlayCount(GameMode m) {
		++playCount;
		int i = (int)m;
		++(playCounts[i]);
		SaveGameData();
	}

	public int PlayCountOf(GameMode m) {
		return playCounts[(int)m];
	}

	public int BestScore(GameMode m) {
		return bestScores[(int)m].Value;
	}

	/// <summary>
	/// Ignores scores of 0 or less; every other score is stored as the last score for posting, but
	/// data is saved only when it beats the best score.
	/// </summary>
	public void AddScore(GameMode m, int v) {
		if(v <= 0) {
			return;
		}
		int i = (int)m;
		lastScores[i].Value = v;
		lastScoreNeedPost[i] = true;
		if(v > BestScore(m)) {
			bestScores[i].Value = v;
			SaveGameData();
		}
	}

	public int GetEventItem(int id) {
		if(id >= 0 && id < eventItemCounts.Length) {
			return eventItemCounts[id].Value;
		}
		return 0;
	}

	public void OnEatEventItem(int id) {
		++(eventItemCounts[id].Value);
		SaveGameData();
	}

	public void ResetEventItem() {
		foreach(SecureInt i in eventItemCounts) {
			i.Value = 0;
		}
		SaveGameData();
	}

	protected override void LoadGameData() {
		base.LoadGameData();
		achievePageLast.Value = PlayerPrefs.GetInt(ACHIEVE_PAGE_LAST, 0);
		for(int i = 0; i < bestScores.Length; ++i) {
			bestScores[i].Value = PlayerPrefs.GetInt(BEST_SCORE_KEYS[i], 0);
		}
		for(int i = 0; i < (int)GameMode.ModeCount; ++i) {
			GameMode m = (GameMode)i;
			playCounts[i] = PlayerPrefs.GetInt("PlayCount" + m.ToString(), 0);
		}
		for(int i = 0; i < eventItemCounts.Length; ++i) {
			eventItemCounts[i].Value = PlayerPrefs.GetInt("EventItemCount" + i, 0);
		}
		audioEnabled = (PlayerPrefs.GetInt(AUDIO_ENABLED, 1) != 0);
	}

	protected override void SaveGameData() {
		PlayerPrefs.SetInt(ACHIEVE_PAGE_LAST, achievePageLast.Value);
		for(int i = 0; i < bestScores.Length; ++i) {
			PlayerPrefs.SetInt(BEST_SCORE_KEYS[i], bestScores[i].Value);
		}
		for(int i = 0; i < (int)GameMode.ModeCount; ++i) {
			GameMode m = (GameMode)i;
			PlayerPrefs.SetInt("PlayCount" + m.ToString(), playCounts[i]);
		}
		for(int i = 0; i < eventItemCounts.Length; ++i) {
			PlayerPrefs.SetInt("EventItemCount" + i, eventItemCounts[i].Value);
		}
		PlayerPrefs.SetInt(AUDIO_ENABLED, audioEnabled ? 1 : 0);
		base.SaveGameData();
	}

	public int GetGoldCountOfChar(int charIndex) {
		int charIndexClamped = Mathf.Clamp(charIndex, 0, goldCountForCharacters.Length - 1);
		return goldCountForCharacters[charIndexClamped];
	}

	/// <summary>
	/// Returns the gold needed for the next character and that character's index, clamped to the
	/// last one; e.g. with 4 characters and current index 3, it gives index 3 and returns false.
	/// </summary>
	public bool GetNextChar(out int outCount, out int outNextChar) {
		int n = CurrentCharacter + 1;
		int o = Mathf.Clamp(n, 0, goldCountForCharacters.Length - 1);
		outCount = goldCountForCharacters[o];
		outNextChar = o;
		return (n < goldCountForCharacters.Length);
	}

	public int GetAchievementIndexOfPageCount(int count) {
		return pageCountForAchievements.IndexOfCount(count);
	}

	public void PostHiScores() {
		for(int i = 0; i < bestScores.Length; ++i) {
			if(lastScoreNeedPost[i]) {
				GameCenter.Instance.PostHiScore((GameMode)i, lastScores[i].Value);
				lastScoreNeedPost[i] = false;
			}
		}
	}

	public override void OnGameCenterConnected() {
		base.OnGameCenterConnected();
		// On the first login the confirmed achievement index is reset, so every tier up to the
		// best classic score is sent again.
		if(LoginCount == 1) {
			achievePageLast.Value = 0;
		}
		int bestAchievement = GetAchievementIndexOfPageCount(BestScore(GameMode.ClassicMode));
		for(int achievement = achievePageLast.Value + 1; achievement <= bestAchievement; ++achievement) {
			UnlockAchievementPageWithId(achievement);
		}
	}

	public void UnlockAchievementPageWithId(int index) {
		Debug.Log("UnlockAchievementPageWithId: " + index);
		GameCenter.Instance.UnlockAchievementPageWithId(index);
	}

	/// <summary>
	/// Records the confirmed index in memory; it reaches PlayerPrefs on the next SaveGameData.
	/// </summary>
	public override void UnlockAchievementPageWithIdSuccess(int index) {
		achievePageLast.Value = index;
	}

	public bool AudioEnabled {
		get {
			return audioEnabled;
		}
		// Saves only when the value actually changes.
		set {
			if(audioEnabled != value) {
				audioEnabled = value;
				SaveGameData();
			}
		}
	}
}
