using System.Collections.Generic;

/// <summary>
/// Magic book prices, read under ConfigKey.magic_books.
/// </summary>
class MagicBooksPrice : PriceBase
{
	public Dictionary<int, int> cost;
	
	internal override ConfigKey Price
    {
        get
        {
			return ConfigKey.magic_books;
        }
    }
}
