/*
 * Keeps the single GameCenter instance, creates its Android implementation in Awake, and releases
 * it in OnDestroy. It also sets the store links and opens a community page on request.
 */
using UnityEngine;

public class GameCenter : GameCenterBase {
	static GameCenter() {
		appStoreAppId = 0;
		appStoreUrl = "https://itunes.apple.com/app/id" + appStoreAppId.ToString();
		playStoreUrl = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME";
	}

	static GameCenter instance;

	public GameCenter() {
	}

	public static GameCenter Instance {
		get { return instance; }
	}

	#region MonoBehaviour native
	protected void Awake() {
		instance = this;
		impl = new GameCenterAndroid(this);
	}

	protected void OnDestroy() {
		impl.Destroy();
		instance = null;
	}
	#endregion MonoBehaviour native

	public void OnCommunityBtn() {
		Application.OpenURL("https://game.nanoo.so/PageFlipper");
	}
}
