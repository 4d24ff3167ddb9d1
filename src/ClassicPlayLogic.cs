/*
 * Runs the classic rules: the score starts at 1 and goes up by one for each page the player
 * passes, and a missed page returns false. With each new score, every achievement tier passed
 * since the best score recorded at the start of play is unlocked.
 */
using UnityEngine;

public class ClassicPlayLogic : PlayLogic {
	public ClassicPlayLogic() {
	}

	#region PlayLogic
	public override void BeginLogic() {
		base.BeginLogic();
		playScene.ScoreCount = 1;
		// Starting from the best score's tier means that only tiers above it are unlocked in this
		// run.
		prevAchievement = GameData.Instance.GetAchievementIndexOfPageCount(
			GameData.Instance.BestScore(playScene.gameMode)
		);
	}

	public override bool EnableInput {
		get {
			return true;
		}
	}

	public override bool OnPageFlipped(PageControl pc, bool passed) {
		PlayGround.Instance.DestroyItems();
		if(passed) {
			playScene.ScoreCount++;
			OnScoreChanged();
			return true;
		}
		return false;
	}

	public override void OnEatItem(ItemControl ic) {
	}
	#endregion PlayLogic


	int prevAchievement;
	/// <summary>
	/// Unlocks each tier that was skipped over, e.g. going from tier 2 to 4 unlocks 3 and then 4.
	/// </summary>
	void OnScoreChanged() {
		int sc = playScene.ScoreCount;
		int curAchiev = GameData.Instance.GetAchievementIndexOfPageCount(sc);
		if(curAchiev > prevAchievement) {
			for(int i = prevAchievement + 1; i <= curAchiev; ++i) {
				GameData.Instance.UnlockAchievementPageWithId(i);
			}
			prevAchievement = curAchiev;
		}
	}
}
