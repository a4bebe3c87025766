/*
 * Applies the login reply in a fixed order. First the player from current_user.user, then news,
 * init events and the registration notice, then races for a temp user, the backup host and the
 * server time; the handler is called last with no data. Each part is skipped when its key is
 * absent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


internal partial class LoginInitAction : Action
{
	bool from_auth;
	System.EventHandler evnt;
	EScreenID toScreen;

	internal LoginInitAction(Dictionary<string, object> tbl, System.EventHandler evnt, bool from_vars)
	{
		from_auth = true;
		this.evnt = evnt;
		if (tbl.ContainsKey("current_user"))
		{
			Dictionary<string, object> tbx = (Dictionary<string, object>)tbl["current_user"];
			World.Instance.Character.ApplyPlayerData((Dictionary<string, object>)tbx["user"], from_vars);
		}

		if (tbl.ContainsKey("news"))
		{
			new NewsAction((Dictionary<string, object>)tbl["news"], null);
		}

		if (tbl.ContainsKey("init_events"))
		{
			new EventsDistributor((ArrayList)tbl["init_events"], null);
		}

		if (tbl.ContainsKey("reg_notification"))
		{
			new MailConfirmEventAction((Dictionary<string, object>)tbl["reg_notification"], null);
		}

		// The earlier true is overwritten here, so races are applied only for a temp user. A
		// missing races key is logged and reported but does not stop the rest.
		from_auth = World.IsTempUser();
		if (from_auth)
		{
			if (tbl.ContainsKey("races"))
			{
				World.Instance.Character.SetUserData(tbl["races"]);
			}
			else
			{
				if (World.UseDebugLog)
				{
					Debug.LogError("Races - not found");
				}

				ErrorReporter.SentFormattedMSG(" Action Init Error ", " races not found ");
			}
		}

		if (tbl.ContainsKey("hs"))
		{
			ServerHandler.backupHost = (string)tbl["hs"];
		}

		if (tbl.ContainsKey("time"))
		{
			// The time value is stored as PendingRewardCount and is also used as the server time
			// offset.
			World.PendingRewardCount = (int)tbl["time"];
			World.SetServerTimeOffset(World.PendingRewardCount);
		}

		toScreen = World.Instance.Character.CurrentScreen;
		DragonBitleInit();
		return;
	}

	/// <summary>
	/// Ends the login reply: the handler runs with no data once the player is applied.
	/// </summary>
	void DragonBitleInit()
	{
		if (evnt != null)
		{
			evnt(null, null);
		}
	}
}
