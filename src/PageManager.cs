/*
 * Runs the stream of pages as a singleton. On each unpaused frame it advances every page by time
 * scaled by PageSpeed, then fires each page's events. It removes and destroys pages that report
 * flipped, and creates a new page once the creation delay has run out. Each new page gets its
 * setup from GameManager by sequence number and a flip animation 1.5 times its creation interval.
 * Creations and flips go to GameManager first and then to this class's event listeners. A flip
 * also reports whether the player position passed the page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PageManager : MonoBehaviour {

	
	static PageManager instance;
	List<PageControl> pages=new List<PageControl>();
	PageMaterial	lastPageMaterial;
	PageMaterial	lastFlippedPageMaterial;
	int pageMaterialSeq;
	float delayBeforeNextCreation=0;
	int pageNumSeq=0;

	public PageControl FirstPage {get { return pages.Count>0 ? pages[0]:null; } }
	public int NumPages {get {return pages.Count;}}
	public bool Paused {get;set;}
	public float PageSpeed {get;set;}
	public PageMaterial LastFlippedPageMaterial {get{return lastFlippedPageMaterial;}}

	public event Action onClearPages=delegate{};
	public event Action<PageControl> onCreatePage=delegate{};
	public event Action<PageControl> onHalfFlipped=delegate{};
	public event Action<PageControl,bool> onPageFlipped=delegate{};

	public PageManager()
	{
		Paused=false;
		PageSpeed=1;
	}


	public static PageManager Instance
	{
		get{ return instance; }
	}

	void Awake()
	{
		instance=this;
		lastPageMaterial=new PageMaterial();
		// Starts from a random material index. RandomPageColors then moves it on by one, wrapping
		// modulo the material count.
		pageMaterialSeq=UnityEngine.Random.Range(0,GameResources.Instance.GetNumPageMaterials());
		RandomPageColors();
		lastFlippedPageMaterial=lastPageMaterial;
	}

	public void RandomPageColors()
	{
		pageMaterialSeq=(pageMaterialSeq+1)%GameResources.Instance.GetNumPageMaterials();
		lastPageMaterial=GameResources.Instance.GetPageMaterial(pageMaterialSeq);
	}

	void OnDestroy()
	{
		instance=null;
	}

	public void Start()
	{
		GameManager.Instance.onGameOver+=OnGameOver;
	}

	void Update()
	{
		if(Paused) return;
		MoveByTime(Time.deltaTime*PageSpeed);
		// i only advances when a page stays, because RemoveAt shifts the next page into slot i.
		for(int i=0;i<pages.Count;)
		{
			PageControl pc=pages[i];
			
			pc.FireEvents();

			if(pc.IsFlipped)
			{
				// The page leaves the list before OnPageFlipped runs, so FirstPage already returns
				// the next page when listeners query it.
				pages.RemoveAt(i);
				OnPageFlipped(pc);
				Destroy(pc.gameObject);
			}
			else
			{
				i++;
			}
		}
		if(delayBeforeNextCreation<=0 && !Paused) CreateNextPage();
	}

	void MoveByTime(float deltaTime)
	{
		for(int i=0;i<pages.Count;i++)
		{
			PageControl pc=pages[i];
			pc.MovePage(deltaTime);
		}
		// The delay counts down by the same scaled time as page movement, so PageSpeed also
		// shortens the gap between new pages.
		if(delayBeforeNextCreation>0) delayBeforeNextCreation-=deltaTime;
	}

	public void MoveToHalfFlipped()
	{
		// Fast-forwards all pages and the creation delay by the time the first page needs to reach
		// half flip. A page is created first if none exists.
		if(pages.Count==0) CreateNextPage();
		PageControl pc=FirstPage;
		if(pc!=null)
		{
			var halfFlipTime=pc.TimeToHalfFlip();
			MoveByTime(halfFlipTime);
		}
	}

	public void OnHalfFlipped(PageControl pc)
	{
		GameManager.Instance.OnHalfFlipped(pc);
		onHalfFlipped(pc);
	}
	
	public void OnPageFlipped(PageControl pc)
	{
		lastFlippedPageMaterial=pc.PageMaterial;
		
		var passed=pc.TestPass(GameManager.Instance.PlayerPosition);
		
		GameManager.Instance.OnPageFlipped(pc,passed);
		onPageFlipped(pc,passed);
	}

	void OnGameOver()
	{
		pageNumSeq=0;
	}

	public void CreateNextPage()
	{
		// The pre-increment makes numbering start at 1 after ClearPages or game over has reset the
		// sequence to 0.
		int pageNum=++pageNumSeq;
		var pageSetup=GameManager.Instance.GetPageSetup(pageNum);
		lastPageMaterial=lastPageMaterial.Next();
		CreateNextPage(pageSetup,pageNum);
		delayBeforeNextCreation=pageSetup.CreationInterval;
	}
	void CreateNextPage(PageSetup pageSetup,int pageNum) {
		var builder=GetComponent<PageBuilder>();
		// When the setup names its own material, that material replaces the one just advanced, and
		// later pages continue from it.
		if(pageSetup.pageMaterial!=null)
			lastPageMaterial=pageSetup.pageMaterial.Value;
		var pageControl=builder.CreatePage(pageSetup,lastPageMaterial);
		// With the default interval of 2, a page takes 3 seconds to flip, so the next page is
		// created before it finishes.
		pageControl.flipAnimationLength=pageSetup.CreationInterval*1.5f;
		pageControl.onHalfFlipped+=OnHalfFlipped;
		pageControl.PageNum=pageNum;
		pageControl.Init();
		pages.Add(pageControl);

		GameManager.Instance.OnCreatePage(pageControl);
		onCreatePage(pageControl);
	}

	public void ClearPages()
	{
		for(int i=0;i<pages.Count;i++)
		{
			PageControl pc=pages[i];
			Destroy(pc.gameObject);
		}
		pages.Clear();
		pageNumSeq=0;
		delayBeforeNextCreation=0;
		onClearPages();
	}
}
