/*
 * Refreshes on every scene state change and every item pickup. It writes the gold count, places
 * the character icon just right of the number, and slides the panel in or out through its
 * UIShowHideControl.
 */
using UnityEngine;

/// <summary>
/// Shows the gold needed for the next character and that character's texture, only while playing
/// in arcade mode.
/// </summary>
public class NextCharUI : MonoBehaviour {
	public Transform itemLink;
	public NumberUI textLink;
	public Transform charLink;

	// Use this for initialization
	void Start () {
		GameManager.Instance.onSceneStateChanged += UpdateView;
		PlayGround.Instance.onEatItem += (x) => UpdateView();
	}

	private bool NeedShow() {
		return GameManager.Instance.IsPlaying && GameManager.Instance.GameMode == GameMode.ArcadeMode;
	}

	private void UpdateView() {
		if (!NeedShow()) {
			HideUI();
			return;
		}
		int nextGoldCount;
		int charIndex;
		bool nextChar = GameData.Instance.GetNextChar(out nextGoldCount, out charIndex);
		textLink.Text = nextGoldCount.ToString();
		// Takes the point extends.x along the number's local x axis, shifts it right by 0.4 of the
		// icon's local x scale, and keeps the icon's own height.
		Vector3 ps = textLink.transform.TransformPoint(Vector3.right * textLink.Extends.x);
		ps.x += charLink.localScale.x * 0.8f * 0.5f;
		ps.y = charLink.position.y;
		charLink.position = ps;
		charLink.renderer.material.mainTexture = GameResources.Instance.GetTextureByCharacterIndex(charIndex);
		
		// Text and texture are still written when GetNextChar returns false; only visibility
		// follows the result.
		if (nextChar) {
			ShowUI();
		} else {
			HideUI();
		}
	}

	private void ShowUI() {
		UIShowHideControl uic = GetComponent<UIShowHideControl>();
		if (uic != null) {
			uic.Show(0.5f);
		}
	}
	
	private void HideUI() {
		UIShowHideControl uic = GetComponent<UIShowHideControl>();
		if (uic != null) {
			uic.Hide(0.5f);
		}	
	}
}
