// The host's part: runs the engine's frames and takes typed commands, one a line, printing a
// status line of what a player would see after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the built scene and turns text commands into engine calls. Launch must create it, so that
/// the engine is reset and configured before Scene.Build makes the game objects. Later calls to Do
/// read the scene's buttons, ground input and status fields.
/// </summary>
public class Host
{
	/// <summary>
	/// This is the frame step passed to EngineHost.Run. For example, "wait 0.1" asks for 0.1 s of
	/// game time in steps of about 0.033 s.
	/// </summary>
	public const float FrameTime = 1f / 30f;
	public Scene scene;

	/// <summary>Resets the engine, applies the settings and builds the scene.</summary>
	public static Host Launch(int seed, SystemLanguage lang, bool skipPages, string dataFolder)
	{
		// The engine is configured before Scene.Build, so the components it creates start with
		// this screen size, seed, language and data folder already in place.
		EngineHost.Reset();
		EngineHost.SetScreen(720, 1280);
		EngineHost.SetSeed(seed);
		EngineHost.SetLanguage(lang);
		EngineHost.SetDataFolder(dataFolder);
		return new Host { scene = Scene.Build(skipPages) };
	}

	/// <summary>
	/// Invariant culture makes "0.5" parse the same under any system locale. Text that is not a
	/// number throws FormatException, which Do reports as bad arguments.
	/// </summary>
	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	/// <summary>
	/// Prints at most two decimals and drops trailing zeros: 2f gives "2" and 1.234f gives "1.23".
	/// </summary>
	static string F(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
	/// <summary>
	/// Prints only x and z, the ground plane, and drops the height. For example, (1, 0.5, 2.25)
	/// prints as "(1,2.25)".
	/// </summary>
	static string P(Vector3 p) { return "(" + F(p.x) + "," + F(p.z) + ")"; }

	/// <summary>Runs one command; false once the game should end.</summary>
	public bool Do(string line)
	{
		// Each command is echoed so that every status line in the output follows the command that
		// caused it.
		Console.WriteLine("> " + line);
		// Empty entries are removed, so "tap  1 2" gives three words. A blank line gives none and
		// returns without printing a status.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if(w.Length == 0) return true;
		// A missing argument, such as a bare "wait", throws IndexOutOfRangeException when w[1] is
		// read. Both that and a bad number end as "bad arguments" with no status line; any other
		// exception is not caught here.
		try {
			switch(w[0]) {
			case "wait": EngineHost.Run(Num(w[1]), FrameTime); break;
			case "press": Press(w[1]); break;
			case "down": Touch(w, "OnMouseDown"); break;
			case "drag": Touch(w, "OnMouseDrag"); break;
			case "up": Touch(w, "OnMouseUp"); break;
			case "tap":
				// The up is sent only when the down was accepted, so a refused touch never leaves
				// a lone release.
				if(Touch(w, "OnMouseDown")) Touch(w, "OnMouseUp");
				break;
			// Any word other than "on" counts as losing focus; for example, "focus yes" sends
			// false.
			case "focus": EngineHost.Broadcast("OnApplicationFocus", w[1] == "on"); break;
			// Lists only the buttons that Untouchable accepts, so hidden or off-screen buttons are
			// left out.
			case "buttons": Console.WriteLine("buttons: " + string.Join(" ", scene.buttons.Keys.Where(n => Untouchable(n) == null))); break;
			// Does nothing itself; control reaches the status print after the switch.
			case "status": break;
			case "quit": return false;
			default:
				Console.WriteLine("unknown command: " + w[0] + " (wait S, press NAME, down/drag/up/tap X Z, focus on|off, buttons, status, quit)");
				return true;
			}
		}
		catch(Exception e) when(e is FormatException || e is IndexOutOfRangeException) {
			Console.WriteLine("bad arguments: " + line);
			return true;
		}
		// This also runs after a refused press or touch, since those return normally, so the
		// status still shows what the refusal left unchanged.
		Console.WriteLine(Status());
		return true;
	}

	bool InView(GameObject go)
	{
		// Only the object's pivot is projected. Viewport x and y between 0 and 1 mean on screen,
		// so a pivot at viewport x 1.2 counts as not shown.
		Vector3 v = scene.uiCamera.WorldToViewportPoint(go.transform.position);
		Vector3 s = go.transform.lossyScale;
		// The scale check treats a button shrunk to near zero, as a show/hide animation may leave
		// it, as hidden even though it is active and on screen.
		return go.activeInHierarchy && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1 && Math.Abs(s.x) > 1e-3f && Math.Abs(s.y) > 1e-3f;
	}

	/// <summary>Why a finger could not touch the button now, or null if it could.</summary>
	string Untouchable(string name)
	{
		GameObject go;
		// TryGetValue turns an unknown name into a message instead of a KeyNotFoundException.
		if(!scene.buttons.TryGetValue(name, out go)) return "there is no button " + name;
		return InView(go) ? null : name + " is not shown";
	}

	void Press(string name)
	{
		string why = Untouchable(name);
		if(why != null) {
			Console.WriteLine("refused: " + why);
			return;
		}
		// Untouchable has already confirmed that the key exists, so the indexer cannot throw here.
		GameObject go = scene.buttons[name];
		// The three messages imitate a finger pressed and released over the button. The mouse
		// position is not moved for a press.
		EngineHost.SendMouse(go, "OnMouseDown");
		EngineHost.SendMouse(go, "OnMouseUp");
		EngineHost.SendMouse(go, "OnMouseUpAsButton");
	}

	bool Touch(string[] w, string message)
	{
		// Checks the collider's enabled flag. Returning false lets tap skip its release.
		if(!scene.input.GetComponent<Collider>().enabled) {
			Console.WriteLine("refused: the ground takes no touch now");
			return false;
		}
		// X and Z are taken in the PlayGround's local space at height 0 and moved to world space.
		// The main camera then projects them to screen pixels, so the mouse lands over that ground
		// point.
		Vector3 world = PlayGround.Instance.transform.TransformPoint(new Vector3(Num(w[1]), 0, Num(w[2])));
		EngineHost.SetMousePosition(Camera.main.WorldToScreenPoint(world));
		// The message goes straight to the ground input object, not to whatever lies under the
		// pointer.
		EngineHost.SendMouse(scene.input, message);
		return true;
	}

	/// <summary>
	/// Builds one line of space-joined parts. Optional parts appear only while their object is
	/// active or visible, so a missing part means it is hidden.
	/// </summary>
	public string Status()
	{
		var gm = GameManager.Instance;
		var parts = new List<string> { "[t=" + F(Time.time) + "]", "scene=" + gm.SceneState, "mode=" + gm.GameMode, "paused=" + gm.Paused };
		PageControl page = PageManager.Instance.FirstPage;
		if(page != null) {
			int x, y;
			// Turns the hole's ground position into the page grid cell shown beside it.
			page.PageSetup.PositionToCell(page.GetPassPosition(), out x, out y);
			parts.Add("page=" + page.PageNum + " rot=" + F(page.PageRotation) + " hole=" + P(page.GetPassPosition()) + " cell=(" + x + "," + y + ")");
		}
		if(PageManager.Instance.Paused) parts.Add("pages-stopped");
		if(scene.buttons["hand"].activeInHierarchy) parts.Add("hand=" + F(scene.buttons["hand"].transform.localPosition.x) + "," + F(scene.buttons["hand"].transform.localPosition.y));
		if(scene.dragHand.gameObject.activeInHierarchy) parts.Add("drag-hand=" + F(scene.dragHand.localPosition.x) + "," + F(scene.dragHand.localPosition.y));
		parts.Add("player=" + P(gm.PlayerPosition));
		if(gm.playScene != null) parts.Add("score=" + gm.playScene.ScoreCount);
		parts.Add("gold=" + ScoreManager.Instance.GoldCount + " char=" + GameData.Instance.CurrentCharacter);
		var items = new List<string>();
		PlayGround.Instance.ForEachItems(ic => items.Add(ic.itemType + "@" + P(ic.transform.localPosition)));
		parts.Add("items=[" + string.Join(" ", items) + "]");
		var popups = new List<string>();
		if(scene.announce.Visible) popups.Add("announce");
		if(scene.gift.Visible) popups.Add("gift:" + (scene.gift.giftImage.sprite != null ? scene.gift.giftImage.sprite.name : "none"));
		if(scene.playGames.Visible) popups.Add("playgames");
		if(popups.Count > 0) parts.Add("popups=[" + string.Join(" ", popups) + "]");
		// Shows the banner sprite's pixel width and its x scale, for example "banner=300px*0.5".
		if(scene.announce.Visible && scene.announce.bannerImage.sprite != null) parts.Add("banner=" + F(scene.announce.bannerImage.sprite.rect.width) + "px*" + F(scene.announce.bannerImage.transform.localScale.x));
		if(gm.IsPlaying) parts.Add("pauses=" + scene.pauseCount.Count);
		if(gm.SceneState == SceneState.GameOver) parts.Add("gameover=" + scene.gameOver.scoreLink.Text + "/best " + scene.gameOver.maxScoreLink.Text);
		if(scene.gameOver.holeLink.gameObject.activeSelf) parts.Add("torn-hole=" + P(scene.gameOver.holeLink.transform.localPosition));
		parts.Add("camera-x=" + F(Camera.main.transform.rotation.eulerAngles.x));
		parts.Add("music=" + (scene.bgm.isPlaying ? "on" : "off") + " sound=" + (scene.audioFx.enabled ? "on" : "off"));
		if(scene.castle.enabled) parts.Add("castle=" + F(scene.castle.material.color.a));
		if(gm.PlayerControl != null) parts.Add("jump=" + F(gm.PlayerControl.JumpLoopHeight));
		if(scene.player.barrierFx.activeSelf) parts.Add("shield");
		if(scene.player.magnetFx.activeSelf) parts.Add("magnet");
		// Adds one "highlight" for each position mark whose material currently uses the highlight
		// texture.
		for(int i = 0; i < scene.marks.transform.childCount; i++) {
			if(scene.marks.transform.GetChild(i).renderer.sharedMaterial.mainTexture == scene.marks.highlightTexture) parts.Add("highlight");
		}
		// Adds one part for each TextFx found. Each one is read through the NumberUI on its first
		// child.
		foreach(TextFx fx in UnityEngine.Object.FindObjectsOfType(typeof(TextFx))) parts.Add("fx=" + fx.transform.GetChild(0).GetComponent<NumberUI>().Text);
		if(UIManager.Instance.hintScreen.activeSelf) parts.Add("hint");
		if(InView(scene.nextChar.gameObject)) parts.Add("next-char-gold=" + scene.nextChar.textLink.Text);
		if(InView(scene.eventStatus.gameObject)) parts.Add("event=" + scene.eventStatus.itemCount1.Text + "," + scene.eventStatus.itemCount2.Text);
		if(GameCenter.Instance.IsConnected) parts.Add("signed-in");
		parts.Add("store=" + GameResources.Instance.storeName + " " + GameResources.Instance.bundleVersion);
		// The logo's sprite name shows which localized logo is in use.
		parts.Add("logo=" + scene.logo.sprite.name + (scene.localizedNotice.activeSelf ? " korean-notice" : ""));
		return string.Join(" ", parts);
	}
}
