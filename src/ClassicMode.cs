/*
 * Runs the classic mode: each page is a single cell the size of a hole, set at a random spot on a
 * 5-unit page, with a new material and a fixed 2-second interval, and no items. GetPageSetup asks
 * GetRandomHolePos for a hole center that stays apart from the previous one, and it advances the
 * shared page material. BeginPlay clears the previous-hole flag, so the first hole of a run is
 * kept apart from the player's position.
 */
using UnityEngine;

public class ClassicMode : GameModeLogic {
	public Texture classicCharacterTex;

	private static readonly float pageSize = 5;
	private static readonly float borderSz = 0.5f;
	private static readonly float holeRadius = 0.6f;
	/// <summary>
	/// Allowed range for a hole center on both axes, from 1.1 to 3.9, so the whole hole stays
	/// inside the 0.5 border.
	/// </summary>
	private static readonly Vector2 holeCenterRange = new Vector2(
		borderSz + holeRadius,
		pageSize - (borderSz + holeRadius)
	);

	private Vector2 prevHolePos;
	private bool prevHolePosValid = false;
	/// <summary>
	/// Starting colors for the page material; GetPageSetup advances it with Next() for each page.
	/// </summary>
	PageMaterial lastPageMaterial;

	public ClassicMode() {
		lastPageMaterial.color1 = new Color(0.49f, 0.4f, 0.45f);
		lastPageMaterial.color2 = new Color(0.87f, 0.8f, 0.55f);
	}

	#region override
	public override void BeginPlay() {
		base.BeginPlay();
		prevHolePosValid = false;
	}

	public override void UpdatePlayerView() {
		IPlayerControl playerControl = GameManager.Instance.PlayerControl;
		playerControl.SetCharacterTexture(classicCharacterTex);
	}

	public override PageSetup GetPageSetup(int pageNum) {
		PageSetup ps = new PageSetup();
		ps.ResetToDefault();
		ps.NumCols = 1;
		ps.NumRows = 1;
		ps.PositionFunc = null;
		ps.ShowCellBox = false;
		ps.ShowPlayerPositions = false;
		ps.CreationInterval = 2;
		ps.holex = 0;
		ps.holey = 0;
		Vector2 r = GetRandomHolePos();
		// The borders make the single cell exactly cover the hole; e.g. center (2,3) gives
		// LbBorder (1.4,2.4) and RtBorder (2.4,1.4).
		ps.LbBorder = new Vector2(r.x - holeRadius, r.y - holeRadius);
		ps.RtBorder = new Vector2(pageSize - (r.x + holeRadius), pageSize - (r.y + holeRadius));
		// Clamps positions to the page minus its 0.5 border on x and z.
		ps.PositionToCellFunc = (Vector3 pos) => {
			return new Vector3(
				Mathf.Clamp(pos.x, borderSz, pageSize - borderSz),
				0,
				Mathf.Clamp(pos.z, borderSz, pageSize - borderSz)
			);
		};
		lastPageMaterial = lastPageMaterial.Next();
		ps.pageMaterial = lastPageMaterial;
		return ps;
	}

	public override void CreateItems(int nextPageNum) {
	}
	#endregion override

	/// <summary>
	/// When the new center is within 1.2 units of the previous one on both axes, x is pushed 1.2
	/// units away, toward the page center; e.g. previous (1.5,2) and new (2.0,2.5) become
	/// (2.7,2.5).
	/// </summary>
	Vector2 GetRandomHolePos() {
		if(!prevHolePosValid) {
			Vector3 p = GameManager.Instance.PlayerPosition;
			prevHolePos.x = p.x;
			prevHolePos.y = p.z;
		}
		Vector2 n;
		n.x = Random.Range(holeCenterRange.x, holeCenterRange.y);
		n.y = Random.Range(holeCenterRange.x, holeCenterRange.y);
		if(Mathf.Abs(prevHolePos.x - n.x) < holeRadius * 2 && Mathf.Abs(prevHolePos.y - n.y) < holeRadius * 2) {
			if(prevHolePos.x < pageSize / 2) {
				n.x = prevHolePos.x + holeRadius * 2;
			}
			else {
				n.x = prevHolePos.x - holeRadius * 2;
			}
		}
		prevHolePos = n;
		prevHolePosValid = true;
		return n;
	}
}
