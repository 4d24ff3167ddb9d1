/*
 * Renders a string as a row of digit sprites from GameResources. It reuses one SpriteRenderer per
 * character under a child container and shifts that container to align the row. Start creates the
 * container; until then, text changes are only stored and built later. A linked shadow NumberUI
 * receives the same text.
 */
using UnityEngine;
using System.Collections.Generic;

public class NumberUI : MonoBehaviour {
	public TextAlignment textAlign;
	public Color textColor = Color.white;
	public int sortingOrder = 0;
	public NumberUI shadowLink = null;
	
	private Transform container = null;
	private string text = string.Empty;
	private Vector2 extends;
	private List<SpriteRenderer> sprites = new List<SpriteRenderer>();

	public string Text {
		get { return text; }
		set {
			// Only a changed string rebuilds the sprites and is passed on to the shadow.
			if (text != value) {
				text = value;
				UpdateNumbers();
				if (shadowLink != null) {
					shadowLink.Text = value;
				}
			}
		}
	}

	public Color TextColor {
		get { return textColor; }
		set {
			if (textColor != value) {
				textColor = value;
				foreach (SpriteRenderer s in sprites) {
					if (s != null) s.color = textColor;
				}
			}
		}
	}

	public Vector2 Extends { get { return extends; } }

	// Use this for initialization
	void Start () {
		GameObject go = new GameObject("container");
		container = go.transform;
		container.parent = transform;
		container.localRotation = Quaternion.identity;
		container.localScale = Vector3.one;
		container.localPosition = Vector3.zero;
		go.layer = gameObject.layer;
		
		UpdateNumbers();
	}
	
	private void UpdateNumbers() {
		if (container == null) return;
		Vector3 pos = Vector3.zero;
		extends = Vector2.zero;
		for (int i=sprites.Count; i<text.Length; ++i) {
			sprites.Add(null);
		}
		for (int i=0; i<text.Length; ++i) {
			Sprite s = GameResources.Instance.NumberSpriteOf(text[i]);
			if (s == null)
				continue;
			SpriteRenderer sr = sprites[i];
			if (sr == null) {
				GameObject go = new GameObject("Number");
				go.layer = gameObject.layer;
				go.transform.parent = container;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localScale = Vector3.one;
				sr = go.AddComponent<SpriteRenderer>();
				sr.sortingOrder = sortingOrder;
				sprites[i] = sr;
			}
			sr.sprite = s;
			sr.color = textColor;
			// Each glyph's centre is placed half its size past the pen; two glyphs 1 wide get
			// centres at 0.5 and 1.5 and make extends.x 2.
			Vector3 ext = sr.sprite.bounds.extents * 2f;
			sr.transform.localPosition = pos + new Vector3(ext.x * 0.5f, ext.y * 0.5f, 0);
			pos.x += ext.x;
			extends.x += ext.x;
			extends.y = Mathf.Max(extends.y, ext.y);
		}
		switch (textAlign) {
		case TextAlignment.Left:
			container.localPosition = Vector3.zero;
			break;
		case TextAlignment.Right:
			// Right alignment moves the row left by its full width, so a row 2 wide spans -2 to 0;
			// Center moves it by half.
			container.localPosition = Vector3.left * extends.x;
			break;
		case TextAlignment.Center:
			container.localPosition = Vector3.left * extends.x * 0.5f;
			break;
		}
		// Renderers past the new length are destroyed, so shorter text leaves no stale digits.
		for (int i=sprites.Count - 1; i>=text.Length; --i) {
			if (sprites[i] != null) Destroy(sprites[i].gameObject);
			sprites.RemoveAt(i);
		}
	}
}
