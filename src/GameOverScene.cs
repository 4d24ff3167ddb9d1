/*
 * Shows the results when the scene becomes active. It records the play scene's score, reads back
 * the best score, pauses the pages, shows the hole at the player and starts a coroutine. That
 * coroutine waits two seconds, tilts the main camera down and then calls FireOnGameOverResult.
 * Deactivation unpauses, hides the hole, stops the coroutine and turns the camera back to the
 * rotation saved on activation. The start button first asks GameManager's onStartGameBtn hook,
 * which can take over the restart.
 */
using UnityEngine;
using System.Collections;

public class GameOverScene : GameSceneControl
{
    public NumberUI scoreLink;
    public NumberUI maxScoreLink;

    public Renderer characterLink;

    public TearedHole holeLink;

    public Texture classicCharTex;

    private int score;
    private int bestScore;

    private Vector3 originalCamRot;

    void Start()
    {
        holeLink.Hide();

        GameManager.Instance.gameOverScene = this;
    }

    public override void OnActiveScene()
    {
        if (IsActiveScene)
        {
            PlayScene ps = GameManager.Instance.playScene;

            score = ps.ScoreCount;
            // The score is added before BestScore is read, so the displayed best already includes
            // this run.
            GameData.Instance.AddScore(ps.gameMode, score);
            bestScore = GameData.Instance.BestScore(ps.gameMode);

            GameData.Instance.PostHiScores();

            scoreLink.Text = score.ToString();
            maxScoreLink.Text = bestScore.ToString();

            UpdateCharacterTexture();

            PageManager.Instance.Paused = true;

            holeLink.ShowAt(GameManager.Instance.PlayerPosition);

            // Saved here so both the tilt in ShowSequence and the restore on deactivation are
            // relative to the pre-tilt angle.
            originalCamRot = Camera.main.transform.rotation.eulerAngles;

            StartCoroutine("ShowSequence");
        }
        else
        {
            PageManager.Instance.Paused = false;
            holeLink.Hide();

            // Stopping the coroutine keeps a pending tilt or result event from firing after the
            // scene has been left early.
            StopCoroutine("ShowSequence");

            iTween.RotateTo(Camera.main.gameObject, iTween.Hash("rotation", originalCamRot,
                                                                "time", 0.5f, "easetype", "easeOutQuad"));
        }
    }

    IEnumerator ShowSequence()
    {
        yield return new WaitForSeconds(2);
        
        // Rotates 50 degrees about the X axis from the saved rotation, over half a second.
        iTween.RotateTo(Camera.main.gameObject, iTween.Hash("rotation", originalCamRot - Vector3.right * 50,
                                                            "time", 0.5f, "easetype", "easeInQuad"));

		yield return new WaitForSeconds(0.5f);

        GameManager.Instance.FireOnGameOverResult();
    }

    void UpdateCharacterTexture()
    {
    	switch (GameManager.Instance.GameMode)
    	{
    	case GameMode.ClassicMode:
    		characterLink.material.mainTexture = classicCharTex;
    		break;
    	default:
    		Texture tex = GameResources.Instance.GetTextureByCharacterIndex(GameData.Instance.CurrentCharacter);
    		characterLink.material.mainTexture = tex;
    		break;
    	}
    }

    public void OnStartGameBtn()
    {
    	if (GameManager.Instance.onStartGameBtn != null)
    	{
    		// A true result means the hook handled the restart itself, so play is not started
    		// here.
    		if (GameManager.Instance.onStartGameBtn())
				return;
    	}
    	GameManager.Instance.StartGamePlay();
    }

    public void OnHomeBtn()
    {
        holeLink.Hide();
    	GameManager.Instance.ReturnToHome();
    }

    public void OnShareBtn()
    {
    	string message = string.Format("I scored {0} in PageFlipper!!", bestScore);
    	
    	GameCenter.Instance.OnShareBtn(message);
    }
}
