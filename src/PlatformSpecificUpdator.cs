/*
 * Contract for platform values: version, store name, rate URL and sprite substitution.
 */
using UnityEngine;

public interface PlatformSpecificUpdator {
	string GetBundleVersion();
	string GetStoreName();
	Sprite ChangeSprite(Sprite sp);
	string GetAndroidRateUrl();
}
