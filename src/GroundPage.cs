/*
 * Keeps the ground under the pages in step with the page stack, through event handlers hooked up
 * in Start. A newly created page fades the second ground renderer toward the page's back colour
 * and turns its grid texture on or off. A flipped page moves a cell-sized hole mark and recolours
 * the first renderer. Scene-state changes show or hide the tutorial-only pieces.
 */
using UnityEngine;

public class GroundPage : MonoBehaviour {
	public Renderer groundRenderer1 = null;
	public Renderer groundRenderer2 = null;
	public Renderer groundCenterLine = null;

	public Transform holeMark = null;

	Texture checkPatternTexture = null;
	// Use this for initialization
	void Start () {
		groundRenderer2.enabled = false;
		groundCenterLine.enabled = false;
		holeMark.renderer.enabled = false;
		// The texture the second renderer starts with is kept here, because OnCreatePage later
		// puts it back only for pages that show cell boxes.
		checkPatternTexture = groundRenderer2.material.mainTexture;

		PageManager.Instance.onCreatePage += OnCreatePage;
		PageManager.Instance.onPageFlipped += OnFlippedPage;
		PageManager.Instance.onClearPages += OnClearPages;

		GameManager.Instance.onSceneStateChanged += OnSceneStateChanged;
		
		UpdateColors();
	}
	void UpdateColors() {
		PageMaterial m = PageManager.Instance.LastFlippedPageMaterial;
		groundRenderer1.material.color = m.color2;
		groundRenderer2.material.color = m.color2;
	}

	void OnCreatePage(PageControl pc) {
		// Only when the first page is created are both renderers set to its front colour, so the
		// fade below starts from that page's colours.
		if (PageManager.Instance.NumPages == 1) {
			groundRenderer1.material.color = pc.mat1.color;
			groundRenderer2.material.color = pc.mat1.color;
		}

		groundRenderer2.material.mainTexture = pc.PageSetup.ShowCellBox ? checkPatternTexture : null;

		iTween.ColorTo(
			groundRenderer2.gameObject,
			iTween.Hash(
				"color", pc.mat2.color,
				"time",  0.8f,
				"easetype", "easeInQuad"
				)
			);
	}

	void OnFlippedPage(PageControl pc, bool passed) {
		// The hole mark lies on the ground plane: the page's 2D hole position maps x to x and y to
		// z, and its x-y scale is one cell.
		Vector3 lpos = holeMark.localPosition;
		Vector3 lscale = pc.PageSetup.CellSize;
		lscale.z = 1;

		lpos.x = pc.holePosition.x;
		lpos.z = pc.holePosition.y;

		holeMark.localPosition = lpos;
		holeMark.localScale = lscale;
		holeMark.renderer.enabled = true;

		groundRenderer1.material.color = pc.mat2.color;

		holeMark.renderer.material.color = pc.mat1.color;
	}

	void OnSceneStateChanged() {
		SceneState state = GameManager.Instance.SceneState;

		if (state == SceneState.Tutorial) {
			groundRenderer2.enabled = true;
			groundCenterLine.enabled = true;
			holeMark.renderer.enabled = false;
		} else if (state == SceneState.Ready) {
			groundRenderer2.enabled = false;
			groundCenterLine.enabled = false;
			holeMark.renderer.enabled = false;
		}

	}

	void OnClearPages() {
		// The running colour fade is stopped first so it cannot overwrite the colour copied on the
		// next line.
		iTween.Stop(groundRenderer2.gameObject);
		groundRenderer2.material.color = groundRenderer1.material.color;
	}

}
