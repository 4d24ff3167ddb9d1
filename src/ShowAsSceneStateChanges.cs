/*
 * Slides its direct child UIShowHideControls in when the scene state matches either configured
 * state, or any other state when invertedState is set. Otherwise it slides them out, acting only
 * when that result changes.
 */
using UnityEngine;

public class ShowAsSceneStateChanges : MonoBehaviour {
	public SceneState sceneState = SceneState.None;
	public SceneState sceneState2 = SceneState.None;
	public bool invertedState = false;
	public float showDelay = 0;

	private bool visible;

	// Use this for initialization
	void Start () {
		// Start snaps this container to its parent's origin.
		transform.localPosition = Vector3.zero;
		GameManager.Instance.onSceneStateChanged += OnSceneStateChanged;
	}

	private bool ToBeVisible() {
		SceneState ss = GameManager.Instance.SceneState;
		bool r = (sceneState == ss || sceneState2 == ss);
		if (invertedState) {
			return !r;
		}
		return r;
	}

	private void OnSceneStateChanged() {
		bool v = ToBeVisible();
		// visible starts false, so a first state that should stay hidden triggers nothing.
		if (visible != v) {
			visible = v;
			if (visible) {
				ShowUi();
			} else {
				HideUi();
			}
		}
	}

	private void ForeachControls(System.Action<UIShowHideControl> f) {
		for (int i=0; i<transform.childCount; ++i) {
			UIShowHideControl uic = transform.GetChild(i).GetComponent<UIShowHideControl>();
			// Only direct children are checked, not deeper descendants.
			if (uic != null && uic.gameObject.activeInHierarchy && !uic.manualMode) {
				f(uic);
			}
		}
	}

	private void HideUi() {
		float time = 0.5f;
		this.ForeachControls((p) => p.Hide(time));
	}

	private void ShowUi() {
		float time = 0.5f;
		this.ForeachControls((p) => p.Show(time, showDelay));
	}
}
