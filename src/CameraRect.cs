/*
 * Draws an editor-only yellow outline of a width-by-height area centred on this object, with a
 * camera icon above its top edge.
 */
using UnityEngine;

public class CameraRect : MonoBehaviour {
	public float width = 5.625f;
	public float height = 10f;

	// Use this for initialization
	void Start () {

	}
	
	public void OnDrawGizmos() {
		Gizmos.color = new Color(1f, 1f, 0f, 0.3f);
		float x1 = 0f;
		float x2 = 1f;
		DrawLine(x1, x1, x2, x1);
		DrawLine(x1, x2, x2, x2);
		DrawLine(x1, x1, x1, x2);
		DrawLine(x2, x1, x2, x2);
		Gizmos.DrawIcon(Prj(0.5f, 1f) + Vector3.up * 0.4f, "cam_icon.png");
	}
	
	/// <summary>
	/// Maps 0..1 coordinates to world space around the centre; with height 10, (0.5, 1) lands 5
	/// units above the position.
	/// </summary>
	private Vector3 Prj(float x, float y) {
		return transform.position + Vector3.right * (width * (x - 0.5f)) + Vector3.up * (height * (y - 0.5f));
	}
	
	private void DrawLine(float x1, float y1, float x2, float y2) {
		Gizmos.DrawLine(Prj(x1, y1), Prj(x2, y2));
	}
}
