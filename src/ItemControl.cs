/*
 * Animates a pickup item and reports its removal. Update either spins the item about Y or bobs its
 * child mesh. StartAppear hides the item and pops it in after a delay. StartDisappear shrinks it
 * and then hands it back to its Factory through OnDisappearEnd. GoldCount gives the gold value for
 * the two gold types and 0 for all others.
 */
using UnityEngine;

public class ItemControl : MonoBehaviour
{
	public ItemType itemType;
	public bool rotationMotion = true;

	public int GoldCount
	{
		get
		{
			if (itemType == ItemType.Gold1) return 1;
			if (itemType == ItemType.Gold5) return 5;
			return 0;
		}
	}

    public bool IsAppeared
    {
        // appearTime starts at 10, so an item counts as appeared only after ten seconds of its own
        // time unless StartAppear resets it.
        get { return time > appearTime; }
    }
	
	float time = 0;
	float appearTime = 10;
	Vector3 baseRot;

	Transform mesh;

    public ItemFactory Factory {
        get;
        set;
    }

	// Use this for initialization
	void Start ()
	{
		time = 0;
		baseRot = transform.rotation.eulerAngles;
		mesh = transform.FindChild("mesh");
	}
	
	// Update is called once per frame
	void Update ()
	{
		time += Time.deltaTime;

		if (rotationMotion)
		{
			Vector3 euler = baseRot;
			// Spins at 180 degrees per second, one full turn every two seconds.
			euler.y += time * 180;
			transform.rotation = Quaternion.Euler(euler);
		}
		else
		{
			Vector3 p = mesh.localPosition;
			// A sine at 2.5 cycles per second, shifted by 1 and scaled by 0.1, so the mesh height
			// stays between 0 and 0.2.
			p.y = (Mathf.Sin(time * Mathf.PI * 5) + 1) * 0.1f;
			mesh.localPosition = p;
		}
	}

    public void StartAppear(float delay)
    {
        // time is the item's own clock, so the appear moment is set relative to it and matches the
        // Invoke delay.
        appearTime = time + delay;

        transform.localScale = Vector3.zero;

        Invoke("StartAppearImpl", delay);
    }

    void StartAppearImpl()
    {
        transform.localScale = Vector3.one;

        iTween.PunchScale(gameObject, iTween.Hash("amount", -Vector3.up * 0.7f,
                                                  "time", 1f, "easetype", "easeOutQuad"));
    }

    void OnAppearEnd()
    {
    }

    public void StartDisappear()
    {
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0, 0.5f, 0),
                                            "time", 0.3f, "easetype", "easeOutQuad",
                                            "oncompletetarget", gameObject, "oncomplete", "OnDisappearEnd"));
    }

    void OnDisappearEnd()
    {
        Factory.OnDisappeared(this);
    }

    public void OnEatItem()
    {
        StartDisappear();
    }
}
