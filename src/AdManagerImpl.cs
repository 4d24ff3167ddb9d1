/*
 * Contract for an ad backend: banner visibility and interstitial show and reload.
 */
using UnityEngine;

internal interface AdManagerImpl {
	void Start(AdManager mgr);
	void Destroy();
	void ShowBanner(bool v);
	bool ShowInterstitial();
	void ReloadInterstitial();
}
