/*
 * Binds a sprite toggle to a bool property found by reflection on the target object. The first
 * component exposing a public property with that name becomes the target. The sprite shows the
 * property's value, and a click flips it.
 */
using UnityEngine;
using System.Reflection;

[RequireComponent(typeof(SpriteRenderer))]
public class ToggleControl : MonoBehaviour {
	public GameObject targetObject = null;
	public string targetPropertyName = string.Empty;
	public Sprite onSprite;
	public Sprite offSprite;
	private Vector3 scale;

	private Component targetComp = null;
	private PropertyInfo targetProperty = null;

	// Use this for initialization
	void Start () {
		scale = transform.localScale;
		if (targetObject != null && targetPropertyName != null) {
			Component[] ccs = targetObject.GetComponents<Component>();
			foreach (Component c in ccs) {
				targetProperty = c.GetType().GetProperty(targetPropertyName);
				if (targetProperty != null) {
					targetComp = c;
					break;
				}
			}
		}

		UpdateSprite();
	}

	private bool Value {
		get {
			if (targetProperty != null) {
				object r = targetProperty.GetValue(targetComp, null);
				// A missing property or a non-bool value reads as false, so the off sprite shows.
				if (r is bool) {
					return (bool)r;
				}
			}
			return false;
		}

		set {
			if (targetProperty != null) {
				targetProperty.SetValue(targetComp, value, null);
			}
		}
	}
	
	private void UpdateSprite() {
		SpriteRenderer sp = GetComponent<SpriteRenderer>();
		sp.sprite = this.Value ? onSprite : offSprite;
	}

	private void OnMouseDown() {
		iTween.ScaleTo(gameObject, scale * 1.2f, 0.2f);
	}
	
	private void OnMouseUp() {
		iTween.ScaleTo(gameObject, scale, 0.2f);
	}

	private void OnMouseUpAsButton() {
		// Without a found property, the click changes nothing but still fires the click event.
		this.Value = !this.Value;
		UpdateSprite();
		GameManager.Instance.FireOnButtonClick(gameObject);
	}
}
