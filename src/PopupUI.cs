using System;
using UnityEngine;

/// <summary>
/// Popup that scales in and out; it stays active while hidden, so coroutines on it keep running.
/// </summary>
public class PopupUI : MonoBehaviour {
	public event Action onClose = delegate {};

	private bool visible = false;
	private Vector3 originalScale;

	public bool Visible {
		get { return visible; }
	}

	protected virtual void Awake() {
		originalScale = transform.localScale;
		transform.localScale = Vector3.zero;
	}

	public virtual void Show(bool v) {
		if(visible == v) {
			return;
		}
		visible = v;
		iTween.ScaleTo(gameObject, iTween.Hash("scale", v ? originalScale : Vector3.zero, "time", 0.3f, "easetype", "easeOutQuad"));
		if(!v) {
			onClose();
		}
	}

	public virtual void OnCloseBtn() {
		Show(false);
	}
}
