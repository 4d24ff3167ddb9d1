using UnityEngine;

public class UIFx : MonoBehaviour {
	public float time = 0.3f;
	public Vector3 delta = Vector2.up * 0.1f;

	private Vector3 basePos;

	// Use this for initialization
	void Start () {
		basePos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		// Bobs by up to ±delta around the start position, one full cycle every time seconds. time
		// must be non-zero.
		float d = Mathf.Sin(Time.time * Mathf.PI * 2f / time);
		transform.localPosition = basePos + delta * d;
	}
}
