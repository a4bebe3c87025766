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
		
		/// <summary>
		/// The label and then each item, every one opened by an &lt;f&gt; line break.
		/// </summary>
		internal string ToSyncXml()
		{
			string xml = "<f>" + this.Label;
			for (int i = 0; i < this.Items.Count; i++)
			{
				xml += "<f>" + this.Items[i];
			}
			return xml;
		}
	}
