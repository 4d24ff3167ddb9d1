/*
 * Base class for a game scene: GameManager toggles IsActiveScene and forwards input and page
 * events through the virtual hooks, which do nothing here. By default it takes no input and gives
 * a default page setup.
 */
using UnityEngine;

public class GameSceneControl : MonoBehaviour {
  
  bool isActiveScene;
  
  public bool IsActiveScene {
    get { return isActiveScene; }
    set {
      // OnActiveScene runs on every assignment, even of an unchanged value.
      isActiveScene = value;
      OnActiveScene();
    }
  }
  
  public virtual bool EnableInput {
    get { return false; }
  }
    
  public virtual void OnActiveScene() {}
  
  public virtual PageSetup GetPageSetup(int pageNum) {
    PageSetup ps = new PageSetup();
    ps.ResetToDefault();
    // Fills the setup's hole position with a random one from PlayGround.
    PlayGround.Instance.GetRandomHolePos(ps, out ps.holex, out ps.holey);
    return ps;
  }
  
  public virtual void OnCreatePage(PageControl pc) {}
  public virtual void OnHalfFlipped(PageControl pc) {}
  public virtual void OnPageFlipped(PageControl pc, bool passed) {}
  public virtual void OnInput(Vector3 pos, int state) {}
  public virtual void OnEatItem(ItemControl ic) {}
}
