using UnityEngine;

/// <summary>
/// Hole in a page. Its colours come from the last flipped page and the page after it.
/// </summary>
public class TearedHole : MonoBehaviour {
	public Material material;
	
	/// <summary>The left mesh.</summary>
	public Renderer leftMesh;
	
	/// <summary>The right mesh.</summary>
	public Renderer rightMesh;
	
	/// <summary>The back mesh.</summary>
	public Renderer backMesh;
	
	/// <summary>The front mesh.</summary>
	public Renderer frontMesh;
	
	/// <summary>The hole mesh.</summary>
	public Renderer holeMesh;

	// Use this for initialization
	void Start () {
		
	}

	/// <summary>Hides this instance.</summary>
	public void Hide() {
		gameObject.SetActive(false);
	}

	/// <summary>Shows at the specified pos.</summary>
	public void ShowAt(Vector3 pos) {
		gameObject.SetActive(true);
		PageMaterial pm = PageManager.Instance.LastFlippedPageMaterial;
		// The hole floor takes the next page's color2. The walls and front keep the current page's
		// colours.
		PageMaterial pn = pm.Next();
		holeMesh.material.color = pn.color2;
		leftMesh.material.color = pm.color1;
		rightMesh.material.color = pm.color1;
		backMesh.material.color = pm.color1;
		frontMesh.material.color = pm.color2;
		transform.localPosition = pos;
		// The scale is reset before punching, so calling ShowAt again mid-punch starts from full
		// size.
		transform.localScale = Vector3.one;
		iTween.PunchScale(gameObject, Vector3.up * 0.5f, 1f);
	}
}
