/*
 * Runs the classic tutorial as a small state machine. When a page half-flips in the Start state,
 * the pages pause and a hand button appears over the hole. Clicking it moves the player into the
 * hole and resumes the pages. The flip that follows returns false and resets the state; every
 * other flip returns true. EndLogic hides the hand and tells GameManager that the tutorial has
 * ended.
 */
using UnityEngine;

public class ClassicTutorialLogic : PlayLogic {
	public ButtonControl handLink;
	State tutorialState;

	public ClassicTutorialLogic() {
	}

	void Start() {
	}

	/// <summary>
	/// Returns the first page's pass position, or null when no page exists.
	/// </summary>
	Vector3? GetHolePostion() {
		PageControl pc = PageManager.Instance.FirstPage;
		if(pc != null) {
			return pc.GetPassPosition();
		}
		return null;
	}

	#region override
	public override void BeginLogic() {
		// Puts the player at a fixed starting point before the tutorial begins.
		PlayGround.Instance.MovePlayerTo(new Vector3(2.5f, 0, 3), true);
		tutorialState = State.Start;
	}

	public override void EndLogic() {
		tutorialState = State.None;
		GameManager.Instance.OnTutorialEnded();
		ShowHand(false);
	}

	public override void OnHalfFlipped(PageControl pc) {
		// Ignores page 0, so the pause happens on a later page.
		if(tutorialState == State.Start && pc.PageNum > 0) {
			OnHalfFlipped();
		}
	}
	#endregion override

	void OnHalfFlipped() {
		tutorialState = State.HalfFlipped;
		PageManager.Instance.Paused = true;
		UpdateHandPos();
		ShowHand(true);
	}

	public override bool OnPageFlipped(PageControl pc, bool passed) {
		if(tutorialState == State.BtnClicked) {
			tutorialState = State.None;
			return false;
		}
		return true;
	}

	void UpdateHandPos() {
		Vector3? holePos = GetHolePostion();
		if(holePos != null) {
			MoveHandToWorldPos(holePos.Value);
		}
	}

	/// <summary>
	/// Works only in the HalfFlipped state, so extra clicks after the first have no effect.
	/// </summary>
	void OnHandBtnClick() {
		if(tutorialState == State.HalfFlipped) {
			Vector3? holePos = GetHolePostion();
			if(holePos != null) {
				tutorialState = State.BtnClicked;
				PlayGround.Instance.MovePlayerTo(holePos.Value);
				ShowHand(false);
				PageManager.Instance.Paused = false;
			}
		}
	}

	/// <summary>
	/// The button calls OnHandBtnClick by name on this object, so that method must keep its name.
	/// </summary>
	public void ShowHand(bool visible) {
		handLink.gameObject.SetActive(visible);
		if(visible) {
			handLink.targetObject = gameObject;
			handLink.targetMethodName = "OnHandBtnClick";
		}
		else {
			handLink.targetObject = null;
			handLink.targetMethodName = string.Empty;
		}
	}

	/// <summary>
	/// Projects the point from playground space through the main camera to viewport coordinates (0
	/// to 1), then scales the offset from the center into UI-camera units; e.g. a viewport x of
	/// 0.75 with orthographic size 1 and aspect 1.5 gives x = 0.75.
	/// </summary>
	public void MoveHandToWorldPos(Vector3 worldPos) {
		Vector3 pos = PlayGround.Instance.transform.TransformPoint(worldPos);
		Camera uiCamera = UIManager.Instance.uiCamera;
		Camera cam = Camera.main;
		Vector3 viewportPos = cam.WorldToViewportPoint(pos);
		Vector3 p = Vector3.zero;
		p.x = (viewportPos.x - 0.5f) * uiCamera.orthographicSize * uiCamera.aspect * 2;
		p.y = (viewportPos.y - 0.5f) * uiCamera.orthographicSize * 2;
		handLink.transform.localPosition = p;
	}

	enum State {
		None,
		Start,
		HalfFlipped,
		BtnClicked,
		End
	}
}
