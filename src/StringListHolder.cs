using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A label paired with a list that always starts empty.
/// </summary>
internal class StringListHolder
	{
		internal string Label;
		
		internal List<string> Items;
		
		public StringListHolder()
		{
			this.Items = new List<string>();
		}
	}
