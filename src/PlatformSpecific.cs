/*
 * Applies platform-specific replacements from a PlatformSpecificUpdator. The static LoadResources
 * finds the active PlatformSpecific components and lets the updator swap each one's sprite, then
 * passes the updator to each GameResources found for its platform strings.
 */
using UnityEngine;

public class PlatformSpecific : MonoBehaviour
{
	static public void LoadResources(PlatformSpecificUpdator up)
	{
		PlatformSpecific[] objs = (PlatformSpecific[])GameObject.FindObjectsOfType((typeof(PlatformSpecific)));
		foreach (var o in objs) {
			o.LoadResourcesImpl(up);
		}
		
		GameResources[] resobjs = (GameResources[])GameObject.FindObjectsOfType((typeof(GameResources)));
		foreach (var o in resobjs) {
			o.LoadResourcesImpl(up);
		}
		
	}
		
	void LoadResourcesImpl(PlatformSpecificUpdator up)
	{
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		// Objects without a SpriteRenderer or sprite stay unchanged.
		if(spriteRenderer!=null) {
			Sprite sprite = spriteRenderer.sprite;
			if(sprite!=null) {
				spriteRenderer.sprite = up.ChangeSprite(sprite);
			}
		}
	}

}
