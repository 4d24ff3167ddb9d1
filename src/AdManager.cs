using UnityEngine;

public class AdManager : MonoBehaviour
{
    private AdManagerImpl impl;

	void Awake()
	{
	}

    void Start()
    {
#if UNITY_EDITOR
        impl = new AdManagerNone();
#elif UNITY_IPHONE
        impl = new AdManagerIos();
#elif UNITY_ANDROID && (! DONT_USE_ADMOB)
        impl = new AdManagerAndroid();
#else
        impl = new AdManagerNone();
#endif

        GameManager.Instance.onGameOverResult += OnGameOverResult;
        GameManager.Instance.onSceneStateChanged += OnSceneStateChanged;
        GameManager.Instance.onStartGameBtn = OnStartGameBtn;

        impl.Start(this);
    }

    void OnApplicationPause(bool pauseStatus)
    {
    }


    void OnDestroy()
    {
        impl.Destroy();
    }

    void OnGameOverResult()
    {
		impl.ShowBanner(true);
    }

    void OnSceneStateChanged()
    {
		switch (GameManager.Instance.SceneState)
		{
                case SceneState.Ready:
                case SceneState.Playing:
                    impl.ShowBanner(false);
                    break;
		}
    }

    bool OnStartGameBtn()
    {
        int playCount = GameData.Instance.PlayCount;

        if ((playCount + 3) % 5 != 0) return false;

        if (impl.ShowInterstitial()) return true;

        return false;
    }

    void ReloadInterstitial()
    {
        impl.ReloadInterstitial();
    }

    public void OnInterstitialAdClosed()
    {
        Invoke("OnInterstitialAdClosedImpl", 0.1f);
    }

    void OnInterstitialAdClosedImpl()
    {
        ReloadInterstitial();

        if (GameManager.Instance.SceneState == SceneState.GameOver)
        {
            GameManager.Instance.StartGamePlay();
        }
    }
}

#if UNITY_ANDROID
class AdManagerAndroid
    : AdManagerImpl
{
    AndroidJavaObject curActivity;

    public void Start(AdManager mgr)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        curActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    }

    public void Destroy()
    {
    }

    public void ShowBanner(bool v)
    {
        curActivity.Call("showBanner_U", v);
    }

    public void ReloadInterstitial()
    {
    }

    public bool ShowInterstitial()
    {
        curActivity.Call("showInterstitialAd_U");

        return false;
    }
}
#endif

class AdManagerNone
    : AdManagerImpl
{
    public void Start(AdManager mgr)
    {
        Debug.Log("AdManagerImpl Start ");
    }
	
	public void Destroy()
	{
        Debug.Log("AdManagerImpl Destroy ");
	}

	public void ShowBanner(bool v)
	{
        Debug.Log("AdManagerImpl ShowBanner " + v);
	}

    public void ReloadInterstitial()
    {
        Debug.Log("AdManagerImpl ReloadInterstitial ");
    }

    public bool ShowInterstitial()
    {
        Debug.Log("AdManagerImpl ShowInterstitial ");

        return false;
    }
}
