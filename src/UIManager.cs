/*
 * Singleton for UI placement and scene visuals: it swaps the background material for classic mode
 * on each scene state change, maps world points into this object's space on the UI camera, and
 * fades a hint marker in and out with iTween.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
	static UIManager instance;
	static public UIManager Instance { get { return instance; } }

	// ui camera is required
	public Camera uiCamera;
	public Renderer bgRenderer;
	Material originalBgMat;
	public Material classicBgMat;
	public GameObject hintScreen;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	// Use this for initialization
	void Start()
	{
		// Kept so the background can be restored after leaving classic mode.
		originalBgMat = bgRenderer.sharedMaterial;
		GameManager.Instance.onSceneStateChanged += OnSceneStateChanged;
	}

	void OnSceneStateChanged()
	{
		GameMode mode = GameManager.Instance.GameMode;
		if(mode == GameMode.ClassicMode) {
			bgRenderer.renderer.sharedMaterial = classicBgMat;
		} else {
			bgRenderer.renderer.sharedMaterial = originalBgMat;
		}
	}

	// convert world space (explicitly intended) into UI world position
	public Vector3 WorldToUI(Vector3 pos)
	{
		// World to viewport on the main camera, then viewport to world on the UI camera and into
		// this transform's local space; z is zeroed so the point lies on the UI plane.
		Vector3 spos = Camera.main.WorldToViewportPoint(pos);
		spos.z = 0;
		spos = uiCamera.ViewportToWorldPoint(spos);
		spos = transform.InverseTransformPoint(spos);
		spos.z = 0;
		return spos;
	}

	public void ShowHint(Vector3 pos)
	{
		Vector3 spos = Camera.main.WorldToViewportPoint(pos);
		// Turns viewport 0..1 into offsets from the screen centre in orthographic units: x 0.75,
		// size 5 and aspect 1.6 give 0.25 * 5 * 2 * 1.6 = 4.
		spos.x = (spos.x - 0.5f) * Camera.main.orthographicSize * 2 * Camera.main.aspect;
		spos.y = (spos.y - 0.5f) * Camera.main.orthographicSize * 2;
		spos.z = 0;
		hintScreen.transform.localPosition = spos;
		hintScreen.SetActive(true);
		// The marker starts transparent and fades to opaque over half a second.
		iTween.FadeFrom(hintScreen, 0, 0.5f);
		iTween.FadeTo(hintScreen, 1, 0.5f);
	}

	public void HideHint()
	{
		// Deactivation waits for iTween to call HideFadeoutComplete on this object after the fade,
		// so that method must stay public and keep its name.
		iTween.FadeTo(hintScreen, iTween.Hash("alpha", 0, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "HideFadeoutComplete"));
	}

	public void HideFadeoutComplete()
	{
		hintScreen.SetActive(false);
	}
}
