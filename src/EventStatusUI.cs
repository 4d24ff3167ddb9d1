/*
 * Shows progress toward two event item goals, each five, and shows a gift button once both are
 * reached. It refreshes when the parent's show control reports visible and when the gift popup
 * closes. Opening the gift resets the stored event items before showing the popup.
 */
using UnityEngine;

public class EventStatusUI : MonoBehaviour {

  public NumberUI itemCount1;
  public NumberUI itemCount2;
  public GameObject openGiftBtn;
  public EventGiftUI eventGiftUI;

  readonly string linkUrl = "https://game.nanoo.so/PageFlipper/event/72";

  SecureInt maxCount1 = SecureIntMgr.Instance.CreateSecureInt(5);
  SecureInt maxCount2 = SecureIntMgr.Instance.CreateSecureInt(5);

  int MaxCountAt(int id) {
    switch(id) {
    case 0: return maxCount1.Value;
    case 1: return maxCount2.Value;
    }
    // Unknown ids have a goal of 0.
    return 0;
  }

  int CountAt(int id) {
    // Clamped so the shown count never exceeds the goal; 7 items display as 5/5.
    return Mathf.Min(GameData.Instance.GetEventItem(id), MaxCountAt(id));
  }

  bool CanOpenGift {
    get { return CountAt(0) >= maxCount1.Value && CountAt(1) >= maxCount2.Value; }
  }

  void Start() {
    transform.parent.GetComponent<UIShowHideControl>().onShow += OnShow;
    eventGiftUI.onClose += UpdateView;
  }

  void OnShow(bool visible) {
    if(visible) {
      UpdateView();
    }
  }

  void UpdateView() {
    itemCount1.Text = CountAt(0).ToString() + "/" + maxCount1;
    itemCount2.Text = CountAt(1).ToString() + "/" + maxCount2;
    openGiftBtn.SetActive(CanOpenGift);
  }

  void OnOpenLinkBtn() {
    Application.OpenURL(linkUrl);
  }

  void OnOpenGiftBtn() {
    GameData.Instance.ResetEventItem();
    eventGiftUI.ShowUI();
  }
}
