/*
 * Calls the handler with no data, then opens the facebook_synch screen with a new ScreenState. The
 * table is never read.
 */
using System;
using System.Collections.Generic;


internal class FacebookSyncAction2 : Action
{
	internal FacebookSyncAction2(Dictionary<string, Object> tbl, System.EventHandler e, bool from_vars)
	{
		if (e != null)
		{
			e(null, null);
		}

		World.GoToScreenWithData(EScreenID.facebook_synch, new ScreenState());
	}
}
