/*
 * A popup that sets a randomly chosen gift image whenever its visibility changes. The image set
 * depends on whether the current UTC time is before a fixed cutoff, and images load from Resources
 * by a formatted path.
 */
using System;
using UnityEngine;
using SimpleJSON;

public class EventGiftUI : PopupUI {


  public SpriteRenderer giftImage;

  public void ShowUI() {
    Show(true);
  }

  public override void Show(bool v) {
    if(Visible == v) return;

    base.Show(v);

    giftImage.sprite = RandomGiftSprite();
  }

  Sprite RandomGiftSprite() {
    Debug.Log("RandomGiftSprite..");
    DateTime nowUtc = DateTime.UtcNow;
    DateTime endUtc = new DateTime(2014, 12, 31, 15, 00, 0, DateTimeKind.Utc);
    Debug.Log(nowUtc + " / " + endUtc);
    if(nowUtc < endUtc) {
      return RandomGiftSprite(1);
    }
    return RandomGiftSprite(2);
  }
  
  Sprite RandomGiftSprite(int e) {
    // The int upper bound is exclusive, so r is 0..3 and paths end in gift1 to gift4.
    int r = UnityEngine.Random.Range(0, 4);
    return EventGiftSprite(e, r);
  }

  Sprite EventGiftSprite(int e, int i) {
      return Resources.Load<Sprite>(string.Format("event/event{0}_gift{1}", e, i+1));
  }
}
