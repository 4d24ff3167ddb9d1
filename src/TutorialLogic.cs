/*
 * Runs the tutorial as a PlayLogic. It places the player, waits for a page numbered above 0 to
 * half-flip, pauses page flipping and shows an animated hand asking for a drag from cell (1,1) to
 * (3,1). Touch input converted to cells moves the player. Reaching the end cell unpauses the
 * pages, while leaving the row or range, or ending the touch, restarts the wait. The first page
 * flip after completion resets the state and returns false to the caller.
 */
using UnityEngine;
using System.Collections;

/*
 * 튜토리얼 로직 과정
 * 
 * 1: page half flip 까지 타임라인이라 진행
 * 2: touch 전: 손가락 보여주고, 멈춘 상태에서 기다림
 * 3: touch 시작 => 1, 3 으로 이동 중
 * 4: touch 종료 => 끝까지 이동 후 진행 재 개시
 * 
 */ 



public class TutorialLogic : PlayLogic {

	public Transform handLink = null;
	public SpriteRenderer tutorialMsgLink= null;
	// Use this for initialization
	void Start () {
		SetMessageAlpha(0);
	}

	Vector3? GetHolePostion() {
		PageControl pageControlInstance = PageManager.Instance.FirstPage;
		if (pageControlInstance != null){
			return pageControlInstance.GetPassPosition();
		}
		return null;
	}

	void SetMessageAlpha(float a) {
		if (tutorialMsgLink != null) {
			tutorialMsgLink.color = new Color(1, 1, 1, a);
			tutorialMsgLink.renderer.enabled = a > 0;
		}
	}
	

	enum State {
		// Start => PageHalfFlip => [WaitForTouch ( BeginTouch => WaitForTouch) ]* => TouchCompleted
		None,
		Start,
		WaitForTouch,
		Touch,
		TouchCompleted,
	}

	State tutorialState = State.None;

	public override bool EnableInput { get { return true; } }

	public override void BeginLogic() {
		PlayGround.Instance.MovePlayerTo(CellPosAt(2,2), true);
		tutorialState = State.Start;
	}

	public override void EndLogic() {
		tutorialState = State.None;
		GameManager.Instance.OnTutorialEnded();
		ShowHand(false);
		SetMessageAlpha(0);
	}


	public override void OnHalfFlipped(PageControl pc) {
		// Pages numbered 0 are ignored, as are half flips after the tutorial has moved past Start.
		if (tutorialState == State.Start && pc.PageNum > 0) {
			OnHalfFlipped();
		}
	}

	Vector3 handStartPos;
	Vector3 handEndPos;
	
	readonly int handStartX = 1;
	readonly int handY      = 1;
	readonly int handEndX   = 3;

	void OnHalfFlipped() {
		BeginWaitForTouch();
	}
	void BeginWaitForTouch() {
		PlayGround.Instance.MovePlayerTo(CellPosAt(2,2), false);
		tutorialState = State.WaitForTouch;
		PageManager.Instance.Paused = true;
		ShowHand(true);
		// This runs again on every failed attempt, so each time the player returns to (2,2), pages
		// pause and CreateItems(1) is called.
		playScene.modeLogic.CreateItems(1);
	}

	void BeginTouch() {
		tutorialState = State.Touch;
		PlayGround.Instance.MovePlayerTo(CellPosAt(handStartX, handY), false);
		ShowHand(false);
	}

	void CompleteTouch() {
		tutorialState = State.TouchCompleted;
		PageManager.Instance.Paused = false;
	}

	public override bool OnPageFlipped(PageControl pc, bool passed) {
		if (tutorialState == State.TouchCompleted) {
			tutorialState = State.None;
			return false;
		}
		return true;
	}
	public override bool OnInput(Vector3 pos, int state) {
		PageControl pageControlInstance = PageManager.Instance.FirstPage;
		if (pageControlInstance == null) {
			return true;
		}

		// Input arrives in world space and is converted into the playground's local space before
		// the cell lookup.
		pos = PlayGround.Instance.transform.InverseTransformPoint(pos);
		int sx, sy;
		
		pageControlInstance.PageSetup.PositionToCell(pos, out sx, out sy);

		// State 0 starts the drag only on the hand's start cell. State 1 moves the player while
		// dragging. State 2 during a drag restarts the wait.
		if (tutorialState == State.WaitForTouch && state == 0) {
			if (handStartX == sx && handY == sy)
				BeginTouch();
		} else if (tutorialState == State.Touch && state == 1) {
			PlayGround.Instance.MovePlayerTo(CellPosAt(sx, sy), false);

			if (handEndX == sx && handY == sy) {
				CompleteTouch();
			} else if (sx < handStartX || sx > handEndX || sy != handY) {
				BeginWaitForTouch();
			}
		} else if (tutorialState == State.Touch && state == 2) {
			BeginWaitForTouch();
		}

		return true;
	}

	Vector3 CellPosAt(int x, int y) {
		PageControl pageControlInstance = PageManager.Instance.FirstPage;
		Vector2 p = pageControlInstance.PageSetup.CellPosAt(x, y);
		return new Vector3(p.x, 0, p.y);
	}

	void ShowHand(bool visible) {
		handLink.gameObject.SetActive(visible);
		if (visible) {
			handStartPos = CellPosAt(handStartX, handY);
			handEndPos = CellPosAt(handEndX, handY);
			// The coroutine is started by name so the StopCoroutine call by name below can stop
			// it.
			StartCoroutine("HandAnimationRt");
		} else {
			StopCoroutine("HandAnimationRt");
			SetMessageAlpha(0);
		}
	}
	
	IEnumerator HandAnimationRt() {
		while (true) {
			float t = 0;
			float timeLen = 0.5f;
			
			SetMessageAlpha(0);
			MoveHandToWorldPos(handStartPos);
			yield return new WaitForSeconds(0.2f);
			
			while (true) {
				yield return new WaitForEndOfFrame();
				
				t += Time.deltaTime;
				if (t > timeLen) {
					break;
				}
				
				// SmoothStep eases the hand across in 0.5 s while the message fades in at the same
				// rate.
				float f = Mathf.SmoothStep(0, 1, t/timeLen);
				Vector3 pos = Vector3.Lerp(handStartPos, handEndPos, f);
				MoveHandToWorldPos(pos);
				SetMessageAlpha(f);
			}
			
			MoveHandToWorldPos(handEndPos);
			yield return new WaitForSeconds(0.4f);
			
			SetMessageAlpha(0);
			// The hand is parked 10 units to the right during the pause before the loop starts
			// over.
			MoveHandToWorldPos(handEndPos + Vector3.right*10);
			yield return new WaitForSeconds(0.3f);
		}
	}
	
	void MoveHandToWorldPos(Vector3 wpos) {
		Vector3 sp = PlayGround.Instance.transform.TransformPoint(wpos);
		Camera cam = UIManager.Instance.uiCamera;
		Camera sceneCam = Camera.main;
		Vector3 vpos = sceneCam.WorldToViewportPoint(sp);
		
		Vector3 hpos = Vector3.zero;
		// Viewport coordinates from 0 to 1 are centred, then scaled by the UI camera's
		// orthographic size and aspect. For example, viewport x 0.75 with size 5 and aspect 1.5
		// gives (0.25 × 5 × 1.5) × 2 = 3.75.
		hpos.x = ((vpos.x - 0.5f)*cam.orthographicSize*cam.aspect)*2.0f;
		hpos.y = ((vpos.y - 0.5f)*cam.orthographicSize)*2.0f;
		
		handLink.transform.localPosition = hpos;
		
	}
}
