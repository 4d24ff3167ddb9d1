/*
 * Lobby scene. On activation it spawns an extra classic-look player beside the real one, pauses
 * and clears the pages, and fades in the castle image. On deactivation it reverses these steps and
 * destroys the extra player. Each mode button sets which PlayScene GameManager will run before
 * starting play. Start registers the lobby with GameManager and begins the announcement download.
 */
using UnityEngine;

public class LobbyScene : GameSceneControl
{
    public Renderer castleImg;
    public PlayScene classicPlayScene;
	public PlayScene arcadePlayScene;
	public PlayScene relaxPlayScene;

    // classic play logic
    public GameObject playerPrefab;
    PlayerView classicPlayer;
    public Texture classicCharacterTex;
    public AnnounceUI announceUI;

    void Start()
	{
        castleImg.enabled = false;

        GameManager.Instance.readyScene = this;

        announceUI.StartDownload(this);
	}
	
	public override void OnActiveScene()
	{
		IPlayerControl player = GameManager.Instance.PlayerControl;

		if (IsActiveScene)
		{
            // A new instance is made on each activation and destroyed in the else branch, which
            // then clears classicPlayer.
            GameObject go = Instantiate(playerPrefab) as GameObject;
            classicPlayer = go.GetComponent<PlayerView>();
            classicPlayer.transform.parent = PlayGround.Instance.transform;
            classicPlayer.MoveToInstant(new Vector3(3.4f, 0, 3));
            classicPlayer.JumpLoopHeight = 0.5f;

            classicPlayer.SetCharacterTexture(classicCharacterTex);

            player.JumpLoopHeight = 0.5f;
		    player.MoveToInstant(new Vector3(1.6f, 0, 3));

		    // Pages are paused and cleared so the lobby shows no flipping; OnHalfFlipped pauses
		    // again if a page reaches its midpoint.
		    PageManager.Instance.Paused = true;
		    PageManager.Instance.PageSpeed = 1.0f;
		    PageManager.Instance.ClearPages();

            // Called after both players are placed, so the playground sees their new positions.
            PlayGround.Instance.UpdatePlayerPositions();

            ShowCastleImg(true);
		}
		else
		{
            player.JumpLoopHeight = 0.0f;

            PageManager.Instance.Paused = false;
            ShowCastleImg(false);

            Destroy(classicPlayer.gameObject);
            classicPlayer = null;
		}
	}

    void ShowCastleImg(bool v)
    {
        // The renderer is enabled before either fade so the fade-out stays visible; it is disabled
        // only in the fade-out completion callback.
        castleImg.enabled = true;
        iTween.FadeTo(castleImg.gameObject, iTween.Hash("alpha", v ? 1.0f : 0.0f, 
                                                        "time", 0.5f, "easetype", "easeInQuad",
                                                        "oncompletetarget", gameObject, "oncomplete",
                                                        v ? "OnCastleImgFadeIn" : "OnCastleImgFadeOut"));
    }

    void OnCastleImgFadeIn()
    {
    }

    void OnCastleImgFadeOut()
    {
        castleImg.enabled = false;
    }

    public override void OnHalfFlipped(PageControl pc)
    {
        PageManager.Instance.Paused = true;
    }

	public void OnStartGameClassicBtn()
	{
		GameManager.Instance.playScene = classicPlayScene;
		GameManager.Instance.StartGamePlay();
	}

	public void OnStartGameArcadeBtn()
	{
		GameManager.Instance.playScene = arcadePlayScene;
		GameManager.Instance.StartGamePlay();
	}

	public void OnStartGameRelaxBtn()
	{
		GameManager.Instance.playScene = relaxPlayScene;
		GameManager.Instance.StartGamePlay();
	}

	public void OnHomePageBtn()
	{
		Application.OpenURL("http://studio.example/");
	}
	
	public void OnSignInOutBtn()
	{
	    if (GameCenter.Instance.IsConnected)
        {
            GameCenter.Instance.Logout();
        }
        else
        {
            GameCenter.Instance.Login();
        }
	}
}
