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

	/// <summary>
	/// Keys are the book numbers ("1" to "3"), values their cost in shrooms.
	/// </summary>
	internal MagicBooksPrice(object o)
	{
		cost = new Dictionary<int, int>();
		foreach (KeyValuePair<string, object> book in (Dictionary<string, object>)o)
		{
			cost.Add(int.Parse(book.Key), PriceBase.GetValue(book.Value));
		}
	}
}
