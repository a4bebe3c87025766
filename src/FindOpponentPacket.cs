/*
 * Request to fight/find/ whose type field is the enum name of the search type; a name field is
 * sent only for id and name searches.
 */
using UnityEngine;

class FindOpponentPacket : Packet
{
	internal FindOpponentPacket(ESearchOpponentType param, string name)
	{
		m_form.AddParam("type", param.ToString());
		if (param == ESearchOpponentType.id)
		{
			m_form.AddParam("name", name);
		}
		if (param == ESearchOpponentType.name)
		{
			RequestForm form = m_form;
			string key = "name";
			string value;
			// Only the name search replaces a null name with an empty string; the id search passes
			// name unchanged.
			if (name == null)
			{
				value = string.Empty;
			}
			else
			{
				value = name;
			}
			form.AddParam(key, value);
		}
	}

	internal override string GetAddUrl()
	{
		return "fight/find/";
	}

	internal override string GetModelName()
	{
		return "state;opponent;errorID";
	}
}
