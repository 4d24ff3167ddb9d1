/*
 * Shows a counter as a row of icons. Start clones the hidden prototypes into maxCount icon and
 * shadow slots. Setting Count scales the first Count icons up and the rest down to zero. Shadows
 * stay visible in every slot, so they mark the empty places. UpdateInstant snaps every icon, while
 * UpdateView tweens only the icons that changed.
 */
using UnityEngine;

public class CountView : MonoBehaviour {
	public int maxCount = 5;
	public float animTime = 1f;
	public GameObject iconProto;
	public GameObject shadowProto;
	
	private Vector3 basePos;
	private Vector3 deltaPos;
	private Vector3 baseScale;
	
	private int curCount = 0;
	private IconInfo[] infoArr;
	
	private class IconInfo {
		public GameObject icon;
		public GameObject shadow;
		public bool state;
	}

	public int Count {
		get { return curCount; }
		set {
			// Out-of-range values are clamped, so Count = 9 with maxCount 5 shows five icons; an
			// unchanged value starts no animation.
			int v = Mathf.Clamp(value, 0, maxCount);
			if (curCount != v) {
				curCount = v;
				UpdateView();
			}
		}
	}

	// Use this for initialization
	void Start () {
		infoArr = new IconInfo[maxCount];
		basePos = iconProto.transform.localPosition;
		baseScale = iconProto.transform.localScale;
		deltaPos = shadowProto.transform.localPosition - basePos;

		iconProto.SetActive(false);
		shadowProto.SetActive(false);
		
		for (int i=0; i<maxCount; ++i) {
			IconInfo info = new IconInfo();
			// Slot 0 sits where the icon prototype was and slot 1 where the shadow prototype was;
			// later slots continue by the same step.
			Vector3 pos = basePos + deltaPos * i;
			
			info.icon = (GameObject)Instantiate(iconProto);
			info.icon.SetActive(true);
			info.icon.renderer.enabled = true;
			info.icon.transform.parent = transform;
			info.icon.transform.localPosition = pos;
			info.icon.transform.localScale = Vector3.zero;
			
			info.shadow = (GameObject)Instantiate(shadowProto);
			info.shadow.SetActive(true);
			info.shadow.renderer.enabled = true;
			info.shadow.transform.parent = transform;
			info.shadow.transform.localPosition = pos;
			info.shadow.transform.localScale = shadowProto.transform.localScale;

			info.state = false;
			infoArr[i] = info;
		}
		
		UpdateInstant();
	}
	
	public void UpdateInstant() {
		if (infoArr == null) return;
		for (int i=0; i<maxCount; ++i) {
			IconInfo info = infoArr[i];
			bool v = (i < curCount);
			
			info.state = v;
			iTween.Stop(info.icon);
			info.icon.transform.localScale = v ? baseScale			: Vector3.zero;
		}
	}

	private void UpdateView() {
		if (infoArr == null) return;
		for (int i=0; i<maxCount; ++i) {
			IconInfo info = infoArr[i];
			bool v = (i < curCount);
			
			// The state flag keeps icons that are already in the right state from restarting their
			// tween.
			if (info.state != v) {
				info.state = v;
				iTween.Stop(info.icon);
				iTween.ScaleTo(info.icon, iTween.Hash("scale", v ? baseScale: Vector3.zero,
				                                      "time", animTime,
				                                      "easetype", "easeOutQuad"));
			}
		}
	}
}
