/*
 * Shows and hides the pause and resume buttons, the screen fader and the pause counter according
 * to GameManager state. The player may pause at most three times per game, counted down in
 * PauseCount.
 */
using UnityEngine;

public class PlaySceneUI : MonoBehaviour {

	public UIShowHideControl pauseBtn;
	public UIShowHideControl resumeBtn;
	public GameObject pausedScreenFader;
	public CountView PauseCountLink;

	SecureInt pauseCount=SecureIntMgr.Instance.CreateSecureInt(0);
	int PauseCount{ 
		get{ return pauseCount.Value; }
		// The setter also pushes the value to the linked counter view.
		set{ pauseCount.Value=value; PauseCountLink.Count=value; }
	}
	
	// Use this for initialization
	void Start(){
		GameManager.Instance.onPauseResumeGame+=UpdateUI;
		GameManager.Instance.onSceneStateChanged+=UpdateUI;
		GameManager.Instance.onStartGame+=OnStartGame;
		pausedScreenFader.SetActive(false);
		PauseCountLink.gameObject.SetActive(false);
	}

	void OnStartGame()
	{
		PauseCount=3;
		PauseCountLink.UpdateInstant();
	}

	void UpdateUI(){
		// The pause button shows only while playing, unpaused, with pauses left. Resume, the fader
		// and the counter show only while paused in play.
		if(GameManager.Instance.IsPlaying && !GameManager.Instance.Paused && PauseCount>0)
		{
			pauseBtn.Show(0.5f,0);
		}
		else
		{
			pauseBtn.Hide(0.5f);
		}
		if(GameManager.Instance.IsPlaying && GameManager.Instance.Paused)
		{
			resumeBtn.Show(0.5f,0);
			pausedScreenFader.SetActive(true);
			PauseCountLink.gameObject.SetActive(true);
		}
		else
		{
			resumeBtn.Hide(0.5f);
			pausedScreenFader.SetActive(false);
			PauseCountLink.gameObject.SetActive(false);
		}
	}

	public void OnPauseBtn()
	{
		// Pausing is refused once the count is zero or while pages are already paused.
		if(GameManager.Instance.IsPlaying && PauseCount>0 && !PageManager.Instance.Paused)
		{
			PauseCount--;
			GameManager.Instance.PauseGamePlay();
		}
	}

	public void OnResumeBtn()
	{
		if(GameManager.Instance.IsPlaying)
		{
			GameManager.Instance.ResumeGamePlay();
		}
	}

	void OnApplicationFocus(bool focus)
	{
		// Losing focus goes through the same checks, so it also uses up one of the remaining
		// pauses.
		if(!focus)
		{
			OnPauseBtn();
		}
	}
}
