/*
 * Holds the play field singleton. It tracks live items, moves the player to snapped positions, and
 * eats the first item within 0.3 units of the player. Items come from the ItemFactory on the same
 * object. Eaten items are reported to GameManager before the onEatItem listeners. It also picks
 * random hole cells that differ from the previous hole. On page creation and flip events it
 * refreshes the player position marks from the first page's setup, or from a default setup when no
 * page exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayGround : MonoBehaviour {
	
	static PlayGround instance;

	public event Action<ItemControl> onEatItem=delegate{};
	public PlayerPositionMarks playerPositions;
	int prevHolePosx,prevHolePosy;
	List<ItemControl> itemList=new List<ItemControl>();
	
	public static PlayGround Instance
	{
		get{ return instance; }
	}

	void Awake()
	{
		instance=this;
	}
	
	void OnDestroy()
	{
		instance=null;
	}

	// Use this for initialization
	void Start () {
		GameManager.Instance.onSceneStateChanged+=OnSceneStateChanged;
		PageManager.Instance.onCreatePage+=OnCreatePage;
		PageManager.Instance.onPageFlipped+=OnPageFlipped;
		UpdatePlayerPositions();
	}

	void OnSceneStateChanged()
	{
		if(!GameManager.Instance.IsPlaying)
		{
			playerPositions.HideHighlightPosition();
		}
	}

	Vector3 PlayerPos{ get { return GameManager.Instance.PlayerPosition; }}

	public void MovePlayerTo(Vector3 pos,bool instantMove=false)
	{
		var pc=PageManager.Instance.FirstPage;
		if(pc==null) return;
		// The target is snapped with the first page's grid, or with its PositionToCellFunc when
		// one is set. Without a page the player does not move.
		var p=pc.PageSetup.PositionToCell(pos);

		var pctrl=GameManager.Instance.PlayerControl;
		if(instantMove)
		{
			pctrl.MoveToInstant(p);
		}
		else
		{
			pctrl.Position=p;
		}
		EatItemsNearToPlayer();
	}

	public void EatItemsNearToPlayer()
	{
		EatItemNearTo(GameManager.Instance.PlayerPosition);
	}

	public void HideHighlightPosition()
	{
		playerPositions.HideHighlightPosition();
	}
	
	public void HighlightPosition(Color color)
	{
		playerPositions.HighlightPosition(color);
	}

	public ItemControl CreateItem(Vector3 pos,ItemType itemType)
	{
		var itemFactory=GetComponent<ItemFactory>();
		// A random delay of up to 0.2 seconds staggers the appear sounds of items created
		// together.
		float soundDelay=UnityEngine.Random.Range(0f,0.2f);
		var itemControl=itemFactory.CreateItem(pos,itemType);
		itemList.Add(itemControl);
		itemControl.itemType=itemType;
		itemControl.StartAppear(soundDelay);
		return itemControl;
	}
	
	public Vector3 GetItemGenPosition(PageSetup pageSetup)
	{
		bool found;
		return GetItemGenPosition(pageSetup,out found);
	}

	public Vector3 GetItemGenPosition(PageSetup pageSetup,out bool found) {
		// The limit is half the cell diagonal. A candidate closer than this to an item or the
		// player is rejected. After 20 failed tries, the origin snapped to the grid is returned
		// and found is false.
		float minRadius=pageSetup.CellSize.magnitude/2;
		for(int i=0;i<20;i++) {
			var pos2=pageSetup.RandomCellPos;
			var pos=new Vector3(pos2.x,0,pos2.y);
			if(Instance.FindItemNearTo(pos,minRadius)) continue;
			if((PlayerPos-pos).magnitude<minRadius) continue;
			found=true;
			return pageSetup.PositionToCell(pos);
		}
		found=false;
		return pageSetup.PositionToCell(Vector3.zero);
	}

	public void DestroyItems()
	{
		foreach(var ic in itemList)
		{
			ic.StartDisappear();
		}
		// The list is cleared while the items play their disappear, so later searches and eating
		// no longer see them.
		itemList.Clear();
	}

	public void ForEachItems(System.Action<ItemControl> f)
	{
		foreach(var ic in itemList)
		{
			f(ic);
		}
	}

	public ItemControl FindItemNearTo(Vector3 pos,float r)
	{
		foreach(var ic in itemList)
		{
			var d=ic.transform.localPosition-pos;
			var dist=d.magnitude;
			// Returns the first item in list order within r, which is not necessarily the closest
			// one.
			if(dist<r) return ic;
		}
		return null;
	}

	void EatItemNearTo(Vector3 playerPos)
	{
		var ic=FindItemNearTo(playerPos,0.3f);
		if(ic)
		{
			// The item is removed before anyone is notified, so listeners and later searches no
			// longer find it.
			itemList.Remove(ic);
			OnEatItem(ic);
			ic.OnEatItem();
		}
	}

	void OnEatItem(ItemControl ic)
	{
		GameManager.Instance.OnEatItem(ic);
		onEatItem(ic);
	}

	public void SetPrevHolePos(int x,int y)
	{
		prevHolePosx=x;
		prevHolePosy=y;
	}
	
	public void GetRandomHolePosY(PageSetup pageSetup,int x,out int y)
	{
		for(;;)
		{
			// Keeps drawing rows until one is usable in column x and differs from the previous
			// hole's row, then records it as the new previous hole.
			y=UnityEngine.Random.Range(0,pageSetup.NumRows);
			if(!pageSetup.CheckPosition(x,y)) continue;
			if(y!=prevHolePosy) break;
		}
		SetPrevHolePos(x,y);
	}

	public void GetRandomHolePos(PageSetup pageSetup,out int x,out int y)
	{
		for(;;)
		{
			x=UnityEngine.Random.Range(0,pageSetup.NumCols);
			y=UnityEngine.Random.Range(0,pageSetup.NumRows);
			if(!pageSetup.CheckPosition(x,y)) continue;
			// A usable cell is accepted when it differs from the previous hole in at least one
			// coordinate.
			if(x!=prevHolePosx || y!=prevHolePosy) break;
		}
		SetPrevHolePos(x,y);
	}

	void OnCreatePage(PageControl pc)
	{
		// Marks change only when the new page is the first page, for example the page created
		// right after ClearPages.
		if(object.ReferenceEquals(pc,PageManager.Instance.FirstPage))
		{
			UpdatePlayerPositions();
		}
	}
	
	void OnPageFlipped(PageControl pc,bool passed)
	{
		UpdatePlayerPositions();
	}

	public void UpdatePlayerPositions()
	{
		var pc=PageManager.Instance.FirstPage;
		if(pc!=null)
		{
			UpdatePlayerPositions(pc.PageSetup);
		}
		else
		{
			var ps=new PageSetup();
			ps.ResetToDefault();
			UpdatePlayerPositions(ps);
		}
	}
	
	void UpdatePlayerPositions(PageSetup ps)
	{
		playerPositions.UpdateMarks(ps);
		playerPositions.gameObject.SetActive(ps.ShowPlayerPositions);
	}
}
