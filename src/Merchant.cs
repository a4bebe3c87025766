/*
 * Keeps a static market item cache shared by every instance: lists grouped by ItemCategory, plus
 * gift items looked up by key. LoadItems requests every item and OnItemsLoaded rebuilds the cache
 * from the reply. RequestCategory requests one category, and OnItemsUpdated merges that reply in
 * by replacing the cached items with a matching ECategory. After either reply, the one-shot
 * onItemsLoaded handler runs and is cleared, and then the onItemsChanged listeners run.
 */
using System;
using System.Collections;
using System.Collections.Generic;

// generates an array of items on sale in the market
internal class Merchant
{
	internal const int  DefaultCapacity = 30;

	internal Item CurrentItem;		
	/// <summary>
	/// Lists can hold null placeholders added by FindFreeSlot. The magic key also gathers potion,
	/// amulet and ring entries.
	/// </summary>
	internal static System.Collections.Generic.Dictionary< ItemCategory, List< Item > > itemsByCategory;
	/// <summary>
	/// Holds IsGift items only, and the first item with a given key wins. OnItemsUpdated never adds
	/// to it.
	/// </summary>
	internal static Dictionary<string, Item> itemsByKey;
	private CharacterInfo user;
	internal static EventHandler onItemsLoaded;
	List<Item> items;
	internal Merchant()
	{
		items = new List<Item>();
	}
	
	static Merchant()
	{
		itemsByCategory = new Dictionary< ItemCategory, List< Item > >( );
		itemsByKey = new Dictionary<string, Item>();
		onItemsChanged = null;
	}
	
	static EventHandler onItemsChanged;
	
	/// <summary>
	/// Synchronized on a static method locks on the type, so adding and removing listeners are
	/// serialized; raising onItemsChanged does not take this lock.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	internal static void AddListener(EventHandler value)
	{
		onItemsChanged += value;
	}
	
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	internal static void RemoveListener(EventHandler value)
	{
		onItemsChanged -= value;
	}
	
	internal static void ApplyAllItemHolders()
	{
		foreach (var v in itemsByCategory)
		{
			foreach (var item in v.Value)
			{
				item.SecondaryHolder = ItemHolders.merchant;
				item.PrimaryHolder = ItemHolders.merchant;
			}
		}
	}

	internal static void ClearCache()
	{
		itemsByCategory.Clear();
		itemsByKey.Clear();
	}
	
	/// <summary>
	/// Sends the request as soon as any cached item of any category has CanBuy false; an empty
	/// cache sends nothing.
	/// </summary>
	internal static void RequestCategoryIfMissing(string category)
	{
		foreach (var v in itemsByCategory)
		{
			foreach (var item in v.Value)
			{
				if(!item.CanBuy)
				{
					RequestCategory(category);
					return;
				}
			}
		}
	}
	
	private static void RequestCategory(string category)
	{
		Packet packet = new MerchantItemsPacket(category);
		ServerHandler.QueuePacketWithCallback(packet, OnItemsUpdated);
	}
	
	/// <summary>
	/// Returns the first null slot, or appends a null and returns its index: a list of three items
	/// gets a null at index 3 and returns 3. A category with no list throws KeyNotFoundException.
	/// </summary>
	internal int FindFreeSlot(ItemCategory fltr)
	{
		for (int i = 0; i < itemsByCategory[fltr].Count; i++)
		{
			if(itemsByCategory[fltr][i] == null)
				return i;
		}
		
		itemsByCategory[fltr].Add(null);
		return itemsByCategory[fltr].Count - 1;
	}
	
	/// <summary>
	/// The panel height percent is pSkel times sceleScale, truncated: 25 * 1.5 gives 37, and on the
	/// 400x240 screen 30 * 1.5 gives 45. Null data is reported and, like empty data, returns an
	/// empty string.
	/// </summary>
	private string GetFormatFrom (float sceleScale, List<Item> Data, string str)
	{
		float pSkel= 25f;

		if(ScreenScaler.GetScreenType() == EScreenTypes.screen400x240)
		{
			pSkel = 30f;
		}
		
		if(Data == null)
		{
			ErrorReporter.SentFormattedMSG("GetFormatFrom Data==null", "Merchant.cs");
			return  string.Empty;
		}
		
		if(Data.Count == 0 )
		{
			return  string.Empty;
		}
		
		string headerStr = "\r\n        <h>\r\n        <f>\r\n        <v>\r\n        <t font=font_6;text=&loc>\r\n        </v>\r\n        <f>\r\n        </h> \r\n        <h>\r\n        <f>\r\n        <v width=90%;height=" + ((int) (pSkel* sceleScale) ).ToString()  + "%; style  = LabelWinBackGround;>\r\n        <s height=20%;expwidth = true; expheight=true;>\r\n        <v>\r\n        <f>\r\n        <f>\r\n        <h>\r\n        <f>";
		string aMy_sb =headerStr.Replace("&loc", str);
		string prozStr = "<f>\r\n        </h>\r\n        <f>\r\n        </v>\r\n        </s>\r\n        </v>\r\n        <f>\r\n        </h>\r\n        <f>";
		string imgStr =  @"<v width=18%;height=20%;><f><i  width=18%;height=20%;scale=ScaleToFit;src={0};></v>";
		
		string ret = aMy_sb;
		
		// Null slots are skipped, so each image tag stands for a real item.
		foreach (Item item in Data)
		{
			if(item == null)
			{
				continue;
			}
			
			ret += string.Format(imgStr,item.TextureName);
		}
		
		ret += prozStr;
		
		return ret;
	}
	
	internal int GetMaxCategoryCount()
	{
		// Starting at int.MinValue lets an empty cache fall to the floor of 5.
		int ret = int.MinValue;
		
		foreach (var pair in itemsByCategory)
		{
			ret = ret < pair.Value.Count ? pair.Value.Count : ret;				
		}
		
		if(ret < 5)
			ret = 5;
		
		return ret;
	}
	
	internal static void OnItemsLoaded(System.Object sender, EventArgs e)
	{
		if(sender == null)
			return;
		
		if(!(sender is ArrayList))
			return;
		
		// Clearing here means a full load replaces everything, while a reply that isn't an
		// ArrayList leaves the old cache untouched.
		ClearCache();

		ArrayList Data = (ArrayList)sender;
		
		if(Data != null)
		{
			for (int i =0; i<Data.Count; i++)
			{
				Dictionary<string, object> Dict = (Dictionary<string, object>)Data[i];
				
				foreach (KeyValuePair< string, object > item in Dict)
				{
					ItemCategory ItemFilter = ItemCategory.count;
					// Any other key must be an ItemCategory name, or Enum.Parse throws.
					if(item.Key == "potion" || item.Key == "amulet"  || item.Key == "ring")
						ItemFilter = ItemCategory.magic;
					else
						ItemFilter = (ItemCategory)Enum.Parse( typeof( ItemCategory ), item.Key );
					// Keys that aren't ECategory names stay invalid; the ECategory keeps sub-kinds
					// apart inside the shared magic list.
					ECategory category = ECategory.invalid;
					try {
						category = (ECategory)Enum.Parse( typeof( ECategory ), item.Key );
					}
					catch {}
					
					ArrayList ja = (ArrayList)item.Value;
					
					for (int k = 0; k < ja.Count; k++)
					{
						Item aNewItem = Item.CreateFromData( (Dictionary<string, object>)ja[k], ItemFilter, category );
						if( aNewItem == null ) {
							continue;
						}
						
						if( aNewItem.IsGift && !itemsByKey.ContainsKey( aNewItem.Key ) )
						{
							itemsByKey.Add( aNewItem.Key, aNewItem );
						}
						
						if(!itemsByCategory.ContainsKey(ItemFilter))
							itemsByCategory.Add(ItemFilter,new List<Item>());
						
						itemsByCategory[ItemFilter].Add( aNewItem );
					}
				}
			}
		}
		if(onItemsLoaded!=null)
		{
			//run method for show items
			onItemsLoaded(null, null);
			onItemsLoaded=null;
		}
		
		if(onItemsChanged!=null)
		{
			onItemsChanged(null, null);
		}
	}
		
	
	internal static void OnItemsUpdated( System.Object sender, EventArgs e )
	{
		if(sender == null)
			return;
		
		if(!(sender is ArrayList))
			return;
		
		if(itemsByCategory == null)
			return;
		
		ArrayList Data = (ArrayList)sender;
		
		if(Data != null)
		{
			for (int i =0; i<Data.Count; i++)
			{
				
				Dictionary<string, object> Dict = (Dictionary<string, object>)Data[i];
				
				foreach (KeyValuePair< string, object > item in Dict)
				{
					ItemCategory ItemFilter = ItemCategory.count;
					if(item.Key == "potion" || item.Key == "amulet"  || item.Key == "ring")
						ItemFilter = ItemCategory.magic;
					else
						ItemFilter = (ItemCategory)Enum.Parse( typeof( ItemCategory ), item.Key );
					
					ECategory category = ECategory.invalid;
					try {
						category = (ECategory)Enum.Parse( typeof( ECategory ), item.Key );
					}
					catch {}
					
					// The loop walks backwards so removals don't shift unvisited indices. Only
					// items of the matching ECategory go, so a potion reply replaces potions and
					// keeps amulets and rings.
					if(itemsByCategory.ContainsKey(ItemFilter))
					{
						List<Item> ls = itemsByCategory[ItemFilter];

						for (int k = ls.Count - 1; k >= 0; k--)
						{
							if (ls[k] != null && ls[k].Category == category)
							{
								ls.RemoveAt(k);	
							}
						}
					}
					               
					ArrayList ja = (ArrayList)item.Value;					
						
					for (int k = 0; k < ja.Count; k++)
					{
						Item aNewItem = Item.CreateFromData( (Dictionary<string, object>)ja[k], ItemFilter, category );
						if( aNewItem == null ) {
							continue;
						}
						
						if(!itemsByCategory.ContainsKey(ItemFilter))
							itemsByCategory.Add(ItemFilter,new List<Item>());
						
						itemsByCategory[ItemFilter].Add( aNewItem );
						
					}
				}
			}
		}
		
		if(onItemsLoaded!=null)
		{
			onItemsLoaded(null, null);
			onItemsLoaded=null;
		}
		
		if(onItemsChanged!=null)
		{
			// Unlike a full load, which passes null, this passes ItemCategory.magic as the sender.
			onItemsChanged(ItemCategory.magic, null);
		}
	}
	
	internal static void LoadItems(EventHandler evnt)
	{
		onItemsLoaded = evnt;
		Packet packet = new MerchantItemsPacket();
		ServerHandler.QueuePacketWithCallback(packet, OnItemsLoaded);
	}
	
	internal List<Item> GetItemsByCategory(ItemCategory fltr, bool from_cache)
	{
		// The parameter is overwritten, so callers' from_cache has no effect.
		from_cache = false; // отключаем кеш полностью

		// Magic returns a copy that callers can change without touching the cache; other
		// categories return the live cached list.
		if(fltr == ItemCategory.magic)
		{
			List<Item> ret = new List<Item>();
			if(itemsByCategory.ContainsKey(ItemCategory.magic))
				ret.InsertRange(ret.Count, itemsByCategory[ItemCategory.magic]);

			return ret;
		}
		
		if(!itemsByCategory.ContainsKey(fltr))
			return new List<Item>();
		
		return itemsByCategory[fltr];
	}

	
	/// <summary>
	/// Returns null for a negative or out-of-range index, an unknown category, or a null slot.
	/// </summary>
	internal Item GetItemAt(int idx, ItemCategory fltr)
	{
		if(idx < 0)
			return null;
		
		if(!itemsByCategory.ContainsKey(fltr))
			return null;
		
		if(itemsByCategory[fltr].Count > idx)
		{
			return itemsByCategory[fltr][idx];
		}
		return null;
	}
	
	
	
}
