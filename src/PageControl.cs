/*
 * PageMaterial holds a front and back colour pair, and Next returns the pair swapped. PageControl
 * drives one page's flip. After setting flipAnimationLength, the owner calls Init, then MovePage
 * to advance time and rotate the page, and FireEvents to raise the half-flip and flip events at
 * most once each. Rotation eases from 90 to 0 degrees up to flipMidPoint of the animation, then
 * speeds up toward -90. The hole helpers locate the gap and test whether a position lies over it.
 */
using UnityEngine;
using System;


public struct PageMaterial {
	public Color color1;
	public Color color2;


	public PageMaterial(Color c1, Color c2) {
		this.color1 = c1;
		this.color2 = c2;
	}
	public PageMaterial Next() {
		return new PageMaterial(this.color2, this.color1);
	}
}

public class PageControl : MonoBehaviour {
	
	private static readonly float  PAGE_START_ROTATION = 90.0f;
	private static readonly float PAGE_END_ROTATION  =-90.0f;
	
	#region INIT_FUNCTIONS
	public PageSetup PageSetup { get; set; }
	public PageMaterial PageMaterial { get; set; }

	public PageBuildParam BuildParam { get; set; }
	#endregion

	#region PROPERIES
	public float AnimationProgress {
		get {
			// This can exceed 1 once time passes the length; PageRotation clamps both ends.
			return time/flipAnimationLength;
		}
	}

	public bool IsHalfFlipped {
		get {
			return halfFlipped;
		}
	}

	public bool IsFlipped {
		get {
			return pageFlipped;
		}
	}

	public float PageRotation {
		get {
			// get ratio in [0,1]
			float p = AnimationProgress;

			float rot = 0.0f;
			if (p < 0) {
				rot = PAGE_START_ROTATION;
			} else if (p < flipMidPoint) {
				rot = Mathf.SmoothStep(PAGE_START_ROTATION, 0.0f, p/flipMidPoint);
			} else if (p < 1) {
				// For example, with flipMidPoint 0.7 and p 0.85, p2 is 0.5, squared to 0.25, which
				// gives a rotation of -22.5.
				float p2 = (p - flipMidPoint)/(1 - flipMidPoint);
				p2 = p2*p2;
				rot = Mathf.Lerp(0, PAGE_END_ROTATION, p2);
			} else {
				rot = PAGE_END_ROTATION;
			}

			return rot;
		}
	}
	#endregion

	public float flipAnimationLength = 3.0f;
	float flipMidPoint = 0.7f;

	public event Action<PageControl> onHalfFlipped = delegate{};
	public event Action<PageControl> onPageFlipped = delegate{};

	
	#region UNITY_OVERRIDE_FUNCTIONS
	// Use this for initialization
	void Start () {
		
	}
	#endregion

	public void Init() {
		// The mid point follows the length: 0.5 s or less gives 0.3, 1 s or more gives 0.7, and
		// 0.75 s gives 0.5. Init must be called again after flipAnimationLength changes.
		flipMidPoint = Mathf.Lerp(0.3f, 0.7f, Mathf.Clamp01(flipAnimationLength*2.0f - 1));
	}
	
	public void MovePage(float deltaTime) {
		if (pageFlipped || deltaTime <= 0) {
			return;
		}

		time += deltaTime;

		float rotationAngle = PageRotation;

		UpdateRotation(rotationAngle);
		
	}

	public void FireEvents() {
		float r = PageRotation;
		// The threshold is halfway between the start and end rotations, which is 0 degrees. The
		// flags keep each event to one firing per page.
		if (halfFlipped == false && r < (PAGE_START_ROTATION+PAGE_END_ROTATION)/2) {
			halfFlipped = true;
			onHalfFlipped(this);
		}

		if (pageFlipped == false && time > flipAnimationLength) {
			pageFlipped = true;
			onPageFlipped(this);
		}
	}

	public float TimeToHalfFlip() {
		if (pageFlipped) {
			return 0;
		}

		// This is the seconds left until rotation reaches 0. With length 3 and mid point 0.7, that
		// is 2.1 minus time, never below 0.
		return Mathf.Max(0, flipMidPoint*flipAnimationLength - time);
	}

	void UpdateRotation(float rot) {
		transform.localRotation = Quaternion.Euler(rot, 0, 0);

		Vector3 lpos = transform.localPosition;
		// Lifts the page up to 0.02 as the angle nears ±90, and sets it back to 0 when flat.
		lpos.y = Mathf.Lerp(0.0f, 0.020f, Mathf.Clamp01(Mathf.Abs(rot)/90.0f));
		transform.localPosition = lpos;
		
		
	}
	
	#region FUNCTION_GET_PASS
	public Vector3 GetPassPosition() {
		return new Vector3(holePosition.x, 0, holePosition.y);
	}
	public Vector3 GetPassPositionInWorld() {
		// The y value is measured back from PageSize.y, matching the way the builder lays out
		// rows, and is then transformed by this page's transform.
		Vector3 local = new Vector3(holePosition.x, this.PageSetup.PageSize.y - holePosition.y, 0);
		return transform.TransformPoint(local);
	}
	public bool TestPass(Vector3 playerPos) {
		Vector3 r = GetPassPosition() - playerPos;

		Vector2 cellSize = this.PageSetup.CellSize;

		// Strict half-cell test on x and z: with a 1 by 1 cell, an offset of exactly 0.5 fails.
		return Mathf.Abs(r.x) < (cellSize.x/2) && Mathf.Abs(r.z) < (cellSize.y/2);
	}
	#endregion

	#region FUNCTION_PAGE_NUM

	int pageNumVal = 0;

	public int PageNum {
		get {
			return pageNumVal;
		}
		set {
			// Setting the same number does nothing, so the fades do not restart.
			if (pageNumVal != value) {
				int prev = pageNumVal;

				pageNumVal = value;
				UpdatePageNumText(prev);
			}
		}
	}

	void UpdatePageNumText(int prev) {
		if (pageNum != null) {
			NumberUI num = pageNum.GetComponent<NumberUI>();
			if (num != null) {
				// Going to 0 fades the label out and leaves the old text. Going up from 0 sets the
				// text and fades it in.
				if (pageNumVal == 0) {
					iTween.FadeTo(pageNum, 0.0f, 0.5f);
				} else if (prev == 0) {
					iTween.FadeFrom(pageNum, 0.0f, 0.5f);
					num.Text = pageNumVal.ToString();
				} else {
					num.Text = pageNumVal.ToString();
				}
			}
		}
		
	}

	#endregion

	public Vector2 holePosition;

	public Material mat1;
	public Material mat2;
	public GameObject pageNum;

	bool halfFlipped = false;
	bool pageFlipped = false;
	float time = 0;
}
