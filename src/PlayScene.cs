/*
 * Drives a play session through a mode logic and a chain of play logics. Activating the scene
 * clears items and pages, creates the first page, resets the score, begins the mode and starts the
 * chain at startLogic. Each logic runs until its page-flip handler returns false. EndLogic then
 * hands control to its nextLogic, or ends the game when there is none. Input, page setups, half
 * flips, flips and eaten items are offered to the current logic.
 */
using UnityEngine;

public class GameModeLogic : MonoBehaviour {

	public virtual void BeginPlay() { }
	public virtual void UpdatePlay() { }
	public virtual void EndPlay() { }
	public virtual void UpdatePlayerView() {}
	
	public virtual PageSetup GetPageSetup(int pageNum)
	{
		// The default mode gives every page the reset setup: a 3 by 3 grid on a 5 by 5 page.
		var ps=new PageSetup();
		ps.ResetToDefault();
		return ps;
	}
	
	public virtual void CreateItems(int nextPageNum){}
	public virtual void FillItems(ItemType itemType){}
}

public class PlayLogic : MonoBehaviour {

	public PlayScene playScene {get;set;}
	public PlayLogic nextLogic;
	public virtual bool EnableInput{ get{return false;}}
	public virtual void BeginLogic(){}
	public virtual void EndLogic(){}
	public virtual void UpdateLogic(){}
	public virtual bool OnInput (Vector3 pos,int state) { return false; }
	public virtual void OnHalfFlipped(PageControl pc){}
	public virtual bool OnPageFlipped(PageControl pc,bool passed) { return false;}
	public virtual void OnNextPage() {}
	public virtual void OnEatItem(ItemControl ic) {}
	public virtual void ModifyPageSetup(int pageNum,ref PageSetup ps){}
	public virtual void OnPlayerMoved() {}
}

public class PlayScene : GameSceneControl {

	public GameMode gameMode;
	public PlayLogic startLogic;
	PlayLogic currentLogic;
	public GameModeLogic modeLogic;

	SecureInt scoreCount=SecureIntMgr.Instance.CreateSecureInt(0);
	public int ScoreCount{
		get{ return scoreCount.Value; }
		set{ scoreCount.Value=value; }
	}

	// Use this for initialization
	void Start () {
		GameManager.Instance.playScene=this;
	}

	public override bool EnableInput {
		get {
			return currentLogic!=null && currentLogic.EnableInput;
		}
	}

	public override void OnInput (Vector3 pos,int state) {
		// A logic that returns true consumes the input, and the player does not move. Otherwise
		// the point is converted into the play field's local space before it is snapped.
		if(currentLogic!=null && currentLogic.OnInput(pos,state)) return;
		pos = PlayGround.Instance.transform.InverseTransformPoint(pos);
		PlayGround.Instance.MovePlayerTo (pos);
		if(currentLogic!=null) currentLogic.OnPlayerMoved ();
	}

	public override void OnActiveScene() {
		if(IsActiveScene)
		{
			PlayGround.Instance.DestroyItems();
			PageManager.Instance.ClearPages();
			PageManager.Instance.CreateNextPage();
			ScoreCount=0;
			modeLogic.BeginPlay();
			modeLogic.UpdatePlayerView();
			BeginLogic(startLogic);
		}
		else
		{
			if(currentLogic!=null)
			{
				currentLogic.EndLogic();
				currentLogic=null;
			}
			modeLogic.EndPlay();
		}
	}

	void BeginLogic(PlayLogic pl)
	{
		currentLogic=pl;
		currentLogic.playScene=this;
		currentLogic.BeginLogic();
	}

	public void EndLogic()
	{
		if(currentLogic!=null)
		{
			var cl=currentLogic;
			var next=cl.nextLogic;
			// currentLogic is cleared before EndLogic runs, so calls made during it see no current
			// logic.
			currentLogic=null;
			cl.EndLogic();
			if(next!=null)
			{
				BeginLogic(next);
			}
			else
			{
				GameManager.Instance.OnGameOver();
			}
		}
	}

	// Update is called once per frame
	void Update () {
		modeLogic.UpdatePlay ();
		if(IsActiveScene && !GameManager.Instance.Paused && currentLogic!=null)
		{
			currentLogic.UpdateLogic();
		}
	}

	public override PageSetup GetPageSetup(int pageNum)
	{
		var pageSetup=modeLogic.GetPageSetup(pageNum);
		if(currentLogic!=null)
		{
			// Through the ref parameter the logic may edit the mode's setup or replace it.
			currentLogic.ModifyPageSetup(pageNum,ref pageSetup);
		}
		return pageSetup;
	}

	public override void OnHalfFlipped (PageControl pc)
	{
		currentLogic.OnHalfFlipped(pc);
	}

	public override void OnPageFlipped(PageControl pc, bool passed)
	{
		if(!currentLogic.OnPageFlipped (pc,passed))
		{
			EndLogic();
		}
		// Items for the next page are created only while a logic is still running. That is not the
		// case after the last logic has ended the game.
		if(currentLogic!=null)
		{
			modeLogic.CreateItems(pc.PageNum+1);
			currentLogic.OnNextPage();
		}
	}

	public override void OnEatItem (ItemControl ic)
	{
		currentLogic.OnEatItem(ic);
	}
}
