/*
 * Registration request that posts the new player's name, gender, head, body, race and invite, plus
 * an optional referrer and mail flag, to the set_skin path; the result names current_user and
 * user.
 */
using UnityEngine;

internal class RegisterPlayerPacket : Packet
	{
		internal static int ClientVersion;
		
		internal RegisterPlayerPacket(string pl_name, ERace race, EGender gender, int head, int body, string login, string pass, bool confirmed, string referrer, string invite)
		{
			// Without confirmation, the is_mail_confirmed field is left out rather than sent as 0.
			if (confirmed)
			{
				this.m_form.AddParam("is_mail_confirmed", "1");
			}
			this.m_form.AddParam("name", pl_name);
			// Every gender other than female is sent as "m".
			string value = (gender == EGender.female) ? "f" : "m";
			this.m_form.AddParam("gender", value);
			this.m_form.AddParam("head", head);
			this.m_form.AddParam("body", body);
			// Nose, eyes and mouth are always sent as 0.
			this.m_form.AddParam("nose", 0);
			this.m_form.AddParam("eyes", 0);
			this.m_form.AddParam("mouth", 0);
			// Race is sent as its numeric enum value in string form.
			this.m_form.AddParam("race", ((int)race).ToString());
			// An empty referrer falls back to the connection's Flag value; ref is left out when
			// both are empty.
			if (StartupScreen.Connection.Flag != string.Empty && referrer == string.Empty)
			{
				referrer = StartupScreen.Connection.Flag;
			}
			if (referrer != string.Empty)
			{
				this.m_form.AddParam("ref", referrer);
			}
			this.m_form.AddParam("invite", invite);
		}
		
		static RegisterPlayerPacket()
		{
			RegisterPlayerPacket.ClientVersion = 1;
		}
		
		internal override string GetAddUrl()
		{
			return "player/set_skin/";
		}
		
		internal override string GetModelName()
		{
			return "current_user;user";
		}
	}
