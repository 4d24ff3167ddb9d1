/*
 * Singleton holding shared assets and platform strings: number sprites for digits and two symbols,
 * per-character textures, and page colours grouped in pairs. LoadResourcesImpl fills the platform
 * strings from a PlatformSpecificUpdator.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameResources : MonoBehaviour
{
	static GameResources instance;
	static public GameResources Instance { get { return instance; } }
		
	public string bundleVersion;
	public string storeName;
	public string androidRateUrl;
	
	public Sprite[] numberSprites; // 0~9, +, /
	
	public List<Texture> characterTextures = new List<Texture>();
	
	/// <summary>
	/// Consecutive pairs form one page material; six colours give three materials.
	/// </summary>
	public Color[] pageColors = {
			new Color(0.99f,0.98f,0.91f),	new Color(0.53f, 0.62f, 0.55f),	
			new Color(0.784f, 0.866f, 0.372f),	new Color(0.682f, 0.569f, 0.882f),	
			new Color(0.96f, 0.69f, 0.410f),	new Color(0.3f, 0.63f, 0.92f)	};

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
	}
	
	public void LoadResourcesImpl(PlatformSpecificUpdator up)
	{
		bundleVersion = up.GetBundleVersion();
		storeName = up.GetStoreName();
		androidRateUrl = up.GetAndroidRateUrl();
	}

	public Sprite NumberSpriteOf(char c)
	{
		// A digit maps to its value, '7' to 7; '+' and '/' are overridden, and other characters
		// fall outside the array and give null.
		int index = c - '0';
		if(c=='+') index=10;
		if(c=='/') index=11;
		if(index>=0 && index<numberSprites.Length) return numberSprites[index];
		return null;
	}
		
	/// <summary>
	/// Out-of-range indices clamp: index 5 with three textures returns the last one; an empty list
	/// returns null.
	/// </summary>
	public Texture GetTextureByCharacterIndex(int index)
	{
		if(characterTextures.Count==0) return null;
		if(index<0) return characterTextures[0];
		if(index<characterTextures.Count) return characterTextures[index];
		return characterTextures[characterTextures.Count-1];
	}
	
	public int GetNumPageMaterials()
	{
		// With an odd count the last colour is ignored.
		return pageColors.Length/2;
	}
	
	public PageMaterial GetPageMaterial(int index)
	{
		// No bounds check; index must be below GetNumPageMaterials.
		return new PageMaterial { color1 = pageColors[index * 2], color2 = pageColors[index * 2 + 1] };
	}
}
