/*
 * Shows the player on the ground. The root eases toward a target position each frame, the child
 * character can bounce in a looping jump or play a one-off jump punch, and a number label shows a
 * count with scale animations. The Position setter and MoveTo store only the target with y forced
 * to 0; Update moves the transform toward it.
 */
using UnityEngine;

public class PlayerView : MonoBehaviour {
	public Transform characterLink	= null;
	public NumberUI	 countLink		= null;

	Vector3 countBaseScale;

	public Renderer characterRenderer;
	public Renderer shadowRenderer;

	Vector3 curPlayerPos = Vector3.zero;
	public Vector3 Position {
		get {
			return curPlayerPos;
		}
		set {
			MoveTo(value);
		}
	}

	public int currentCount = 0;

	public void MoveToInstant(Vector3 pos) {
		MoveTo(pos);
		// Snaps to the target at once instead of waiting for Update's easing.
		transform.localPosition = curPlayerPos;
	}
	
	/////////////////////////////////////////////////////////////
	// Loop jump apis
	float jumpLoopHeight = 0;
	public float JumpLoopHeight {
		get {
			return jumpLoopHeight;
		}
		set {
			if (jumpLoopHeight != value) {
				jumpLoopHeight = value;
				// Resetting the phase to 0 puts the character on the ground before the new height
				// applies. A height of 0 stops the loop in Update.
				animationTime = 0;
				UpdateAnimationPos();
			}
		}
	}


	#region BASE_FUNCTIONS
	// Use this for initialization
	void Start () {
		JumpLoopHeight = jumpLoopHeight;
		charBaseScale = characterLink.localScale;
		charBasePos	  = characterLink.localPosition;

		countLink.Text = string.Empty;
		countBaseScale = countLink.transform.localScale;

		SetCount(0);
		transform.localPosition = curPlayerPos;

	}
	
	// Update is called once per frame
	void Update () {
		Vector3 curTransPos = transform.localPosition;
		Vector3 nextPlayerPos
			= Vector3.Lerp(curTransPos, curPlayerPos, Mathf.Clamp01(Time.deltaTime*30.0f));
		transform.localPosition = nextPlayerPos;
	
		if (jumpLoopHeight > 0) {
			animationTime += Time.deltaTime;
			UpdateAnimationPos();
		}
	}


	#endregion

	float animationTime = 0;
	void UpdateAnimationPos() {
		// The height is |sin(2πt)| times jumpLoopHeight, which gives one bounce every 0.5 s,
		// peaking at 0.25 s.
		float t = Mathf.Abs(Mathf.Sin(animationTime*Mathf.PI/(0.5f)))*this.jumpLoopHeight;
		Vector3 cp = characterLink.localPosition;
		cp.y = t;
		characterLink.localPosition = cp;
	}

	public void MoveTo(Vector3 pos) {
		Vector3 p = pos;
		p.x = pos.x;
		p.y = 0;
		p.z = pos.z;

		curPlayerPos = p;
	}

	public void SetCount(int v) {
		// Repeating the current value is ignored. A value of 0 shrinks the label to nothing; any
		// other value resets the scale and punches it.
		if (countLink != null && currentCount != v) {
			currentCount = v;

			if (v != 0) {
				countLink.Text = v.ToString();
				iTween.Stop(countLink.gameObject);

				countLink.transform.localScale = countBaseScale;
				iTween.PunchScale(countLink.gameObject, Vector3.one, 0.5f);
			} else {
				countLink.transform.localScale = countBaseScale;
				iTween.ScaleTo(countLink.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "easetype", "easeInQuad"));
			}
		}
	}


	Vector3 charBaseScale;
	Vector3 charBasePos;
	public void Jump() {
		// Stopping tweens and restoring the base scale and position keeps repeated jumps from
		// adding up offsets.
		iTween.Stop(characterLink.gameObject);

		characterLink.localScale    = charBaseScale;
		characterLink.localPosition = charBasePos;

		iTween.PunchScale(characterLink.gameObject, Vector3.up*0.5f, 1.0f);
		iTween.PunchPosition(characterLink.gameObject, Vector3.up*0.5f, 1.0f);
	}

	public void SetCharacterTexture(Texture tex) {
		characterRenderer.material.mainTexture = tex;
		shadowRenderer.material.mainTexture = tex;
	}

}
