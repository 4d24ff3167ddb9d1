// The host's part: builds the game's scene in code, as the engine's scene file would, under an
// inactive root, with blank placeholder art. It only creates the game's classes and sets fields.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the game's scene in code and keeps the references that Host reads for commands and
/// status.
/// </summary>
public class Scene
{
	/// <summary>
	/// Stays inactive until Build ends. This delays the components' Awake and Start until every
	/// field below is set.
	/// </summary>
	public GameObject root;
	public Camera uiCamera;
	public GameObject input;
	public PlaySceneUI playUI;
	public CountView pauseCount;
	public AnnounceUI announce;
	public EventGiftUI gift;
	public PlayGameServiceUI playGames;
	public GameOverScene gameOver;
	public AudioSource bgm, audioFx;
	public Renderer castle;
	public PlayerControl player;
	public PlayerPositionMarks marks;
	public NextCharUI nextChar;
	public EventStatusUI eventStatus;
	public GameObject localizedNotice;
	public SpriteRenderer logo, storeBadge;
	public Transform dragHand;
	/// <summary>
	/// Maps button names to objects for the press and buttons commands. Button fills it, and the
	/// audio toggle is added by hand; a repeated name would replace the earlier entry.
	/// </summary>
	public Dictionary<string, GameObject> buttons = new Dictionary<string, GameObject>();

	static Texture2D Tex(string name) { return new Texture2D(4, 4) { name = name }; }
	/// <summary>
	/// Makes a sprite covering the whole blank texture, with its pivot at the centre; the default
	/// size is 40 by 60 pixels.
	/// </summary>
	static Sprite Spr(string name, int w = 40, int h = 60) { return Sprite.Create(new Texture2D(w, h) { name = name }, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f)); }
	static Material Mat(string name, Texture tex = null) { return new Material { name = name, mainTexture = tex }; }
	static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	/// <summary>
	/// The local transform is reset after parenting, so a child sits at the given offset with no
	/// rotation and unit scale of its own.
	/// </summary>
	static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}

	static Renderer Rend(GameObject go, string material, Texture tex = null)
	{
		var r = go.AddComponent<Renderer>();
		r.sharedMaterial = Mat(material, tex);
		return r;
	}

	/// <summary>
	/// Makes an object with a renderer whose new material takes the object's name.
	/// </summary>
	static Renderer Quad(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		return Rend(Obj(name, parent, x, y, z), name);
	}

	static SpriteRenderer SpriteObj(string name, Transform parent, float x, float y)
	{
		var sr = Obj(name, parent, x, y).AddComponent<SpriteRenderer>();
		sr.sprite = Spr(name);
		return sr;
	}

	static NumberUI Number(string name, Transform parent, float x = 0, float y = 0)
	{
		return Obj(name, parent, x, y).AddComponent<NumberUI>();
	}

	/// <summary>
	/// Gives the button a collider for touches and a sprite. The slides flag adds a show/hide
	/// control. ButtonControl calls the method on the target's object, and a null target leaves no
	/// target object, as for the tutorial hand.
	/// </summary>
	ButtonControl Button(string name, Transform parent, float x, float y, Component target, string method, bool slides = false)
	{
		GameObject go = Obj(name, parent, x, y);
		go.AddComponent<Collider>();
		go.AddComponent<SpriteRenderer>().sprite = Spr(name);
		if(slides) go.AddComponent<UIShowHideControl>();
		var b = go.AddComponent<ButtonControl>();
		b.targetObject = target != null ? target.gameObject : null;
		b.targetMethodName = method;
		buttons[name] = go;
		return b;
	}

	/// <summary>
	/// Usage in this file: lobby buttons pass Ready and None, common buttons pass Ready and
	/// GameOver, and game-over buttons pass GameOver twice with a 2.5 delay.
	/// </summary>
	static ShowAsSceneStateChanges Group(string name, Transform parent, SceneState s1, SceneState s2, float delay)
	{
		var g = Obj(name, parent).AddComponent<ShowAsSceneStateChanges>();
		g.sceneState = s1;
		g.sceneState2 = s2;
		g.showDelay = delay;
		return g;
	}

	/// <summary>
	/// T must derive from PopupUI. The popup's children are added by the caller.
	/// </summary>
	static T Popup<T>(string name, Transform parent, float x, float y) where T : PopupUI
	{
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	public static Scene Build(bool skipPages)
	{
		var s = new Scene();
		s.root = new GameObject("Scene");
		// Setting the root inactive first keeps every component added below from waking before the
		// scene is complete.
		s.root.SetActive(false);
		Transform root = s.root.transform;
		GameObject prefabs = Obj("Prefabs", root);
		// Stays inactive after the root is activated, so the templates under it never run. Only
		// their copies, such as the player, are used.
		prefabs.SetActive(false);

		// cameras
		GameObject mainCam = Obj("Main Camera", root, 2.5f, 9, 2.5f);
		// The tag lets Camera.main find this camera for Host.Touch. The 90-degree x rotation looks
		// straight down from height 9 at (2.5, 2.5), the centre of the ground input slab.
		mainCam.tag = "MainCamera";
		mainCam.transform.localRotation = Quaternion.Euler(90, 0, 0);
		mainCam.AddComponent<Camera>();
		mainCam.AddComponent<CameraRect>();
		// The UI camera sits at x 100, far from the ground, in front of the UI root, which is also
		// at x 100.
		s.uiCamera = Obj("UI Camera", root, 100, 0, -10).AddComponent<Camera>();
		s.uiCamera.orthographic = true;

		// game
		GameObject game = Obj("Game", root);
		var res = game.AddComponent<GameResources>();
		res.numberSprites = new Sprite[12];
		// Index 0 to 9 gets the digits, 10 gets "+" and 11 gets "/", taken from the character
		// string; for example, index 10 is named "number+".
		for(int i = 0; i < 12; i++) res.numberSprites[i] = Spr("number" + "0123456789+/"[i]);
		// Fifteen blank character textures, named character0 to character14.
		for(int i = 0; i < 15; i++) res.characterTextures.Add(Tex("character" + i));
		game.AddComponent<GameManager>();
		game.AddComponent<GameData>();
		game.AddComponent<ScoreManager>();
		game.AddComponent<AdManager>();
		// The updater returns this value from GetBundleVersion.
		game.AddComponent<PlatformSpecificUpdatorAndroid>().bundleVersion = "1.0";
		GameObject audioFxObj = Obj("AudioFx", root);
		// The AudioSource that Status reports as sound on or off, through its enabled flag.
		s.audioFx = audioFxObj.AddComponent<AudioSource>();
		var audioFx = audioFxObj.AddComponent<AudioFx>();
		audioFx.passClip = Clip("pass");
		audioFx.failClip = Clip("fail");
		audioFx.clickClip = Clip("click");
		// The eat clips are kept as a list component on the same object, holding two clips.
		audioFx.eatItemClip = audioFxObj.AddComponent<AudioClipList>();
		audioFx.eatItemClip.audioClips = new List<AudioClip> { Clip("eat1"), Clip("eat2") };
		GameObject bgm = Obj("BGM", root);
		bgm.AddComponent<BGMControl>();
		s.bgm = bgm.GetComponent<AudioSource>();
		s.bgm.clip = Clip("bgm");

		// pages
		GameObject pages = Obj("Pages", root, 0, 0, 5);
		pages.AddComponent<PageManager>();
		var builder = pages.AddComponent<PageBuilder>();
		builder.pagesLink = pages.transform;
		builder.page1Prefab = Quad("page1", prefabs.transform).gameObject;
		builder.page2Prefab = Quad("page2", prefabs.transform).gameObject;
		builder.pageNumPrefab = Number("pageNum", prefabs.transform).gameObject;
		builder.gridTex = Tex("grid");
		builder.gridFilledTex = Tex("gridFilled");

		// play ground
		GameObject ground = Obj("PlayGround", root);
		var playGround = ground.AddComponent<PlayGround>();
		var factory = ground.AddComponent<ItemFactory>();
		// One prefab for each ItemType value 0 to 7, named after the enum. Only the first two get
		// rotation motion.
		factory.itemPrefabs = new GameObject[8];
		for(int i = 0; i < 8; i++) {
			GameObject item = Obj("item" + (ItemType)i, prefabs.transform);
			var ic = item.AddComponent<ItemControl>();
			ic.itemType = (ItemType)i;
			ic.rotationMotion = i < 2;
			Quad("mesh", item.transform);
			factory.itemPrefabs[i] = item;
		}
		// The chained assignment makes one PlayerPositionMarks serve as both the scene's marks and
		// the play ground's player positions.
		var marks = s.marks = playGround.playerPositions = Obj("PlayerPositionMarks", ground.transform).AddComponent<PlayerPositionMarks>();
		marks.prefab = Quad("mark", prefabs.transform).gameObject;
		marks.highlightTexture = Tex("highlight");

		GameObject playerPrefab = Obj("player", prefabs.transform);
		var view = playerPrefab.AddComponent<PlayerView>();
		view.characterRenderer = Quad("character", playerPrefab.transform);
		view.characterLink = view.characterRenderer.transform;
		view.countLink = Number("count", playerPrefab.transform, 0, 1);
		var shadow = Obj("shadow", playerPrefab.transform).AddComponent<ShadowControl>();
		// The shadow renderer is shared by the view and the shadow control, which follows the
		// character's transform.
		view.shadowRenderer = shadow.rendererLink = Rend(shadow.gameObject, "shadow");
		shadow.targetObject = view.characterLink;
		// The copy becomes the live player under the ground and alone gets PlayerControl. The
		// prefab stays inert for the lobby's playerPrefab.
		GameObject player = (GameObject)Object.Instantiate(playerPrefab);
		player.name = "Player";
		player.transform.parent = ground.transform;
		var pc = s.player = player.AddComponent<PlayerControl>();
		pc.barrierFx = Quad("shield", player.transform).gameObject;
		pc.barrierOffFx = Quad("shieldOff", player.transform).gameObject;
		pc.magnetFx = Quad("magnet", player.transform).gameObject;
		// The effects start inactive. Status reports shield and magnet from their active flags.
		pc.barrierFx.SetActive(false);
		pc.barrierOffFx.SetActive(false);
		pc.magnetFx.SetActive(false);

		var groundPage = Obj("GroundPage", ground.transform).AddComponent<GroundPage>();
		groundPage.groundRenderer1 = Quad("ground1", groundPage.transform);
		groundPage.groundRenderer2 = Rend(Obj("ground2", groundPage.transform), "ground2", Tex("checker"));
		groundPage.groundCenterLine = Quad("centerLine", groundPage.transform);
		groundPage.holeMark = Quad("holeMark", groundPage.transform).transform;

		s.input = Obj("Input", ground.transform, 2.5f, 0, 2.5f);
		// A thin slab centred at (2.5, 0, 2.5) and scaled 5 across x and z. Host.Touch sends its
		// mouse messages here and refuses them while this collider is disabled.
		s.input.transform.localScale = new Vector3(5, 0.02f, 5);
		s.input.AddComponent<Collider>();
		s.input.AddComponent<InputControl>();

		var hole = Obj("TearedHole", ground.transform).AddComponent<TearedHole>();
		hole.material = Mat("hole");
		hole.leftMesh = Quad("left", hole.transform);
		hole.rightMesh = Quad("right", hole.transform);
		hole.backMesh = Quad("back", hole.transform);
		hole.frontMesh = Quad("front", hole.transform);
		hole.holeMesh = Quad("hole", hole.transform);

		// UI
		GameObject ui = Obj("UI", root, 100, 0, 0);
		var uiManager = ui.AddComponent<UIManager>();
		uiManager.uiCamera = s.uiCamera;
		uiManager.bgRenderer = Quad("background", ui.transform, 0, 0, 5);
		uiManager.classicBgMat = Mat("backgroundClassic");
		uiManager.hintScreen = Quad("hint", ui.transform).gameObject;
		// Starts hidden; Status adds "hint" while it is active.
		uiManager.hintScreen.SetActive(false);

		// The count view starts before PlaySceneUI, which hides it.
		GameObject playUI = Obj("PlayUI", ui.transform);
		s.pauseCount = Obj("pauseCount", playUI.transform, -0.5f, -1).AddComponent<CountView>();
		// Three pause icons at most.
		s.pauseCount.maxCount = 3;
		s.pauseCount.iconProto = Quad("pauseIcon", s.pauseCount.transform).gameObject;
		s.pauseCount.shadowProto = Quad("pauseIconShadow", s.pauseCount.transform, 0.5f).gameObject;
		s.playUI = playUI.AddComponent<PlaySceneUI>();
		s.playUI.PauseCountLink = s.pauseCount;
		// Button adds no show/hide control when slides is false, so the one added here is the only
		// one on pause and resume.
		s.playUI.pauseBtn = s.Button("pause", playUI.transform, 2.2f, 4.4f, s.playUI, "OnPauseBtn").gameObject.AddComponent<UIShowHideControl>();
		s.playUI.resumeBtn = s.Button("resume", playUI.transform, 0, 0, s.playUI, "OnResumeBtn").gameObject.AddComponent<UIShowHideControl>();
		s.playUI.pausedScreenFader = Quad("fader", playUI.transform).gameObject;

		GameObject nextChar = Obj("NextChar", ui.transform, 0, 3.5f);
		var nextCharUI = s.nextChar = nextChar.AddComponent<NextCharUI>();
		nextChar.AddComponent<UIShowHideControl>();
		nextCharUI.itemLink = Quad("nextCharItem", nextChar.transform, -1).transform;
		nextCharUI.textLink = Number("nextCharGold", nextChar.transform);
		nextCharUI.charLink = Quad("nextCharacter", nextChar.transform, 1).transform;

		// One drag hand is shared by the arcade and relax tutorials.
		var dragHand = s.dragHand = Quad("dragHand", ui.transform).transform;
		dragHand.gameObject.SetActive(false);
		var tutorialMsg = SpriteObj("tutorialMessage", ui.transform, 0, 2);

		s.announce = Popup<AnnounceUI>("Announce", ui.transform, 0, 0);
		s.announce.bannerImage = SpriteObj("banner", s.announce.transform, 0, 0.5f);
		// The sprite that SpriteObj gave is cleared, so the announcement starts with no banner and
		// Status omits the banner part.
		s.announce.bannerImage.sprite = null;
		s.gift = Popup<EventGiftUI>("Gift", ui.transform, 0, -0.5f);
		s.gift.giftImage = SpriteObj("giftImage", s.gift.transform, 0, 0);
		s.playGames = Popup<PlayGameServiceUI>("PlayGamesPopup", ui.transform, 0, 0.5f);

		// buttons of each screen
		var lobby = Obj("Lobby", root).AddComponent<LobbyScene>();
		// Lobby buttons sit in this group, and each slides through its own show/hide control.
		Transform lobbyGroup = Group("LobbyButtons", ui.transform, SceneState.Ready, SceneState.None, 0).transform;
		s.Button("classic", lobbyGroup, -1.5f, -1, lobby, "OnStartGameClassicBtn", true);
		s.Button("arcade", lobbyGroup, 0, -1, lobby, "OnStartGameArcadeBtn", true);
		s.Button("relax", lobbyGroup, 1.5f, -1, lobby, "OnStartGameRelaxBtn", true);
		s.Button("homepage", lobbyGroup, -2, -4, lobby, "OnHomePageBtn", true);
		s.Button("signin", lobbyGroup, -1, -4, lobby, "OnSignInOutBtn", true);
		// The target is the Game object, where GameCenter is added at the end.
		s.Button("community", lobbyGroup, 0, -4, game.transform, "OnCommunityBtn", true);
		s.Button("rate", lobbyGroup, 1, -4, game.transform, "OnRateBtn", true);
		GameObject audioToggle = Obj("audio", lobbyGroup, 2, -4);
		audioToggle.AddComponent<Collider>();
		audioToggle.AddComponent<UIShowHideControl>();
		// A toggle, not a button: it drives the AudioEnabled property on the AudioFx object and
		// switches between the on and off sprites.
		var toggle = audioToggle.AddComponent<ToggleControl>();
		toggle.targetObject = audioFxObj;
		toggle.targetPropertyName = "AudioEnabled";
		toggle.onSprite = Spr("audioOn");
		toggle.offSprite = Spr("audioOff");
		// Registered by hand because Button did not create it, so press and buttons can reach it.
		s.buttons["audio"] = audioToggle;

		GameObject eventPanel = Obj("EventPanel", lobbyGroup, 0, -2.5f);
		eventPanel.AddComponent<UIShowHideControl>();
		var eventStatus = s.eventStatus = Obj("EventStatus", eventPanel.transform).AddComponent<EventStatusUI>();
		eventStatus.itemCount1 = Number("eventCount1", eventStatus.transform, -1);
		eventStatus.itemCount2 = Number("eventCount2", eventStatus.transform, 0.5f);
		// Starts inactive, so the buttons command leaves it out until it is shown.
		eventStatus.openGiftBtn = s.Button("opengift", eventStatus.transform, 2, 0, eventStatus, "OnOpenGiftBtn").gameObject;
		eventStatus.openGiftBtn.SetActive(false);
		eventStatus.eventGiftUI = s.gift;
		s.Button("eventlink", eventStatus.transform, -2, 0, eventStatus, "OnOpenLinkBtn");

		Transform commonGroup = Group("CommonButtons", ui.transform, SceneState.Ready, SceneState.GameOver, 0).transform;
		GameObject playGamesPanel = Obj("PlayGamesPanel", commonGroup, 2.2f, 3);
		playGamesPanel.AddComponent<UIShowHideControl>();
		var playGamesBtn = s.Button("playgames", playGamesPanel.transform, 0, 0, s.playGames, "ShowUI");
		// The panel's button gets a ShowIfConnected with a 20-unit vertical offset.
		playGamesBtn.gameObject.AddComponent<ShowIfConnected>().deltaPos = new Vector2(0, 20);

		s.Button("announce-link", s.announce.transform, -1, -1.5f, s.announce, "OnOpenLinkBtn");
		s.Button("announce-close", s.announce.transform, 1, -1.5f, s.announce, "OnCloseBtn");
		s.Button("gift-close", s.gift.transform, 0, -1.5f, s.gift, "OnCloseBtn");
		s.Button("achievements", s.playGames.transform, -1, 0, s.playGames, "OnAchievementsBtn");
		s.Button("leaderboards", s.playGames.transform, 0, 0, s.playGames, "OnLeaderboardsBtn");
		s.Button("disconnect", s.playGames.transform, 1, 0, s.playGames, "OnDisconnectBtn");
		s.Button("playgames-close", s.playGames.transform, 0, -1.5f, s.playGames, "OnCloseBtn");

		// localisation and platform
		s.localizedNotice = SpriteObj("noticeKorean", ui.transform, 0, 4).gameObject;
		// Active only when the language is Korean; Status then adds "korean-notice".
		s.localizedNotice.AddComponent<LocalizedActive>().lang = SystemLanguage.Korean;
		s.logo = SpriteObj("logo", ui.transform, 0, 2.5f);
		// Holds the Korean and Japanese logos. Status prints the logo's sprite name, which shows
		// the one in use.
		var localized = s.logo.gameObject.AddComponent<LocalizedSprite>();
		localized.spriteKo = Spr("logoKorean");
		localized.spriteJa = Spr("logoJapanese");
		s.logo.gameObject.AddComponent<UIFx>();
		s.storeBadge = SpriteObj("storeBadge", ui.transform, 0, -4.6f);
		s.storeBadge.gameObject.AddComponent<PlatformSpecific>();

		// scenes
		lobby.castleImg = s.castle = Quad("castle", lobby.transform, 2.5f, 0, 7);
		lobby.playerPrefab = playerPrefab;
		lobby.classicCharacterTex = Tex("classicCharacter");
		lobby.announceUI = s.announce;
		var classicMode = Obj("Classic", root).AddComponent<ClassicMode>();
		classicMode.classicCharacterTex = lobby.classicCharacterTex;
		var classicTutorial = classicMode.gameObject.AddComponent<ClassicTutorialLogic>();
		// The hand has no target and an empty method name. It is registered as "hand" so Status
		// can read its position and press can reach it while it is shown.
		classicTutorial.handLink = s.Button("hand", ui.transform, 0, 0, null, string.Empty);
		classicTutorial.handLink.gameObject.SetActive(false);
		// Classic play starts with its tutorial, which hands over to ClassicPlayLogic.
		classicTutorial.nextLogic = classicMode.gameObject.AddComponent<ClassicPlayLogic>();
		lobby.classicPlayScene = PlayScene(classicMode, GameMode.ClassicMode, classicTutorial);

		var arcadeMode = Obj("Arcade", root).AddComponent<ArcadeMode>();
		PlayLogic arcadePlay = arcadeMode.gameObject.AddComponent<ArcadePlayLogic>();
		PlayLogic arcadeStart = Tutorial(arcadeMode.gameObject, dragHand, tutorialMsg, arcadePlay);
		// With skip-pages, SkipPagesLogic becomes the start and hands over to arcade play. The
		// TutorialLogic made above stays on the object, but the PlayScene does not reference it.
		if(skipPages) {
			arcadeStart = arcadeMode.gameObject.AddComponent<SkipPagesLogic>();
			arcadeStart.nextLogic = arcadePlay;
		}
		lobby.arcadePlayScene = PlayScene(arcadeMode, GameMode.ArcadeMode, arcadeStart);

		var relaxMode = Obj("Relax", root).AddComponent<RelaxMode>();
		// Relax play starts with the shared tutorial, which then hands over to RelaxPlayLogic.
		lobby.relaxPlayScene = PlayScene(relaxMode, GameMode.RelaxMode, Tutorial(relaxMode.gameObject, dragHand, tutorialMsg, relaxMode.gameObject.AddComponent<RelaxPlayLogic>()));

		s.gameOver = Obj("GameOver", root).AddComponent<GameOverScene>();
		// The score numbers sit under the UI root, not under GameOver, so they use the UI camera.
		s.gameOver.scoreLink = Number("score", ui.transform, 0, 1.5f);
		s.gameOver.maxScoreLink = Number("best", ui.transform, 0, 0.8f);
		s.gameOver.characterLink = Quad("gameOverCharacter", s.gameOver.transform);
		// The torn hole is shared with the play ground. Status prints its position while it is
		// active.
		s.gameOver.holeLink = hole;
		s.gameOver.classicCharTex = lobby.classicCharacterTex;
		// Game-over buttons appear only in GameOver, 2.5 after the state begins.
		Transform gameOverGroup = Group("GameOverButtons", ui.transform, SceneState.GameOver, SceneState.GameOver, 2.5f).transform;
		s.Button("retry", gameOverGroup, -1.5f, -2, s.gameOver, "OnStartGameBtn", true);
		s.Button("home", gameOverGroup, 0, -2, s.gameOver, "OnHomeBtn", true);
		s.Button("share", gameOverGroup, 1.5f, -2, s.gameOver, "OnShareBtn", true);

		// GameCenter is added last, so it starts, and signs in, after the UI that follows it.
		game.AddComponent<GameCenter>();
		// Activation wakes every component at once, now that all links are set.
		s.root.SetActive(true);
		return s;
	}

	/// <summary>
	/// Adds a TutorialLogic that shows the given hand and message and then hands over to next.
	/// </summary>
	static PlayLogic Tutorial(GameObject go, Transform hand, SpriteRenderer message, PlayLogic next)
	{
		var t = go.AddComponent<TutorialLogic>();
		t.handLink = hand;
		t.tutorialMsgLink = message;
		t.nextLogic = next;
		return t;
	}

	/// <summary>
	/// Puts the PlayScene on the mode's own object, linking the mode, its GameMode value and its
	/// first logic.
	/// </summary>
	static PlayScene PlayScene(GameModeLogic mode, GameMode gameMode, PlayLogic start)
	{
		var ps = mode.gameObject.AddComponent<PlayScene>();
		ps.gameMode = gameMode;
		ps.modeLogic = mode;
		ps.startLogic = start;
		return ps;
	}
}
