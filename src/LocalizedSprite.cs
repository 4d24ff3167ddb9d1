/*
 * Swaps in the sprite for Korean or Japanese devices at Start; other languages keep the sprite set
 * in the scene.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class LocalizedSprite : MonoBehaviour {
	public Sprite spriteKo;
	public Sprite spriteJa;

	// Use this for initialization
	void Start () {
		switch (Application.systemLanguage) {
		case SystemLanguage.Korean:		changeSprite(spriteKo);		break;
		case SystemLanguage.Japanese:	changeSprite(spriteJa);		break;
		}
	}

	private void changeSprite(Sprite sp) {
		// An unassigned sprite leaves the default in place.
		if (sp == null) return;

		SpriteRenderer spr = GetComponent<SpriteRenderer>();
		spr.sprite = sp;
	}
}
