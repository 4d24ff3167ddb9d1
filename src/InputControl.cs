using UnityEngine;

public class InputControl : MonoBehaviour {
  
  // Use this for initialization
  void Start() {
    // The collider starts disabled and is turned on in Update only while the game manager accepts
    // input.
    collider.enabled = false;
  }
  
  // Update is called once per frame
  void Update() {
    // enable collider to forward input
    bool v = GameManager.Instance.EnableInput;
    if( collider.enabled != v ) {
      collider.enabled = v;
    }
  }
  
  /// <summary>
  /// States are 0 down, 1 drag, 2 up.
  /// </summary>
  void OnMouseDown() {
    FireInput(Input.mousePosition, 0);
  }
  
  void OnMouseUp() {
    FireInput(Input.mousePosition, 2);
  }

  void OnMouseDrag() {
    FireInput(Input.mousePosition, 1);
  }
  
  void FireInput(Vector3 pos, int state) {
    Ray ray = Camera.main.ScreenPointToRay(pos);
    RaycastHit hit;
    // Only hits on this collider within 1000 units are forwarded, in world coordinates.
    if(collider.Raycast(ray, out hit, 1000))
      GameManager.Instance.OnInput(hit.point, state);
  }
}
