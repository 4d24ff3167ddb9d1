/*
 * Plays one clip from a list on a given AudioSource, either cycling through the list in order or
 * picking one at random on each call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AudioClipList : MonoBehaviour {
  public bool playInOrder;
  public List<AudioClip> audioClips;

  int nextPlayIndex;
  public void PlayBy(AudioSource audio, float vol = 1.0f) {
    if(audio.enabled) {
      if(audioClips!=null && audioClips.Count>0) {
        int n = 0;
        if(playInOrder) {
          // The modulo keeps the index valid if the list shrank; with three clips, calls play 0,
          // 1, 2, 0.
          nextPlayIndex %= audioClips.Count;
          n = nextPlayIndex;
          nextPlayIndex++;
        } else {
          n = UnityEngine.Random.Range(0, audioClips.Count);
        }
        audio.PlayOneShot(audioClips[n], vol);
      }
    }
  }
}
