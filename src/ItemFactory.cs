/*
 * Pools item objects by item type. CreateItem reuses the most recently freed instance of that
 * type, or instantiates the prefab found at the type's enum value. OnDisappeared deactivates an
 * item and puts it back on its type's free list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemFactory : MonoBehaviour {

	public GameObject[] itemPrefabs;
	Dictionary<ItemType, List<ItemControl>> freeObjects =new Dictionary<ItemType, List<ItemControl>>();

	/// <summary>
	/// The first request for a type creates and stores an empty list, so callers never get null.
	/// </summary>
	List<ItemControl> GetFreeList(ItemType itemType)
	{
		List<ItemControl> freeList=null;
		freeObjects.TryGetValue(itemType,out freeList);
		if(freeList==null)
		{
			freeList=new List<ItemControl>();
			freeObjects[itemType]=freeList;
		}
		return freeList;
	}

	public ItemControl CreateItem(Vector3 pos,ItemType itemType) {
		List<ItemControl> freeList=GetFreeList(itemType);
		ItemControl ic=null;
		if(freeList.Count==0)
		{
			// itemPrefabs must be ordered by ItemType value. Each new instance is parented under
			// this factory and keeps it as its Factory.
			var prefab=itemPrefabs[(int)itemType];
			GameObject go=Object.Instantiate(prefab) as GameObject;
			ic=go.GetComponent<ItemControl>();
			ic.transform.parent=transform;
			ic.Factory=this;
		}
		else
		{
			ic=freeList[freeList.Count-1];
			freeList.RemoveAt(freeList.Count-1);
		}
		ic.gameObject.SetActive(true);
		ic.transform.localPosition=pos;
		return ic;
	}

	public void OnDisappeared(ItemControl ic)
	{
		ic.gameObject.SetActive(false);
		GetFreeList(ic.itemType).Add(ic);
	}
}
