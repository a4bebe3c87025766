using System.Collections.Generic;

namespace GUIJalrizo {
	/// <summary>
	/// A named element of the in-game GUI tree; it can be hidden, and a click goes to ClickEvent.
	/// </summary>
	public class ElementBase
	{
		public delegate void ClickEventDelegate(object sender, EventData e);

		internal ClickEventDelegate ClickEvent;

		internal string ElementName = string.Empty;

		internal bool IsVisible = true;

		internal List<ElementBase> Elements = new List<ElementBase>();

		/// <summary>
		/// Searches the whole subtree, this element included; null when no element has the name.
		/// </summary>
		internal ElementBase FindElementByName(string name)
		{
			if (ElementName == name)
			{
				return this;
			}
			foreach (ElementBase e in Elements)
			{
				ElementBase found = e.FindElementByName(name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
