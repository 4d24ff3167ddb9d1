using UnityEngine;

public class ShadowControl : MonoBehaviour {
	
	public Transform targetObject = null;
	public Renderer rendererLink = null;

	public void SetTargetObject(Transform t) {
		this.targetObject = t;
		if (targetObject) {
			transform.position = targetObject.position;
		}
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (targetObject != null) {
			Vector3 p = targetObject.position;
			// The shadow is offset along its own up axis by the target's height times scale.y,
			// then flattened onto the ground. Heights below 0 give no offset.
			p += transform.rotation*Vector3.up*(Mathf.Max(0, p.y)*transform.localScale.y);
			p.y = 0; // default ground level
			transform.position = p;
		} else {
			// The shadow removes itself once its target is gone.
			Destroy(this.gameObject);
		}
	}


}
