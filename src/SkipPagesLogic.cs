/*
 * Fast-forwards through the pages. It clears the items and pages at the start and moves the player
 * to each page's pass position at the half flip. Every flip up to page skipPage returns success.
 * After that page it ends the tutorial and pauses play. ModifyPageSetup shortens the creation
 * intervals in between so the skip runs quickly.
 */
using UnityEngine;

public class SkipPagesLogic
    : PlayLogic
{
    int skipPage = 69;

    public override void BeginLogic()
    {
        PlayGround.Instance.DestroyItems();
        PageManager.Instance.ClearPages();
    }

    public override void OnHalfFlipped(PageControl pc)
    {
        PlayGround.Instance.MovePlayerTo(pc.GetPassPosition(), false);
    }

    public override bool OnPageFlipped(PageControl pc, bool passed)
    {
        PlayGround.Instance.DestroyItems();

        if (pc.PageNum <= skipPage) return true;

        GameManager.Instance.OnTutorialEnded();
        GameManager.Instance.PauseGamePlay();

        return false;
    }

    public override void ModifyPageSetup(int pageNum, ref PageSetup ps)
    {
        float goalInterval = 0.05f;
        int n = 3;
        if (pageNum <= n)
        {
            // Eases from the normal interval toward 0.05 over the first pages. Page 1 gives t = 0
            // and keeps the normal interval, and page 3 gives t = 2/3.
            float t = Mathf.Clamp01((pageNum - 1) / (float)n);
            ps.CreationInterval = Mathf.Lerp(ps.CreationInterval, goalInterval, t);
        }
        else if (pageNum <= skipPage)
        {
            // Eases back near the end. Page 67 gives t = 3.5/3, clamped to 1, so it uses 0.05.
            // Page 68 gives about 0.83, and page 69 gives 0.5.
            float t = Mathf.Clamp01((skipPage - pageNum + 1.5f) / n);
            ps.CreationInterval = Mathf.Lerp(ps.CreationInterval, goalInterval, t);
        }
   }
}
