/*
 * Applies the arcade rules during play: it starts the gold count from the current character's
 * threshold, runs the star, magnet and shield power-ups, and decides whether a page flip is
 * survived. BeginLogic resets the timers, UpdateLogic counts them down each frame and drives the
 * magnet pull, and OnEatItem starts the effects and adds gold. OnPageFlipped clears items and
 * spends a shield when the player missed the pass position. Each gold change goes through
 * UpdateGoldCount, which can move on to the next character and refresh the player view.
 */
using UnityEngine;
using System.Collections;

public class ArcadePlayLogic : PlayLogic {
	ArcadeMode arcadeMode;
	#region property
	public override bool EnableInput {
		get {
			return true;
		}
	}
	#endregion property

	#region led start
	public override void BeginLogic() {
		base.BeginLogic();
		arcadeMode = playScene.modeLogic as ArcadeMode;
		starItemTime = 0;
		hasShield = false;
		magnetItemTime = 0;
		magnetPullTime = 0;
		// The player starts with as much gold as the current character needs, so the score and the
		// gold begin at that threshold and not at zero.
		int count = GameData.Instance.GetGoldCountOfChar(GameData.Instance.CurrentCharacter);
		playScene.ScoreCount += count;
		ScoreManager.Instance.AddGold(count);
		UpdateGoldCount();
	}

	public override void UpdateLogic() {
		base.UpdateLogic();
		// The pull time keeps growing even without a magnet, but it is reset when a magnet is
		// picked up while none is active and on every page flip.
		magnetPullTime += Time.deltaTime;
		if(starItemTime > 0) {
			starItemTime -= Time.deltaTime;
		}
		if(magnetItemTime > 0) {
			magnetItemTime -= Time.deltaTime;
			if(magnetItemTime <= 0) {
				GameManager.Instance.PlayerControl.ShowMagnet(false);
			}
			// Still runs on the frame the magnet expires.
			PullItems(Time.deltaTime);
		}
	}


	public override void OnHalfFlipped(PageControl pc) {
		base.OnHalfFlipped(pc);
		// Only on the first three pages, and only if this mode has never been played, the pages
		// stop and a hint points at the pass position.
		if(pc.PageNum <= 3) {
			int c = GameData.Instance.PlayCountOf(playScene.gameMode);
			if(c == 0) {
				PageManager.Instance.PageSpeed = 0;
				StartCoroutine(HintScreenRt(pc));
			}
		}
	}


	/// <summary>
	/// Shows the hint for 3 seconds, hides it, waits another 0.5 seconds, then restores page speed
	/// 1.
	/// </summary>
	IEnumerator HintScreenRt(PageControl pc) {
		UIManager.Instance.ShowHint(pc.GetPassPositionInWorld());
		yield return new WaitForSeconds(3);
		UIManager.Instance.HideHint();
		yield return new WaitForSeconds(0.5f);
		PageManager.Instance.PageSpeed = 1;
	}
	#endregion led start

	#region PlayLogic
	/// <summary>
	/// Returns true when the player passed, or when a shield absorbs the miss (the shield is used
	/// up); otherwise returns false.
	/// </summary>
	public override bool OnPageFlipped(PageControl pc, bool passed) {
		magnetPullTime = 0;
		HighlightPosition();
		PlayGround.Instance.DestroyItems();
		if(passed) {
			return true;
		}
		if(hasShield) {
			hasShield = false;
			GameManager.Instance.PlayerControl.ShowShield(false);
			return true;
		}
		return false;
	}

	public override void OnEatItem(ItemControl ic) {
		switch(ic.itemType) {
			case ItemType.RedGold:
				// Power-up timers are set to 10 seconds, not added, so picking one up again only
				// restarts its countdown.
				arcadeMode.redGoldItemTime = 10;
				break;
			case ItemType.Magnet:
				if(magnetItemTime <= 0) {
					magnetPullTime = 0;
				}
				magnetItemTime = 10;
				GameManager.Instance.PlayerControl.ShowMagnet(true);
				break;
			case ItemType.Star:
				starItemTime = 10;
				break;
			case ItemType.Shield:
				hasShield = true;
				GameManager.Instance.PlayerControl.ShowShield(true);
				break;
			case ItemType.Event1:
				GameData.Instance.OnEatEventItem(0);
				break;
			case ItemType.Event2:
				GameData.Instance.OnEatEventItem(1);
				break;
			default:
				break;
		}
		int goldCount = ic.GoldCount;
		if(goldCount > 0) {
			playScene.ScoreCount += goldCount;
			ScoreManager.Instance.AddGold(goldCount);
			UpdateGoldCount();
			// Amounts below 5 show in yellow and larger ones in red, as "+N" at the item.
			Color hitCol = (goldCount < 5 ? Color.yellow : Color.red);
			TextFx.CreateFx(ic.transform.position, "+" + goldCount, hitCol);
		}
	}

	public override void OnPlayerMoved() {
		HighlightPosition();
	}
	#endregion PlayLogic

	/// <summary>
	/// Shows the highlight while the star is active, or when the player is within 0.3 units of the
	/// first page's pass position.
	/// </summary>
	bool canShowHighlightPosition() {
		if(starItemTime > 0) {
			return true;
		}
		PageControl pc = PageManager.Instance.FirstPage;
		if(pc != null) {
			Vector3 passPos = pc.GetPassPosition();
			Vector3 pos = GameManager.Instance.PlayerPosition;
			float dist = (passPos - pos).magnitude;
			if(dist < 0.3f) {
				return true;
			}
		}
		return false;
	}

	void HighlightPosition() {
		if(canShowHighlightPosition()) {
			PlayGround.Instance.HighlightPosition(Color.white);
		}
		else {
			PlayGround.Instance.HideHighlightPosition();
		}
	}

	/// <summary>
	/// Switches to the next character once gold reaches its threshold; at the last character
	/// GetNextChar returns the current index, so nothing changes.
	/// </summary>
	void UpdateGoldCount() {
		int c = ScoreManager.Instance.GoldCount;
		int charIndex = GameData.Instance.CurrentCharacter;
		int cnt;
		int nextChar;
		GameData.Instance.GetNextChar(out cnt, out nextChar);
		if(c >= cnt && charIndex != nextChar) {
			GameData.Instance.CurrentCharacter = nextChar;
		}
		playScene.modeLogic.UpdatePlayerView();
	}


	private float starItemTime = 0;
	private bool hasShield = false;
	private float magnetItemTime = 0;
	private float magnetPullTime = 0;

	/// <summary>
	/// Moves each appeared item toward the player by the fraction a of the gap: lift =
	/// clamp(t²·100, 0, 500), e.g. t=0.5 gives 25, and at a distance of 2 with f=0.02 the item
	/// covers 25% of the gap; Clamp01 keeps items from overshooting, and distances under 0.001 are
	/// skipped to avoid dividing by near zero.
	/// </summary>
	private void PullItems(float f) {
		Vector3 playerPos = GameManager.Instance.PlayerPosition;

		//pull items to player
		PlayGround.Instance.ForEachItems((ItemControl ic) => {
			Vector3 itemPos = ic.transform.localPosition;
			Vector3 vec = playerPos - itemPos;
			float l = vec.magnitude;
			if(l > 0.001f && ic.IsAppeared) {
				float lift = Mathf.Clamp(magnetPullTime * magnetPullTime * 100, 0, 500);
				float a = Mathf.Clamp01((lift / l) * f);
				ic.transform.localPosition += vec * a;
			}
		});

		//eat items near to player
		PlayGround.Instance.EatItemsNearToPlayer();
	}

}
