/*
 * Slides a UI element between its scene position and a point ten units back along direction,
 * tweened through iTween. It raises onShow with the new visibility on each change. Start records
 * the scene position and parks the element hidden without an event. Show and Hide ignore calls
 * that would not change visibility.
 */
using UnityEngine;

public class UIShowHideControl : MonoBehaviour {
	public float showDelay = 0;
	public float hideDelay = 0;
	public float lifeTime = -1f;
	public Vector3 direction = Vector3.left;
	public bool manualMode = false;

	private Vector3 originalPos;
	private bool curVisible = false;
	
	// Events
	public event System.Action<bool> onShow = (v) => {};

	// Use this for initialization
	void Start () {
		originalPos = transform.localPosition;
		curVisible = false;
		HideInstant(false);
	}
	
	private Vector3 GetHidePos() {
		// With direction left (-1,0,0), an element at x 2 hides at x 12.
		return originalPos - this.direction * 10f;
	}
	
	public void HideInstant(bool fireEvent = true) {
		curVisible = false;
		iTween.Stop(gameObject);
		transform.localPosition = GetHidePos();

		CancelInvoke("OnEndOfLife");
		if (fireEvent) {
			onShow(curVisible);
		}
	}
	
	public void Show(float time = 0.5f, float delay = 0) {
		if (curVisible) return;
		curVisible = true;
		onShow(curVisible);

		// Delays add: showDelay 0.2 plus a caller delay of 0.3 starts the move after 0.5 s, and a
		// lifeTime of 2 hides it at 2.5 s.
		MoveTo(originalPos, time, showDelay + delay, "easeOutQuad");
		if (lifeTime > 0f) {
			Invoke("OnEndOfLife", showDelay + delay + lifeTime);
		}
	}
	
	public void Hide(float time = 0.5f) {
		if (!curVisible) return;
		curVisible = false;
		onShow(curVisible);
		
		MoveTo(GetHidePos(), time, hideDelay, "easeInQuad");
		CancelInvoke("OnEndOfLife");
	}

	private void OnEndOfLife() {
		Hide(0.5f);
	}
	private void MoveTo(Vector3 localPos, float time, float delay, string easetype) {
		if (time > 0f) {
			// The target is converted to world space for the tween; a time of zero or less snaps
			// in local space at once.
			Vector3 wp = transform.parent.TransformPoint(localPos);
			iTween.MoveTo(gameObject, iTween.Hash("position", wp,
			                                      "time", time,
			                                      "delay", delay,
			                                      "easetype", easetype
			                                      ));
		} else {
			transform.localPosition = localPos;
		}
	}
}
