/*
 * Plays background music while the game is in the Ready state and after the game-over result
 * appears, fading it out over one second on other state changes. Start records the inspector
 * volume as the level to restore, and Update drives the fade and stops playback when it ends.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BGMControl : MonoBehaviour {
  
  float baseVolume;
  
  bool onVolumeFadeout;
  float volumeFadeOutTime;
  float volumeFadeOutTimeLength = 1.0f;
  
  void FadeOutVolume() {
    // A running fade isn't restarted, and a silent source needs no fade.
    if(!onVolumeFadeout && audio.isPlaying) {
      onVolumeFadeout = true;
      volumeFadeOutTime = 0;
    }
  }
  
  void BgmEnable(bool v) {
    if(v) {
      // Cancels any running fade so Update won't stop the music that is starting again.
      onVolumeFadeout = false;
      audio.volume = baseVolume;
      if(!audio.isPlaying)
        audio.Play();
    } else {
      FadeOutVolume();
    }
  }
  
  // Use this for initialization
  void Start() {
    baseVolume = audio.volume;
    
    GameManager.Instance.onSceneStateChanged += OnSceneStateChanged;
    GameManager.Instance.onGameOverResult += OnGameOverResult;
  }
  
  // Update is called once per frame
  void Update() {
    if(onVolumeFadeout) {
      volumeFadeOutTime += Time.deltaTime;
      float t = Mathf.Clamp01(volumeFadeOutTime / volumeFadeOutTimeLength);
      // Smooth curve from 1 to 0; at t = 0.5 the volume is half of baseVolume.
      var h = Mathf.SmoothStep(1, 0, t);
      audio.volume = baseVolume * h;
      if(volumeFadeOutTime>=volumeFadeOutTimeLength) {
        onVolumeFadeout = false;
        audio.Stop(); 
      }
    }
  }

  void OnSceneStateChanged() {
    var state = GameManager.Instance.SceneState;
    if(state == SceneState.Ready) {
      BgmEnable(true);
    } else {
      BgmEnable(false);
    }
  }
  
  void OnGameOverResult() {
    // after game over menu activation
    BgmEnable(true);
  }
}
