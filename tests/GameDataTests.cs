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
		Assert.Equal(0, GameData.Instance.GetAchievementIndexOfPageCount(29));
		Assert.Equal(1, GameData.Instance.GetAchievementIndexOfPageCount(30));
		Assert.Equal(2, GameData.Instance.GetAchievementIndexOfPageCount(69));
		Assert.Equal(9, GameData.Instance.GetAchievementIndexOfPageCount(10000));
	}
}
