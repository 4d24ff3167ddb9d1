/*
 * Deactivates its object on Awake unless the device language matches lang.
 */
using UnityEngine;

public class LocalizedActive : MonoBehaviour {
	public SystemLanguage lang = SystemLanguage.Unknown;

	// Use this for initialization
	void Awake () {
		if (Application.systemLanguage != lang) {
			gameObject.SetActive(false);
		}
	}
}
