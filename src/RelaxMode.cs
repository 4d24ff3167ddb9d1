/*
 * Relax-mode page and item generation. GetPageSetup builds each page's 5x4 grid, its allowed
 * cells, display flags, creation interval and hole cell from the page number. CreateItems clears
 * the items and places new ones on the first page's setup, with density and gold value rising by
 * page-number bands. A separate check sometimes adds one random special item. Every placement goes
 * through CreateItem, which refuses a spot with an item already within 0.3 units.
 */
using UnityEngine;

public class RelaxMode
	: GameModeLogic
{
	// fields
	int lastItemGenPage;

	#region override methods	
	public override void BeginPlay()
	{
		base.BeginPlay();
		CreateItems(1);
		lastItemGenPage = 0;
	}
	
	public override void UpdatePlayerView()
	{
		IPlayerControl player = GameManager.Instance.PlayerControl;
		int goldCount = ScoreManager.Instance.GoldCount;
		
		player.SetCount(goldCount);
		
		player.UpdateCharacterTexture();
	}

	public override PageSetup GetPageSetup(int pageNum)
	{
		PageSetup setup = new PageSetup();

        setup.ResetToDefault();
		
		setup.NumCols = 5;

		setup.NumRows = 4;

        setup.LbBorder = new Vector2(0.25f, 0.7f);
        setup.RtBorder = new Vector2(0.25f, 0.7f);

        // Allowed cells open up in bands. Pages up to 35 exclude the edge columns and row 0, pages
        // up to 50 allow the edge columns only on row 2, and pages up to 70 exclude only row 0.
        // Later pages set PositionFunc to null.
        if (pageNum <= 35)
        {
            // x = 0, 4 rows no items
            // y = 0, 1 Line no items
            setup.PositionFunc = (x, y) =>
            {
                if (x == 0 || x == 4 || y == 0) return false;
                return true;
            };
        }
        else if (pageNum <= 50)
        {
            setup.PositionFunc = (x, y) =>
            {
                if (y == 0) return false;
                if (x == 0 || x == 4) return y == 2;
                return true;
            };
        }
        else if (pageNum <= 70)
        {
            setup.PositionFunc = (x, y) =>
            {
                if (y == 0) return false;
                return true;
            };
        }
        else
        {
            setup.PositionFunc = null;
        }
        
        // Visual aids drop away as pages advance: the cell boxes show up to page 100, and the
        // player positions up to page 150.
        setup.ShowCellBox = pageNum <= 100;
        setup.ShowPlayerPositions = pageNum <= 150;

        setup.CreationInterval = GetPageCreationInterval(pageNum);

        // Page 1 always uses cell (3,1) and records it as the previous hole. Pages 2 to 5 pick
        // column 1 or 3 with equal chance and let PlayGround choose the row. Later pages let
        // PlayGround pick both coordinates.
        if (pageNum == 1)
        {
            setup.holex = 3;
            setup.holey = 1;
            PlayGround.Instance.SetPrevHolePos(setup.holex, setup.holey);
        }
        else if (pageNum <= 5)
        {
            setup.holex = Random.Range(0, 2) == 0 ? 1 : 3;
            PlayGround.Instance.GetRandomHolePosY(setup, setup.holex, out setup.holey);
        }
        else
        {
            PlayGround.Instance.GetRandomHolePos(setup, out setup.holex, out setup.holey);
        }

        return setup;
	}

    protected virtual float GetPageCreationInterval(int pageNum)
    {
        return 1.0f;
    }

    protected ItemControl CreateItem(Vector3 pos, ItemType itemType = ItemType.Gold1)
    {
        // Returning null for a spot that is already occupied keeps duplicates out when the random
        // generator returns the same position twice.
        ItemControl existing = PlayGround.Instance.FindItemNearTo(pos, 0.3f);
        if (existing != null)
        {
            return null;
        }

        return PlayGround.Instance.CreateItem(pos, itemType);
    }

    protected Vector3 GetItemGenPosition(PageSetup pageSetup)
    {
        return PlayGround.Instance.GetItemGenPosition(pageSetup);
    }

    protected Vector3 CellPosition(PageSetup pageSetup, int x, int y)
    {
        Vector2 pos = pageSetup.CellPosAt(x, y);
        return new Vector3(pos.x, 0, pos.y);
    }

    public override void CreateItems(int nextPageNum)
    {
        PageControl firstPage = PageManager.Instance.FirstPage;

        if (firstPage == null)
        {
            Debug.Log("CreateItems no pages!");
            return;
        }

        // All existing items are removed first, so each call fully replaces the items rather than
        // adding to them.
        PlayGround.Instance.DestroyItems();

        PageSetup pageSetup = firstPage.PageSetup;

        // When the check passes, the random special item is placed before the regular items, so it
        // claims its spot first.
        if (IsItemGenTime(nextPageNum))
        {
            lastItemGenPage = nextPageNum;
            CreateRandomItem(pageSetup, nextPageNum);
        }

        if (nextPageNum <= 5)
        {
            int x, y;
            // Converts the first page's pass position to a cell and uses only its row, so early
            // pages get three items in columns 1 to 3 along the row the player must reach.
            pageSetup.PositionToCell(firstPage.GetPassPosition(), out x, out y);

            CreateItem(CellPosition(pageSetup, 1, y));
            CreateItem(CellPosition(pageSetup, 2, y));
            CreateItem(CellPosition(pageSetup, 3, y));
        }
        else if (nextPageNum > 5 && 
                 GetPageCreationInterval(nextPageNum) > GetPageCreationInterval(nextPageNum - 1))
        {
            // Runs when the creation interval grows from the previous page. Pages up to 70 fill
            // with Gold1, and later pages with Gold5.
            ItemType itemType = nextPageNum <= 70 ? ItemType.Gold1 : ItemType.Gold5;
            FillItems(pageSetup, itemType);
        }
        else if (nextPageNum <= 5)
        {
            CreateItem(firstPage.GetPassPosition());
        }
        else if (nextPageNum <= 10)
        {
            CreateItem(firstPage.GetPassPosition());

            CreateItem(GetItemGenPosition(pageSetup));
            CreateItem(GetItemGenPosition(pageSetup));
        }
        else if (nextPageNum <= 50)
        {
            for (int i = 0; i < 3; i++)
            {
                CreateItem(GetItemGenPosition(pageSetup));
            }
        }
        else if (nextPageNum <= 70)
        {
            for (int i = 0; i < 4; i++)
            {
                CreateItem(GetItemGenPosition(pageSetup));
            }
        }
        else if (nextPageNum <= 75)
        {
        	// Each of the bands 71 to 75, 101 to 105 and 151 to 155 places a single Gold5 at the
        	// pass position between the denser bands.
        	CreateItem(firstPage.GetPassPosition(), ItemType.Gold5);
        }
        else if (nextPageNum <= 100)
        {
            for (int i = 0; i < 5; i++)
            {
                ItemType itemType = i < 2 ? ItemType.Gold5 : ItemType.Gold1;
                CreateItem(GetItemGenPosition(pageSetup), itemType);
            }
        }
        else if (nextPageNum <= 105)
        {
            CreateItem(firstPage.GetPassPosition(), ItemType.Gold5);
        }
        else if (nextPageNum <= 150)
        {
            for (int i = 0; i < 6; i++)
            {
                ItemType itemType = i < 3 ? ItemType.Gold5 : ItemType.Gold1;
                CreateItem(GetItemGenPosition(pageSetup), itemType);
            }
        }
        else if (nextPageNum <= 155)
        {
            CreateItem(firstPage.GetPassPosition(), ItemType.Gold5);
        }
        else 
        {
            for (int i = 0; i < 7; i++)
            {
                ItemType itemType = i < 4 ? ItemType.Gold5 : ItemType.Gold1;
                CreateItem(GetItemGenPosition(pageSetup), itemType);
            }
        }
    }

    bool IsItemGenTime(int nextPageNum)
    {
        // Special items never appear before page 5. From there they are forced once nine or more
        // pages have passed since the last one, and otherwise come with a one-in-six chance.
        if (nextPageNum < 5) return false;

        int countDiff = nextPageNum - lastItemGenPage;

        if (countDiff >= 9) return true;

        if (Random.Range(0, 6) == 0) return true;

        return false;
    }

    ItemType RandomItem(int nextPageNum)
    {
        // Below page 70, half of the calls return Shield, Star or Magnet with equal chance. The
        // rest draw an enum value from RedGold's integer up to the value count minus one, because
        // Random.Range on ints excludes the upper bound.
        int startIndex = (int)ItemType.RedGold;
        int count = System.Enum.GetValues(typeof(ItemType)).Length;

        if (nextPageNum < 70 && Random.Range(0, 2) == 0)
        {
            switch (Random.Range(0, 3))
            {
                case 0: return ItemType.Shield;
                case 1: return ItemType.Star;
                case 2: return ItemType.Magnet;
            }
        }

        return (ItemType)Random.Range(startIndex, count);
    }

    protected void CreateRandomItem(PageSetup pageSetup, int nextPageNum)
    {
        bool empty;

        Vector3 pos = PlayGround.Instance.GetItemGenPosition(pageSetup, out empty);
        // Skips placement when the generator reports that the spot is not empty.
        if (!empty) return;

        CreateItem(pos, RandomItem(nextPageNum));
    }

    protected void FillItems(PageSetup pageSetup, ItemType itemType)
    {
        Vector3 playerPos = GameManager.Instance.PlayerPosition;

        pageSetup.ForeachCells(pos =>
        {
            Vector3 p = new Vector3(pos.x, 0, pos.y);
            // Skips any cell within 0.3 units of the player.
            if ((playerPos - p).magnitude > 0.3f)
            {
                CreateItem(p, itemType);
            }
        });
    }

    public override void FillItems(ItemType itemType)
    {
        PageControl firstPage = PageManager.Instance.FirstPage;

        if (firstPage == null)
        {
            return;
        }

        PlayGround.Instance.DestroyItems();

        PageSetup pageSetup = firstPage.PageSetup;

        FillItems(pageSetup, itemType);
    }

    #endregion

}
