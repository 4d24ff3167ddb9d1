/*
 * Parks this object at an offset from its place and slides it back over one second while the game
 * service reports a connection.
 */
using UnityEngine;

public class ShowIfConnected : MonoBehaviour {
	public Vector2 deltaPos;

	private Vector3 originalPos;
	private Vector3 hidePos;

	// Use this for initialization
	void Start () {
		originalPos = transform.localPosition;
		hidePos = originalPos;
		hidePos.x += deltaPos.x;
		hidePos.y += deltaPos.y;
		transform.localPosition = hidePos;

		// The status event is subscribed only when disconnected at Start; after that, each change
		// slides the object in or out.
		if (GameCenter.Instance.IsConnected) {
			ShowUi(true);
		} else {
			GameCenter.Instance.onConnectionStatusChanged += OnConnectionStatusChanged;
		}
	}

	private void OnConnectionStatusChanged() {
		ShowUi(GameCenter.Instance.IsConnected);
	}
	
	private void ShowUi(bool v) {
		iTween.Stop(gameObject);
		iTween.MoveTo(gameObject, iTween.Hash("position", (v ? originalPos : hidePos),
		                                      "islocal", true,
		                                      "time", 1f,
		                                      "easetype", "easeOutQuad"));
	}
}
