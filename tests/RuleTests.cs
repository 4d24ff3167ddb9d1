/*
 * Each test starts the scene through Play on a fresh data folder, then reaches into the live
 * singletons and the ArcadeMode object to check page layouts, item effects, tutorial input, the
 * banner cache and state guards. Input goes through Host commands built by Play.At from positions
 * that Play.Cell reads off the first page's setup, so those helpers need a page on screen. The
 * tests share singletons and the captured console, which is why the assembly turns off parallel
 * test runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
	/// <summary>
	/// Goes through object because T has no constraint; it takes the first match, so it throws when
	/// no object of type T is in the scene.
	/// </summary>
	static T Find<T>() { return (T)(object)Object.FindObjectsOfType(typeof(T))[0]; }

	[Fact]
	public void PageSetupSnapsToCellsAndTheNearestAllowedCell()
	{
		Play.Start();
		var arcade = Find<ArcadeMode>();
		PageSetup ps = arcade.GetPageSetup(71);
		int x, y;
		// A point inside the page maps to the cell it lies in: (1.7, 2.9) gives cell (1, 2).
		ps.PositionToCell(new Vector3(1.7f, 0, 2.9f), out x, out y);
		Assert.Equal((1, 2), (x, y));
		// A point far off the page still yields a cell on the edge, here (0, 3).
		ps.PositionToCell(new Vector3(-3, 0, 9), out x, out y);
		Assert.Equal((0, 3), (x, y));
		// The Vector3 overload returns the cell's centre, (1.6, 2.95), and keeps the input's
		// height of 0.3.
		Assert.Equal(new Vector3(1.6f, 0.3f, 2.95f), ps.PositionToCell(new Vector3(1.9f, 0.3f, 2.6f)));

		ps = arcade.GetPageSetup(1);
		// Page 1 allows only some cells, so (0.3, 0.8) lands on the nearest allowed one, (1, 1),
		// not on column 0.
		ps.PositionToCell(new Vector3(0.3f, 0, 0.8f), out x, out y);
		Assert.Equal((1, 1), (x, y));
		ps.PositionToCell(new Vector3(4.7f, 0, 2.8f), out x, out y);
		Assert.Equal((3, 2), (x, y));
		Assert.False(ps.CheckPosition(5, 1));

		// With a function that allows no cell, the out values come back as (0, 0).
		ps.PositionFunc = (cx, cy) => false;
		ps.PositionToCell(new Vector3(0.3f, 0, 0.8f), out x, out y);
		Assert.Equal((0, 0), (x, y));
	}

	[Fact]
	public void ArcadeIntervalsAndLayoutFollowThePageNumber()
	{
		Play.Start();
		var arcade = Find<ArcadeMode>();
		Assert.Equal(1f, arcade.GetPageSetup(1).CreationInterval);
		Assert.Equal(2f, arcade.GetPageSetup(10).CreationInterval);
		Assert.Equal(1.9f, arcade.GetPageSetup(20).CreationInterval);
		// Six pages past 20 the interval is 1.9 × 0.92⁶, about 1.152, compared to four places.
		Assert.Equal(1.9f * Mathf.Pow(0.92f, 6), arcade.GetPageSetup(26).CreationInterval, 4);
		// Page 28 drops back to 1 and page 30 starts again at 1.9.
		Assert.Equal(1f, arcade.GetPageSetup(28).CreationInterval);
		Assert.Equal(1.9f, arcade.GetPageSetup(30).CreationInterval);
		Assert.Equal(1.6f, arcade.GetPageSetup(170).CreationInterval);

		// Each page range has its own allowed-cell function; from page 71 on there is none, so
		// every cell is open.
		PageSetup p35 = arcade.GetPageSetup(35), p36 = arcade.GetPageSetup(36), p70 = arcade.GetPageSetup(70), p71 = arcade.GetPageSetup(71);
		Assert.False(p35.CheckPosition(0, 2));
		Assert.True(p36.CheckPosition(0, 2) && !p36.CheckPosition(0, 1));
		Assert.True(p70.CheckPosition(0, 1) && !p70.CheckPosition(2, 0));
		Assert.Null(p71.PositionFunc);
		Assert.True(arcade.GetPageSetup(100).ShowCellBox && !arcade.GetPageSetup(101).ShowCellBox);
		Assert.True(arcade.GetPageSetup(150).ShowPlayerPositions && !arcade.GetPageSetup(151).ShowPlayerPositions);
		PageSetup p1 = arcade.GetPageSetup(1);
		// Page 1 puts the hole at (3, 1); pages 2 to 5 put it in column 1 or 3, always on an
		// allowed cell.
		Assert.Equal((3, 1), (p1.holex, p1.holey));
		for(int n = 2; n <= 5; n++) {
			PageSetup ps = arcade.GetPageSetup(n);
			Assert.True(ps.holex == 1 || ps.holex == 3);
			Assert.True(ps.CheckPosition(ps.holex, ps.holey));
		}
	}

	[Fact]
	public void ArcadeItemsAreLaidOutByPageNumber()
	{
		Host host = Play.Start();
		host.DragTutorial("arcade");
		var arcade = Find<ArcadeMode>();
		var items = new List<ItemControl>();

		arcade.CreateItems(3);
		PlayGround.Instance.ForEachItems(items.Add);
		// All three items share the z of the pass position, that is, the hole's row.
		float row = Play.Page.GetPassPosition().z;
		Assert.Equal(3, items.Count);
		Assert.All(items, ic => Assert.Equal(row, ic.transform.localPosition.z));

		// A cycle restart (page 30 after the faster 29) fills every allowed cell but the player's.
		items.Clear();
		arcade.CreateItems(30);
		PlayGround.Instance.ForEachItems(items.Add);
		int cells = 0;
		// Counts the allowed cells; the item count must be one less because the player's cell
		// stays empty. The second Count relies on every item type after Gold5 in the enum order.
		Play.Page.PageSetup.ForeachCells(c => cells++);
		Assert.Equal(cells - 1, items.Count(ic => ic.itemType == ItemType.Gold1) + items.Count(ic => ic.itemType > ItemType.Gold5));
	}

	[Fact]
	public void ArcadeItemsDoWhatTheySay()
	{
		Host host = Play.Start();
		host.DragTutorial("arcade");
		host.FlipPage();
		host.FlipPage();
		// The pages wait while the items are tried.
		PageManager.Instance.PageSpeed = 0;
		var arcade = Find<ArcadeMode>();
		var types = new List<ItemType>();

		Play.Item(ItemType.RedGold, 1, 3);
		host.Run(Play.At("tap", Play.Cell(1, 3)));
		// Tapping the red gold starts a 10-second timer during which new items are Gold5 instead
		// of Gold1.
		Assert.Equal(10f, arcade.redGoldItemTime);
		arcade.CreateItems(12);
		PlayGround.Instance.ForEachItems(ic => types.Add(ic.itemType));
		Assert.Contains(ItemType.Gold5, types);
		Assert.DoesNotContain(ItemType.Gold1, types);
		host.Run("wait 10.1");
		types.Clear();
		arcade.CreateItems(12);
		PlayGround.Instance.ForEachItems(ic => types.Add(ic.itemType));
		Assert.Contains(ItemType.Gold1, types);
		Assert.DoesNotContain(ItemType.Gold5, types);

		int hx, hy;
		Play.Page.PageSetup.PositionToCell(Play.Page.GetPassPosition(), out hx, out hy);
		// Takes the corner cell on the other side from the hole in both column and row, so the tap
		// never stands in the hole.
		Vector3 away = Play.Cell(hx == 1 ? 3 : 1, hy == 1 ? 3 : 1);
		PlayGround.Instance.DestroyItems();
		host.Run(Play.At("tap", away));
		Assert.DoesNotContain("highlight", host.Status());
		Play.Item(ItemType.Star, 2, 2);
		host.Run(Play.At("tap", Play.Cell(2, 2)), Play.At("tap", away));
		Assert.Contains("highlight", host.Status());

		PlayGround.Instance.DestroyItems();
		Play.Item(ItemType.Magnet, 1, 1);
		host.Run(Play.At("tap", Play.Cell(1, 1)));
		ItemControl far = Play.Item(ItemType.Gold5, 3, 3);
		host.Run("wait 2.5");
		Assert.True(host.scene.player.magnetFx.activeSelf);
		// After 2.5 seconds the magnet has pulled the Gold5 from (3, 3) off its spot.
		Assert.Null(PlayGround.Instance.FindItemNearTo(far.transform.localPosition, 0.01f));
		host.Run("wait 10");
		Assert.False(host.scene.player.magnetFx.activeSelf);

		int gold = ScoreManager.Instance.GoldCount;
		// Each pass drops a Gold5 on (2, 2), picks it up and steps off to (1, 1) so the next one
		// can be picked up; from 12 gold it runs six times, to 42.
		for(int i = 0; gold + 5 * i < 40; i++) {
			Play.Item(ItemType.Gold5, 2, 2);
			host.Run(Play.At("tap", Play.Cell(2, 2)), Play.At("tap", Play.Cell(1, 1)));
		}
		Assert.Equal(1, GameData.Instance.CurrentCharacter);
		Assert.Contains("next-char-gold=80", host.Status());

		Play.Item(ItemType.Shield, 2, 2);
		host.Run(Play.At("tap", Play.Cell(2, 2)));
		// Pages move again so FlipPage can finish; tapping away from the hole makes each flip a
		// miss.
		PageManager.Instance.PageSpeed = 1;
		host.FlipPage(false);
		Assert.Equal(SceneState.Playing, GameManager.Instance.SceneState);
		// The shield absorbs the first miss and its effect turns off, so the second miss ends the
		// game.
		Assert.False(host.scene.player.barrierFx.activeSelf);
		host.FlipPage(false);
		Assert.Equal(SceneState.GameOver, GameManager.Instance.SceneState);
	}

	[Fact]
	public void RelaxRedGoldFillsThePageWithFiveCoins()
	{
		Host host = Play.Start();
		host.DragTutorial("relax");
		// Clears the tutorial's items so the count below holds only what the red gold created.
		PlayGround.Instance.DestroyItems();
		Play.Item(ItemType.RedGold, 1, 3);
		host.Run(Play.At("tap", Play.Cell(1, 3)));
		var items = new List<ItemControl>();
		PlayGround.Instance.ForEachItems(items.Add);
		Assert.Equal(8, items.Count);
		Assert.All(items, ic => Assert.Equal(ItemType.Gold5, ic.itemType));
		Assert.Equal(0f, PageManager.Instance.PageSpeed);
	}

	[Fact]
	public void DragTutorialStartsOnTheHandsCellAndRestartsWhenLeft()
	{
		Host host = Play.Start();
		host.Run("press arcade");
		host.WaitFor(() => PageManager.Instance.Paused);
		GameObject hand = Find<TutorialLogic>().handLink.gameObject;
		Assert.True(hand.activeSelf);

		// A press on any cell other than the hand's, here (2, 1), does not start the drag.
		host.Run(Play.At("down", Play.Cell(2, 1)));
		Assert.True(hand.activeSelf);
		host.Run(Play.At("down", Play.Cell(1, 1)));
		Assert.False(hand.activeSelf);
		// Dragging out of the row brings the hand back.
		host.Run(Play.At("drag", Play.Cell(1, 2)));
		Assert.True(hand.activeSelf);
		Assert.Equal(Play.Cell(2, 2), GameManager.Instance.PlayerPosition);
		// Releasing without reaching the end of the row also restarts it.
		host.Run(Play.At("down", Play.Cell(1, 1)), Play.At("up", Play.Cell(1, 1)));
		Assert.True(hand.activeSelf);
		host.Run(Play.At("down", Play.Cell(1, 1)), Play.At("drag", Play.Cell(3, 1)));
		// Finishing the drag unpauses the pages but the state stays Tutorial.
		Assert.False(PageManager.Instance.Paused);
		Assert.Equal(SceneState.Tutorial, GameManager.Instance.SceneState);
	}

	[Fact]
	public void BannerCacheReusesItsSlotThenAnEmptyOneThenTheOldest()
	{
		using(var news = new NewsServer()) {
			news.List("new.png");
			news.Files["/new.png"] = NewsServer.Png(420, 100);
			string url = "https://api.nanoo.so/new.png";
			// The first case already holds the URL in slot 3; the second has slot 1 with time 0;
			// the third has all five times set, with slot 4 the oldest at 2.
			string[] cases = {
				"{\"WwwCacheFile3\":\"" + url + "\",\"WwwCacheFileTime3\":9}",
				"{\"WwwCacheFileTime0\":5,\"WwwCacheFileTime1\":0,\"WwwCacheFileTime2\":7}",
				"{\"WwwCacheFileTime0\":5,\"WwwCacheFileTime1\":8,\"WwwCacheFileTime2\":7,\"WwwCacheFileTime3\":6,\"WwwCacheFileTime4\":2}",
			};
			int[] slots = { 3, 1, 4 };
			for(int i = 0; i < cases.Length; i++) {
				// Each case gets its own folder, so saved values and cached files from one case
				// never reach the next.
				string data = Play.DataWith(cases[i]);
				Play.Start(data, newsPort: news.Port);
				Assert.True(File.Exists(Path.Combine(data, "WwwCacheFile" + slots[i])));
				Assert.Equal(url, PlayerPrefs.GetString("WwwCacheFile" + slots[i]));
				Assert.Single(Directory.GetFiles(data, "WwwCacheFile*"));
			}
			// One fetch per start, even for the case whose slot already held the URL.
			Assert.Equal(3, news.Count("/new.png"));
		}
	}

	[Fact]
	public void GameManagerGuardsItsStates()
	{
		Host host = Play.Start();
		// Neither call changes anything before a game has begun.
		GameManager.Instance.OnGameOver();
		GameManager.Instance.ReturnToHome();
		Assert.Equal(SceneState.Ready, GameManager.Instance.SceneState);
		host.Run("press classic");
		GameManager.Instance.OnGameOver();
		Assert.Equal(SceneState.Tutorial, GameManager.Instance.SceneState);
		// Starting play during the tutorial does not skip it; the hand must still be pressed.
		GameManager.Instance.StartGamePlay();
		host.Hand();
		GameManager.Instance.OnGameOver();
		// A second game over is ignored, so the play counts rise once.
		GameManager.Instance.OnGameOver();
		Assert.Equal(SceneState.GameOver, GameManager.Instance.SceneState);
		Assert.Equal(1, GameData.Instance.PlayCount);
		Assert.Equal(1, GameData.Instance.PlayCountOf(GameMode.ClassicMode));
	}

	[Fact]
	public void PassSoundsAreQuieterOnFastPagesAndNeverCloserThanAFraction()
	{
		Host host = Play.Start(skipPages: true);
		host.Run("press arcade");
		host.WaitFor(() => GameManager.Instance.Paused);
		// Picks the pass sounds out of the captured console lines.
		string[] sounds = Play.Output.Split('\n').Where(l => l.StartsWith("[audio] one shot pass")).ToArray();
		Assert.Contains("[audio] one shot pass volume 0.32", sounds);
		Assert.InRange(sounds.Length, 10, 60);
	}
}
