/*
 * Posts a locale string to the set_locale path; the result names current_user, user and
 * resources_url.
 */
using UnityEngine;

internal class SetLocalePacket : Packet
	{
		internal SetLocalePacket(string locale)
		{
			this.m_form.AddParam("locale", locale);
		}
		
		internal SetLocalePacket(string locale, bool with_url)
		{
			this.m_form.AddParam("locale", locale);
			// This overload also sends with_url set to 1.
			this.m_form.AddParam("with_url", "1");
		}
		
		internal override string GetAddUrl()
		{
			return "player/set_locale/";
		}
		
		internal override string GetModelName()
		{
			return "current_user;user;resources_url";
		}
	}
