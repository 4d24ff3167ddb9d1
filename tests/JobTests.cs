/*
 * Drives the game through a Host from Play, using text commands: press a named button, wait
 * seconds, tap a point, and turn focus off or on. The tests then check scene state, component
 * fields, the saved PlayerPrefs file and the lines printed by the platform calls. A new Play.Start
 * on the same data folder shows what lasts between runs. NewsServer serves a local announcement
 * list and images, so that requests can be counted.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of the game, played through the example's scene.</summary>
public class JobTests
{
	/// <summary>
	/// Indexing element 0 throws when no object of T exists, so the test fails at this point
	/// instead of going on with null.
	/// </summary>
	static T Find<T>() { return (T)(object)Object.FindObjectsOfType(typeof(T))[0]; }

	[Fact]
	public void Job01_LaunchShowsTheLobby()
	{
		Host host = Play.Launch(Play.NewData());
		var states = new List<SceneState>();
		// Subscribing before the first wait records every state change made while loading.
		GameManager.Instance.onSceneStateChanged += () => states.Add(GameManager.Instance.SceneState);
		host.Do("wait 1");

		// A fresh launch must pass through Loading to Ready and nothing else. Both lobby players
		// must use jump height 0.5, one with the classic character texture. There is no page yet,
		// and the banner ad call is sent with False.
		Assert.Equal(new[] { SceneState.Loading, SceneState.Ready }, states);
		PlayerView[] players = Object.FindObjectsOfType(typeof(PlayerView)).Cast<PlayerView>().ToArray();
		Assert.Equal(2, players.Length);
		Assert.All(players, p => Assert.Equal(0.5f, p.JumpLoopHeight));
		Assert.Contains(players, p => p.characterRenderer.material.mainTexture == Find<LobbyScene>().classicCharacterTex);
		Assert.True(host.scene.castle.enabled);
		Assert.Equal(1f, host.scene.castle.material.color.a);
		Assert.Null(Play.Page);
		Assert.True(host.scene.bgm.isPlaying);
		Assert.Contains("showBanner_U(False)", Play.Output);
	}

	[Fact]
	public void Job02_AnnouncementsWalkTheListAndComeFromTheCacheNextTime()
	{
		using(var news = new NewsServer()) {
			// The banner widths are set so the shown width stays 420: 210 pixels at scale 2, and
			// 840 at scale 0.5.
			news.List("a.png", "b.png");
			news.Files["/a.png"] = NewsServer.Png(840, 300);
			news.Files["/b.png"] = NewsServer.Png(210, 100);
			string data = Play.NewData();
			Host host = Play.Start(data, newsPort: news.Port);
			AnnounceUI announce = host.scene.announce;
			SpriteRenderer banner = announce.bannerImage;
			// The list comes back reversed, so the last item is shown first.
			Assert.True(announce.Visible);
			Assert.Equal(210, banner.sprite.rect.width);
			Assert.Equal(2f, banner.transform.localScale.x, 3);

			// The link opens the shown item's address, and after a short wait the banner moves on
			// to a.png.
			host.Run("press announce-link", "wait 0.1");
			Assert.Contains("[app] OpenURL https://studio.example/news/1", Play.Output);
			Assert.Equal(840, banner.sprite.rect.width);
			Assert.Equal(0.5f, banner.transform.localScale.x, 3);
			host.Run("press announce-close");
			Assert.False(announce.Visible);
			Assert.Equal(SceneState.Ready, GameManager.Instance.SceneState);

			// The second start fetches the list again, giving two list requests. Each image is
			// still requested only once, so the images are read from the data folder's cache.
			host = Play.Start(data, newsPort: news.Port);
			Assert.Equal(2, news.Count("/v1/news/event"));
			Assert.Equal(1, news.Count("/a.png"));
			Assert.Equal(1, news.Count("/b.png"));
			Assert.Equal(210, host.scene.announce.bannerImage.sprite.rect.width);
		}
	}

	[Fact]
	public void Job03_ClassicScoresPagesUnlocksAchievementsAndEndsOnAMiss()
	{
		Host host = Play.Start();
		host.Do("press classic");
		host.WaitFor(() => host.scene.buttons["hand"].activeInHierarchy);
		// Until the hand is pressed, pages are paused and the first page lies flat.
		Assert.True(PageManager.Instance.Paused);
		Assert.Equal(0f, Play.Page.PageRotation, 0);
		host.Run("press hand");
		// Pressing the hand puts the player on the first page's pass position.
		Assert.Equal(Play.Page.GetPassPosition(), GameManager.Instance.PlayerPosition);
		host.WaitFor(() => GameManager.Instance.IsPlaying);

		PlayScene scene = GameManager.Instance.playScene;
		// The first page already counts 1. Pages 2 to 30 bring the count to 30, which reaches the
		// first page achievement but not the second (at 70).
		Assert.Equal(1, scene.ScoreCount);
		for(int page = 2; page <= 30; page++) host.FlipPage();
		Assert.Equal(30, scene.ScoreCount);
		Assert.Contains("[play games] achievement YOUR_PAGE_ACHIEVEMENT_ID_1 100%", Play.Output);
		Assert.DoesNotContain("YOUR_PAGE_ACHIEVEMENT_ID_2", Play.Output);
		// A miss ends the game, and 30 is saved as the classic best.
		host.FlipPage(false);
		Assert.Equal(SceneState.GameOver, GameManager.Instance.SceneState);
		Assert.Equal(30, GameData.Instance.BestScore(GameMode.ClassicMode));
	}

	[Fact]
	public void Job04_ArcadeCoinsHintAndMiss()
	{
		Host host = Play.Start();
		host.DragTutorial("arcade");
		host.WaitFor(() => UIManager.Instance.hintScreen.activeSelf);
		float rotation = Play.Page.PageRotation;
		// While the hint shows, the second page holds its rotation for 3 seconds. It starts
		// turning within the next 0.6 seconds.
		host.Run("wait 3");
		Assert.Equal(2, Play.Page.PageNum);
		Assert.Equal(rotation, Play.Page.PageRotation);
		host.Run("wait 0.6");
		Assert.NotEqual(rotation, Play.Page.PageRotation);

		// This is the coin within 0.3 of the pass position. Tapping it adds one gold and one
		// point. The status then shows the +1 effect and 40 gold left for the next character.
		Vector3 coin = PlayGround.Instance.FindItemNearTo(Play.Page.GetPassPosition(), 0.3f).transform.localPosition;
		host.Run(Play.At("tap", coin));
		Assert.Equal(1, ScoreManager.Instance.GoldCount);
		Assert.Equal(1, GameManager.Instance.playScene.ScoreCount);
		Assert.Contains("fx=+1", host.Status());
		Assert.Contains("next-char-gold=40", host.Status());
		host.FlipPage(false);
		Assert.Equal(SceneState.GameOver, GameManager.Instance.SceneState);
	}

	[Fact]
	public void Job05_RelaxPagesWaitForTheirItems()
	{
		Host host = Play.Start();
		host.DragTutorial("relax");
		host.Run("wait 1");
		float rotation = Play.Page.PageRotation;
		// A relax page does not turn while its items remain.
		host.Run("wait 2");
		Assert.Equal(rotation, Play.Page.PageRotation);

		var coins = new List<Vector3>();
		PlayGround.Instance.ForEachItems(ic => coins.Add(ic.transform.localPosition));
		foreach(Vector3 c in coins) host.Do(Play.At("tap", c));
		Assert.Equal(coins.Count, ScoreManager.Instance.GoldCount);
		host.Run("wait 0.5");
		// Once every coin has been collected, the page turns within half a second.
		Assert.NotEqual(rotation, Play.Page.PageRotation);
	}

	[Fact]
	public void Job06_PageSkippingRacesToPage70()
	{
		// With page skipping, arcade play runs on its own until it pauses at page 71, still in the
		// Playing state. The resume button is offered there.
		Host host = Play.Start(skipPages: true);
		host.Run("press arcade");
		host.WaitFor(() => GameManager.Instance.Paused);
		Assert.Equal(SceneState.Playing, GameManager.Instance.SceneState);
		Assert.Equal(71, Play.Page.PageNum);
		host.Run("wait 0.6", "buttons");
		Assert.Contains("buttons: resume", Play.Output);
	}

	[Fact]
	public void Job07_ThreePausesAGameAndLosingFocusPauses()
	{
		Host host = Play.Launch(Play.NewData());
		// The count view may start after PlaySceneUI has hidden it and set the count.
		host.scene.pauseCount.gameObject.SetActive(false);
		host.Run("wait 1");
		host.ClassicTutorial();
		// Tapping the pass position starts play, and the first pause leaves 2 of the 3 pauses.
		host.Run(Play.At("tap", Play.Page.GetPassPosition()), "wait 0.6", "press pause");
		Assert.True(GameManager.Instance.Paused);
		Assert.Equal(2, host.scene.pauseCount.Count);
		host.Run("wait 1", "press resume");
		Assert.False(GameManager.Instance.Paused);
		// Losing focus pauses the game like the button does, and uses up a pause.
		host.Run("wait 0.6", "focus off", "focus on");
		Assert.True(GameManager.Instance.Paused);
		Assert.Equal(1, host.scene.pauseCount.Count);
		// The last pause brings the count to 0. The next press is refused because the pause button
		// is gone.
		host.Run("wait 0.6", "press resume", "wait 0.6", "press pause", "wait 0.6", "press resume", "wait 0.6", "press pause");
		Assert.Contains("refused: pause is not shown", Play.Output);
		// With no pauses left, losing focus no longer pauses.
		host.Run("focus off");
		Assert.Equal(SceneState.Playing, GameManager.Instance.SceneState);
		Assert.False(GameManager.Instance.Paused);
		Assert.Equal(0, host.scene.pauseCount.Count);
	}

	[Fact]
	public void Job08_GameOverShowsTheResultAndOffersRetryHomeAndShare()
	{
		Host host = Play.Start();
		host.ClassicTutorial();
		host.FlipPage();
		host.FlipPage(false);
		// The first page gives 1 and one flip gives 2. The miss then shows 2 as both the score and
		// the best, saves it, and reports it to the classic leaderboard.
		Assert.Equal("2", host.scene.gameOver.scoreLink.Text);
		Assert.Equal("2", host.scene.gameOver.maxScoreLink.Text);
		Assert.Contains("\"BestScoreClassic\":2", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));
		Assert.Contains("[play games] score 2 to YOUR_LEADERBOARD_CLASSIC_ID", Play.Output);
		Assert.True(host.scene.gameOver.holeLink.gameObject.activeSelf);
		Assert.Equal(GameManager.Instance.PlayerPosition, host.scene.gameOver.holeLink.transform.localPosition);
		// About 3 seconds after the miss, the camera has tilted to 40 degrees, the banner ad is
		// shown and the music plays.
		host.Run("wait 3.1");
		Assert.Equal(40f, Camera.main.transform.rotation.eulerAngles.x, 1);
		Assert.Contains("showBanner_U(True)", Play.Output);
		Assert.True(host.scene.bgm.isPlaying);

		host.Run("press share", "wait 0.1");
		Assert.Contains("currentActivity.share_U(" + Application.persistentDataPath + "/screenshot.png, I scored 2 in ", Play.Output);
		// The first retry goes back to the tutorial without an interstitial ad. The second retry
		// shows one.
		host.Run("press retry");
		Assert.Equal(SceneState.Tutorial, GameManager.Instance.SceneState);
		Assert.DoesNotContain("showInterstitialAd_U", Play.Output);
		host.Hand();
		host.FlipPage(false);
		host.Run("wait 3.1", "press retry");
		Assert.Contains("showInterstitialAd_U", Play.Output);
		host.Hand();
		host.FlipPage(false);
		host.Run("wait 3.1", "press home");
		Assert.Equal(SceneState.Ready, GameManager.Instance.SceneState);
		// Each of the three classic rounds counts as a play.
		Assert.Equal(3, GameData.Instance.PlayCountOf(GameMode.ClassicMode));
	}

	[Fact]
	public void Job09_SignInResendsAchievementsAndDisconnectStopsAutoSignIn()
	{
		// The data starts with a best of 55 and page achievement 2 already reached.
		string data = Play.DataWith("{\"BestScoreClassic\":55,\"AchievePageLast\":2}");
		Host host = Play.Start(data);
		// Starting signs in by itself and sends page achievements 2 and 1 again. Choosing
		// character 3 reports that character's achievement.
		Assert.True(GameCenter.Instance.IsConnected);
		Assert.Contains("achievement YOUR_PAGE_ACHIEVEMENT_ID_2 100%", Play.Output);
		Assert.Contains("achievement YOUR_PAGE_ACHIEVEMENT_ID_1 100%", Play.Output);
		GameData.Instance.CurrentCharacter = 3;
		Assert.Contains("achievement YOUR_CHARACTER_ACHIEVEMENT_ID_3 100%", Play.Output);
		host.Run("press playgames", "wait 0.5", "press leaderboards", "press achievements", "press disconnect", "wait 1.1");
		Assert.Contains("[play games] show leaderboard (all)", Play.Output);
		Assert.Contains("[play games] show achievements", Play.Output);
		// After a disconnect, the Play Games button is hidden and presses on it are refused.
		Assert.False(GameCenter.Instance.IsConnected);
		host.Run("press playgames");
		Assert.Contains("refused: playgames is not shown", Play.Output);

		// The same data no longer signs in by itself. A manual sign-in counts as the second login,
		// and the assertion expects no line for page achievement 1.
		host = Play.Start(data);
		Assert.False(GameCenter.Instance.IsConnected);
		host.Run("press signin", "wait 1.1", "press playgames");
		Assert.True(host.scene.playGames.Visible);
		Assert.Equal(2, GameData.Instance.LoginCount);
		Assert.DoesNotContain("YOUR_PAGE_ACHIEVEMENT_ID_1", Play.Output);
	}

	[Fact]
	public void Job10_SoundEffectsFollowTheToggleAndMusicFadesInPlay()
	{
		Host host = Play.Start();
		host.ClassicTutorial();
		host.Run("wait 1");
		// The music stops during play. The pass sound plays at volume 0.6 and the miss sound at
		// volume 1.
		Assert.False(host.scene.bgm.isPlaying);
		host.FlipPage();
		Assert.Contains("[audio] one shot pass volume 0.6", Play.Output);
		host.FlipPage(false);
		Assert.Contains("[audio] one shot fail volume 1", Play.Output);
		// The audio button in the lobby turns effects off and leaves the music playing.
		host.Run("wait 3.1", "press home", "wait 1", "press audio");
		Assert.True(host.scene.bgm.isPlaying);
		Assert.False(host.scene.audioFx.enabled);

		string data = Application.persistentDataPath;
		// Restarting on the previous run's folder keeps effects off, so the classic button makes
		// no click.
		host = Play.Start(data);
		Assert.False(host.scene.audioFx.enabled);
		host.Run("press classic");
		Assert.DoesNotContain("one shot click", Play.Output);
	}

	[Fact]
	public void Job11_GiftButtonAppearsAtFiveOfFive()
	{
		Host host = Play.Start(Play.DataWith("{\"EventItemCount0\":5,\"EventItemCount1\":4}"));
		// The gift button needs 5 of each item. At 4 of item 1 it is hidden and a press is
		// refused.
		Assert.Contains("event=5/5,4/5", host.Status());
		host.Run("press opengift");
		Assert.Contains("refused: opengift is not shown", Play.Output);

		host = Play.Start(Play.DataWith("{\"EventItemCount0\":5,\"EventItemCount1\":7}"));
		// A count of 7 is enough. Opening the gift sets both counts to 0, and the button then
		// disappears.
		host.Run("press opengift", "wait 0.5");
		Assert.True(host.scene.gift.Visible);
		Assert.StartsWith("event/event2_gift", host.scene.gift.giftImage.sprite.name);
		Assert.Equal(0, GameData.Instance.GetEventItem(1));
		host.Run("press gift-close", "press eventlink");
		Assert.Contains("event=0/5,0/5", host.Status());
		Assert.False(host.scene.buttons["opengift"].activeInHierarchy);
		// The private linkUrl field is read by reflection. The appended newline makes the check
		// match the whole printed line.
		Assert.Contains("[app] OpenURL " + typeof(EventStatusUI).GetField("linkUrl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host.scene.eventStatus) + System.Environment.NewLine, Play.Output);
	}

	[Fact]
	public void Job12_LinksOpenTheirAddresses()
	{
		Host host = Play.Start();
		host.Run("press homepage", "press community", "press rate");
		Assert.Contains("[app] OpenURL http://studio.example/", Play.Output);
		Assert.Contains("[app] OpenURL https://game.nanoo.so/", Play.Output);
		Assert.Contains("[app] OpenURL " + GameCenter.playStoreUrl, Play.Output);
	}

	[Fact]
	public void Job13_LanguageKeepsObjectsAndSwapsSprites()
	{
		// Korean shows the notice and the Korean logo, and Japanese hides the notice. French has
		// no logo of its own and falls back to the plain one.
		Host host = Play.Start(lang: SystemLanguage.Korean);
		Assert.True(host.scene.localizedNotice.activeSelf);
		Assert.Equal("logoKorean", host.scene.logo.sprite.name);
		host = Play.Start(lang: SystemLanguage.Japanese);
		Assert.False(host.scene.localizedNotice.activeSelf);
		Assert.Equal("logoJapanese", host.scene.logo.sprite.name);
		host = Play.Start(lang: SystemLanguage.French);
		Assert.Equal("logo", host.scene.logo.sprite.name);
	}

	[Fact]
	public void Job14_PlatformUpdaterFillsTheResources()
	{
		Host host = Play.Start();
		GameResources res = GameResources.Instance;
		// The resources are filled in for the Google Play store, with its rate address and badge.
		Assert.Equal("Google Play", res.storeName);
		Assert.Equal("1.0", res.bundleVersion);
		Assert.Equal(GameCenter.playStoreUrl, res.androidRateUrl);
		Assert.Equal("storeBadge", host.scene.storeBadge.sprite.name);
	}
}
