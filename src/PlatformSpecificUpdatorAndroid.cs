using UnityEngine;

/// <summary>
/// The Android build's platform updater: hands its values to GameResources and keeps the scene's
/// sprites, which are this store's.
/// </summary>
public class PlatformSpecificUpdatorAndroid : MonoBehaviour, PlatformSpecificUpdator {
	public string bundleVersion;

	void Start() {
		PlatformSpecific.LoadResources(this);
	}

	public string GetBundleVersion() {
		return bundleVersion;
	}

	public string GetStoreName() {
		return "Google Play";
	}

	public Sprite ChangeSprite(Sprite sp) {
		return sp;
	}

	public string GetAndroidRateUrl() {
		return GameCenter.playStoreUrl;
	}
}
