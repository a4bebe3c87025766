// Stand-in for the MiniJSON reader the game calls, handing on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

public static class MiniJSON
{
	/// <summary>
	/// Objects become Dictionary&lt;string, object&gt;, arrays ArrayList, whole numbers a boxed int (long when too big),
	/// other numbers double, then bool, string and null; invalid JSON gives null.
	/// </summary>
	public static object JsonDecode(string json)
	{
		try
		{
			using (JsonDocument document = JsonDocument.Parse(json))
				return Convert(document.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	private static object Convert(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				Dictionary<string, object> table = new Dictionary<string, object>();
				foreach (JsonProperty property in element.EnumerateObject())
					table[property.Name] = Convert(property.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray())
					list.Add(Convert(item));
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				int i;
				long l;
				if (element.TryGetInt32(out i))
					return i;
				if (element.TryGetInt64(out l))
					return l;
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}
}
