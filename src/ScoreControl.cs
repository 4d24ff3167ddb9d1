/*
 * Writes a score with an optional suffix into up to two text meshes.
 */
using UnityEngine;

public class ScoreControl : MonoBehaviour {
	public TextMesh text1;
	public TextMesh text2;
	public string postfix = string.Empty;
	
	private int scorePoint = 0;

	public int Score {
		get {
			return scorePoint;
		}

		set {
			scorePoint = value;
			UpdateScore();
		}
	}
	
	// Use this for initialization
	void Start () {
		UpdateScore();
	}
	
	private void UpdateScore() {
		string s = string.Empty;
		// Zero or negative scores blank both texts; 120 with postfix "pt" shows "120pt".
		if (scorePoint > 0) {
			 s = scorePoint.ToString() + postfix;
		}
		if (text1) {
			text1.text = s;
		}
		if (text2) {
			text2.text = s;
		}
	}
}
