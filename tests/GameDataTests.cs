/*
 * Each test starts the game on a data folder, changes GameData, then calls Play.Start again on the
 * same folder to check what a new start reads back, along with how the counters and lookups treat
 * out-of-range input.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class GameDataTests
{
	[Fact]
	public void BestScoreAndPlayCountsAreReadBackOnTheNextStart()
	{
		string data = Play.NewData();
		Play.Start(data);
		// Only the higher of the two scores should be kept as the best score. Each mode keeps its
		// own play count, and PlayCount is their sum (1 + 1 = 2).
		GameData.Instance.AddScore(GameMode.ArcadeMode, 42);
		GameData.Instance.AddScore(GameMode.ArcadeMode, 7);
		GameData.Instance.AddPlayCount(GameMode.ArcadeMode);
		GameData.Instance.AddPlayCount(GameMode.RelaxMode);

		Play.Start(data);
		Assert.Equal(42, GameData.Instance.BestScore(GameMode.ArcadeMode));
		Assert.Equal(0, GameData.Instance.BestScore(GameMode.ClassicMode));
		Assert.Equal(1, GameData.Instance.PlayCountOf(GameMode.ArcadeMode));
		Assert.Equal(2, GameData.Instance.PlayCount);
	}

	[Fact]
	public void PageCountGivesTheLastAchievementNotAboveIt()
	{
		Play.Start();
		// The page-count thresholds tested here are 30 pages for index 1 and 70 for index 2. A
		// very large count stops at index 9 rather than running past the end of the table.
		Assert.Equal(0, GameData.Instance.GetAchievementIndexOfPageCount(29));
		Assert.Equal(1, GameData.Instance.GetAchievementIndexOfPageCount(30));
		Assert.Equal(2, GameData.Instance.GetAchievementIndexOfPageCount(69));
		Assert.Equal(9, GameData.Instance.GetAchievementIndexOfPageCount(10000));
	}

	[Fact]
	public void EventItemsAndCharactersKeepTheirBounds()
	{
		string data = Play.NewData();
		Host host = Play.Start(data);
		GameData gd = GameData.Instance;
		gd.OnEatEventItem(1);
		gd.OnEatEventItem(1);
		// Indexes -1 and 2 both read 0, so only items 0 and 1 exist. The two eats of item 1 are
		// checked after the restart.
		Assert.Equal(0, gd.GetEventItem(-1));
		Assert.Equal(0, gd.GetEventItem(2));
		int count, next;
		// At the first character, the next one is character 1 at 40 gold. At character 14 there is
		// no next one, and the method returns false with that character's own 3500.
		Assert.True(gd.GetNextChar(out count, out next));
		Assert.Equal((40, 1), (count, next));
		gd.CurrentCharacter = 14;
		Assert.False(gd.GetNextChar(out count, out next));
		Assert.Equal((3500, 14), (count, next));
		// An index above the table gives the last price (3500), and a negative one gives 0.
		Assert.Equal(3500, gd.GetGoldCountOfChar(99));
		Assert.Equal(0, gd.GetGoldCountOfChar(-1));
		// After sign-in, only the current character, 14, is reported. Going down to 2 sends
		// nothing for it. The trailing space keeps the check from matching longer ids that begin
		// with ID_2.
		host.Run("press signin");
		gd.CurrentCharacter = 2;
		Assert.Contains("YOUR_CHARACTER_ACHIEVEMENT_ID_14", Play.Output);
		Assert.DoesNotContain("YOUR_CHARACTER_ACHIEVEMENT_ID_2 ", Play.Output);

		// The item count of 2 and character 2 are both read back from the saved data.
		Play.Start(data);
		Assert.Equal(2, GameData.Instance.GetEventItem(1));
		Assert.Equal(2, GameData.Instance.CurrentCharacter);
	}
}
