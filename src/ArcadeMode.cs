/*
 * Runs the arcade game mode: it sets each page's grid, hole position and flip interval, and places
 * gold and power-up items on the page about to be flipped. GetPageSetup and
 * GetPageCreationInterval make pages harder in bands of page number. CreateItems clears the board
 * and places items for the current band through CreateItem, which skips spots that are already
 * taken and upgrades gold while the red-gold timer runs. The timer is set from outside and counted
 * down in UpdatePlay, and lastItemGenPage carries over between CreateItems calls so that a random
 * item is tried at least every nine pages from page 5 on.
 */
using UnityEngine;

public class ArcadeMode : GameModeLogic {
	/// <summary>
	/// Page number of the last random-item attempt; BeginPlay resets it to 0, so the first forced
	/// attempt lands on page 9.
	/// </summary>
	private int lastItemGenPage;

	/// <summary>
	/// Seconds left of the red-gold effect; while it is positive, CreateItem turns every requested
	/// Gold1 into Gold5.
	/// </summary>
	public float redGoldItemTime { get; set; }

	#region override
	public override void BeginPlay() {
		base.BeginPlay();

		lastItemGenPage = 0;
		redGoldItemTime = 0;
		// Items for page 1 are placed as soon as play begins.
		CreateItems(1);
	}

	public override void UpdatePlay() {
		base.UpdatePlay();

		if(redGoldItemTime > 0) {
			redGoldItemTime -= Time.deltaTime;
		}
	}

	public override void UpdatePlayerView() {
		IPlayerControl playerControl = GameManager.Instance.PlayerControl;
		int goldCount = ScoreManager.Instance.GoldCount;
		playerControl.SetCount(goldCount);
		playerControl.UpdateCharacterTexture();
	}

	/// <summary>
	/// Every arcade page is a 5x4 grid; PositionFunc returns false for the outer columns and row 0
	/// up to page 35, opens the outer columns only on row 2 up to page 50, and blocks only row 0 up
	/// to page 70; later pages set no function.
	/// </summary>
	public override PageSetup GetPageSetup(int pageNum) {
		PageSetup ps = new PageSetup();
		ps.ResetToDefault();
		ps.NumCols = 5;
		ps.NumRows = 4;
		ps.LbBorder = new Vector2(0.25f, 0.7f);
		ps.RtBorder = new Vector2(0.25f, 0.7f);
		if(pageNum <= 35) {
			ps.PositionFunc = (int x, int y) => {
				if(x == 0 || x == 4 || y == 0) {
					return false;
				}
				return true;
			};
		}
		else if(pageNum <= 50) {
			ps.PositionFunc = (int x, int y) => {
				if(y == 0) {
					return false;
				}
				if(x == 0 || x == 4) {
					return y == 2;
				}
				return true;
			};
		}
		else if(pageNum <= 70) {
			ps.PositionFunc = (int x, int y) => {
				if(y == 0) {
					return false;
				}
				return true;
			};
		}
		else {
			ps.PositionFunc = null;
		}
		ps.ShowCellBox = (pageNum <= 100);
		ps.ShowPlayerPositions = (pageNum <= 150);
		ps.CreationInterval = GetPageCreationInterval(pageNum);
		// Page 1 always puts the hole at cell (3,1) and records that as the previous hole; pages 2
		// to 5 pick column 1 or 3 (Random.Range(0,2) yields 0 or 1) with a random row; later pages
		// pick both at random.
		if(pageNum == 1) {
			ps.holex = 3;
			ps.holey = 1;
			PlayGround.Instance.SetPrevHolePos(ps.holex, ps.holey);
		}
		else if(pageNum <= 5) {
			ps.holex = (Random.Range(0, 2) == 0 ? 1 : 3);
			PlayGround.Instance.GetRandomHolePosY(ps, ps.holex, out ps.holey);
		}
		else {
			PlayGround.Instance.GetRandomHolePos(ps, out ps.holex, out ps.holey);
		}
		return ps;
	}

	/// <summary>
	/// Starts from a base interval that shrinks by page band, from 2 down to 1.6, then shortens it
	/// further in a 15-page sawtooth from page 15 on.
	/// </summary>
	protected virtual float GetPageCreationInterval(int pageNum) {
		float interval = 2;
		if(pageNum == 1) {
			interval = 1;
		}
		else if(pageNum <= 10) {
			interval = 2;
		}
		else if(pageNum <= 15) {
			interval = 1.9f;
		}
		else if(pageNum <= 35) {
			interval = 1.9f;
		}
		else if(pageNum <= 50) {
			interval = 1.8f;
		}
		else if(pageNum <= 70) {
			interval = 1.8f;
		}
		else if(pageNum <= 150) {
			interval = 1.7f;
		}
		else {
			interval = 1.6f;
		}
		// b is 0 for the first six pages of each 15-page cycle and then climbs to 9; e.g. page 25
		// gives a=10, b=5, 1.9*0.92^5 ≈ 1.25, page 29 gives b=9 and is clamped to 1, and page 30
		// resets to 1.9.
		if(pageNum >= 15) {
			int a = pageNum - 15;
			int b = Mathf.Max(0, (a % 15) - 5);
			interval = Mathf.Max(1, interval * Mathf.Pow(0.92f, b));
		}
		return interval;
	}

	/// <summary>
	/// Returns null without creating anything when another item already sits within 0.3 units of
	/// pos, so repeated or overlapping positions give a single item.
	/// </summary>
	protected ItemControl CreateItem(Vector3 pos, ItemType itemType = ItemType.Gold1) {
		if(itemType == ItemType.Gold1 && redGoldItemTime > 0) {
			itemType = ItemType.Gold5;
		}
		if(PlayGround.Instance.FindItemNearTo(pos, 0.3f) != null) {
			return null;
		}
		return PlayGround.Instance.CreateItem(pos, itemType);
	}

	protected Vector3 GetItemGenPosition(PageSetup pageSetup) {
		return PlayGround.Instance.GetItemGenPosition(pageSetup);
	}

	protected Vector3 CellPosition(PageSetup pageSetup, int x, int y) {
		Vector2 v = pageSetup.CellPosAt(x, y);
		return new Vector3(v.x, 0, v.y);
	}

	/// <summary>
	/// Builds the items for the page about to be flipped: it clears every existing item, may try
	/// one random item, then places gold based on the band that nextPageNum falls in.
	/// </summary>
	public override void CreateItems(int nextPageNum) {
		PageControl pc = PageManager.Instance.FirstPage;
		if(pc == null) {
			Debug.Log("CreateItems no pages!");
			return;
		}
		PlayGround.Instance.DestroyItems();
		PageSetup pageSetup = pc.PageSetup;
		if(IsItemGenTime(nextPageNum)) {
			// Updated before the placement, so a failed placement still counts as an attempt.
			lastItemGenPage = nextPageNum;
			CreateRandomItem(pageSetup, nextPageNum);
		}
		// Early pages place three Gold1 in columns 1 to 3 of the row that holds the pass position.
		if(nextPageNum <= 5) {
			int px, py;
			pageSetup.PositionToCell(pc.GetPassPosition(), out px, out py);
			CreateItem(CellPosition(pageSetup, 1, py), ItemType.Gold1);
			CreateItem(CellPosition(pageSetup, 2, py), ItemType.Gold1);
			CreateItem(CellPosition(pageSetup, 3, py), ItemType.Gold1);
			return;
		}
		// When the interval goes up, as from page 29 (1) to page 30 (1.9), the whole grid is
		// filled with gold instead of the usual pattern.
		if(nextPageNum > 5 && GetPageCreationInterval(nextPageNum) > GetPageCreationInterval(nextPageNum - 1)) {
			ItemType it = (nextPageNum <= 70 ? ItemType.Gold1 : ItemType.Gold5);
			FillItems(pageSetup, it);
			return;
		}
		// Later bands add more gold and a growing share of Gold5 (2 of 5, 3 of 6, then 4 of 7),
		// and the five-page bands after 70, 100 and 150 put a single Gold5 on the pass position.
		if(nextPageNum <= 10) {
			CreateItem(pc.GetPassPosition(), ItemType.Gold1);
			CreateItem(GetItemGenPosition(pageSetup), ItemType.Gold1);
			CreateItem(GetItemGenPosition(pageSetup), ItemType.Gold1);
		}
		else if(nextPageNum <= 50) {
			for(int i = 0; i < 3; ++i) {
				CreateItem(GetItemGenPosition(pageSetup), ItemType.Gold1);
			}
		}
		else if(nextPageNum <= 70) {
			for(int i = 0; i < 4; ++i) {
				CreateItem(GetItemGenPosition(pageSetup), ItemType.Gold1);
			}
		}
		else if(nextPageNum <= 75) {
			CreateItem(pc.GetPassPosition(), ItemType.Gold5);
		}
		else if(nextPageNum <= 100) {
			for(int i = 0; i < 5; ++i) {
				ItemType t = (i < 2 ? ItemType.Gold5 : ItemType.Gold1);
				CreateItem(GetItemGenPosition(pageSetup), t);
			}
		}
		else if(nextPageNum <= 105) {
			CreateItem(pc.GetPassPosition(), ItemType.Gold5);
		}
		else if(nextPageNum <= 150) {
			for(int i = 0; i < 6; ++i) {
				ItemType t = (i < 3 ? ItemType.Gold5 : ItemType.Gold1);
				CreateItem(GetItemGenPosition(pageSetup), t);
			}
		}
		else if(nextPageNum <= 155) {
			CreateItem(pc.GetPassPosition(), ItemType.Gold5);
		}
		else {
			for(int i = 0; i < 7; ++i) {
				ItemType t = (i < 4 ? ItemType.Gold5 : ItemType.Gold1);
				CreateItem(GetItemGenPosition(pageSetup), t);
			}
		}
	}

	/// <summary>
	/// Never true below page 5; true once 9 or more pages have passed since the last attempt;
	/// otherwise true with a 1 in 6 chance.
	/// </summary>
	bool IsItemGenTime(int nextPageNum) {
		if(nextPageNum < 5) {
			return false;
		}
		if((nextPageNum - lastItemGenPage) >= 9) {
			return true;
		}
		if(Random.Range(0, 6) == 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Event items are considered only when events are enabled, with a 20% chance, and Event1 takes
	/// 25% of those.
	/// </summary>
	ItemType RandomItem(int nextPageNum) {
		if(GameData.Instance.GameEventEnabled && Random.Range(0, 100) < 20) {
			if(Random.Range(0, 100) < 25) {
				return ItemType.Event1;
			}
			return ItemType.Event2;
		}
		int first = (int)ItemType.RedGold;
		int last = (int)ItemType.Event1;
		// Below page 70, half the remaining draws give shield, star or magnet with equal odds.
		if(nextPageNum < 70 && Random.Range(0, 2) == 0) {
			switch(Random.Range(0, 3)) {
				case 0:
					return ItemType.Shield;
				case 1:
					return ItemType.Star;
				case 2:
					return ItemType.Magnet;
				default:
					break;
			}
		}
		// The integer Random.Range leaves out its upper bound, so this picks from RedGold up to
		// the value just before Event1 in enum order.
		return (ItemType)Random.Range(first, last);
	}

	/// <summary>
	/// Does nothing when the playground reports that it has no valid position.
	/// </summary>
	protected void CreateRandomItem(PageSetup pageSetup, int nextPageNum) {
		bool valid;
		Vector3 p = PlayGround.Instance.GetItemGenPosition(pageSetup, out valid);
		if(!valid) {
			return;
		}
		ItemType itemType = RandomItem(nextPageNum);
		CreateItem(p, itemType);
	}

	/// <summary>
	/// Puts itemType on every grid cell except the one within 0.3 units of the player, so the
	/// player is not standing on a new item.
	/// </summary>
	protected void FillItems(PageSetup pageSetup, ItemType itemType) {
		Vector3 playerPos = GameManager.Instance.PlayerPosition;
		pageSetup.ForeachCells((Vector2 pos) => {
			Vector3 p = new Vector3(pos.x, 0, pos.y);
			if((playerPos - p).magnitude > 0.3f) {
				CreateItem(p, itemType);
			}
		});
	}
	#endregion override

	/// <summary>
	/// Public entry point that clears the board and fills the first page's grid; it does nothing
	/// when there is no page.
	/// </summary>
	public override void FillItems(ItemType itemType) {
		PageControl pc = PageManager.Instance.FirstPage;
		if(pc == null) {
			return;
		}
		PlayGround.Instance.DestroyItems();
		PageSetup pageSetup = pc.PageSetup;
		FillItems(pageSetup, itemType);
	}
}
