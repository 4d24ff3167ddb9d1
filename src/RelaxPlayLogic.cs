/*
 * Relax-mode play rules. Star and magnet effects run on timers and the shield is a flag; all three
 * are reset in BeginLogic, and the timers count down each UpdateLogic. Eating an item applies its
 * effect, adds its gold to both the score and ScoreManager, may switch to the next character, and
 * stops the pages while any item remains. On each flip the items are cleared, and a missed pass is
 * forgiven once if a shield is held.
 */
using UnityEngine;

public class RelaxPlayLogic
    : PlayLogic
{
    float starItemTime;

    bool hasShield = false;

    float magnetItemTime;
    float magnetPullTime;

    public RelaxPlayLogic()
    {
    }

    public override bool EnableInput
    {
        get { return true; }
    }

    #region override methods
    public override void BeginLogic()
    {
    	base.BeginLogic();

        starItemTime = 0;
        hasShield = false;

        magnetItemTime = 0;
        magnetPullTime = 0;

    	UpdateGoldCount();
    }
	
    public override void UpdateLogic()
    {
        base.UpdateLogic();

        // Measures time since the last flip or fresh magnet pickup; this drives the pull speed in
        // PullItems.
        magnetPullTime += Time.deltaTime;

        if (starItemTime > 0)
        {
            starItemTime -= Time.deltaTime;
        }
        if (magnetItemTime > 0)
        {
            magnetItemTime -= Time.deltaTime;

            // The magnet visual turns off on the frame the timer crosses zero, but the pull still
            // runs once more in that frame.
            if (magnetItemTime <= 0)
            {
                GameManager.Instance.PlayerControl.ShowMagnet(false);
            }
            
            PullItems(Time.deltaTime);
        }
    }

    void UpdatePagePause()
    {
        int count = 0;
        PlayGround.Instance.ForEachItems(ic =>
                                         {
                                             count++;
                                         });
        // The page speed is 0 while any item remains and 1 once the count is zero, so the pages
        // wait until the player has collected everything.
        PageManager.Instance.PageSpeed = count > 0 ? 0 : 1;
    }

    public override bool OnPageFlipped(PageControl pc, bool passed)
    {
        // Resetting here makes the magnet pull ramp up from zero again on each page.
        magnetPullTime = 0;
        
        HighlightPosition();

        PlayGround.Instance.DestroyItems();

        // A passed flip always succeeds; a missed one succeeds only by using up the shield.
        if (passed) return true;

        if (hasShield)
        {
            hasShield = false;
            GameManager.Instance.PlayerControl.ShowShield(false);
            return true;
        }

        return false;
    }

    public override void OnNextPage()
    {
        UpdatePagePause();
    }

    public override void OnEatItem(ItemControl ic)
    {
		switch (ic.itemType)
		{
        case ItemType.RedGold:
            playScene.modeLogic.FillItems(ItemType.Gold5);
            break;
        case ItemType.Magnet:
            // The ramp resets only when no magnet is running; a second magnet keeps the current
            // pull speed and restarts the duration at 10 seconds.
            if (magnetItemTime <= 0) magnetPullTime = 0;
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
		}

		int goldCount = ic.GoldCount;

		if (goldCount > 0)
		{
			playScene.ScoreCount += goldCount;
			ScoreManager.Instance.AddGold(goldCount);
			UpdateGoldCount();

            // Gold values below 5 show yellow text, and 5 or more show red.
            Color color = goldCount < 5 ? Color.yellow : Color.red;
            TextFx.CreateFx(ic.transform.position, "+" + goldCount, color);
		}

        UpdatePagePause();
	}

    public override void OnPlayerMoved()
    {
        HighlightPosition();
    }
    #endregion
    
    // methods
    bool canShowHighlightPosition()
    {
        // An active star always shows the highlight; otherwise it shows only when the player is
        // within 0.3 units of the pass position.
        if (starItemTime > 0) return true;
        
        PageControl pc = PageManager.Instance.FirstPage;

        if (pc != null)
        {
            float mag = (pc.GetPassPosition() - GameManager.Instance.PlayerPosition).magnitude;
            if (mag < 0.3f) return true;
        }

        return false;
    }

    void HighlightPosition()
    {
        if (canShowHighlightPosition())
        {
            PlayGround.Instance.HighlightPosition(Color.white);
        }
        else
        {
            PlayGround.Instance.HideHighlightPosition();
        }
    }
	
    void UpdateGoldCount()
    {
        int goldCount = ScoreManager.Instance.GoldCount;

        int currentChar = GameData.Instance.CurrentCharacter;

        int nextGoldCount, nextChar;
        GameData.Instance.GetNextChar(out nextGoldCount, out nextChar);

        // Switches to the next character once the collected gold reaches its required count, and
        // only if it is not already the current one.
        if (goldCount >= nextGoldCount && currentChar != nextChar)
        {
            GameData.Instance.CurrentCharacter = nextChar;
        }

        playScene.modeLogic.UpdatePlayerView();
    }

    void PullItems(float f)
    {
        Vector3 playerPos = GameManager.Instance.PlayerPosition;

        PlayGround.Instance.ForEachItems(ic =>
                                         {
                                             Vector3 pos = ic.transform.localPosition;
                                             Vector3 dir = playerPos - pos;
                                             float mag = dir.magnitude;
                                             if (mag > 0.001f && ic.IsAppeared)
                                             {
                                                 // The speed grows with the square of the ramp time
                                                 // and is capped at 500 after about 2.24 seconds. The
                                                 // step is that speed times the frame time, as a
                                                 // fraction of the distance, capped at 1. For
                                                 // example, at 0.5 s v is 25, and at a distance of 2
                                                 // with a frame of 0.016 s the item moves 20% of the
                                                 // way.
                                                 float v = Mathf.Clamp(magnetPullTime * magnetPullTime * 100, 0, 500);
                                                 float s = Mathf.Clamp01(v / mag * f);
                                                 ic.transform.localPosition += dir * s;
                                             }
                                         });

        // Items pulled close enough are eaten in the same frame.
        PlayGround.Instance.EatItemsNearToPlayer();
    }
}
