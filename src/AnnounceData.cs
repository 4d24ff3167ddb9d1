/*
 * Fetches a list of announcements from a web endpoint, parses the JSON into link and banner pairs,
 * and downloads banner images through a small on-disk cache. Coroutines run on the owning
 * AnnounceUI, so the owner must be an active component when the download methods are called.
 * DownloadInfoList fills the list that InfoAt and InfoCount read, and DownloadBanner stores its
 * sprite in banner before calling back. The image cache keeps up to five files under the
 * persistent data path, with each slot's url and save time kept in PlayerPrefs, and the slot with
 * the oldest time is overwritten when all are full.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using SimpleJSON;
using System.IO;

class AnnounceData {
  /// <summary>
  /// One announcement: the link it opens and the url of its banner image, both read as strings from
  /// the JSON item.
  /// </summary>
  public struct Info {
    public string url;
    public string bannerUrl;
  }

  AnnounceUI owner;
  List<Info> infoList = new List<Info>();
  public Sprite banner;
  /// <summary>
  /// Prefix shared by PlayerPrefs keys and cache file names; slot 3 uses key "WwwCacheFile3", time
  /// key "WwwCacheFileTime3" and the file WwwCacheFile3.
  /// </summary>
  readonly string wwwCacheKey = "WwwCacheFile";
  /// <summary>
  /// Number of cache slots, indices 0 to 4.
  /// </summary>
  readonly int wwwCacheCount = 5;

  public AnnounceData(AnnounceUI owner) {
    this.owner = owner;
  }

  /// <summary>
  /// No bounds check; index must be in 0..InfoCount-1.
  /// </summary>
  public Info InfoAt(int index) {
    return infoList[index];
  }
  
  public int InfoCount {
    get { return infoList.Count; }
  }

  public void DownloadInfoList(Action oncomplete) {
    owner.StartCoroutine(DownloadInfoListRt(oncomplete));
  }

  IEnumerator DownloadInfoListRt(Action oncomplete) {
    Debug.Log("Download Announces..");
    string apiKey = "YOUR_API_KEY";
    WWW www = new WWW("https://api.nanoo.so/v1/news/event?key=" + apiKey);
    yield return www;
    // On an error the coroutine logs and stops without calling oncomplete, and infoList keeps its
    // previous content.
    if (www.error != null && www.error != string.Empty) {
      Debug.Log("DownloadAnnounces error! " + www.error);
      yield break;
    }
    
    ParseInfoList(www.text, oncomplete); 
  }
  
  /// <summary>
  /// Trusts result.count as the item count. Each item is inserted at the front, so JSON data [A, B,
  /// C] ends up as [C, B, A]. oncomplete runs synchronously once the list is rebuilt.
  /// </summary>
  void ParseInfoList(string s, Action oncomplete) {
    JSONNode root = JSON.Parse(s);
    JSONNode result = root["result"];
    int count = result["count"].AsInt;
    JSONNode arr = result["data"];
    
    infoList.Clear();
    for(int i = 0; i<count; i++) {
      Info info = new Info();
      JSONNode item = arr[i];
      info.url = (string)item["url"];
      info.bannerUrl = (string)item["banner"];
      infoList.Insert(0, info);
    }
    oncomplete();
  }
  
  public void DownloadBanner(string url, Action oncomplete) {
    // banner is assigned before oncomplete so the callback can read it; on a failed download
    // neither happens.
    owner.StartCoroutine(DownloadImageRt(url, (Sprite sprite) => {
      banner = sprite;
      oncomplete();
    }));
  }
  
  public IEnumerator DownloadImageRt(string url, Action<Sprite> oncomplete) {
    Texture2D texture = LoadImageFromCache(url);
    // A cache hit skips the network; on a miss the raw downloaded bytes are saved to a slot and
    // the decoded texture is used.
    if(texture==null) {
      WWW www = new WWW(url);
      yield return www;
      if (!String.IsNullOrEmpty(www.error)) {
        Debug.LogError(url + " ! " + www.error);
        yield break;
      }
      SaveWwwCache(url, www.bytes);
      texture = www.texture;
    }

    // The sprite covers the whole texture with its pivot at the centre.
    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(.5f, .5f));
    oncomplete(sprite);
  }
  
  Texture2D LoadImageFromCache(string url) {
    // For an uncached url FindCache returns -1, giving a path ending in "-1"; SaveWwwCache never
    // writes that slot, so the lookup normally finds no file.
    int cacheIndex = FindCache(url);
    string path = WwwCacheFilePath(cacheIndex);
	  try {
		  if(File.Exists(path)) {
        byte[] bytes = File.ReadAllBytes(path);
        if(bytes!=null && bytes.Length > 0) {
          // LoadImage replaces the size and pixels with the decoded image, so 4x4 is only a
          // starting size.
          Texture2D texture = new Texture2D(4, 4);
          texture.LoadImage(bytes);
          return texture;
        }
      }
	  }
	  catch (IOException ex) {
		  Debug.LogError(ex);
		  return null;
	  }

    return null;
  }
  
  int FindCache(string url) {
    for(int i = 0; i< wwwCacheCount; i++) {
      // An unused slot reads as an empty string, so it never matches a non-empty url.
      if(PlayerPrefs.GetString(wwwCacheKey + i) == url) {
        return i; 
      }
    }
    return -1; // not found
  }
  
  /// <summary>
  /// Picks the url's own slot if present, else the first slot with no saved time, else the one with
  /// the smallest time. Times {500, 300, 800, 400, 900} choose slot 1.
  /// </summary>
  int FindOldestCache(string url) {
    int cacheIndex = FindCache(url);
    if(cacheIndex>=0) return cacheIndex; // cached already
    
    int oldestTime = 0;
    for(int i = 0; i< wwwCacheCount; i++) {
      int time = PlayerPrefs.GetInt(wwwCacheKey + "Time" + i);
      if(time == 0) {
        return i; // empty
      }
      if(oldestTime == 0 || time < oldestTime) {
        cacheIndex = i;
        oldestTime = time;
      }
    }
    if(oldestTime!=0) return cacheIndex;
    return 0;
  }
  
  string WwwCacheFilePath(int cacheIndex) {
    return Application.persistentDataPath + "/" + wwwCacheKey + cacheIndex;
  }
  
  void SaveWwwCache(string url, byte[] bytes) {
    int cacheIndex = FindOldestCache(url);
    string path = WwwCacheFilePath(cacheIndex);
    File.WriteAllBytes(path, bytes);
    // Seconds elapsed since a fixed epoch, as an int; only their order matters for eviction.
    int now = (int)(DateTime.UtcNow.Subtract(new DateTime(2000, 1, 1, 0, 0, 0))).TotalSeconds;
    PlayerPrefs.SetString(wwwCacheKey + cacheIndex, url);
    PlayerPrefs.SetInt(wwwCacheKey + "Time" + cacheIndex, now);
  }
}
