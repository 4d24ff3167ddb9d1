/*
 * Makes a sprite act as a button: it grows by a fifth while pressed and forwards press, release
 * and click to method names on a target object via SendMessage.
 */
using UnityEngine;

public class ButtonControl : MonoBehaviour {
	public bool mobileOnly = false;
	public GameObject targetObject = null;
	public string targetMethodName = string.Empty;
	public string downMethodName = string.Empty;
	public string upMethodName = string.Empty;
	private Vector3 scale;

	// Use this for initialization
	void Start () {
		scale = transform.localScale;
	}
	
	/// <summary>
	/// Empty names or a missing target make the event a no-op.
	/// </summary>
	private void fireEvent(string methodName) {
		if (targetObject != null && methodName != string.Empty) {
			targetObject.SendMessage(methodName);
		}
	}

	private void OnMouseDown() {
		iTween.ScaleTo(gameObject, scale * 1.2f, 0.2f);
		fireEvent(downMethodName);
	}
	
	private void OnMouseUp() {
		iTween.ScaleTo(gameObject, scale, 0.2f);
		fireEvent(upMethodName);
	}

	private void OnMouseUpAsButton() {
		fireEvent(targetMethodName);
		GameManager.Instance.FireOnButtonClick(gameObject);
	}
}
