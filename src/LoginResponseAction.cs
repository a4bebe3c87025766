/*
 * Handles an error reply from the server. The constructor clears a fixed set of spinner states and
 * loaded-asset keys and ends any open transaction, then reads errorID and the optional user_id.
 * SetErrorText turns the code into a text id and placeholder values, and for some codes calls the
 * error handler itself. CreateWndError then decides between a dialog, a handler call and nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


internal partial class LoginResponseAction : Action
{
	int m_ErrorID;
	int user_id;
	System.EventHandler m_onError;
	bool async;

	internal LoginResponseAction(Dictionary<string, object> table, System.EventHandler e)
	{
		// These are cleared whatever the error is, so no spinner or lock left by an earlier
		// request stays set.
		World.Instance.m_SpinnerHandler.SetState("REG_LOGIN_CLICK", false);
		World.RemoveLoadedAssetKey("PacketShroomsMiningStart");
		World.Instance.m_SpinnerHandler.SetState("PacketShroomsMiningStart", false);
		World.Instance.m_SpinnerHandler.SetState("CreateHero", false);
		World.Instance.m_SpinnerHandler.SetState("EatShroom", false);
		World.RemoveLoadedAssetKey("EatShroom");
		World.RemoveLoadedAssetKey("CreateHero");
		World.RemoveLoadedAssetKey("RANDOM_CLICK");
		World.Instance.m_SpinnerHandler.SetState("TUTORIAL_SLOTMACHINE", false);
		World.Instance.m_SpinnerHandler.SetState("BUY_AND_USE_BOOST", false);
		World.Instance.m_SpinnerHandler.SetState("PLAYER_INFO", false);
		World.Instance.m_SpinnerHandler.SetState("INIT_SCREEN", false);
		World.Instance.m_SpinnerHandler.SetState("EDIT_HERO", false);
		World.Instance.m_SpinnerHandler.SetState("TRANSACTION", false);
		World.RemoveLoadedAssetKey("EDIT_HERO");
		World.RemoveLoadedAssetKey("LOCK_OnItemsFromServer");
		World.Instance.m_SpinnerHandler.SetState("LOCK_OnItemsFromServer", false);
		World.RemoveLoadedAssetKey("ServerHandler");
		World.Instance.m_SpinnerHandler.SetState("ApplyTranzaction", false);
		if (Transaction.IsTransaction)
		{
			Transaction.IsTransaction = false;
		}

		// errorID must be present and must be an int, or the lookup or cast throws. user_id stays
		// 0 when absent, and FIGHT_NOT_ENOUGH_HEALTH compares against it.
		m_ErrorID = (int)table["errorID"];
		if (table.ContainsKey("user_id"))
		{
			this.user_id = (int)table["user_id"];
		}

		this.m_onError = e;
		CreateWndError(table);
		return;
	}

	/// <summary>
	/// Handles the dialog's buttons. BackEx goes back one screen, Exit quits the application, and
	/// any other button goes to DialogHandler.ExecuteButtonAction. It always returns true and
	/// clears async.
	/// </summary>
	bool OnClose(object sender, EButton e)
	{
		async = false;
		if (e == EButton.BackEx)
		{
			World.GoBackScreen();
		}
		else if (e == EButton.Exit)
		{
			Application.Quit();
		}
		else
		{
			DialogHandler.ExecuteButtonAction(e);
		}

		return true;
	}

	/// <summary>
	/// Shows the error's text with its placeholders, and OnClose on its buttons. A wrong client
	/// version asks for the update at the reply's "url". An error with no text of its own goes to
	/// the handler as a ServerErrorResponse; GLOBAL_IN_ACTIVITY shows nothing.
	/// </summary>
	void CreateWndError(Dictionary<string, object> table)
	{
		// Both wrong-version codes skip SetErrorText, so the reply must carry a string url.
		// Neither a dialog from this class nor a handler call follows.
		if (m_ErrorID == (int)ServerErrorCode.AUTHORIZATION_WRONG_CLIENT_VERSION || m_ErrorID == (int)ServerErrorCode.AUTHORIZATION_WRONG_CLIENT_VERSION_FOR_CLONE)
		{
			World.ShowUpdateWnd((string)table["url"], (ServerErrorCode)m_ErrorID);
			return;
		}

		Dictionary<string, object> dic = new Dictionary<string, object>();
		// SetErrorText may fill dic and may itself call m_onError. For those codes the handler
		// runs and a dialog still opens.
		int text = SetErrorText(m_ErrorID, ref dic, table);
		if (text > 0)
		{
			async = true;
			WrapWndParams wnd = Dlg.GetWndParams(text, new ButtonResultHandler(OnClose));
			wnd.Values = dic;
			Dlg.ShowDialogWindowNGUI(wnd);
		}
		else if (text < 0 && m_onError != null)
		{
			ServerErrorResponse erro = new ServerErrorResponse();
			erro.ErrorCode = m_ErrorID;
			if (m_ErrorID == (int)ServerErrorCode.SHOP_THING_WILL_BE_DEACTIVATED)
			{
				erro.Data = new ItemTitleInfo();
			}
			if (m_ErrorID == (int)ServerErrorCode.GLOBAL_NOT_ENOUGH_MONEY1 || m_ErrorID == (int)ServerErrorCode.GLOBAL_NOT_ENOUGH_MONEY2)
			{
				erro.ErrorType = ERROR_TYPE.BOW_NOT_ENOUGH_FUNDS;
			}
			// A password reset for an unknown mail tells the handler through its event args.
			EventArgs args = null;
			if (m_ErrorID == (int)ServerErrorCode.PASSWORD_RESTORE_WRONG_MAIL)
			{
				args = new ForgotPasswordResult();
			}
			this.m_onError(erro, args);
		}
	}

	/// <summary>
	/// Returns a text id for Dlg.GetWndParams: a positive id shows a dialog, 0 shows nothing, and
	/// -1 hands the code to the handler. Cases that call m_onError send a fixed ErrorCode of their
	/// own, not m_ErrorID. The parameter m_ErrorID hides the field of the same name.
	/// </summary>
	int SetErrorText(int m_ErrorID, ref Dictionary<string, object> dic, Dictionary<string, object> table)
	{
		switch ((ServerErrorCode)m_ErrorID)
		{
			case ServerErrorCode.GLOBAL_IN_ACTIVITY: 
			{
				return 0;
			}

			case ServerErrorCode.AUTHORIZATION_LOGIN_IS_TOO_SHORT: 
			{
				// The login validation errors all share text 87, and the handler tells them apart
				// by ErrorCode.
				if (this.m_onError != null)
				{
					ServerErrorResponse erro = new ServerErrorResponse();
					erro.ErrorCode = 11006;
					this.m_onError(erro, null);
				}

				return 87;
			}

			case ServerErrorCode.AUTHORIZATION_LOGIN_IS_TOO_LONG: 
			{
				if (this.m_onError != null)
				{
					ServerErrorResponse erro = new ServerErrorResponse();
					erro.ErrorCode = 11007;
					this.m_onError(erro, null);
				}

				return 87;
			}

			case ServerErrorCode.ACTIVITY_QUEST_NOT_ENOUGH_ENERGY: 
			{
				return 35;
			}

			case ServerErrorCode.AUTHORIZATION_PLAYING_FROM_OTHER_DEVICE: 
			{
				return 135;
			}

			case ServerErrorCode.NO_REFERER_WITH_THIS_INVITE_CODE: 
			{
				return 215;
			}

			case ServerErrorCode.USER_ALREADY_HAVE_REFERER: 
			{
				return 216;
			}

			case ServerErrorCode.INVITE_CODE_CANT_BE_BLANK: 
			{
				return 217;
			}

			case ServerErrorCode.GUARD_USE_TIME_MORE_THAN_AVAILABLE: 
			{
				// price.cost_[1] is read even when the reply has no guard fields. maxTime defaults
				// to 8 and deltaTime to 0. With guard_max_time 8 and time_left 3, value is "5" and
				// time_left is "3"; with neither key they are "8" and "0".
				GuardResumePrice price = (GuardResumePrice)PriceRegistry.GetPrice(ConfigKey.guard_resume_price);
				int maxTime = 8;
				int deltaTime = 0;
				if (table.ContainsKey("guard_max_time"))
				{
					maxTime = (int)table["guard_max_time"];
				}

				if (table.ContainsKey("time_left"))
				{
					deltaTime = (int)table["time_left"];
				}

				dic.Add("count", price.cost_[1].ToString());
				dic.Add("value", (maxTime - deltaTime).ToString());
				dic.Add("time_left", deltaTime.ToString());
				return 80;
			}

			case ServerErrorCode.AUTHORIZATION_LOGIN_CONTAINS_SPECIAL_SYMBOLS: 
			{
				if (this.m_onError != null)
				{
					ServerErrorResponse erro = new ServerErrorResponse();
					erro.ErrorCode = 11008;
					this.m_onError(erro, null);
				}

				return 87;
			}

			case ServerErrorCode.SHOP_THING_CANT_USE: 
			{
				return 16;
			}

			case ServerErrorCode.AUTHORIZATION_USER_NOT_EXISTS: 
			{
				return 136;
			}

			case ServerErrorCode.AUTHORIZATION_MAIL_NOT_VALID: 
			{
				return 137;
			}

			case ServerErrorCode.FIGHT_NOT_ENOUGH_HEALTH: 
			{
				if (this.m_onError != null)
				{
					ServerErrorResponse erro = new ServerErrorResponse();
					erro.ErrorCode = 13002;
					this.m_onError(erro, null);
				}

				// m_UserID must parse as an int or int.Parse throws. When the reply's user_id
				// equals the current character's id the text is 89, otherwise 92; a reply with no
				// user_id compares against 0.
				int last_id = int.Parse(World.Instance.Character.m_UserID);
				if (last_id == this.user_id)
				{
					return 89;
				}
				else
				{
					return 92;
				}
			}

			case ServerErrorCode.FIGHT_OPPONENT_AVOIDED_BATTLE: 
			{
				if (this.m_onError != null)
				{
					ServerErrorResponse erro = new ServerErrorResponse();
					erro.ErrorCode = 13004;
					this.m_onError(erro, null);
				}

				return 116;
			}

			case ServerErrorCode.SHOP_NOT_ENOUGH_SPACE_FOR_ITEMS: 
			{
				if (this.m_onError != null)
				{
					ServerErrorResponse erro = new ServerErrorResponse();
					erro.ErrorCode = 12009;
					this.m_onError(erro, null);
				}

				return 48;
			}

			// Unlike the items case, this case calls no handler.
			case ServerErrorCode.SHOP_NOT_ENOUGH_SPACE_FOR_POTIONS: 
			{
				return 48;
			}

			case ServerErrorCode.FIGHT_OPPONENT_IS_TOO_WEAK: 
			{
				if (this.m_onError != null)
				{
					ServerErrorResponse erro = new ServerErrorResponse();
					erro.ErrorCode = 13005;
					this.m_onError(erro, null);
				}

				// The level placeholder is the player's level minus five with a sign, so level 12
				// gives "<7".
				dic.Add("level", "<" + (World.Instance.Character.GetLevel() - 5).ToString());
				return 119;
			}

			case ServerErrorCode.FIGHT_OPPONENT_IS_TOO_STRONG: 
			{
				if (this.m_onError != null)
				{
					ServerErrorResponse erro = new ServerErrorResponse();
					erro.ErrorCode = 13006;
					this.m_onError(erro, null);
				}

				// Uses the same level minus five with a > sign, so level 12 gives ">7".
				dic.Add("level", ">" + (World.Instance.Character.GetLevel() - 5).ToString());
				return 120;
			}

			case ServerErrorCode.FIGHT_OPPONENT_WAIT_1_HOUR: 
			{
				if (this.m_onError != null)
				{
					ServerErrorResponse erro = new ServerErrorResponse();
					erro.ErrorCode = 13007;
					this.m_onError(erro, null);
				}

				return 122;
			}

			case ServerErrorCode.ACTIVITY_QUEST_NOT_ENOUGH_HEALTH: 
			{
				return 126;
			}

			case ServerErrorCode.ACTIVITY_SHROOMS_CAVE_LOW_LEVEL: 
			{
				return 132;
			}

			case ServerErrorCode.ACTIVITY_BARTENDER_HAVE_MAX_ENERGY: 
			{
				return 162;
			}

			default: 
			{
				return -1;
			}
		}
	}
}
