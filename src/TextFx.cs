/*
 * Spawns a floating number over a world point. CreateFx builds a UI-layer object holding a
 * NumberUI with a darker, offset shadow. Each frame the number rises half a unit and fades, and
 * the whole object is destroyed after one second.
 */
using UnityEngine;

public class TextFx : MonoBehaviour {
	NumberUI sprites;
	NumberUI shadows;
	float timelen = 0.5f;
	Color shadowColor = new Color(0, 0, 0, 0.3f);
	float time = 0;
	Vector3 pos1, pos2;
	Color color;

	public static void CreateFx(Vector3 pos, string txt, Color color)
	{
		GameObject go = new GameObject();
		go.name = "TextFx";
		TextFx fx = go.AddComponent<TextFx>();
		fx.StartFx(pos, txt, color);
	}

	private void StartFx(Vector3 pos, string txt, Color color) {
		this.color = color;
		gameObject.layer = LayerMask.NameToLayer("UI");

		transform.parent = UIManager.Instance.transform;
		transform.localPosition = UIManager.Instance.WorldToUI(pos);
		transform.localScale = Vector3.one * 0.5f;

		sprites = CreateNumber(transform);
		sprites.transform.localScale = Vector3.one * 0.8f;
		sprites.transform.localPosition = Vector3.up * 3f;
		shadows = CreateNumber(sprites.transform);
		shadows.transform.localPosition = new Vector3(0.075f, -0.075f, 0);
		// This is set before the shadow's Start runs, so the digits it builds later use this
		// sorting order.
		shadows.sortingOrder = -4;
		sprites.shadowLink = shadows;
		
		sprites.Text = txt;

		Destroy(gameObject, 1f);
		
		pos1 = sprites.transform.localPosition;
		pos2 = pos1 + Vector3.up * 0.5f;
		
		UpdateMotion();
	}
	
	private NumberUI CreateNumber(Transform parent) {
		GameObject go = new GameObject();
		go.name = "Text";
		go.layer = gameObject.layer;
		go.transform.parent = parent;
		go.transform.localScale = Vector3.one;
		go.transform.position = Vector3.zero;
		return go.AddComponent<NumberUI>();
	}

	// Update is called once per frame
	void Update () {
		UpdateMotion();
	}

	private void UpdateMotion() {
		if (sprites == null)
			return;
		time += Time.deltaTime;
		float f = time / timelen;
		// Quadratic ease over timelen: at 0.25 s, f = 0.5 and q = 0.25, giving a quarter of the
		// rise and 75% of the alpha; from 0.5 s it stays at the top, fully transparent.
		float q = Mathf.Clamp01(f * f);
		sprites.transform.localPosition = Vector3.Lerp(pos1, pos2, q);
		Color c = color;
		c.a *= 1f - q;
		sprites.TextColor = c;
		Color cs = shadowColor;
		cs.a *= c.a;
		shadows.TextColor = cs;
	}
}
