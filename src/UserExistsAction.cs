/*
 * Passes whether the user exists to the handler as its sender.
 */
using System;


internal class UserExistsAction : Action
{
	internal UserExistsAction(bool user_exists, System.EventHandler e)
	{
		if (e != null)
		{
			e(user_exists, null);
		}

		return;
	}
}
