/*
 * Holds scene-wide parent transforms, reached through the static Instance set in Awake, and a list
 * of Item objects kept free of duplicates.
 */
using UnityEngine;

public class LayerDefine : MonoBehaviour {
	
	public static LayerDefine Instance;
	
	public Transform Roles;
	
	public Transform Items;
		
	public Transform Environments;
	
	public Transform Effects;

    public Transform Effects2;
    public Transform Effects3;
	
	System.Collections.Generic.List<Item> _items = new System.Collections.Generic.List<Item>(100);
	
	void Awake()
	{
		Instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void AddItemToManager(Item item)
	{
		if(this._items.Contains(item))
			return;
		this._items.Add(item);
	}
	
	public void RemoveItemFromManager(Item item)
	{
		this._items.Remove(item);
	}
	
	public void LoopItems(System.Predicate<Item> func)
	{
		// Runs backwards, so func may remove the current item; returning true stops the walk.
		for (int i = this._items.Count-1; i >= 0; i--)
		{
			if(func(this._items[i]))
			{
				break;
			}
		}
	}
	
}
