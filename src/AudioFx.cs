/*
 * Plays one-shot sound effects for page flips, item pickups and button clicks, subscribing to the
 * game's events in Start. The AudioSource's enabled state mirrors the saved AudioEnabled setting,
 * and a disabled source plays nothing.
 */
using UnityEngine;


public class AudioFx : MonoBehaviour {
  
  public AudioClip passClip;
  public AudioClip failClip;
  public AudioClip clickClip;
  public AudioClipList eatItemClip;
  
  public bool AudioEnabled {
    set {
      audio.enabled = value;
      GameData.Instance.AudioEnabled = value;
    }
    
    get {
      return GameData.Instance.AudioEnabled;
    }
  }
  
  // Use this for initialization
  void Start () {
    audio.enabled = GameData.Instance.AudioEnabled;
    
    PageManager.Instance.onPageFlipped += OnPageFlipped;
    PlayGround.Instance.onEatItem += OnEatItem;
    GameManager.Instance.onButtonClick += OnButtonClick;
  }
  
  void PlayClick(AudioClip clip, float vol = 1.0f) {
    if(!audio.enabled)
    	return;
    	
    audio.PlayOneShot(clip, vol);
  }
  
  float passTime;
  
  void OnPageFlipped(PageControl pc, bool passed) {
    // Page 0 is skipped so no sound plays for it.
    if(pc.PageNum == 0) return; // don't count non-start game when game-restarting
      
    if(passed) {
      // Passes closer than 0.15 seconds apart play one sound, so rapid flips don't stack.
      if(Time.time - passTime > 0.15f) {
        passTime = Time.time;
        // Interval 0 gives 0.5 and 1 or more gives 1; an interval of 0.4 gives 0.7, times 0.6 is a
        // volume of 0.42.
        float freqFactor = Mathf.Clamp01(pc.PageSetup.CreationInterval * 0.5f + 0.5f);
        PlayClick(passClip, freqFactor * 0.6f);
      }
    } else {
      PlayClick(failClip);
  
    }
  }
  
  public void OnEatItem(ItemControl ic) {
    eatItemClip.PlayBy(audio, 0.5f);
  }
  
  public void OnButtonClick(GameObject g) {
    PlayClick(clickClip);
  }
}
