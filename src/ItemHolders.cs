/// <summary>
/// where to find the item
/// </summary>
public enum ItemHolders {
	/// <summary>
	/// Values are not contiguous; 1 and 3 are unused.
	/// </summary>
	bag = 0,	//in hero inventory 
	none = 0,	//not on the hero: the same place as bag
    hero = 2,	//on the hero 
    merchant = 4,//at the shop 
    invalid = 5	//can't find
}
